/*
 * Builds the end-of-run highscore screen for the current game mode. Init fills the header with the
 * mode's title and icon and, outside Shuffle, the difficulty. It then calls AddCurrentRunToList,
 * which adds the just-finished run to the stored list for the mode. That method re-sorts and trims
 * the list, writes it back, records where the new run landed and saves. CreateUiElements must run
 * after that step: it reads the rewritten list and uses _highscoreIndex to make the new run's row
 * pulse. Each row is a copy of a template HighscoreEntry found among the children, and the
 * template is destroyed once the copies exist.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class HighscoreTable : MonoBehaviour
{
    public Image _modeIcon;
    public TextMeshProUGUI _modeText;
    public TextMeshProUGUI _difficultyText;

    public MainMenuOption _arcadeModeOption;
    public MainMenuOption _timedModeOption;
    public MainMenuOption _shuffleModeOption;
    public MainMenuOption _blitzModeOption;
    public MainMenuOption _flipModeOption;

    /// <summary>
    /// First HighscoreEntry child, used only as the source for copies; the copies go under its
    /// parent, and the template itself is destroyed after the rows are built.
    /// </summary>
    HighscoreEntry _template;
    /// <summary>
    /// Position of the current run in the sorted, trimmed list; CreateUiElements compares each row
    /// index against it.
    /// </summary>
    int _highscoreIndex;
    
    public void Init()
    {
        _template = GetComponentInChildren<HighscoreEntry>();

        MainMenuOption option;
        if (GameController._controller._gameMode == GameMode.Arcade)
        {
            option = _arcadeModeOption;
        }
        else if (GameController._controller._gameMode == GameMode.Timed)
        {
            option = _timedModeOption;
        }
        else if (GameController._controller._gameMode == GameMode.Blitz)
        {
            option = _blitzModeOption;
        }
        else if (GameController._controller._gameMode == GameMode.Flip)
        {
            option = _flipModeOption;
        }
        else
        {
            // Any mode not matched above, Shuffle included, uses the shuffle option.
            option = _shuffleModeOption;
        }

        _modeText.text = LocalizationController.LocalizeText(option._title);
        _modeIcon.sprite = option._sprite;

        if (GameController._controller._gameMode != GameMode.Shuffle)
        {
            var difficultyColor = GameController._controller._stageSetGroup._stageSet._difficulty._color;
            _difficultyText.text = LocalizationController.LocalizeText("<color=#" + ColorUtility.ToHtmlStringRGB(difficultyColor) + ">" + GameController._controller._stageSetGroup._stageSet._difficulty._name + "</color>");
        }
        else
        {
            // Clearing the colour hides the text while the element keeps its place in the layout.
            _difficultyText.color = Color.clear;
        }

        AddCurrentRunToList();
        CreateUiElements(GameModeHelper.GetHighscoreData());
    }

    void AddCurrentRunToList()
    {
        var highscores = GameModeHelper.GetHighscoreData();
        var runData = GameModeHelper.GetRunData(PlayerIndex.Any);
        // The new run goes to the end of the list. Because LINQ ordering is stable, a run that
        // ties on every key ranks below entries already stored.
        highscores.Add(runData);

        // Each mode writes the ordered list back to its own slot. Stage-set modes use one slot per
        // stage-set group index; Shuffle has a single list. Cast requires every element, including
        // the new run, to be of the mode's run type.
        switch (GameController._controller._gameMode)
        {
            case GameMode.Arcade:
                GameController._controller.HighscoreData._arcadeHighscores[GameController._controller._stageSetGroup._index] = OrderDefaultHighscores(highscores.Cast<DefaultRunData>().ToList());
                break;
            case GameMode.Timed:
                GameController._controller.HighscoreData._timedHighscores[GameController._controller._stageSetGroup._index] = OrderTimedHighscores(highscores.Cast<TimedRunData>().ToList());
                break;
            case GameMode.Shuffle:
                GameController._controller.HighscoreData._shuffleHighscores = OrderShuffleHighscores(highscores.Cast<ShuffleRunData>().ToList());
                break;
            case GameMode.Blitz:
                GameController._controller.HighscoreData._blitzHighscores[GameController._controller._stageSetGroup._index] = OrderDefaultHighscores(highscores.Cast<DefaultRunData>().ToList());
                break;
            case GameMode.Flip:
                GameController._controller.HighscoreData._flipHighscores[GameController._controller._stageSetGroup._index] = OrderDefaultHighscores(highscores.Cast<DefaultRunData>().ToList());
                break;
        }

        // Re-reads the stored list after sorting. IndexOf returns -1 if Take trimmed the run off,
        // and then no row pulses.
        _highscoreIndex = GameModeHelper.GetHighscoreData().IndexOf(runData);
        GameController.SaveHighscores();
    }

    List<DefaultRunData> OrderDefaultHighscores(List<DefaultRunData> highscores)
    {
        // Ranking order: encore runs first, then cleared runs, then the furthest stage, then
        // fewest deaths, then most gold, silver and bronze. For example, two uncleared runs both
        // ending at stage 6 are ranked by deaths, so a run with 2 deaths comes before one with 5.
        highscores = highscores.OrderByDescending(o => o.Encore)
                               .ThenByDescending(o => o.Cleared)
                               .ThenByDescending(o => o.StageIndex)
                               .ThenBy(o => o.DeathCount)
                               .ThenByDescending(o => o.GoldCount)
                               .ThenByDescending(o => o.SilverCount)
                               .ThenByDescending(o => o.BronzeCount)
                               .Take(GameController.HIGHSCORE_COUNT).ToList();

        return highscores;
    }

    List<TimedRunData> OrderTimedHighscores(List<TimedRunData> highscores)
    {
        // Same ranking as the default modes, except that more time left is checked before deaths.
        highscores = highscores.OrderByDescending(o => o.Encore)
                               .ThenByDescending(o => o.Cleared)
                               .ThenByDescending(o => o.StageIndex)
                               .ThenByDescending(o => o.TimeLeft)
                               .ThenBy(o => o.DeathCount)
                               .ThenByDescending(o => o.GoldCount)
                               .ThenByDescending(o => o.SilverCount)
                               .ThenByDescending(o => o.BronzeCount)
                               .Take(GameController.HIGHSCORE_COUNT).ToList();

        return highscores;
    }

    List<ShuffleRunData> OrderShuffleHighscores(List<ShuffleRunData> highscores)
    {
        // Shuffle runs ignore encore and stage: they rank by stars, then the number of cleared
        // stages, then lives, then medals.
        highscores = highscores.OrderByDescending(o => o.Stars)
                               .ThenByDescending(o => o.ClearedStages.Count(p => p == true))
                               .ThenByDescending(o => o.Lives)
                               .ThenByDescending(o => o.GoldCount)
                               .ThenByDescending(o => o.SilverCount)
                               .ThenByDescending(o => o.BronzeCount)
                               .Take(GameController.HIGHSCORE_COUNT).ToList();

        return highscores;
    }

    void CreateUiElements(List<IRunData> highscores)
    {
        // Caps at five even though stored lists are already trimmed by Take.
        for (int i = 0; i < Mathf.Min(highscores.Count, GameController.HIGHSCORE_COUNT); i++)
        {
            var entry = Instantiate(_template, _template.transform.parent);

            entry._number.text = (i + 1).ToString() + ".";
            // Adds 15 to the font size for rank 1, 10 for rank 2 and 5 for rank 3; the Max keeps
            // later ranks at the template size.
            entry._number.fontSize += Mathf.Max(3 - i, 0) * 5;

            // Only the top three ranks get a tint (yellow, grey and a brown-orange); later rows
            // keep the template colour.
            switch (i)
            {
                case 0:
                    entry._number.color = new Color(1, 1, 0.25f);
                    break;
                case 1:
                    entry._number.color = new Color(0.5f, 0.5f, 0.5f);
                    break;
                case 2:
                    entry._number.color = new Color(0.75f, 0.5f, 0.25f);
                    break;
            }

            entry.SetFromRunData(highscores[i]);
            // Highlights the row whose index matches the current run's sorted position.
            if (i == _highscoreIndex)
            {
                entry.Pulsate();
            }
        }

        // Removing the template keeps it from appearing as an extra, empty row.
        Destroy(_template.gameObject);
    }
}
