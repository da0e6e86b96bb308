/*
 * Sets the sibling Text's font style from the I2 Localization language code: normal for Russian
 * ("ru"), bold for any other code.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class BoldSwitcher : MonoBehaviour
{
    public BoldSwitcher()
    {
    }
    
    public void Start()
    {
        // The style is set only once, at Start, so a language change made later leaves it as it
        // was.
        switch (I2.Loc.LocalizationManager.CurrentLanguageCode)
        {
            case "ru":
                GetComponent<Text>().fontStyle = FontStyle.Normal;
                break;
            default:
                GetComponent<Text>().fontStyle = FontStyle.Bold;
                break;
        }
    }
}
