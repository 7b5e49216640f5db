/*
 * Records the player's axis input once per physics step while a stage is played. When the stage
 * finishes, it writes the input to a timestamped text file in the persistent Replays folder, one
 * "x y" line per step, the format ReplayPlayer reads.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;

namespace Utility
{
    public class ReplayRecorder : MonoBehaviour
    {
        /// <summary>
        /// Starts true, so logging runs from the first step; the first step where the stage isn't
        /// running then discards whatever was buffered.
        /// </summary>
        private bool _logging = true;
        private StringBuilder _sb;

        private void Awake()
        {
            _sb = new StringBuilder();
        }

        private void FixedUpdate()
        {
            var runController = Player.GetPlayer(PlayerIndex.Any)._runController;
            if (runController._stageStarted && !_logging)
            {
                _logging = true;
            }

            // On a fall-out or restart the buffer is thrown away; it is only saved after a
            // finish.
            if (!runController._stageStarted || runController._stageFinished)
            {
                if (_logging)
                {
                    _logging = false;
                    if (runController._stageFinished && _sb.Length > 0) // only if completed
                    {
                        SaveFile();
                    }
                    _sb = new StringBuilder();
                }
            }

            if (_logging)
            {
                Vector2 input = InputController.GetAxisInput(PlayerIndex.Any);
                _sb.AppendLine(input.x + " " + input.y);
            }
        }

        private void SaveFile()
        {
            // The name holds the time, then day, month and year, then the stage name that
            // ReplayPlayer searches for.
            string fileName = DateTime.Now.ToString("HH-mm-ss dd-MM-yyyy") + " " + StageController._controller.GetCurrentStage().name + ".txt";
            string folder = Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Replays")).FullName;
            File.WriteAllText(Path.Combine(folder, fileName), _sb.ToString());
        }
    }
}
