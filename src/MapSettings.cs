/*
 * An asset holding the map colours and a background colour for each location type. GetMapSettings
 * returns the first entry whose type matches, or null when none does. Its MapLocation is the
 * top-level class declared below, not the one nested in MapScreenUI1.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "Assets/Settings/Map/MapSettings", menuName ="Settings/Map")]
public class MapSettings : ScriptableObject
{

    [SerializeField]
    private List<MapLocation> locations;

    public Color inProgressColor;
    public Color completedColor;

    public MapLocation GetMapSettings(EMapLocationType eMapLocation)
    {
        return locations.Find(x => x.eMapLocation == eMapLocation);
    }
}

[System.Serializable]
public class MapLocation
{
    public EMapLocationType eMapLocation;

    public Color locationBackgroundColor;
}
