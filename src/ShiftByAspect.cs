/*
 * Maps the screen aspect ratio through shiftCurve and writes the result into a single axis of
 * either the local position or the anchored position, as currentMode selects. It is applied once,
 * in Awake, after both components are cached. Only the chosen coordinate changes; every other
 * component keeps its existing value.
 */
using UnityEngine;
[ExecuteInEditMode]
[RequireComponent(typeof(RectTransform))]
public class ShiftByAspect : MonoBehaviour {

	public enum Mode
	{
		LocalPosY,
		AnchoredPosY,
		LocalPosX,
		AnchoredPosX
	}

	[SerializeField]
	private AnimationCurve shiftCurve = null;

	[SerializeField]
	private Mode currentMode;

	private RectTransform cachedRect;
	private Transform cachedTrans;
	
	void Awake()
	{
		cachedRect = GetComponent<RectTransform>();
		cachedTrans = transform;
		UpdateParams();
	}

	private void UpdateParams()
	{
		// For example, a 1080x1920 portrait screen gives 0.5625, which is the x value passed to
		// the curve.
		float aspect = (float) Screen.width / Screen.height;

		float shift = shiftCurve.Evaluate(aspect);

		switch(currentMode) 
		{
		case Mode.LocalPosY:
			Vector3 localPos = cachedTrans.localPosition;
			localPos.y = shift;
			cachedTrans.localPosition = localPos;
            break;
		case Mode.AnchoredPosY:
			Vector2 anchPos = cachedRect.anchoredPosition;
			anchPos.y = shift;
			cachedRect.anchoredPosition = anchPos;
            break;
		case Mode.LocalPosX:
			// The locals declared in the earlier case are reused here, because switch cases share
			// one scope.
			localPos = cachedTrans.localPosition;
			localPos.x= shift;
			cachedTrans.localPosition = localPos;
            break;
		case Mode.AnchoredPosX:
			anchPos = cachedRect.anchoredPosition;
			anchPos.x = shift;
			cachedRect.anchoredPosition = anchPos;
            break;
		}
	}
}
