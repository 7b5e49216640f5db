/*
 * Keeps per-stage counts of falls, clears and skips for every player when report logging is on,
 * and saves them after each change. With logging off, the object removes itself at once. Otherwise
 * it loads the saved container, subscribes to each player's events while enabled and unsubscribes
 * when disabled. F11 toggles saving without stopping the counting.
 */
using System.Linq;
using UnityEngine;

namespace Utility
{
    public class StageReportHandler : MonoBehaviour
    {
        public string _filePath;
        [HideInInspector] public StageReportContainer _stageReportContainer = new StageReportContainer();
        private bool _saveReports = true;

        private void Awake()
        {
            if (!DebugController.LogReports)
            {
                // Returning here skips loading, but OnEnable still runs and subscribes before the
                // deferred Destroy disables the object and unsubscribes.
                Destroy(gameObject);
                return;
            }

            LoadReports();
        }

        private void OnEnable()
        {
            foreach (Player player in Player.GetPlayers())
            {
                player.OnFallout += OnFallout;
                player.OnStageCleared += OnStageCleared;
                player.OnStageSkipped += OnStageSkipped;
            }
        }

        private void OnDisable()
        {
            foreach (Player player in Player.GetPlayers())
            {
                player.OnFallout -= OnFallout;
                player.OnStageCleared -= OnStageCleared;
                player.OnStageSkipped -= OnStageSkipped;
            }
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.F11))
                _saveReports = !_saveReports;
        }

        private StageReport GetReportForCurrentStage()
        {
            string currentStageName = StageController._controller.GetCurrentStage()._name;
            // Reports are matched by stage name; a stage without one gets a new report appended,
            // so each event lands in exactly one entry.
            StageReport report = _stageReportContainer._reports.FirstOrDefault(o => o._name == currentStageName);
            if (report == null)
            {
                report = new StageReport { _name = currentStageName };
                _stageReportContainer._reports.Add(report);
            }

            return report;
        }

        private void OnFallout()
        {
            GetReportForCurrentStage()._deaths++;
            SaveReports();
        }

        private void OnStageCleared()
        {
            GetReportForCurrentStage()._goals++;
            SaveReports();
        }

        private void OnStageSkipped()
        {
            GetReportForCurrentStage()._skips++;
            SaveReports();
        }

        private void SaveReports()
        {
            if (_saveReports)
                SaveHelper.Save(_filePath, _stageReportContainer, false);
        }

        private void LoadReports()
        {
            // A null result keeps the empty container built by the field initializer.
            var container = SaveHelper.Load<StageReportContainer>(_filePath, false);
            if (container != null)
                _stageReportContainer = container;
        }
    }
}
