/*
 * Holds per-stage counters of deaths, goals and skips, keyed by stage name and kept in a savable
 * list.
 */
using System.Collections.Generic;

namespace Utility
{
    public class StageReport
    {
        public string _name;
        public int _deaths;
        public int _goals;
        public int _skips;
    }

    public class StageReportContainer : ISavable
    {
        public List<StageReport> _reports = new List<StageReport>();
    }
}
