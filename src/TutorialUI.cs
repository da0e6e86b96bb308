/*
 * Runs a one-time tutorial when GameData asks for it and otherwise destroys itself at once. While
 * it runs, manager state changes show or hide the popup. A coroutine waits for the tap model to
 * reach Good, prompts a tap while time eases to 0, then praises the tap. It repeats the same steps
 * for Perfect, clears the flag and destroys the object. Show and Hide also set timeScale, the
 * showingTutorial flag and the banner ad.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TutorialUI : MonoBehaviour
{
    [SerializeField]
    private Text messageText;

    [SerializeField]
    private GameObject popUp;

    [Inject]
    private GamePlayManager manager;

    [Inject]
    private PlayerCharacter player;

    private DistanceTapModel tapModel;

    private void Start()
    {
        // Hide also resets timeScale to 1 and sets showingTutorial to false before anything else
        // starts.
        Hide();

        if (GameData.Instance.tutorialIsNeeded)
        {
            manager.StateChangeAsObservable().Subscribe(OnManagerStateChange).AddTo(this);

            tapModel = player.TapTapModel as DistanceTapModel;

            StartCoroutine(TutorialSequence());
        }
        else
        {
            Destroy(gameObject);
        }
    }

   private IEnumerator TutorialSequence()
    {
        yield return new WaitUntil(() => tapModel.CurrentStatus.State == ModelInputState.Good);

        ShowMessage("TAP");

        // Eases the time scale to 0 over 0.125 s of real time (SetUpdate(true): the tween ignores
        // the time scale it sets) instead of freezing abruptly. The tap wait below does not depend
        // on game time.
        DOTween.To(() => Time.timeScale, (ts) =>
        {
            Time.timeScale = ts;
        }, 0f, 0.125f).SetUpdate(true);

        // WaitUntil is polled every frame even while timeScale is 0. GetMouseButtonDown is true
        // only on the frame of the press.
        yield return new WaitUntil(() => Input.GetMouseButtonDown(0));

        DOTween.To(() => Time.timeScale, (ts) =>
        {
            Time.timeScale = ts;
        }, 1f, 0.125f).SetUpdate(true);

        ShowMessage("GOOD");

        // WaitForSeconds counts scaled time, so the 2 s pass mostly after timeScale has eased back
        // toward 1.
        yield return new WaitForSeconds(2);

        Hide();

        // Waiting for Normal first means the second prompt needs a new entry into Perfect.
        yield return new WaitUntil(() => tapModel.CurrentStatus.State == ModelInputState.Normal);
        yield return new WaitUntil(() => tapModel.CurrentStatus.State == ModelInputState.Perfect);

        ShowMessage("TAP");

        DOTween.To(() => Time.timeScale, (ts) =>
        {
            Time.timeScale = ts;
        }, 0f, 0.125f).SetUpdate(true);

        yield return new WaitUntil(() => Input.GetMouseButtonDown(0));

        DOTween.To(() => Time.timeScale, (ts) =>
        {
            Time.timeScale = ts;
        }, 1f, 0.125f).SetUpdate(true);

        ShowMessage("PERFECT");

        yield return new WaitForSeconds(2);

        Hide();

        GameData.Instance.tutorialIsNeeded = false;

        Destroy(gameObject);
    }

    private void ShowMessage(string message)
    {
        messageText.gameObject.SetActive(true);
        this.messageText.text = message;
    }

    private void OnManagerStateChange(GamePlayManager.State newState)
    {
        switch (newState)
        {
            default:
                break;
            case GamePlayManager.State.Menu:
                Hide();
                break;
            case GamePlayManager.State.Play:
                Show();
                break;
        }
    }

    public void Show()
    {
        this.messageText.gameObject.SetActive(true);
        this.popUp.gameObject.SetActive(true);

        // Unlike the tutorial's easing, Show freezes game time at once; Hide puts both timeScale
        // and the flag back.
        Time.timeScale = 0;
        GameData.Instance.showingTutorial = true;

        BaiduAdManager.HideBannerAd();
    }

    public void Hide()
    {
        this.messageText.gameObject.SetActive(false);
        this.popUp.gameObject.SetActive(false);

        Time.timeScale = 1;

        GameData.Instance.showingTutorial = false;

        BaiduAdManager.ShowBannerAd();
    }
}
