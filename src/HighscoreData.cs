/*
 * Keeps the highscore lists for each run mode. Arcade, timed, blitz and flip keep one list per
 * difficulty, in an array indexed by difficulty, while shuffle keeps a single list. The
 * constructor gives every slot an empty list. UpdateData brings an existing instance back to that
 * shape by growing any array shorter than GameController.DIFFICULTY_COUNT and filling null slots,
 * so code that indexes by difficulty finds a list in every slot.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class HighscoreData : ISavable {
    // Stage Runs
    public List<DefaultRunData>[] _arcadeHighscores = new List<DefaultRunData>[GameController.DIFFICULTY_COUNT];
    public List<TimedRunData>[] _timedHighscores = new List<TimedRunData>[GameController.DIFFICULTY_COUNT];
    public List<ShuffleRunData> _shuffleHighscores = new List<ShuffleRunData>();

    // Extra Runs
    public List<DefaultRunData>[] _blitzHighscores = new List<DefaultRunData>[GameController.DIFFICULTY_COUNT];
    public List<DefaultRunData>[] _flipHighscores = new List<DefaultRunData>[GameController.DIFFICULTY_COUNT];

    public HighscoreData() {
        for (int i = 0; i < GameController.DIFFICULTY_COUNT; i++) {
            _arcadeHighscores[i] = new List<DefaultRunData>();
            _timedHighscores[i] = new List<TimedRunData>();
            _blitzHighscores[i] = new List<DefaultRunData>();
            _flipHighscores[i] = new List<DefaultRunData>();
        }
        _shuffleHighscores = new List<ShuffleRunData>();
    }

    public void UpdateData() {
        // Update arrays
        if (_arcadeHighscores.Length < GameController.DIFFICULTY_COUNT) Array.Resize(ref _arcadeHighscores, GameController.DIFFICULTY_COUNT);
        if (_timedHighscores.Length < GameController.DIFFICULTY_COUNT) Array.Resize(ref _timedHighscores, GameController.DIFFICULTY_COUNT);
        if (_blitzHighscores.Length < GameController.DIFFICULTY_COUNT) Array.Resize(ref _blitzHighscores, GameController.DIFFICULTY_COUNT);
        if (_flipHighscores.Length < GameController.DIFFICULTY_COUNT) Array.Resize(ref _flipHighscores, GameController.DIFFICULTY_COUNT);

        // Stage Runs
        for (int i = 0; i < _arcadeHighscores.Length; i++) {
            if (_arcadeHighscores[i] == null) {
                _arcadeHighscores[i] = new List<DefaultRunData>();
            }
        }

        for (int i = 0; i < _timedHighscores.Length; i++) {
            if (_timedHighscores[i] == null) {
                _timedHighscores[i] = new List<TimedRunData>();
            }
        }

        // Extra Runs
        for (int i = 0; i < _blitzHighscores.Length; i++) {
            if (_blitzHighscores[i] == null) {
                _blitzHighscores[i] = new List<DefaultRunData>();
            }
        }

        for (int i = 0; i < _flipHighscores.Length; i++) {
            if (_flipHighscores[i] == null) {
                _flipHighscores[i] = new List<DefaultRunData>();
            }
        }
    }
}
