/*
 * At Start, when the system language is Japanese, replaces the text of a TextMeshPro or
 * TextMeshProUGUI on this object with _japaneseString. In any other language, the text set in the
 * editor stays.
 */
using UnityEngine;
using TMPro;

public class LocalizableTextMeshPro : MonoBehaviour
{
    [TextArea]
    public string _japaneseString = string.Empty;

    void Start()
    {
        if( Application.systemLanguage == SystemLanguage.Japanese )
        {
            TextMeshPro tmp_proText = GetComponent<TextMeshPro>();
            if( tmp_proText != null )
            {
                tmp_proText.text = _japaneseString;
            }

            TextMeshProUGUI tmp_proUIText = GetComponent<TextMeshProUGUI>();
            if( tmp_proUIText != null )
            {
                tmp_proUIText.text = _japaneseString;
            }
        }
    }
}
