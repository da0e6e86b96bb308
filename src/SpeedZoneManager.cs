/*
 * Lays out speed-zone markers along the track each time play begins. On a switch to Play it
 * returns any earlier markers to the pool. Then, if the player's tap model is a DistanceTapModel,
 * it spawns one marker per block, sizes the marker from the block's tap zones and spaces the
 * blocks evenly.
 */
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Zenject;

public class SpeedZoneManager : MonoBehaviour {

    [SerializeField] private PathologicalGames.SpawnPool zonesPool;
    [Inject] private GamePlayManager manager;
    [Inject] private PlayerCharacter player;
    [SerializeField] private Transform currentViewPrefab;
    List<SpeedZoneView> sceneZones;
    // Use this for initialization
    void Start () {
        sceneZones = new List<SpeedZoneView>(15);

        manager.StateChangeAsObservable().Subscribe(OnGamePlayStateChange);
    }

    private void OnGamePlayStateChange(GamePlayManager.State newState){
        if (newState != GamePlayManager.State.Play)return;
        CreateZones();
    }

    private void ClearSceneZones()
    {
        foreach (var item in sceneZones){
            zonesPool.Despawn(item.transform);
        }
        sceneZones.Clear();
    }

    private void CreateZones()
    {
        if(sceneZones.Count > 0)
            ClearSceneZones();
        var tapController = player.TapTapModel as DistanceTapModel;
        if (tapController == null){
            Debug.LogError("SpeedZone manager could only work with DistanceTapModel. Please consider to remove it from scene");
            return;
        }

        // The finish distance is split into Tries + 4 equal gaps, and block i (counting from 1)
        // sits at i gaps, e.g. finish 100 with 1 try gives gaps of 20 and blocks at 20, 40, 60;
        // that distance is also written back to the block.
        var spaceBetweenSpeedPoints = manager.FinishLine / 
            (GameData.Instance.CurrentWorld.GetItem(InventoryTypes.Tries) + 3 + 1);
        int i = 0;
        foreach (var item in tapController.Blocks)
        {
            i++;
            var zone = zonesPool.Spawn(currentViewPrefab);
            var script = zone.GetComponent<SpeedZoneView>();
            script.SetSizes(item.GoodTapZone, item.PerfectTapZone);
            item.PlaceDistance = spaceBetweenSpeedPoints * i;
            script.PlaceOnZ(item.PlaceDistance);
            sceneZones.Add(script);
        }
        
    }

    // Update is called once per frame
    void Update () {
        if (player.CurrentState == PlayerCharacter.State.Running) {

        }
    }
}
