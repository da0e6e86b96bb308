/*
 * Drives one upgrade button for an inventory type. Init binds it to the matching InventoryItem,
 * wires the click to buy the next level, and refreshes the price, level text and availability
 * whenever the coins, the current world or the game state change. UpgradesBlock calls Init, and
 * UpdateView needs item set before it runs.
 */
using I2.Loc;
using lornelin.inventory.core;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>
/// Скрипт, отвечающий за отображение кнопок с улучшениями машины
/// </summary>
public class UpgradeButtonUI : MonoBehaviour
{
    [SerializeField] private Button button;
    [SerializeField] private Text priceLabel;
    [SerializeField] private InventoryTypes type;
    [SerializeField] private Text levelLabel;
    [SerializeField] private Image notification;

    InventoryItem item;

    GameData gameData;

    [Inject] InventoryManager inventory;
    [Inject] GamePlayManager gpManager;

    /// <summary>
    /// Инициализация, подписка на события 
    /// </summary>
    public void Init()
    {
        gameData = GameData.Instance;
        item = inventory.GetByKey(type);

        button.onClick.AddListener(OnUpgradeClick);

        // UniRx polls these values each frame; AddTo ties the subscriptions to the GameObject so
        // they end when it is destroyed.
        gameData.ObserveEveryValueChanged(a => a.Coins).Subscribe(a => UpdateView()).AddTo(gameObject);
        // CurrentWorld is compared by reference, so this fires when a different world entry
        // becomes current.
        gameData.ObserveEveryValueChanged(a => a.CurrentWorld).Subscribe(a => UpdateItem()).AddTo(gameObject);

        // Removed again in OnDestroy.
        gpManager.OnEnteringState += GpManager_OnEnteringState;

        UpdateView();


        gameData.ObserveEveryValueChanged(a => a.CurrentWorld).Subscribe(a => ShowChanges()).AddTo(gameObject);
    }

    private void OnDestroy()
    {
        gpManager.OnEnteringState -= GpManager_OnEnteringState;
    }

    private void UpdateItem()
    {
        UpdateView();
    }

    private void ShowChanges()
    {
        if (gameData.CurrentWorld != null)
            Debug.LogWarning(gameData.CurrentWorld.ToString());
    }

    private void GpManager_OnEnteringState(GamePlayManager.State obj)
    {
        UpdateView();
    }

    /// <summary>
    /// Обработка нажатия кнопки улучшения
    /// </summary>
    void OnUpgradeClick()
    {
        // Purchase rules live in the inventory item; the coin change a purchase causes refreshes
        // the view through the Coins subscription.
        item.Upgrade();
        SFX.PowerUp();
    }


    /// <summary>
    /// Обновляет виджет кнопки улучшения на экране - цена, текущий уровень и тд
    /// </summary>
    void UpdateView()
    {
        priceLabel.text = item.GetNextUpgradePrice().ToString();

        if (type == InventoryTypes.Tries) // max = maxUpgrades + baseValue
        {
            // Tries shows its value against the base plus the upgrade count; a value of 14 with
            // base 12 and 3 upgrades reads "14/15".
            levelLabel.text = item.GetValueAsInt() + "/" + (item.Info.MaxUpgrades + item.Info.BaseValue);
        }
        else if (item.Info.MaxUpgrades > 0)
        {
            // Capped items show one-based levels, so level 0 of 4 upgrades reads "1/5"; uncapped
            // items show the localized LVL term and the level.
            levelLabel.text = (item.CurrentProgressLevel + 1) + "/" + (item.Info.MaxUpgrades + 1);
        }
        else
        {
            levelLabel.text = LocalizationManager.GetTermTranslation("LVL") + " " + (item.CurrentProgressLevel + 1);
        }

        // The button and its notification badge both follow IsAbleToPurhcase.
        button.interactable = item.IsAbleToPurhcase();
        if (notification != null)
        {
            notification.gameObject.SetActive(item.IsAbleToPurhcase());
        }
    }

}
