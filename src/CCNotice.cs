/*
 * Builds the credits notice once at start: a localized heading and the license link, then for each
 * configured entry the localized entry template with item and author put in red bold, followed by
 * that entry's link in smaller cyan text, all written into the attached text component.
 */
using System.Text;
using TMPro;
using UnityEngine;

public class CCNotice : MonoBehaviour
{
    public CCEntry[] _ccEntries;
    
    void Start()
    {
        var text = GetComponent<TextMeshProUGUI>();
        var builder = new StringBuilder();
        
        builder.AppendLine(LocalizationController.LocalizeText("<loc>credits.ccNotice</loc>"));
        builder.AppendLine("<size=56><color=#77ffff>https://creativecommons.org/licenses/by/3.0/</color></size>");
        
        var entryStr = LocalizationController.LocalizeText("<loc>credits.ccEntry</loc>");
        foreach (var entry in _ccEntries) {
            builder.AppendLine();
            // The <item> and <author> placeholders are replaced literally, so a template lacking
            // one of them prints that part unchanged.
            builder.AppendLine(entryStr
                .Replace("<item>", "<color=#ff2200><b>" + entry._item + "</b></color>")
                .Replace("<author>", "<color=#ff2200><b>" + entry._author + "</b></color>"));
            builder.AppendLine("<size=56><color=#77ffff>" + entry._url + "</color></size>");
        }

        text.text = builder.ToString();
    }
}
