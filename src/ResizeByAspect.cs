/*
 * Sets the RectTransform's size along the chosen axis to a curve value of the screen aspect ratio,
 * applied once in Awake. UpdateParams returns early if the RectTransform is missing.
 */
using UnityEngine;
[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class ResizeByAspect : MonoBehaviour {

	[SerializeField]
	private AnimationCurve resizeCurve = null;

	[SerializeField]
	private RectTransform.Axis axis;

	private RectTransform cachedRect;

	void Awake () {
		cachedRect = GetComponent<RectTransform>();
		UpdateParams();
	}

	private void UpdateParams()
	{
		if(cachedRect == null)
		{
			return;
		}

		float aspect = (float) Screen.width / Screen.height;

		float resize = resizeCurve.Evaluate(aspect);

		cachedRect.SetSizeWithCurrentAnchors(axis, resize);
	}
}
