/*
 * Collects the result of each test and turns them into a save shape: ResultsForSave keys every
 * result by its id and groups the results into one report per table. Revision and BuildNumber pass
 * into the save unchanged. SkillStats tallies skills across members apart from the results.
 */
using System.Collections.Generic;
using System.Linq;
using Game.Data;
using Newtonsoft.Json;

namespace Game.Output
{
    public class TestResults
    {
        /// <summary>
        /// Revision reads -1 until it is set.
        /// </summary>
        int build = -1;
        string BuildNumber_;

        public List<TestResult> Results;

        /// <summary>
        /// Rebuilt on each read. It throws when no result has been added yet, because Results is
        /// still null, or when two results share an id, which for TestResult is the table and test
        /// id joined by a dot.
        /// </summary>
        public Dictionary<string, TestResult> ResultsWithIds => Results.ToDictionary(r => r.Id, r => r);

        public TestResultsSave ResultsForSave => new TestResultsSave(build, BuildNumber_, ResultsWithIds);

        public int Revision
        {
            get => build; set => this.build = value;
        }

        public string BuildNumber
        {
            get => BuildNumber_; set => BuildNumber_ = value;
        }

        /// <summary>
        /// Adds a test's result to the results.
        /// </summary>
        public void AddResult(TestResult result)
        {
            // The list is created on the first add, so Results stays null until then.
            if (Results == null)
                Results = new List<TestResult>();
            Results.Add(result);
        }

        /// <summary>
        /// The skills the tested members hold, each with the number of members holding it.
        /// </summary>
        public SkillCounts SkillStats { get; } = new SkillCounts();

        public class SkillCounts : Dictionary<string, int>
        {
            /// <summary>
            /// Counts one more member holding that skill.
            /// </summary>
            public void Insert(string skill)
            {
                // The first insert of a skill stores 1, and each later one adds 1.
                this[skill] = TryGetValue(skill, out int count) ? count + 1 : 1;
            }
        }

        public class TestSummary
        {
            public int Success;
            public int Failures;
            public int Timeout;
            public int Other;
        }

        public class TestResultsSave
        {
            public int Revision;
            public string BambooBuild;
            public TestSummary Summary;
            public Dictionary<string, TestReport> Runs;

            Dictionary<string, TestResult> tests;

            public TestResultsSave(int revision, string build, Dictionary<string, TestResult> resultsDict)
            {
                Revision = revision;
                BambooBuild = build;
                tests = resultsDict;

                ComputeSummary();
            }

            /// <summary>
            /// Groups results by table in the order tables first appear: results with ids A.1, A.2
            /// and B.1 give a report A with two tests and a report B with one. Find scans the list,
            /// so the cost grows with the number of tables.
            /// </summary>
            void ComputeSummary()
            {
                var list = new List<TestReport>();

                foreach (var test in tests)
                {
                    var report = list.Find(r => r.Type == test.Value.Table);
                    if (report == null)
                    {
                        report = new TestReport(test.Value.Table);
                        list.Add(report);
                    }

                    report.AddResult(test.Value);
                }

                Runs = list.ToDictionary(r => r.Type, r => r);
            }
        }

        public class TestReport
        {
            string Id;

            public string Type;

            List<TestResult> details;
            /// <summary>
            /// Rebuilt on each read and keyed by test id.
            /// </summary>
            public Dictionary<string, TestResult> Tests => details.ToDictionary(r => r.Id, r => r);

            public TestReport(string id)
            {
                Id = id;
                Type = id;
                details = new List<TestResult>();
            }

            public void AddResult(TestResult result)
            {
                details.Add(result);
            }
        }
    }
}
