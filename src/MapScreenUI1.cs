/*
 * Runs the world map screen, made of a list of locations that each pair a button with a progress
 * image, a pulsing block and checkpoint images. RefreshForActiveWorld runs on Start, on ShowScreen
 * and after a world switch. It sets each button's state, fills the progress images from the saved
 * max distance against the config unlock distance, lights checkpoints from each world's current
 * segment, and scrolls to the active world. A button click reaches ClickedToWorld, which switches
 * and saves the current world, resets the game manager to Menu and closes the screen. Awake caches
 * the CanvasGroup and Canvas that Show and Close rely on.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class MapScreenUI1 : MonoBehaviour
{

    [Serializable]
    public class MapLocation
    {
        public RectTransform progressLine;
        public Image progressImage;
        public GameObject imageBlock;
        public Image dotOutline;
        public RectTransform roadToNextPoint;
        public List<Image> checkpoints = new List<Image>();
        public MapLocationButtonUI1 locationButton;
        public int locationId;

        /// <summary>
        /// The tween is kept so that Deactivate or a repeated Activate can kill it; otherwise each
        /// Activate would stack another endless tween.
        /// </summary>
        private Tweener scaleTweener;


        public void Activate()
        {
            if (progressImage != null)
            {
                // A quarter fill is the starting value for the active location;
                // RefreshForActiveWorld may overwrite it later in the same pass.
                progressImage.fillAmount = 0.25f;
            }

            imageBlock.transform.localScale = Vector3.one;

            if (scaleTweener != null)
            {
                scaleTweener.Kill();
                scaleTweener = null;
            }

            // Scale is reset to 1 first, so the yoyo always runs between 1 and 1.05, taking 1.25 s
            // each way; -1 loops it forever.
            scaleTweener = imageBlock.transform.DOScale(1.05f, 1.25f).SetLoops(-1, LoopType.Yoyo);
        }

        public void Deactivate()
        {

            if (progressImage != null)
            {
                progressImage.fillAmount = 0;
            }

            if (scaleTweener != null)
            {
                scaleTweener.Kill();
                scaleTweener = null;
            }

            // Killing a tween leaves the scale wherever the animation stopped, so it is reset to 1
            // afterwards.
            imageBlock.transform.localScale = Vector3.one;
        }
    }

    [SerializeField]
    private List<MapLocation> locations;

    [SerializeField]
    private RectTransform flagObject;

    [SerializeField]
    private Text flagLabel;

    [SerializeField]
    private MapSettings mapSettings;

    [Inject]
    private GamePlayManager gpManager;

    [SerializeField]
    private Image checkpointPrefab;
    [SerializeField]
    private Sprite activeCheckpoint;

    [SerializeField]
    private ScrollRect scrollRect;

    [Range(0, 1)]
    public float scrollPos;

    private Canvas mapCanvas;

    private GameData gameData;

    private CanvasGroup cg;

    private void Awake()
    {
        gameData = GameData.Instance;
        cg = GetComponent<CanvasGroup>();

        mapCanvas = GetComponent<Canvas>();
    }

    private void Start()
    {
        RefreshForActiveWorld();
    }

    public void ShowScreen(bool dohighlightLast = false)
    {
        cg.interactable = true;
        cg.blocksRaycasts = true;
        cg.alpha = 1;
        mapCanvas.enabled = true;
        RefreshForActiveWorld();

        // The refresh above switches every highlight off through the SetFor calls, so the
        // last-world highlight must come after it.
        if (dohighlightLast)
        {
            HighlightLast();
        }
        
    }

    public void OnLeavingScreen()
    {
        DisableHighlights();
    }

    public void CloseScreen()
    {
        cg.interactable = false;
        cg.blocksRaycasts = false;
        cg.alpha = 0;
        mapCanvas.enabled = false;

        OnLeavingScreen();
    }

    public void HighlightLast()
    {
        int worldId = gameData.GetLastUnlockedWorldId();
        // Find returns null when no location has that id, and then nothing is highlighted.
        var current = locations.Find(p => p.locationId == worldId);
        if (current != null)
        {
            current.locationButton.SetEnabledHighlight(true);
        }
    }

    public void DisableHighlights()
    {
        foreach (var loc in locations)
        {
            loc.locationButton.SetEnabledHighlight(false);
        }
    }

    private void RefreshForActiveWorld()
    {
        int activeWorldId = gameData.CurrentWorldId;
        MapLocation activeLocation = null;
        foreach (var map in locations)
        {
            if(map.locationId == activeWorldId)
            {
                activeLocation = map;
                map.Activate();
                map.locationButton.SetForCurrentWorld();

            }
            else
            {
                map.Deactivate();
                if (gameData.IsWorldUnlocked(map.locationId))
                {
                    map.locationButton.SetForUnlockedWorld();
                }
                else
                {
                    map.locationButton.SetForLockedWorld();
                }
            }

            // Config ids match locationId. Road progress is filled only when this world, the next
            // world's config and the next location all exist.
            var currentConfig = ConfigData.Current.WorldsConfig.GetById(map.locationId);
            var nextConfig = ConfigData.Current.WorldsConfig.GetById(map.locationId + 1);


            var nextLocation = locations.Find(p => p.locationId == map.locationId + 1);
            var worldData = gameData.GetUnlockedWorld(map.locationId);
            if (currentConfig != null && nextConfig != null && nextLocation != null)
            {
                if(gameData.IsWorldUnlocked(map.locationId))
                { 
                    // Reaching or passing the unlock distance fills the image completely.
                    // Otherwise it fills proportionally, for example a MaxDistance of 300 against
                    // an UnlockDistance of 1000 gives 0.3.
                    if(worldData.MaxDistance >= currentConfig.UnlockDistance)
                    {
                        if (map.progressImage != null)
                        {
                            map.progressImage.fillAmount = 1f;
                        }
                    }
                    else
                    {
                        float t = (float)worldData.MaxDistance / currentConfig.UnlockDistance;

                        if (map.progressImage != null)
                        {
                            map.progressImage.fillAmount = t;
                        }

                        var p0 = map.roadToNextPoint.localPosition;
                        var p11 = new Vector3(p0.x + map.roadToNextPoint.rect.xMin, p0.y, 0);
                        var p21 = new Vector3(p0.x + map.roadToNextPoint.rect.xMax, p0.y, 0);

                        var p12 = map.roadToNextPoint.localRotation * (p11 - p0) + p0;
                        var p22 = map.roadToNextPoint.localRotation * (p21 - p0) + p0;

                        var dir = p22 - p12;
                    }
                }
            }

            // The last configured world has no next entry. Only when it is active does it get a
            // fill, clamped to 0..1: for example 1500 against 1000 gives 1.
            if (currentConfig != null && nextConfig == null && activeWorldId == currentConfig.WorldId)
            {
                var t = Mathf.Clamp01((float)worldData.MaxDistance / currentConfig.UnlockDistance);

                if (map.progressImage != null)
                {
                    map.progressImage.fillAmount = t;
                }
            }
        }

        // Both indices are declared outside the loops so that the catch can log the world and the
        // checkpoint that failed.
        int index = 0;
        int checkpointIndex = 0;
        try
        {
            for (; index < gameData.Worlds.Count; index++)
            {
                // Each location has five checkpoints, and checkpoint i is lit when i is at most
                // CurrentSegmentId. For example, segment 2 lights checkpoints 0, 1 and 2.
                for (; checkpointIndex < 5; checkpointIndex++)
                {
                    locations[index].checkpoints[checkpointIndex].overrideSprite =
                    checkpointIndex < gameData.Worlds[index].CurrentSegmentId + 1 ?
                    activeCheckpoint : null;
                }

                // The inner index lives outside its loop, so it must be reset before the next
                // world.
                checkpointIndex = 0;

            }

        }
        catch
        {
            Debug.LogErrorFormat(" W{0}S{1}", index, checkpointIndex);
        }

       
       // Sets the vertical scroll from the world id: world 1 gives 0 and world 3 gives 0.4. World
       // 5 is forced to 1 instead of the 0.8 the formula would give.
       scrollRect.normalizedPosition = new Vector2(0.5f, 
            activeWorldId == 5 ? 
            1 : 
            (activeWorldId - 1) / 5f);
        
    }

    public void ScrollTo(int worldId)
    {
        // Uses the same formula without the world 5 special case, so world 5 scrolls to 0.8 here.
        scrollRect.normalizedPosition = new Vector2(0.5f, (worldId - 1) / 5f);
    }

    

   

    public void ClickedToWorld(int worldId)
    { 
        // Clicking the world that is already current only closes the screen.
        if(gameData.CurrentWorldId != worldId)
        {
            // Saving, the refresh, the analytics event and the state reset all happen only when
            // SetCurrentWorld reports success.
            bool result = gameData.SetCurrentWorld(worldId);

            if (result)
            {
                gameData.Save();
                RefreshForActiveWorld();
                Analytic.SelectWorld(worldId);
                gpManager.ReSetState(GamePlayManager.State.Menu);
            }
        }

        CloseScreen();
    }

    /// <summary>
    /// Runs in the editor and lays out a progress line between each button and the next. Each line
    /// is as long as the distance between the two buttons, centred 40 units below their midpoint
    /// and rotated along them. It also spawns checkpoints until each line has five.
    /// </summary>
    private void OnValidate()
    {
        int i = 0;
        foreach (var loc in locations)
        {
            if (loc.progressLine != null && loc.locationButton != null)
            {
                var rt = loc.progressLine.GetComponent<RectTransform>();

                loc.progressLine.localRotation = Quaternion.identity;

                if (i < locations.Count - 1)
                {
                    rt.sizeDelta = new Vector2(Vector3.Distance(loc.locationButton.transform.position, locations[i+1].locationButton.transform.position), rt.sizeDelta.y);
                    loc.progressLine.transform.position = (loc.locationButton.transform.position + locations[i + 1].locationButton.transform.position) / 2 + Vector3.down * 40f;

                    var distPos1 = loc.locationButton.transform.position;
                    var distPos2 = locations[i + 1].locationButton.transform.position;

                    var devDist = distPos1.x - distPos2.x;

                    var devHeight = distPos1.y - distPos2.y;

                    // Atan2 of current minus next gives the angle pointing back toward the current
                    // button; adding 180 degrees turns the line to point from the current button
                    // toward the next.
                    loc.progressLine.localRotation = Quaternion.Euler(0 , 0, Mathf.Atan2(devHeight, devDist) * Mathf.Rad2Deg + 180);

                    // cp starts at 0 for every location. New checkpoints are therefore placed at
                    // 0, 0.2, 0.4 and so on of the span, however many already exist.
                    int cp = 0;
                    // spawn points
                    while (loc.checkpoints.Count < 5)
                    {
                        loc.checkpoints.Add(
                            Instantiate(checkpointPrefab,
                            Vector3.Lerp(loc.locationButton.transform.position, locations[i + 1].locationButton.transform.position, cp / 5f) + Vector3.down * 40f,
                            Quaternion.identity,
                            loc.progressLine.transform));
                        cp++;
                    }
                }
                else
                {
                    // The last location has no next button, so its line is simply turned to 90
                    // degrees.
                    loc.progressLine.localRotation = Quaternion.Euler(0, 0, 90);
                }
            }

            i++;
        }

        // The scrollPos slider in the inspector previews the scroll position while editing.
        scrollRect.normalizedPosition = new Vector2(0.5f,scrollPos);
    }
}
