/*
 * Reads the screen aspect ratio (width divided by height), maps it through a serialized curve and
 * writes the result into the Y of either the local position or the RectTransform's anchored
 * position, as currentMode selects. Outside the editor it re-applies only when the screen size
 * differs from the cached size; in the editor it re-caches components and applies every frame.
 */
using UnityEngine;
[ExecuteInEditMode]
public class AspectCurveChanger : MonoBehaviour {

	public enum Mode
	{
		LocalPosY,
		AnchoredPosY
	}

	[SerializeField]
	private AnimationCurve aspectConfig = null;

	/// <summary>
	/// The -1 starting values can never equal a real screen size, so the first Update always counts
	/// as a change and applies the curve.
	/// </summary>
	private int cachedWidth = -1;
	private int cachedHeight = -1;

	private RectTransform cachedRect;
	private Transform cachedTrans;

	public Mode currentMode;

	void Awake()
	{
		CacheParams();
	}

	void CacheParams()
	{
		cachedRect = GetComponent<RectTransform>();
		cachedTrans = transform;
	}

	void Update () {



		if(Application.isEditor)
		{
			CacheParams();
		}

		bool changed = false;

		if(Screen.width != cachedWidth)
		{
			cachedWidth = Screen.width;
			changed = true;
		}

		if(Screen.height != cachedHeight)
		{
			cachedHeight = Screen.height;
			changed = true;
		}

		if(changed || Application.isEditor)
		{
			UpdateParams();
		}
	}

	private void UpdateParams()
	{
		// The cast to float keeps the fraction, so 1920x1080 gives about 1.78 rather than the
		// integer 1.
		float aspect = (float) Screen.width / Screen.height;
		float configValue = aspectConfig.Evaluate(aspect);

		switch(currentMode)
		{
		case Mode.LocalPosY:
			Vector3 localPos = cachedTrans.localPosition;
			localPos.y = configValue;
			cachedTrans.localPosition = localPos;
            break;
		case Mode.AnchoredPosY:
			Vector2 anchPos = cachedRect.anchoredPosition;
			anchPos.y = configValue;
			cachedRect.anchoredPosition = anchPos;
            break;
		}
	}
}
