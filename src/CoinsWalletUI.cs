/*
 * Shows the coin total and animates it toward each new value. Start seeds the label and counted
 * value from GameData, then polls Coins every frame and passes each change to OnCoinsChange. A
 * one-second DOTween counts latestAmount toward the target and rewrites the label on each step; a
 * change that arrives mid-count retargets the running tween instead of starting a second one. When
 * counting ends, the shake object gets a scale punch.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class CoinsWalletUI : MonoBehaviour {

    [SerializeField] private Text coinsLabel;
    [SerializeField] private Transform shakeObject; 
    int latestAmount;
    int NewAmount{
        get{return newAmount;}
    }
    int newAmount;
    Tweener tween;
    
    // Use this for initialization
    void Awake()
	{
	}

	void Start () {
        latestAmount = GameData.Instance.Coins;
        coinsLabel.text = GameData.Instance.Coins.ToString();
        GameData.Instance.ObserveEveryValueChanged(a => a.Coins)
                        .Subscribe(OnCoinsChange).AddTo(this);
    }

    private void OnCoinsChange(int coins)
    {
        newAmount = coins;
        if (tween != null && tween.IsPlaying()){
            // With snapStartValue true the count restarts from the value now shown, e.g. a change
            // to 150 while the label reads 120 counts 120 to 150 over a fresh second.
            tween.ChangeEndValue(newAmount, 1f, true).OnComplete(() =>
                                                                 {
                                                                     latestAmount = coins;
                                                                     shakeObject.localScale = Vector3.one;
                                                                     shakeObject.DOPunchScale(Vector3.one * 1.05f, 0.8f);
                                                                 });
        }
        else {
            tween = DOTween.To(() => latestAmount, (x) =>
            {
                latestAmount = x;
                coinsLabel.text = latestAmount.ToString();
            }, NewAmount, 1f).OnComplete(() =>
                                         {
                                             latestAmount = coins;
                                             shakeObject.localScale = Vector3.one;
                                             shakeObject.DOPunchScale(Vector3.one*1.05f, 0.8f);
                                         });
        }
    }

    private void PunchVFX()
    {
        
    }
}
