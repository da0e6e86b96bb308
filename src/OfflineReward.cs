/*
 * Runs the daily reward popup and its payout. RewardCheck asks the shared dailyReward whether a
 * reward is due; if so it fills in the days row and amounts, shows the popup now in the menu or at
 * the next switch to the menu, and polls each second for a rewarded video for the double button.
 * After each check a one-shot timer is armed with the wait the check computed. Collecting pays
 * out, advances the streak and flies coin particles to the target.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System;
using I2.Loc;
using System.Collections;
using System.Timers;
using Zenject;

public class OfflineReward : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem coinsParticles;
    [SerializeField]
    public Transform Target;
    [SerializeField]
    public float particleSpeed;
    [SerializeField]
    public Text rewardText;
    [SerializeField]
    private Text doubleRewardText;
    [SerializeField]
    private Button doubleRewardButton;
    [SerializeField]
    private Button rewardButton;
    [Inject] private GamePlayManager manager;
    [SerializeField] private DaysController daysController;

    /// <summary>
    /// This buffer caps both the burst size and each frame's particle read at 50.
    /// </summary>
    private static ParticleSystem.Particle[] particles = new ParticleSystem.Particle[50];
    WaitForSeconds sec = new WaitForSeconds(1); 
    private CanvasGroup cg;
    private Canvas canvas;
    private int reward;
    private Timer checkDailyTimer;
    private bool isCheckingAd;
    private Coroutine adCheckingRoutine;
    private bool isShown;
    private bool showInNextMenu;

    // Use this for initialization
    private void Awake(){
        cg = GetComponent<CanvasGroup>();
        canvas = GetComponent<Canvas>();
        isShown = false;
        rewardButton.onClick.AddListener(Collect);
        doubleRewardButton.onClick.AddListener(CollectDouble);
    }

    void Start()
    {
      manager.StateChangeAsObservable().Subscribe(OnManagerStateChange);
        PrepareTimer();
        isCheckingAd = false;
        RewardCheck();
    }

   

    private void RewardCheck(){
        // CheckDailyReward also sets dailyRewardVal, may reset dayNumber and updates
        // timeToShiftCheck, so every value read below comes from this call.
        if (GameData.Instance.dailyReward.CheckDailyReward())
        {
            BaiduAdManager.RequestVideoAd();
            daysController.SetCurrentDayToCollect(GameData.Instance.dailyReward.dayNumber);
            SetReward(GameData.Instance.dailyReward.dailyRewardVal);
            if (manager.CurrentState == GamePlayManager.State.Menu) {
                Show();
            }
            else {
                showInNextMenu = true;
            }
            // The flag keeps repeated checks from starting a second polling coroutine while one is
            // running.
            if (!isCheckingAd)
            {
                adCheckingRoutine = StartCoroutine(CheckAdAvailability());
            }
        }
            
        ReSetupTimer();
    }

    void Show(){
        if (cg == null || canvas == null)
        {
            return;
        }
        GameData.Instance.showingDaily = true; 
        BaiduAdManager.HideBannerAd();
        rewardButton.interactable = true;
        canvas.enabled = true;
        cg.interactable = true;
        cg.blocksRaycasts = true;
        cg.alpha = 1f;
        isShown = true;
    }

    void Hide()
    {
        if (cg == null || canvas == null)
        {
            return;
        }
        GameData.Instance.showingDaily = false;
        BaiduAdManager.ShowBannerAd();
        cg.interactable = false;
        cg.blocksRaycasts = false;
        cg.alpha = 0f;
        canvas.enabled = false;
        isShown = false;
    }


    void SetReward(int r)
    {
        reward = r;
        rewardText.text = reward.ToString();
        doubleRewardText.text = (reward * 2).ToString();
    }

    public void Collect()
    {
        GameData.Instance.AddCoins(reward);
        GameData.Instance.IsDailyUpdateNeeded(true);
        
        PlayCollectAndClose();
    }

    public void CollectDouble()
    {
        // The video result decides between double and base pay; either way coins are granted and
        // the popup closes.
        BaiduAdManager.ShowRewardedVideo((bool isReward) =>
        {
            if (isReward)
            {
                Analytic.ClaimDoubleReward();
                GameData.Instance.AddCoins(reward * 2);
            }
            else
            {
                GameData.Instance.AddCoins(reward);
            }
	      
            GameData.Instance.IsDailyUpdateNeeded(true);

            PlayCollectAndClose();
        });
    }

    private void PlayCollectAndClose(){
        rewardButton.interactable = false;
        doubleRewardButton.interactable = false;

        // dayNumber is read before dailyReward.Collect advances it, so the cell marked is the one
        // just paid; the cell's callback runs immediately and starts the particle coroutine.
        daysController.Collect(GameData.Instance.dailyReward.dayNumber, () =>
        {
            Observable.FromCoroutine(PlayEffectAndClose).Subscribe();
        });

        
        // timeToShiftCheck still holds the full day set by the successful check, so ReSetupTimer
        // makes the timer wait a day from now.
        GameData.Instance.dailyReward.Collect();
        ReSetupTimer();

        StopAdCheckingRoutine();
        SFX.Collect();
    }

    IEnumerator PlayEffectAndClose()
    {
        // All 50 buffer slots are emitted at once, and the popup hides as the coins start to fly.
        coinsParticles.Emit(particles.Length);
        Hide();
        while (coinsParticles.isPlaying)
        {
            int count = coinsParticles.GetParticles(particles);

            for (int i = 0; i < count; ++i)
            {
                ParticleSystem.Particle particle = particles[i];

                // A particle farther than 0.1 units moves deltaTime*particleSpeed of the remaining
                // gap each frame, e.g. speed 5 at 0.02 s closes 10% per frame.
                float d = Vector3.Distance(Target.position, particle.position);

                if (d > 0.1f)
                {
                    particle.position = Vector3.Lerp(particle.position, Target.position, Time.deltaTime * particleSpeed);
                    particles[i] = particle;
                }
            }

            coinsParticles.SetParticles(particles, count);
           
            yield return null;
        }
    }

    void OnApplicationFocus(bool hasFocus)
    {
        if (!hasFocus)
        {
            // Losing focus, pausing and quitting each stamp the last activity time, which
            // CheckDailyReward uses for both the gap check and the reward size.
            GameData.Instance.UpdateLastActivityTime();
        }
    }

    void OnApplicationPause(bool isPaused)
    {
        if (isPaused)
        {
            GameData.Instance.UpdateLastActivityTime();
        }
        else if(!isShown)
        {
            // On resume, a hidden popup rechecks at once, which also rearms the timer.
            RewardCheck();
		}
	}

    void OnApplicationQuit()
    {
        GameData.Instance.UpdateLastActivityTime();
    }

    private IEnumerator CheckAdAvailability()
    {
        isCheckingAd = true;
        // Polls once a second; the loop ends only when a video is ready or the routine is stopped.
        do
        {
            if (!BaiduAdManager.IsRewardVideoAvailable())
                yield return sec;
            else
            {
                doubleRewardButton.interactable = true;
                isCheckingAd = false;
                yield break;
            }
        }
        while (true);
    }

    private void StopAdCheckingRoutine()
    {
        if(adCheckingRoutine != null || isCheckingAd)
        {
            StopCoroutine(adCheckingRoutine);
            adCheckingRoutine = null;
            isCheckingAd = false;
        }
    }

    private void ReSetupTimer()
    {
        if (checkDailyTimer == null) return;
        checkDailyTimer.Stop();
        // timeToShiftCheck is in seconds and Interval in milliseconds, hence the scaling.
        checkDailyTimer.Interval = GameData.Instance.dailyReward.timeToShiftCheck * Constants.TimeConstants.MS_IN_SEC;
        checkDailyTimer.Start();
    }

    private void PrepareTimer()
    {
        checkDailyTimer = new Timer();
        checkDailyTimer.AutoReset = false;
        checkDailyTimer.Elapsed += OnCheckRewardTimerElapsed;
    }

    private void OnCheckRewardTimerElapsed(System.Object sender, ElapsedEventArgs e)
    {
        // Elapsed runs on a thread-pool thread, and the check uses the engine, so it runs on the
        // main loop.
        MainThreadDispatcher.Post(_ => RewardCheck(), null);
    }

    void OnDestroy()
    {
        checkDailyTimer?.Dispose();
    }

    private void OnManagerStateChange(GamePlayManager.State newState)
    {
        // A reward found outside the menu waits here for the next switch to Menu.
        if (newState != GamePlayManager.State.Menu)return;
        if (showInNextMenu)
        {
            showInNextMenu = false;
            Show();
        }
    }
}
