/*
 * Plays the click sound whenever the sibling Button is clicked while interactable; objects without
 * a Button stay silent.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonSoundClick:MonoBehaviour
{
    Button btn;
     void Start()
    {
        btn = GetComponent<Button>();
        if(btn != null) btn.onClick.AddListener(btnClick);
    }

    private void btnClick()
    {
        if (btn != null && !btn.IsInteractable())
            return;
        SFX.Click();
    }
}
