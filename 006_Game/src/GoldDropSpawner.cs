using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;

namespace Game
{
    /// <summary>
    /// Queues gold drops. None is created until Update drains the queue.
    /// </summary>
    internal class GoldDropSpawner
    {
        class ToDrop
        {
            public string Template;

            public float Amplitude;

            public int NumberOfGold;

            public Action WhenCollected;
        }

        Queue<ToDrop> toDrop = new Queue<ToDrop>();

        LevelParametersComponent levelParameters;

        public GoldDropSpawner(LevelParametersComponent levelParameters)
        {
            this.levelParameters = levelParameters;
        }

        async Task Spawn(CancellationToken ct, string template, float amplitude, int numberOfGold, Action whenCollected)
        {
            var goldDrop = await Singleton<World>.Instance.CreateGameObject(template, c: ct);

            {
                var goldPickup = goldDrop.GetComponent<GoldPickupComponent>();
                // Half the amplitude plus a random part, e.g. amplitude 2 gives 1 plus
                // Rand.Float(2).
                goldPickup.Amplitude = Rand.Float(amplitude) + amplitude * 0.5f;
                // numberOfGold drops split the level's GoldReward between them, so numberOfGold
                // must be above zero.
                goldPickup.Value = LevelParametersComponent.Instance.GoldReward / numberOfGold;
                goldPickup.Attractors = null;
                goldPickup.AttractionSpeed = 100f;
                goldPickup.PickupEvent += (_, __) =>
                {
                    whenCollected?.Invoke();
                };
            }
        }

        public void SpawnInSequence(Time delay, string template, Vector3 startPosition, Quaternion startRotation, float amplitude, int numberOfGold, Action whenCollected = null)
        {
            this.toDrop.Enqueue(new ToDrop
            {
                Template = template,
                Amplitude = amplitude,
                NumberOfGold = numberOfGold,
                WhenCollected = whenCollected
            });
        }

        public void Update(Time dt, World world)
        {
            // Drains the whole queue on each call. Every drop runs on an unawaited thread-pool
            // task with no cancellation, so creation failures are not observed here.
            while (this.toDrop.Count > 0)
            {
                ToDrop t = this.toDrop.Dequeue();
                Task.Run(() => this.Spawn(CancellationToken.None, t.Template, t.Amplitude, t.NumberOfGold,
                                    whenCollected: t.WhenCollected));
            }
        }
    }
}
