using Game.Data;
using Ixtarex.Engine;
using Newtonsoft.Json;
using System.Collections.Generic;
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
                // The test's row tells what it is and what it should give.
                description = test.TestDesc;
                expected = test.ExpectedResult;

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
                    // Zip pairs each member's object with the team's champion definition by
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

        /// <summary>
        /// The party the test's fight was fought with.
        /// </summary>
        [JsonIgnore]
        public List<TestDefinition.DataAndInstance> Foes { get; set; }

        /// <summary>
        /// Seconds from the fight's start (or end) to the test's end.
        /// </summary>
        public double Endtime { get; set; }

        /// <summary>
        /// How the fight ended for the player's side.
        /// </summary>
        internal FightOverEventArgs.Result Status { get; set; }

        /// <summary>
        /// The winning faction's name; null before the fight is over or when none won.
        /// </summary>
        public string Winner { get; private set; }

        /// <summary>
        /// The faults the won objective tolerated.
        /// </summary>
        public int WinFaultTolerance { get; private set; }

        public int Score { get; set; }

        /// <summary>
        /// The party of each champion the test was run for.
        /// </summary>
        [JsonIgnore]
        public Dictionary<string, List<TestDefinition.DataAndInstance>> Party { get; } = new Dictionary<string, List<TestDefinition.DataAndInstance>>();

        /// <summary>
        /// Values read from the player's profile after the fight, by name.
        /// </summary>
        public Dictionary<string, int> Vars { get; } = new Dictionary<string, int>();

        /// <summary>
        /// Damage dealt, by team.
        /// </summary>
        public Tally Damage { get; } = new Tally();

        /// <summary>
        /// Heroes lost, by team.
        /// </summary>
        public Tally Deaths { get; } = new Tally();

        /// <summary>
        /// Skill starts, by skill.
        /// </summary>
        public Tally Skill { get; } = new Tally();

        /// <summary>
        /// Records the end of one attempt: the winner's side (its faction is destroyed by then), and
        /// a success when the player's faction won, a timeout when the time ran out, a failure else.
        /// </summary>
        public void SetWinner(FactionComponent winner, int faultTolerance, bool timeout)
        {
            Winner = winner?.Type.ToString();
            WinFaultTolerance = faultTolerance;
            Status = winner == null ? FightOverEventArgs.Result.NONE : winner.IsPlayerFaction ? FightOverEventArgs.Result.VICTORY : FightOverEventArgs.Result.LOSS;
            attempts++;
            if (timeout)
                this.timeout++;
            else if (Status == FightOverEventArgs.Result.VICTORY)
                success++;
            else
                failure++;
        }

        /// <summary>
        /// Counts by name; a name not counted yet reads 0.
        /// </summary>
        public class Tally : Dictionary<string, float>
        {
            public new float this[string key]
            {
                get { return TryGetValue(key, out float value) ? value : 0f; }
                set { base[key] = value; }
            }
        }
        public TestRun[] Results { get => runs?.Runs?.ToArray(); }
    }
}
