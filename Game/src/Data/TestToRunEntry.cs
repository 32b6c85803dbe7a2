/*
 * A row naming a test to run and the kind of table that lists it. Its key is the test id, and Type
 * turns the kind's text into a TestTypes value.
 */
using System;
using Ixtarex.Engine;

namespace Game.Data
{
    public class TestToRunEntry : GameData<string>
    {
        /// <summary>
        /// A row of its table, as the table's loader hands it on.
        /// </summary>
        public TestToRunEntry(ElementInfos data) : base(data)
        {
        }

        public override string Id
        {
            get
            {
                return this.testId;

            }
        }

        private string testId;

        public string TestId
        {
            get { return testId; }
            set
            {
                testId = value;
            }
        }
        private string testType;

        public string TestType
        {
            get { return testType; }
            set
            {
                testType = value;
            }
        }

        public TestTypes Type
        {
            get
            {
                // Exact match with case: "Tests" is Single, "TestGroups" is Group and "TestSuites"
                // is Suite. Any other text, null included, gives Undefined.
                switch (testType)
                {
                    case "Tests":
                        {
                            return TestTypes.Single;
                        }
                    case "TestGroups":
                        {
                            return TestTypes.Group;
                        }
                    case "TestSuites":
                        {
                            return TestTypes.Suite;
                        }
                }

                return TestTypes.Undefined;
            }
        }
    }
}
