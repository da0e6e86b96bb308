/*
 * Sizes and positions one speed-zone marker. SetSizes gives the perfect zone a height of perfect
 * and the normal zone the sum of both, e.g. normal 2 and perfect 3 give heights 5 and 3; PlaceOnZ
 * moves the marker along world Z only.
 */
using UnityEngine;

public class SpeedZoneView : MonoBehaviour {
  [SerializeField] private RectTransform normalZone;
  [SerializeField] private RectTransform perfectZone;
    Transform tr;
    private void Awake()
    {
        tr = this.transform;
    }
    // Use this for initialization
    void Start () {
		
	}

    public void SetSizes(float normal, float perfect){
        Vector2 normalSize = normalZone.sizeDelta;
        Vector2 perfectSize = perfectZone.sizeDelta;
        normalSize.y = perfect + normal;
        perfectSize.y = perfect;
        normalZone.sizeDelta = normalSize;
        perfectZone.sizeDelta = perfectSize;
    }

    public void PlaceOnZ(float zPos){
        Vector3 pos = tr.position;
        pos.z = zPos;
        tr.position = pos;
    }
}
