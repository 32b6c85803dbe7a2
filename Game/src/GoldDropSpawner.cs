/*
 * Queues gold drops and creates them from templates in the world. SpawnInSequence and
 * SpawnGoldDrops only add entries to a queue. Update empties the queue, starting one background
 * task per entry. Each task asks the world's synchronization context to read the template file and
 * instantiate it under the root, then sets the drop's impulse, gold share, homing speed and
 * collection callback. The setters store tuning values, of which SpawnGoldDrops reads the gold
 * template and the amplitude range. Destroy clears entries that Update has not yet taken.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;

namespace Game
{
    internal class GoldDropSpawner
    {
        /// <summary>
        /// One queued drop: the template to create, the base impulse amplitude, how many drops
        /// share the reward, and an optional callback.
        /// </summary>
        class ToDrop
        {
            public string Template;

            public float Amplitude;

            public int NumberOfGold;

            public Action WhenCollected;
        }

        /// <summary>
        /// Filled by SpawnInSequence, emptied by Update and cleared by Destroy.
        /// </summary>
        Queue<ToDrop> toDrop = new Queue<ToDrop>();

        LevelParametersComponent levelParameters;

        public GoldDropSpawner(LevelParametersComponent levelParameters)
        {
            this.levelParameters = levelParameters;
        }

        /// <summary>
        /// Waits for the object to exist, then configures its GoldDropComponent. The callback is
        /// wrapped so that a null whenCollected is simply skipped when the drop is collected.
        /// </summary>
        async Task Spawn(CancellationToken ct, string template, float amplitude, int numberOfGold, Action whenCollected)
        {
            var goldDrop = await CreateGameObject(GameApplication.Instance.World, template, ct);

            {
                var goldPickup = goldDrop.GetComponent<GoldDropComponent>();
                // Half the amplitude plus a random part, e.g. amplitude 2 gives 1 plus
                // GameRandom.NonDeterministic.NextFloat * 2.
                goldPickup.ImpulseAmplitude = GameRandom.NonDeterministic.NextFloat * amplitude + amplitude * 0.5f;
                // The level's gold reward is split by the number of drops; for example, a reward
                // of 100 over 4 drops gives 25 per drop.
                goldPickup.NumberOfGold = levelParameters.GoldReward / numberOfGold;
                goldPickup.HomingSpeed = 100f;
                goldPickup.WhenCollected += () =>
                {
                    whenCollected?.Invoke();
                };
            }
        }

        /// <summary>
        /// The object of the template (one of the data files) created under the world's root,
        /// on the world's thread.
        /// </summary>
        static Task<GameObject> CreateGameObject(World world, string template, CancellationToken ct)
        {
            // The TaskCompletionSource lets the caller await work that runs later on the world's
            // context. Cancellation, a missing file and success each complete the task once.
            var created = new TaskCompletionSource<GameObject>();
            world.Context.Post(_ =>
            {
                // Cancellation is checked when the posted work runs, not when it is posted.
                if (ct.IsCancellationRequested)
                {
                    created.SetCanceled();
                    return;
                }
                // A null result means the template has no data file. The task then faults with
                // FileNotFoundException, which surfaces in the awaiting Spawn.
                string file = GameApplication.FindDataFile(template);
                if (file == null)
                {
                    created.SetException(new System.IO.FileNotFoundException("Gold drop template not found: " + template, template));
                    return;
                }
                Ixtarex.Templates.TObject prefab;
                using (var stream = System.IO.File.OpenRead(file))
                    prefab = World.ReadTemplate(stream, file);
                // The template is read from its file again on each call and instantiated under the
                // world's root.
                created.SetResult(world.Instantiate(prefab, world.Root));
            }, null);
            return created.Task;
        }

        /// <summary>
        /// Only adds an entry; nothing is created until the next Update.
        /// </summary>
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

        string goldDropTemplate;

        string gemDropTemplate;

        string potionDropTemplate;

        float minImpulseAmplitude;

        float maxImpulseAmplitude;

        float destructibleDropProbabilityPerHit;

        float destructibleRewardPercentagePerHit;

        public int NumberOfGoldDropsOnDeath { get; set; }

        public Time MinDelayBetweenGoldDropsOnDeath { get; set; }

        public Time MaxDelayBetweenGoldDropsOnDeath { get; set; }

        public float MinGoldRewardPercentagePerDrop { get; set; }

        public float MaxGoldRewardPercentagePerDrop { get; set; }

        public float AngleBetweenGoldDrops { get; set; }

        public void SetGoldDropsImpulseAmplitude(float min, float max)
        {
            this.minImpulseAmplitude = min;
            this.maxImpulseAmplitude = max;
        }

        public void SetDestructibleDropProbabilityPerHit(float probability)
        {
            this.destructibleDropProbabilityPerHit = probability;
        }

        public void SetDestructibleRewardPercentagePerHit(float percentage)
        {
            this.destructibleRewardPercentagePerHit = percentage;
        }

        public void SetGoldDropTemplate(string template)
        {
            this.goldDropTemplate = template;
        }

        public void SetGemDropTemplate(string template)
        {
            this.gemDropTemplate = template;
        }

        public void SetPotionDropTemplate(string template)
        {
            this.potionDropTemplate = template;
        }

        /// <summary>
        /// Sets the number of drops a death gives and returns it.
        /// </summary>
        public int SetNumberOfGoldDrops(int numberOfGoldDrops)
        {
            this.NumberOfGoldDropsOnDeath = numberOfGoldDrops;
            return numberOfGoldDrops;
        }

        /// <summary>
        /// Queues numberOfGoldDrops gold drops of the gold template at a position; they share the
        /// level's gold reward, each with an impulse amplitude between the set minimum and maximum.
        /// </summary>
        public void SpawnGoldDrops(Vector3 position, int numberOfGoldDrops)
        {
            // Each drop gets its own amplitude between the minimum and maximum; for example, min
            // 2, max 6 and NextFloat 0.25 give 2 + 0.25 × 4 = 3. numberOfGoldDrops is also each
            // drop's share count, so together they split the reward evenly.
            for (int i = 0; i < numberOfGoldDrops; i++)
            {
                float amplitude = this.minImpulseAmplitude + GameRandom.NonDeterministic.NextFloat * (this.maxImpulseAmplitude - this.minImpulseAmplitude);
                this.SpawnInSequence(this.MinDelayBetweenGoldDropsOnDeath, this.goldDropTemplate, position, Quaternion.Identity, amplitude, numberOfGoldDrops);
            }
        }

        /// <summary>
        /// Drops the drops still queued.
        /// </summary>
        public void Destroy()
        {
            // Tasks already started by Update are not affected.
            this.toDrop.Clear();
        }

        public void Update(Time dt, World world)
        {
            // Every queued entry is started in this one call and not awaited. The returned tasks
            // are not kept, so a failure inside Spawn is not observed here.
            while (this.toDrop.Count > 0)
            {
                ToDrop t = this.toDrop.Dequeue();
                Task.Run(() => this.Spawn(CancellationToken.None, t.Template, t.Amplitude, t.NumberOfGold,
                                    whenCollected: t.WhenCollected));
            }
        }
    }
}
