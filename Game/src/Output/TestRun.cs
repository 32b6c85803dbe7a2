/*
 * Turns one attempt's recorded outcome into its exported form: the result as text, the reason, the
 * duration in milliseconds and the enemies faced, each described by team, position and name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game.Data;

namespace Game.Output
{
    public class TestRun
    {
        ResultType result;
        TimeSpan time;
        float factor;
        IEnumerable<EnemyDescription> enemies;
        string reason;

        public TestRun(TestDefinition.ResultEntry r)
        {
            result = r.result;
            time = r.duration;
            reason = r.reason;
            factor = r.factor;
            // Select is lazy, so Enemies maps the entry's enemies again on every read and gives
            // new descriptions each time.
            enemies = r.enemies.Select(x => new EnemyDescription(x));
        }

        public string Result { get => result.ToString(); }
        public string Reason { get => reason; private set => reason = value; }
        /// <summary>
        /// Truncated to whole milliseconds: 1500.7 ms reads as 1500.
        /// </summary>
        public int Time { get => (int)time.TotalMilliseconds; }
        public List<EnemyDescription> Enemies { get => enemies.ToList(); }
    }

    public class EnemyDescription
    {
        public string Id;
        public string Type;
        public float Health;
        public float HealthRatio;

        public EnemyDescription(CharacterComponent e)
        {
            // Position is shown one-based: a TeamPosition of 0 gives 1 as the middle part.
            Id = $"{e.Team}-{e.TeamPosition + 1}-{e.Name}";
            Type = e.Role.ToString();
            Health = 0.0f;
            HealthRatio = 0.0f;
        }

        /// <summary>
        /// A copy of another description of the same enemy.
        /// </summary>
        public EnemyDescription(EnemyDescription e)
        {
            Id = e.Id;
            Type = e.Type;
            Health = e.Health;
            HealthRatio = e.HealthRatio;
        }
    }

    public class TestRuns
    {
        public int Revision;
        public List<TestRun> Runs;
    }
}
