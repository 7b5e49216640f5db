/*
 * Fills one row of an achievements list from an AchievementData. Reflection on the Achievements
 * type looks up a field named by the data's key to read its unlocked flag, and the image is greyed
 * out while locked. Locked hidden entries get a generic sprite and text instead of their own.
 * Visible entries that name a progress stat get the current count from a second reflected field,
 * appended to the description.
 */
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class AchievementsMenuEntry : MonoBehaviour {
    public UnityEngine.UI.Image _image;
    public TextMeshProUGUI _title;
    public TextMeshProUGUI _desc;

    public Material _grayscaleMat;
    public Sprite _hiddenSprite;

    public void Setup(AchievementData achievementData) {
        // Check if achievement is unlocked.
        var achievementField = typeof(Achievements).GetField(achievementData._key);
        // With no public field of that name, the error is logged and the row keeps whatever it
        // showed before.
        if (achievementField == default) {
            Debug.LogError(achievementData._key + " was not found!");
            return;
        }
        // The named field has to be a bool, or this cast throws.
        var isUnlocked = (bool)achievementField.GetValue(GameController._controller.Achievements);

        // Set visual based unlock state.
        _image.material = isUnlocked ? default : _grayscaleMat;

        // Set image/text based on hidden state.
        if (achievementData._hidden && !isUnlocked) {
            _image.sprite = _hiddenSprite;
            _title.text = LocalizationController.LocalizeText("<loc>achievements.hidden.title</loc>");
            _desc.text = LocalizationController.LocalizeText("<loc>achievements.hidden.desc</loc>");
        } else {
            _image.sprite = achievementData._image;
            var keyBase = achievementData._key.ToLower();
            _title.text = LocalizationController.LocalizeText($"<loc>achievements.{keyBase}.title</loc>");
            _desc.text = LocalizationController.LocalizeText($"<loc>achievements.{keyBase}.desc</loc>");
        }

        // Append progress value.
        if (!string.IsNullOrEmpty(achievementData._progressStat) && !achievementData._hidden) {
            // The progress field has to be an int. With progress 3 and a max of 10, the
            // description gains " (3/10)" in italics. Hidden achievements never show progress,
            // even once unlocked.
            var progress = (int)typeof(Achievements).GetField(achievementData._progressStat).GetValue(GameController._controller.Achievements);
            _desc.text += string.Format(" <i>({0}/{1})</i>", progress, achievementData._statMaxValue);
        }
    }
}
