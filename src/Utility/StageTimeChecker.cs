/*
 * Declares a per-stage report of message lines and a checker that holds a medal time threshold and
 * a stage set; neither type has methods.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utility
{
    public class StageTimeReport
    {
        public string _name;
        public List<string> _messages;
    }
    
    public class StageTimeChecker : MonoBehaviour
    {
        public float _allowedMedalThreshold = 0.5f;
        public StageSet _stageSet;
        private List<StageTimeReport> _reports;
    }
}
