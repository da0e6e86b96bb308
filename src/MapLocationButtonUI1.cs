/*
 * A map button for one world. On Start it fills the distance label from the config entry with id
 * WorldId - 1, hides the highlight and sends clicks to the map screen. On each refresh the map
 * screen calls one of the three SetFor methods, which sets the sprite, whether the button can be
 * clicked and whether the distance block shows. Highlighting is switched separately through
 * SetEnabledHighlight.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapLocationButtonUI1 : MonoBehaviour
{

    [SerializeField]
    private Image icon;

    [SerializeField]
    private Sprite unlockedSprite;

    [SerializeField]
    private Text distanceLabel;

    [SerializeField]
    private GameObject distanceBlock;

    [SerializeField]
    private MapScreenUI1 mapScreen;

    [SerializeField]
    private GameObject highLightPt;

    [SerializeField]
    private Button button;

    [SerializeField]
    private MapSettings mapSettings;

    public int WorldId;

    private void Start()
    {

        try
        {
            InitButton();
        }
        catch (System.Exception e)
        {
            Debug.LogException(e);
            Debug.LogError($"Error init button: {e}");
        }
       
    }

    private void InitButton()
    {

        var cfg = ConfigData.Current.WorldsConfig.WorldConfigList;
        icon.overrideSprite = null;

        // For WorldId 3 this reads config entry 2 and shows its UnlockDistance. WorldId 0 or less
        // leaves the label as it is.
        if(WorldId > 0)
        {
            var w = ConfigData.Current.WorldsConfig.GetById(WorldId - 1);

            if (w != null)
            {
                distanceLabel.text = w.UnlockDistance.ToString();
            } 
        }
             

        highLightPt.SetActive(false);

        // Start runs once per component, so exactly one click listener is added.
        button.onClick.AddListener(ButtonClicked);

    }

    public void SetEnabledHighlight(bool flag)
    {
        highLightPt.SetActive(flag);
    }

    public void SetForCurrentWorld()
    {
        icon.overrideSprite = unlockedSprite;
        button.interactable = true;
        // A current or unlocked world above 1 hides its distance block. For world 1 these methods
        // leave the block in whatever state it already has.
        if(WorldId > 1)
        {
            distanceBlock.SetActive(false);
        }

        SetEnabledHighlight(false);
    }

    public void SetForUnlockedWorld()
    {
        icon.overrideSprite = unlockedSprite;
        button.interactable = true;
        if (WorldId > 1)
        {
            distanceBlock.SetActive(false);
        }

        SetEnabledHighlight(false);
    }

    /// <summary>
    /// A locked world shows the distance that unlocks it; world 1 has no previous world and hides
    /// the block.
    /// </summary>
    public void SetForLockedWorld()
    {
        icon.overrideSprite = null;
        button.interactable = false;
        // The block is shown first and then hidden again for world 1 or below, so its final state
        // depends only on WorldId.
        distanceBlock.SetActive(true);
        if (WorldId <= 1)
        {
            distanceBlock.SetActive(false);
        }

        SetEnabledHighlight(false);
    }
  
    public void ButtonClicked()
    {
        mapScreen.ClickedToWorld(WorldId);
    }
}
