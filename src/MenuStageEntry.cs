/*
 * Fills one stage row with a difficulty-colored number and the stage name, or a placeholder and a
 * dimmed look if the stage is still locked. The index counts through the main set first and then
 * continues into the encore set.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MenuStageEntry : MonoBehaviour
{
    public Image _medal;
    public TextMeshProUGUI _number;
    public TextMeshProUGUI _name;

    public void SetNameAndNumber(StageSetGroup group, int index)
    {
        Stage stage;
        StageSet set;
        string number;
        int count = group._stageSet._stages.Length;
        // Indices past the main set go into the encore set, with numbering starting again at 01.
        // With 10 main stages, index 12 is encore stage "03".
        if (index < count)
        {
            set = group._stageSet;
            stage = group._stageSet._stages[index]._stage;
            number = (index + 1).ToString("D2");
        }
        else
        {
            set = group._encoreSet;
            stage = group._encoreSet._stages[index - count]._stage;
            number = (index - count + 1).ToString("D2");
        }

        // The unlock count is compared with the combined index, so encore stages unlock only after
        // every main stage.
        bool unlocked = GameController._controller.GameData._unlockedStageCount[group._index] > index;
        _number.text = LocalizationController.LocalizeText("<color=#" + ColorUtility.ToHtmlStringRGB(set._difficulty._color) + ">" + set._difficulty._abbreviation + " " + number + "</color>");
        try
        {
            // If localizing throws any exception, the name is left empty instead of passing the
            // error on.
            _name.text = LocalizationController.LocalizeText(unlocked ? stage._name : "<loc>unknown</loc>");
        }
        catch (Exception)
        {
            _name.text = string.Empty;
        }

        if (!unlocked)
        {
            // Locked rows are shown at half opacity.
            _number.alpha = 0.5f;
            _name.alpha = 0.5f;
        }
    }
}
