/*
 * Switches between upgrade tabs: button i shows tab i, enlarges that button and resets the
 * previously chosen one, and Start initializes each tab's UpgradeButtonUI before opening the first
 * tab.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UpgradesBlock : MonoBehaviour
{
    [SerializeField]
    private List<Button> buttons;
    [SerializeField]
    private List<Image> tabs;

    /// <summary>
    /// -1 means no tab has been chosen yet, and ChangeButtonScale skips that value.
    /// </summary>
    int prevTabIdx = -1;

    Vector3 incrScale = new Vector3(1.1f, 1.1f, 1.1f);

    void Start()
    {
        int i = 0;
        
        prevTabIdx = -1;
        foreach (var btn in buttons)
        {
            // A copy of i for the closure; capturing i itself would give every button the final
            // count.
            var idx = i;
            btn.onClick.AddListener(delegate { ShowTab(idx); });

            // Needs a tab for every button, each with an UpgradeButtonUI child.
            tabs[i].GetComponentInChildren<UpgradeButtonUI>().Init();//инициализация UpgradeButtonUI

            i++;
        }
        buttons[0].onClick.Invoke();
    }

    void ShowTab(int idx)
    {
        try
        {
            foreach (var tab in tabs)
            {
                tab.gameObject.SetActive(false);
            }
            tabs[idx].gameObject.SetActive(true);

            ChangeButtonScale(prevTabIdx, false);
            ChangeButtonScale(idx);

            prevTabIdx = idx;

            SFX.Click();
        }
        catch (System.Exception)
        {
            // An index with no tab or button is logged here instead of being thrown.
            Debug.LogError("IDX:" + idx);
        }

    }

    void ChangeButtonScale(int index, bool incr = true)
    {
        if (index < 0)
        {
            return;
        }
        buttons[index].transform.localScale = incr ? incrScale : Vector3.one;
    }
}
