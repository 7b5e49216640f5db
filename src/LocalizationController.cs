/*
 * Loads the JSON text table for the chosen language plus any DLC fallback tables, and swaps
 * <loc>key</loc> tags in strings for their values. SetLocalization fills _jObjects, with the base
 * table in slot 0, and must run before LocalizeText. Keys are looked up in the base table first,
 * then in each fallback in order.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class LocalizationController : MonoBehaviour
{
    public static LocalizationController _controller;
    public static Localization _currentLocalization;
    public Action<Localization> OnLocalizationChanged;

    public Localization[] _localizations;

    private JObject[] _jObjects;

    private void Awake()
    {
        if (_controller == null)
        {
            _controller = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Single throws unless exactly one entry matches the language. A fallback whose asset fails to
    /// load keeps a null slot, which GetJsonValue skips.
    /// </summary>
    public void SetLocalization(Language language)
    {
        _currentLocalization = _localizations.Single(o => o._language == language);

        _jObjects = new JObject[_currentLocalization._dlcFallbacks.Length + 1];

        string text = _currentLocalization._texts.text;
        _jObjects[0] = JObject.Parse(text);

        for (int i = 0; i < _currentLocalization._dlcFallbacks.Length; i++)
        {
            TextAsset textAsset = AssetBundleHelper._helper.LoadAsset<TextAsset>(_currentLocalization._dlcFallbacks[i]._bundleName, _currentLocalization._dlcFallbacks[i]._textAssetPath);
            if (textAsset == null) continue;
            text = textAsset.text;
            _jObjects[i + 1] = JObject.Parse(text);
        }

        OnLocalizationChanged?.Invoke(_currentLocalization);
    }

    /// <summary>
    /// Each pass takes the first &lt;loc&gt; and the first &lt;/loc&gt;, strips the tags to get the
    /// key and replaces every copy of that whole tag, so two identical tags resolve in one pass. An
    /// unknown key ends the loop and leaves that tag and later ones as they are. Each &lt;loc&gt;
    /// needs a closing tag after it, or Substring gets a bad length and throws.
    /// </summary>
    public static string LocalizeText(string text)
    {
        while (text.Contains("<loc>"))
        {
            int tagStartIndex = text.IndexOf("<loc>");
            int tagEndIndex = text.IndexOf("</loc>") + "</loc>".Length;
            string currentTag = text.Substring(tagStartIndex, tagEndIndex - tagStartIndex);
            string currentTagKey = Regex.Replace(currentTag, "<.*?>", string.Empty);
            string newTagValue = string.Empty;
            if (!GetJsonValue(currentTagKey, out newTagValue))
            {
                break;
            }
            text = text.Replace(currentTag, newTagValue);
        }
        return text;
    }

    /// <summary>
    /// On a miss in every table, returns false with the key itself when debugging is enabled and an
    /// empty string otherwise.
    /// </summary>
    private static bool GetJsonValue(string jsonKey, out string jsonValue)
    {
        JToken token = _controller._jObjects[0].SelectToken(jsonKey);
        if (token != null)
        {
            jsonValue = token.ToString();
            return true;
        }

        for (int i = 0; i < _currentLocalization._dlcFallbacks.Length; i++)
        {
            JObject jObject = _controller._jObjects[i + 1];
            if (jObject != null)
            {
                token = jObject.SelectToken(jsonKey);
                if (token != null)
                {
                    jsonValue = token.ToString();
                    return true;
                }
            }
        }

        jsonValue = DebugController.Enabled ? jsonKey : string.Empty;
        return false;
    }
}
