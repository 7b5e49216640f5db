/*
 * Runs one player's side of a versus match. Each instance tracks its own countdown and score,
 * while static fields shared by all instances count how many players have cleared and who cleared
 * last. The first player to clear starts a 60-second timer for the rest; running out triggers a
 * time-over and a fade, and each fade-out advances or finishes that player's run. Time left at a
 * clear turns into score that flies to the counter in chunks.
 */
using System.Collections;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class VersusModeController : DefaultModeController {

	private const float _waitForClearDuration = 60;

	private static bool _isWaitTimerRunning;
	private static int _finishedPlayerCount;
	private static PlayerIndex _lastPlayerToFinishIndex;

	private Vector3 _scoreIconInitPos;
	private float _timeLeftForClear;
	private float _timeInfoAlpha;

	public static bool ProcessOnStageClear(PlayerIndex playerIndex) {
		// return true if player is the last to clear the stage
		return _finishedPlayerCount == GameModeHelper.GetPlayerCount() && _lastPlayerToFinishIndex == playerIndex;
	}

	private void OnEnable() {
		FadeController._controller.OnFadedOut += OnFadedOut;
	}

	private void OnDisable() {
		FadeController._controller.OnFadedOut -= OnFadedOut;
	}

	protected override void Start() {
		base.Start();

        _playerHud._score.text = ((VersusRunData)_runData).Score.ToString();
		_scoreIconInitPos = _playerHud._scoreIcon.transform.position;

        ResetValues();
	}

    protected override void Update() {
        base.Update();

        if (GameController._controller._gameIsPaused) {
			return;
        }

		Player player = Player.GetPlayer(PlayerIndex);

		// Counts down only while another player has cleared, this player has not, and this player
		// is active and able to move.
		if (_isWaitTimerRunning && !player._clearedStage && _timeLeftForClear > 0) {
			if (player.gameObject.activeSelf && player._canMove) {
				_timeLeftForClear = Mathf.Max(0, _timeLeftForClear - Time.deltaTime);
				if (_timeLeftForClear <= 0) {
					StartCoroutine(TimeOver());
				}
			}

			_playerHud._timeInfoText.text = StringHelper.FormatTime(_timeLeftForClear);
		}

		// fade time info text in/out
		int goalAlpha = _isWaitTimerRunning && !player._clearedStage ? 1 : 0;
		// Eases toward the goal by 2.5 × deltaTime of the gap each frame, about 4% at 60 fps.
		_timeInfoAlpha = Mathf.Lerp(_timeInfoAlpha, goalAlpha, 2.5f * Time.deltaTime);
		_playerHud._timeInfoText.alpha = _timeInfoAlpha;
    }

	private void ResetValues() {
		_timeLeftForClear = _waitForClearDuration;
		_playerHud._timeInfoText.gameObject.SetActive(true);
		_playerHud._timeInfoText.alpha = 0.0f;

		// These fields are static, so any instance calling this resets the count for every player.
		_isWaitTimerRunning = false;
		_finishedPlayerCount = 0;
		_lastPlayerToFinishIndex = PlayerIndex.Any;
	}

	public override void OnStageCleared(bool skipped) {
		_finishedPlayerCount++;
		// With two players, the first clear starts the other player's timer, and the second clear
		// stops it and records the last finisher.
		if (_finishedPlayerCount == GameModeHelper.GetPlayerCount()) {
			_lastPlayerToFinishIndex = PlayerIndex;
			_isWaitTimerRunning = false;
		}
		else {
			_isWaitTimerRunning = true;
		}

		StartCoroutine(OnStageClearedRoutine());
	}

	private IEnumerator OnStageClearedRoutine() {
        _playerHud._scoreWon.gameObject.SetActive(true);
        _playerHud._scoreWonIcon.gameObject.SetActive(true);

		// The first player to clear still has the full 60 seconds and earns 6000; a player
		// clearing with 23.4 s left earns 2340.
		int score = (int)(_timeLeftForClear * 100);
		_playerHud._scoreWonText.text = "x " + score;

		// wait for player to reach goal
		yield return new WaitForSecondsUnpaused(1.75f);

		while (score > 0) {
			// Pays out in steps of at most 200, one step every 0.05 s: 2340 takes eleven steps of
			// 200 and a final step of 140.
			int subtractedAmount = Mathf.Min(200, score);
			score -= subtractedAmount;
			_playerHud._scoreWonText.text = "x " + score;

			StartCoroutine(AddScoreRoutine(subtractedAmount));

			if (score == 0) {
				_playerHud._scoreWonIcon.gameObject.SetActive(false);
			}

			yield return new WaitForSecondsUnpaused(.05f);
		}

        _playerHud._scoreWonText.DOFade(0, 1.0f);
        yield return new WaitForSecondsUnpaused(.5f);

        _playerHud._scoreWon.gameObject.SetActive(false);
	}

    private IEnumerator AddScoreRoutine(int scoreToAdd) {
		Vector3 currentPos = _playerHud._scoreIcon.transform.position;
		Image icon = Instantiate(_playerHud._scoreWonIcon, _playerHud._scoreWonIcon.transform.parent);
		// Manual update ties the flying icon to GameController.Update, so it stops while the game
		// is paused.
		icon.transform.DOMove(currentPos, .5f).SetUpdate(UpdateType.Manual);
		icon.transform.DOScale(Vector3.one * .375f, .5f).SetUpdate(UpdateType.Manual);

		// wait for icon reaches counter
		yield return new WaitForSecondsUnpaused(.5f);

		Destroy(icon.gameObject);
		_playerHud._scoreIcon.transform.position = _scoreIconInitPos;
		_playerHud.Punch(_playerHud._scoreIcon.rectTransform);

		// update score
        VersusRunData data = _runData as VersusRunData;
		data.Score += scoreToAdd;
        _playerHud._score.text = data.Score.ToString();
	}

	private IEnumerator TimeOver() {
		yield return new WaitForPlayer(PlayerIndex);
		Player.GetPlayer(PlayerIndex).TimeOver();

		yield return new WaitForSecondsUnpaused(_playerHud._timeOverText._duration);

		// Clears the shared state so the timed-out round does not count toward the next one.
		_finishedPlayerCount = 0;
		_isWaitTimerRunning = false;
		FadeController._controller.FadeOut();
	}

	private void OnFadedOut(FadedArgs args) {
		// Reacts only to plain fades with no container or scene that were not caused by giving up.
		// On the last stage the run is marked cleared instead of advancing; with ten stages, index
		// 9 sets Cleared.
		if (args._fadeContainer == null && string.IsNullOrEmpty(args._scene) && args._reason != FadeReason.GaveUp) {
			ResetValues();

			if (_runData.StageIndex < GameController._controller._stageSetGroup._stageSet._stages.Length - 1) {
				_runData.StageIndex++;
			}
			else {
				_runData.Cleared = true;
			}
		}
	}
}
