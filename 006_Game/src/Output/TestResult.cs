using Game.Data;
using Ixtarex.Engine;
using Newtonsoft.Json;
using System.Linq;

namespace Game.Output
{
    /// <summary>
    /// Report entry for one test: counters, metadata, a team snapshot and optional sample runs.
    /// </summary>
    public class TestResult
    {
        internal string Id;
        internal string Table;

        // meta-data
        string description;
        string details;
        string expected;

        // Result
        int attempts;
        int success;
        int failure;
        int timeout;
        int other;

        TestTeam team;
        TestRuns runs;

        public TestResult(TestDefinition test, bool fullExport = true)
        {
            // Id joins table name and test id, e.g. "Arena.12". TestResults uses it as a
            // dictionary key, so it must be unique across all results.
            Id = $"{test.Table}.{test.Id}";
            Table = test.Table;

            // With fullExport false, only Id and Table are set.
            if (fullExport)
            {
                // Sample runs are exported only for tests repeated more than once with at least
                // one result.
                if (test.NumberOfAttempts > 1 && test.Results.Count > 0)
                {
                    runs = new TestRuns();
                    runs.Revision = test.Attempts;
                    runs.Runs = test.Results.Select(r => new TestRun(r)).ToList();
                }

                if (test.Results.Count > 0)
                {
                    team = new TestTeam();
                    // Zip pairs each team object of the first result with its definition by
                    // position and stops at the shorter sequence.
                    team.Members = test.Members.Select(m => m.Instance).Zip(test.Team, (instance, data) => new TeamMember(data, instance)).ToList();
                }
            }
        }

        public void SaveStatsResults(TestDefinition test)
        {
        }

        public void SaveRunResults(TestDefinition test)
        {
            if (test.Results.Count > 0)
            {
                team = new TestTeam();
                // Rebuilds the team the same way as the constructor, replacing any earlier
                // snapshot.
                team.Members = test.Members.Select(m => m.Instance).Zip(test.Team, (instance, data) => new TeamMember(data, instance)).ToList();
            }
        }

        public string Description { get => description; set => description = value; }
        public string Details { get => details; set => details = value; }
        public string Expected { get => expected; set => expected = value; }
        public int Attempts { get => attempts; set => attempts = value; }
        public int Success { get => success; set => success = value; }
        public int Failure { get => failure; set => failure = value; }
        public int Timeout { get => timeout; set => timeout = value; }
        public int Other { get => other; set => other = value; }

        /// <summary>
        /// Each read returns a new array, or null when nothing was stored.
        /// </summary>
        public TeamMember[] Team{ get => team?.Members?.ToArray(); }
        public TestRun[] Results { get => runs?.Runs?.ToArray(); }
    }
}
