/*
 * Shows the tap counter only while the player is in the Running state. The label is refreshed on
 * every tap count change and again on entering Running.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Zenject;
public class TriesLabelUI : MonoBehaviour
{
    [SerializeField]
    private Text label;

    [Inject]
    private PlayerCharacter player;

    private void Start()
    {
        label.enabled = false;
        player.TapCountChangeAsObservable().Subscribe((a) =>
        {
            UpdateLabel();
        });    
        player.StateChangeAsObservable().Subscribe((state) =>
        {
            if(state == PlayerCharacter.State.Running)
            {
                label.enabled = true;
                UpdateLabel();
            }
            else
            {
                label.enabled = false;
            }
        });
    }

    private void UpdateLabel()
    {
        // Adding 1 shows the upcoming tap as 1-based: a TapCount of 0 with 5 taps in total reads
        // "1/5".
        label.text = (player.TapCount + 1) + "/" + player.PlayerCore.CurrentConfig.GetTapsAmount();
    }
}
