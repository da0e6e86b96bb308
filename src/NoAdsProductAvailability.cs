/*
 * Hides this GameObject while premium mode is on. It reacts to changes of
 * GameData.Instance.PremiumMode and also applies the current value at once in Awake.
 */
using UnityEngine;
using UniRx;

public class NoAdsProductAvailability : MonoBehaviour
{
    void Awake()
    {
        GameData.Instance.ObserveEveryValueChanged(a => a.PremiumMode).Subscribe(_SwitchNoAdsIcon).AddTo(this);

        _SwitchNoAdsIcon(GameData.Instance.PremiumMode);
        Debug.LogFormat("<color=green>{0} {1}</color>", "NoAdsProductAvailability -> Awake: Premium", GameData.Instance.PremiumMode);
    }
    void _SwitchNoAdsIcon(bool isPremium)
    {
        gameObject.SetActive(!isPremium);
    }
}
