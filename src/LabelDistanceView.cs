/*
 * Mirrors the player's travel distance into a label, polled each frame and written whenever it
 * changes.
 */
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class LabelDistanceView : MonoBehaviour {

    [Inject]
    PlayerCharacter player;
    [SerializeField] private Text uiLabel;
  // Use this for initialization
  void Start () {
        player.ObserveEveryValueChanged(x => x.TravelDistance)
        .SubscribeToText(uiLabel);
    }
}
