/*
 * Runs the end-of-round panel. SetFinishState has to come before Show: it sets the localized
 * title, the win or loss banner and the reward shown both plain and doubled, and on a loss counts
 * toward an interstitial. Show plays the open animation and enables the double button only when a
 * rewarded video is ready. Either button disables both buttons, pays out, hides the panel and
 * returns the manager to the menu after 800 ms.
 */
using System;
using I2.Loc;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class GameOverUI : MonoBehaviour {

  [SerializeField] Text title;
  [SerializeField] private Text reward;
  [SerializeField] Button buttonCollect;
  [SerializeField] Button buttonDoubleClick;
  [SerializeField] Text doubleAmountLabel;
  [Inject] GamePlayManager manager;
  [Inject] GameData gameData;
  [SerializeField] Animator animator;
  [SerializeField] Image titleBack;
  [SerializeField] Sprite winSprite;
  [SerializeField] Sprite loseSprite;
  int coins;
  int loseCnt = 0;
  bool showInt;
  bool firstTime = true;
  // Use this for initialization
  void Start () {
        buttonCollect.onClick.AddListener(OnButtonClick);
        buttonDoubleClick.onClick.AddListener(OnDoubleButtonClick);
        firstTime = gameData.tutorialIsNeeded;
    }


    public void Show()
    {
        animator.SetTrigger("show");
        buttonDoubleClick.interactable = BaiduAdManager.IsRewardVideoAvailable();
        buttonCollect.interactable = true;
        // From the second launch on, every opening of the panel also requests the rating dialog.
        if(gameData.launchCount > 1)
            PELRINEX.AppRater.ShowRatingDialog();
    }
    void OnButtonClick(){
        // The first press of either button pays; both stay off until the panel opens again.
        buttonCollect.interactable = buttonDoubleClick.interactable = false;
        gameData.AddCoins(coins);
        animator.SetTrigger("hide");
        if(showInt)
            BaiduAdManager.ShowInterstital();
     
        MoveToMenuDelayed();
      SFX.Collect();
    }

    void OnDoubleButtonClick(){
        buttonCollect.interactable = buttonDoubleClick.interactable = false;
        // Coins are paid whether or not the video finishes: double on success, the base amount
        // otherwise.
        BaiduAdManager.ShowRewardedVideo((result) =>
        {
            if (result)
            {
                gameData.AddCoins(coins * 2);

            }
            else
            {
                gameData.AddCoins(coins);
            }
            animator.SetTrigger("hide");
            MoveToMenuDelayed();
            SFX.Collect();
        });
    }

    private void MoveToMenuDelayed(){
        // The delay lets the hide animation play before the state switches to the menu.
        Observable.Timer(TimeSpan.FromMilliseconds(800)).
            Subscribe(a =>{
                manager.SetState(GamePlayManager.State.Menu);
            });

    }

    public void SetFinishState(GamePlayManager.FinishState finishState, int aCoins)
    {
        
        var isWin = false;
        switch (finishState)
        {
            case GamePlayManager.FinishState.PlayerCrashed:
                title.text = LocalizationManager.GetTermTranslation("OH_NO");
                break;
            case GamePlayManager.FinishState.PlayerLost:
                title.text = LocalizationManager.GetTermTranslation("OH_NO");
                break;
            case GamePlayManager.FinishState.PlayerUnderpower:
               title.text = LocalizationManager.GetTermTranslation("OH_NO");

                break;
            case GamePlayManager.FinishState.PlayerWon:
                title.text = LocalizationManager.GetTermTranslation("YOU_WON");
                isWin = true;
                break;
        }
        // Only losses count toward the interstitial; a win leaves the counter untouched.
        if (!isWin){
            CheckAndShowAd();
            titleBack.overrideSprite = loseSprite;
        }
        else{
            titleBack.overrideSprite = winSprite;
        }
    
        coins = aCoins;
        reward.text = aCoins.ToString();
        doubleAmountLabel.text = (aCoins * 2).ToString();
    }

    private void CheckAndShowAd(){
        showInt = false;
        loseCnt++;
    
        // Every third loss sets showInt and restarts the count, e.g. losses 1 and 2 leave it false
        // and loss 3 sets it; the interstitial is shown only on a plain collect.
        if (loseCnt == 3)
        {
            showInt = true;
            loseCnt = 0;
        } 
    } 
}
