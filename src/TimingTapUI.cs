/*
 * Draws the tap timing bar. Every frame the knob moves with the model's CurrentAmount, while the
 * two zone fills are sized only once, at Start, from the player's current config.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TimingTapUI : MonoBehaviour
{

    [SerializeField]
    private RectTransform knob;
    [SerializeField]
    private RectTransform parentContainer;
    [SerializeField]
    private Image zoneNormal, zoneBoost;

    [Inject]
    private PlayerCharacter player;

    private IModelInput model;

    private void Start()
    {
        model = player.TapTapModel;

        UpdateZones();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateKnob();
    }

    private void UpdateKnob()
    {
        float width = parentContainer.sizeDelta.x;
        Vector3 vector = Vector3.zero;
        // Maps CurrentAmount 0..1 across the container around its centre. For example, a width of
        // 400 and an amount of 0.75 give x = 300 - 200 = 100.
        vector.x = model.CurrentAmount * width  - width * 0.5f;

        knob.localPosition = vector;
    }

    private void UpdateZones()
    {
        float normalTime = player.PlayerCore.CurrentConfig.GoodTapTiming;
        float perfectTime = player.PlayerCore.CurrentConfig.PerfectTapTiming;
        float maxTime = player.PlayerCore.CurrentConfig.TimeToTap;

        // The normal zone covers both the good and the perfect windows. For example, Good 0.2,
        // Perfect 0.1 and TimeToTap 1 give a normal fill of 0.3 and a boost fill of 0.1.
        float normalFill = (normalTime + perfectTime) / maxTime;
        float perfectFill = perfectTime / maxTime;

        zoneNormal.fillAmount = normalFill;
        zoneBoost.fillAmount = perfectFill;
    }
}
