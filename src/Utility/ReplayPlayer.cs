/*
 * Plays back a recorded axis-input replay for the current stage. Holding Space loads the first
 * file in the persistent Replays folder whose name contains the stage name, and fills the HUD
 * death and medal counts with random figures. Once the stage starts, each physics step feeds the
 * next recorded input to InputController. When the stage ends or the inputs run out, the override
 * is cleared.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Utility
{
    public class ReplayPlayer : MonoBehaviour
    {
        public string _fileName;
        private int _counter = 0;
        private bool _playOnStart;
        private bool _playing;

        private void LoadInputs()
        {
            _counter = 0;
            _inputs.Clear();
            string stageName = StageController._controller.GetCurrentStage().name;
            DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine(Application.persistentDataPath, "Replays"));
            // Files are matched by a name fragment, so the first match wins when several exist;
            // with no match, files[0] throws.
            FileInfo[] files = directoryInfo.GetFiles("*" + stageName + "*.txt");
            FileInfo file = files[0];
            string[] lines = File.ReadAllLines(file.FullName);
            foreach(string line in lines)
            {
                string[] valueStrings = line.Split(' ');
                // Each line holds x and y separated by one space, as ReplayRecorder writes them,
                // parsed with the current culture.
                Vector2 input = new Vector2(float.Parse(valueStrings[0]), float.Parse(valueStrings[1]));
                _inputs.Add(input);
            }
        }

        private void Update()
        {
            if (Input.GetKey(KeyCode.Space) && !_playOnStart && !_playing)
            {
                var data = GameModeHelper.GetRunData(PlayerIndex.Any);
                var stage = StageController._controller.GetCurrentStage();
                // stageCount is the current stage's index in the stage set, so the random medal
                // split always sums to it; index 5 with gold 2 and silver 1 leaves bronze 2.
                int stageCount = System.Array.IndexOf(GameController._controller._stageSetGroup._stageSet._stages.Select(o => o._stage).ToArray(), stage);
                var hud = StageController._controller._hud.GetPlayerHUD(PlayerIndex.Any);
                hud._deathCount.text = Random.Range(0, 20).ToString();
                int gold = Random.Range(0, stageCount);
                int silver = Random.Range(0, stageCount - gold);
                int bronze = stageCount - (gold + silver);
                
                data.GoldCount = gold;
                data.SilverCount = silver;
                data.BronzeCount = bronze;
                hud._goldCount.text = gold.ToString();
                hud._silverCount.text = silver.ToString();
                hud._bronzeCount.text = bronze.ToString();
                LoadInputs();
                _playOnStart = true;
            }
        }

        private void FixedUpdate()
        {
            var runController = Player.GetPlayer(PlayerIndex.Any)._runController;
            if (runController._stageStarted && !_playing && _playOnStart)
            {
                _playOnStart = false;
                _playing = true;
            }

            if (!runController._stageStarted || runController._stageFinished || _counter >= _inputs.Count)
            {
                if (_playing)
                {
                    _playing = false;
                }
            }

            if (_playing && !GameController._controller._gameIsPaused)
            {
                // One recorded line is used per physics step, matching the recorder, which appends
                // one line per FixedUpdate.
                var input = _inputs[_counter];
                _counter++;
                InputController.OverrideAxisInput(input);
            }
            else
            {
                InputController.OverrideAxisInput(null);
            }
        }

        private List<Vector2> _inputs = new List<Vector2>();
    }
}
