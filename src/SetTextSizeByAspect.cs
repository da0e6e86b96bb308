/*
 * Sets the Text component's font size to a curve value of the screen aspect ratio, applied once in
 * Awake.
 */
using UnityEngine;
using UnityEngine.UI;
[ExecuteInEditMode]
[RequireComponent(typeof(Text))]
public class SetTextSizeByAspect : MonoBehaviour {

	[SerializeField]
	private AnimationCurve textSizeCurve = null;

	private Text cachedText;

	void Awake()
	{
		cachedText = GetComponent<Text>();
		UpdateParams();
	}

	private void UpdateParams()
	{
		if(cachedText == null)
		{
			return;
		}

		float aspect = (float) Screen.width / Screen.height;

		float size = textSizeCurve.Evaluate(aspect);

		// The cast truncates toward zero, so a curve value of 23.8 gives font size 23.
		cachedText.fontSize = (int) size;

	}
}
