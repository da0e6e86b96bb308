/*
 * Shows one competitor skin per world and segment, switching on Start and whenever the game
 * manager enters the Menu state.
 */
using System.Collections.Generic;
using UnityEngine;
using Zenject;

public class CompetitorSkeener : MonoBehaviour
{
    [Inject]
    private GamePlayManager manager;
    public List<GameObject> skins = new List<GameObject>();
    private int prevSkin;
    private int skinId
    {
        get
        {
            // Five segments per world: world 2, segment 3 gives 3 + 5 = 8. The result is clamped
            // to 0..24, so the list needs enough entries for that index.
            return Mathf.Clamp(manager.CurrentSegmentId + (manager.CurrentWorldId - 1) * 5, 0, 24);
        }
    }

    void Start()
    {
        manager.OnEnteringState += Manager_OnEnteringState;

        SwapSkin();
    }

    private void Manager_OnEnteringState(GamePlayManager.State state)
    {
        if (state == GamePlayManager.State.Menu)
        {
            SwapSkin();
        }
    }

    private void RefreshSkin()
    {
        foreach (var item in skins)
        {
            item.SetActive(false);
        }
        skins[skinId].SetActive(true);
    }

    private void SwapSkin()
    {
        skins[prevSkin].SetActive(false);
        prevSkin = skinId;
        skins[prevSkin].SetActive(true);
    }
}
