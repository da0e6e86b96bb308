/*
 * Shows the amount of the Tries inventory item. The item's CurrentProgressLevel is polled every
 * Update frame, and whenever it changes the text is rewritten with the item's integer value.
 * AddTo(this) ends the subscription when this object is destroyed.
 */
using lornelin.inventory.core;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

public class TriesCountUI : MonoBehaviour
{
    private Text text;

    private InventoryItem item;

    [Inject]
    private InventoryManager inventory;

    private void Start()
    {
        text = GetComponent<Text>();

        item = inventory.GetByKey(InventoryTypes.Tries);

        if (text != null)
        {
            item.ObserveEveryValueChanged(i => i.CurrentProgressLevel, FrameCountType.Update, false)
            .Subscribe(Set).AddTo(this);
        }
    }

    private void Set(int lvl)
    {
        // The level passed in is ignored; the text always shows the item's own integer value.
        text.text = item.GetValueAsInt().ToString();
    }


}
