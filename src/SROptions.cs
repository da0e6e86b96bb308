/*
 * Debug options object exposing coin, upgrade, progress, ad and camera controls grouped by
 * Category attributes. One static instance is created here, and its InventoryManager and GameData
 * fields are filled by the Zenject container.
 */
using System;
using System.ComponentModel;
using lornelin.inventory.core;
using Zenject;

public class SROptions
{
	[Inject]
	InventoryManager manager;
    [Inject]
	GameData gameData;

    static readonly SROptions _current = new SROptions();
    public static SROptions Current { get { return _current; } }

    /// <summary>
    /// These attribute classes carry metadata only: a min and max range, a step increment, a sort
    /// priority and a display name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        public readonly double Max;
        public readonly double Min;
        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }
 
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute
    {
        public readonly double Increment;
        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }
 
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class SortAttribute : Attribute
    {
        public readonly int SortPriority;
        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }

    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public readonly string Name;
        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }


	[NumberRange(0, 999999)]
	[Category("Amount")]
	public int Coins
	{
		// Reads and writes the injected GameData directly, so it works only after injection has
		// filled gameData.
		get { return gameData.Coins; }
		set { gameData.Coins = value; }
	}
 
    [Category("Amount")]
    public void ItsOver9000() => gameData.Coins += 99999;

	[Category("Force Update")]
	public void AllPlus11()
	{
		// Eleven rounds of three upgrades each give 33 upgrades; Offline is not part of the loop.
		for (int i = 0; i < 11; i++)
		{
			Tries();
			Speed();
			Boost();
		}
	} 
	[Category("Force Update")]
	public void Tries() => ForceUpgrade(InventoryTypes.Tries);
	[Category("Force Update")]
	public void Speed() => ForceUpgrade(InventoryTypes.Speed);
	[Category("Force Update")]
	public void Boost() => ForceUpgrade(InventoryTypes.Boost);
	[Category("Force Update")]
	public void Offline() => ForceUpgrade(InventoryTypes.Offline);

	private void ForceUpgrade(InventoryTypes type)
	{
		// Grants exactly the next upgrade's price in coins and only then calls Upgrade, so the
		// price read matches the level being bought.
		gameData.AddCoins(manager.GetByKey(type).GetNextUpgradePrice());
		manager.Upgrade(type);
	}
	
	[Category("Progress")]
	public void ResetProgress() => GameData.Instance.Reset();
	[Category("Progress")]
	public void Advance() => GameData.Instance.SetDistance(9999, false);
	

	[Category("Ads")]
	public void LoadInterstitial() => BaiduAdManager.RequestInterstitialAd();
	[Category("Ads")]
	public void LoadVideo() => BaiduAdManager.RequestVideoAd();
	[Category("Ads")]
	public void LoadBanner() => BaiduAdManager.RequestBannerAd();
	[Category("Ads")] 
	public void ShowBanner() => BaiduAdManager.ShowBannerAd();
	[Category("Ads")]
	public void HideBanner() => BaiduAdManager.HideBannerAd();
	[Category("Ads")]
	public void ShowVideoAd() => BaiduAdManager.ShowRewardedVideo(null);
	
	
	[Category("Camera View")]
	public Boolean isEnabled { get; set; }
	
	/// <summary>
	/// NumberRange sets ranges of 11 to 40, 22 to 60 and 300 to 400; these auto-property setters
	/// raise no PropertyChanged event themselves.
	/// </summary>
	[NumberRange(11, 40)]
	[Category("Camera View")]
	public float camPosY { get; set; }
    
	[NumberRange(22, 60)]
	[Category("Camera View")]
	public float camRotX { get; set; }
    
	[NumberRange(300, 400)]
	[Category("Camera View")]
	public float camFarPlane { get; set; }


    public event SROptionsPropertyChanged PropertyChanged;
    /// <summary>
    /// Raises PropertyChanged with the given name only when a handler is attached; callers must
    /// invoke it after a change for listeners to hear of it.
    /// </summary>
    public void OnPropertyChanged(string propertyName)    {
        if (PropertyChanged != null) {
            PropertyChanged(this, propertyName);
        }
    }
}
