/*
 * Runs a shuffle mode where stages are played in random order until each is cleared. The HUD shows
 * lives instead of deaths, plus a star total. Clearing a stage marks it done and picks a random
 * uncleared one. Each non-skipped clear awards that stage set's star worth with a fly-in
 * animation, and falls cost a life while any remain.
 */
using DG.Tweening;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ShuffleModeController : DefaultModeController
{
    private Tweener _tweener;

    protected override void Start()
    {
        base.Start();

        var runData = (ShuffleRunData)_runData;

        _playerHud._deathCountIcon.sprite = StageController._controller._hud._heartIcon;
        _playerHud._deathCountIcon.SetNativeSize();
        _playerHud._deathCount.text = runData.Lives.ToString();

        _playerHud._specialIcon.sprite = StageController._controller._hud._starIcon;
        _playerHud._specialIcon.SetNativeSize();
        _playerHud._specialText.text = runData.Stars.ToString();
    }

    /// <summary>
    /// Marks the current stage cleared; once every entry is true the run ends, otherwise the next
    /// index is drawn from the uncleared ones. Example: flags [true, false, true, false] give
    /// candidates 1 and 3.
    /// </summary>
    protected override void IncreaseStageIndex()
    {
        var runData = (ShuffleRunData)_runData;

        runData.ClearedStages[runData.StageIndex] = true;

        if (runData.ClearedStages.All(o => o))
        {
            runData.Cleared = true;
        }
        else
        {
            runData.StageIndex = GetRandomStageIndex();
        }
    }

    private int GetRandomStageIndex()
    {
        var runData = (ShuffleRunData)_runData;

        return runData.ClearedStages
            .Select((s, i) => new { s = s, i = i })
            .Where(o => !o.s)
            .Select(o => o.i).ToArray()
            .GetRandom();
    }

    /// <summary>
    /// Shuffle stage indices run across all sets end to end, so the set is found by subtracting
    /// each set's length in turn. Example: with set lengths 5 and 8, index 7 becomes 7 − 5 = 2 in
    /// set 1. The star worth is read before base.OnStageCleared, which changes StageIndex.
    /// </summary>
    public override void OnStageCleared(bool skipped)
    {
        var runData = (ShuffleRunData)_runData;

        var stageIndex = runData.StageIndex;
        var setIndex = 0;
        while (stageIndex >= GameController._controller._shuffleModeSets[setIndex]._stages.Length)
        {
            stageIndex -= GameController._controller._shuffleModeSets[setIndex]._stages.Length;
            setIndex++;
        }

        var starWorth = GameController._controller._shuffleModeSets[setIndex]._starWorth;

        base.OnStageCleared(skipped);

        // After the base call, StageIndex already points at the next random stage, so the card
        // shows that stage; no card is shown once the run is cleared.
        if (!runData.ClearedStages.All(o => o))
        {
            StartCoroutine(ShowCardRoutine());
        }

        if (!skipped)
        {
            StartCoroutine(AwardStarsRoutine(starWorth));
        }
    }

    private IEnumerator ShowCardRoutine()
    {
        yield return new WaitForSeconds(2.0f);

        var runData = (ShuffleRunData)_runData;

        StageController._controller._hud._shuffleCard.PlayCardAnimation(runData.StageIndex);
    }

    /// <summary>
    /// Clones the hidden template star once per point, fades and shrinks the clones in 0.1 s apart,
    /// holds 1.5 s, then detaches them from the popup so hiding it does not hide them, and sends
    /// each one to the star icon.
    /// </summary>
    private IEnumerator AwardStarsRoutine(int starCount)
    {
        _playerHud._starsWon.gameObject.SetActive(true);

        var template = _playerHud._starsWon.transform.GetChild(0);

        var copies = new Image[starCount];
        for (var i = 0; i < starCount; i++)
        {
            copies[i] = Instantiate(template, template.transform.parent).GetComponent<Image>();
            copies[i].gameObject.SetActive(true);
            copies[i].transform.localScale = Vector3.one * 1.5f;
            copies[i].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
        }

        for (var i = 0; i < starCount; i++)
        {
            copies[i].DOFade(1.0f, 0.25f);
            copies[i].transform.DOScale(1.0f, 0.25f);

            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(1.5f);

        foreach (var star in copies)
        {
            star.transform.SetParent(star.transform.parent.parent);
        }

        for (var i = 0; i < starCount; i++)
        {
            StartCoroutine(AwardStarRoutine(copies[i].transform));

            yield return new WaitForSeconds(0.1f);
        }

        _playerHud._starsWon.gameObject.SetActive(false);
    }

    /// <summary>
    /// Each star adds one to the total when it arrives; the previous punch tween is completed first
    /// so overlapping punches do not stack offsets.
    /// </summary>
    private IEnumerator AwardStarRoutine(Transform star)
    {
        star.DOMove(_playerHud._specialIcon.transform.position, 0.5f, false);
        star.DOScale(0.5f, 0.5f);

        yield return new WaitForSeconds(0.5f);

        _tweener.Kill(true);

        _tweener = _playerHud._specialIcon.rectTransform.DOPunchAnchorPos(Vector3.up * 20.0f, 0.5f);

        var runData = (ShuffleRunData)_runData;

        _playerHud._specialText.text = (++runData.Stars).ToString();

        Destroy(star.gameObject);
    }

    /// <summary>
    /// Deaths still count, but lives stop at zero and the HUD then stops updating. The base method
    /// is not called, so the default death display is not used.
    /// </summary>
    public override void OnFallout()
    {
        var runData = (ShuffleRunData)_runData;

        runData.DeathCount++;

        if (runData.Lives > 0)
        {
            runData.Lives--;

            _playerHud._deathCount.text = runData.Lives.ToString();

            _playerHud.Punch(_playerHud._deathCountIcon.rectTransform);
        }

        GameController.SaveGameData();
    }
}
