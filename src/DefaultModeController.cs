/*
 * Tracks one player's run through a stage set. Start copies the run's death and medal counts into
 * that player's HUD. OnStageCleared plays a medal animation, banks the medal and advances the
 * stage index, and OnFallout counts a death and saves. The run data and HUD references are set in
 * Start, so every other callback assumes Start has already run. Subclasses override the virtual
 * hooks to change scoring or stage order while reusing this HUD wiring.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DefaultModeController : MonoBehaviour, IGameModeController
{
    public PlayerIndex PlayerIndex { get; set; }

    /// <summary>
    /// Run state for this player, fetched in Start; subclasses cast it to their own run data type.
    /// </summary>
    protected IRunData _runData;
    protected HUD _hud;
    protected PlayerHUD _playerHud;

    protected virtual void Start()
    {
        _runData = GameModeHelper.GetRunData(PlayerIndex);

        _hud = StageController._controller._hud;
        _playerHud = _hud.GetPlayerHUD(PlayerIndex);

        _playerHud._deathCount.text = _runData.DeathCount.ToString();
        _playerHud._goldCount.text = _runData.GoldCount.ToString();
        _playerHud._silverCount.text = _runData.SilverCount.ToString();
        _playerHud._bronzeCount.text = _runData.BronzeCount.ToString();
    }

    protected virtual void Update()
    {
    }

    public virtual void OnStageStarted()
    {
    }

    /// <summary>
    /// A skipped stage gets no medal animation and marks the whole run as skipped, which later
    /// blocks the encore in IncreaseStageIndex. The index advances at once, before the coroutine's
    /// delays finish.
    /// </summary>
    public virtual void OnStageCleared(bool skipped)
    {
        if (!skipped)
        {
            StartCoroutine(OnStageClearedRoutine());
        }
        else
        {
            _runData.Skipped = true;
        }

        IncreaseStageIndex();
    }

    /// <summary>
    /// Shows the won medal for 1.75 s, then moves and shrinks it toward its counter icon over 0.5
    /// s, and only then increments the matching count. Platinum flies to the gold icon and counts
    /// as gold. With Medal.None nothing is shown and no count changes, but FlipUI and the final
    /// SetActive(false) still run.
    /// </summary>
    private IEnumerator OnStageClearedRoutine()
    {
        var medal = Player.GetPlayer(PlayerIndex)._runController.GetMedal();
        var targetPos = Vector3.zero;
        _playerHud.FlipUI(true);
        if (medal != Medal.None)
        {
            _playerHud._medalWon.gameObject.SetActive(true);

            switch (medal)
            {
                case Medal.Platinum:
                    _playerHud._medalWonIcon.sprite = _hud._platinumIcon;
                    _playerHud._medalWonText.text = LocalizationController.LocalizeText("<loc>medalGet.platinum</loc>");
                    targetPos = _playerHud._goldCountIcon.transform.position;
                    break;
                case Medal.Gold:
                    _playerHud._medalWonIcon.sprite = _hud._goldIcon;
                    _playerHud._medalWonText.text = LocalizationController.LocalizeText("<loc>medalGet.gold</loc>");
                    targetPos = _playerHud._goldCountIcon.transform.position;
                    break;
                case Medal.Silver:
                    _playerHud._medalWonIcon.sprite = _hud._silverIcon;
                    _playerHud._medalWonText.text = LocalizationController.LocalizeText("<loc>medalGet.silver</loc>");
                    targetPos = _playerHud._silverCountIcon.transform.position;
                    break;
                case Medal.Bronze:
                    _playerHud._medalWonIcon.sprite = _hud._bronzeIcon;
                    _playerHud._medalWonText.text = LocalizationController.LocalizeText("<loc>medalGet.bronze</loc>");
                    targetPos = _playerHud._bronzeCountIcon.transform.position;
                    break;
            }

            if (medal == Medal.Platinum)
            {
                AchievementController._controller.UnlockAchievement(AchievementId.ACH_PLATINUM);
            }
        }

        yield return new WaitForSeconds(1.75f);

        if (medal != Medal.None)
        {
            _playerHud._medalWonIcon.transform.DOMove(targetPos, 0.5f, false);
            _playerHud._medalWonIcon.transform.DOScale(Vector3.one * 0.375f, 0.5f);
            _playerHud._medalWonText.DOFade(0.0f, 1.0f);
        }

        yield return new WaitForSeconds(0.5f);

        _playerHud._medalWon.gameObject.SetActive(false);

        // The count changes only after both waits, about 2.25 s after the stage was cleared.
        switch (medal)
        {
            case Medal.Gold:
            case Medal.Platinum:
                _runData.GoldCount++;
                _playerHud._goldCount.text = _runData.GoldCount.ToString();
                _playerHud.Punch(_playerHud._goldCountIcon.rectTransform);
                break;
            case Medal.Silver:
                _runData.SilverCount++;
                _playerHud._silverCount.text = _runData.SilverCount.ToString();
                _playerHud.Punch(_playerHud._silverCountIcon.rectTransform);
                break;
            case Medal.Bronze:
                _runData.BronzeCount++;
                _playerHud._bronzeCount.text = _runData.BronzeCount.ToString();
                _playerHud.Punch(_playerHud._bronzeCountIcon.rectTransform);
                break;
        }
    }

    /// <summary>
    /// Moves to the next stage of the current set, either encore or main. After the last stage, a
    /// run that has no more deaths than allowed, is not already in encore and was never skipped
    /// restarts at index 0 of the encore set; otherwise the run is marked cleared. Example: in a
    /// 10-stage set, StageIndex 9 fails 9 &lt; 9 and takes the else branch.
    /// </summary>
    protected virtual void IncreaseStageIndex()
    {
        var stageSet = _runData.Encore ? GameController._controller._stageSetGroup._encoreSet : GameController._controller._stageSetGroup._stageSet;

        if (_runData.StageIndex < stageSet._stages.Length - 1)
        {
            _runData.StageIndex++;
        }
        else
        {
            if (_runData.DeathCount <= StageHelper.GetAllowedDeaths(GameController._controller._stageSetGroup) && !_runData.Encore && !_runData.Skipped)
            {
                _runData.Encore = true;
                _runData.StageIndex = 0;
            }
            else
            {
                _runData.Cleared = true;
            }
        }
    }

    /// <summary>
    /// Each fall adds a death, refreshes the HUD counter with a punch effect and saves game data at
    /// once.
    /// </summary>
    public virtual void OnFallout()
    {
        _runData.DeathCount++;

        _playerHud._deathCount.text = _runData.DeathCount.ToString();

        _playerHud.Punch(_playerHud._deathCountIcon.rectTransform);

        GameController.SaveGameData();
    }
}
