/*
 * Tests the async helpers. AsyncLock hands out one disposable hold at a time. A SharedTask made
 * with runOnlyOnce keeps its first result until SetTaskResult replaces it. NonConcurrentTask runs
 * its functions one after another. The worker pool starts high-priority work before low-priority
 * work when a worker frees up.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Ixtarex.Util;
using Xunit;

namespace Tests.Util
{
    public class AsyncTests
    {
        [Fact]
        public async Task SecondLockWaitsForTheFirstRelease()
        {
            var asyncLock = new AsyncLock();

            var first = await asyncLock.LockAsync();
            // Asked for while the first hold is live, so this task stays pending until first is
            // disposed; the five-second WaitAsync turns a lost wake-up into a failure instead of a
            // hang.
            var second = asyncLock.LockAsync();
            Assert.False(second.IsCompleted);

            first.Dispose();
            using (await second.WaitAsync(System.TimeSpan.FromSeconds(5)))
            {
            }
            Assert.True(asyncLock.LockAsync().IsCompleted);
        }

        [Fact]
        public async Task SharedTaskRunsOnceAndTakesASetResult()
        {
            var shared = new SharedTask<string>(runOnlyOnce: true);
            var runs = 0;

            Assert.Equal("a", await shared.TaskFunc(() => { runs++; return Task.FromResult("a"); }));
            Assert.Equal("a", await shared.TaskFunc(() => { runs++; return Task.FromResult("b"); }));
            Assert.Same(shared, shared.SetTaskResult("c"));
            Assert.Equal("c", await shared.TaskFunc(() => { runs++; return Task.FromResult("d"); }));
            // Only the first function ran: the second call returned the cached "a" without running
            // its function, and after SetTaskResult("c") the third call skipped its function as
            // well.
            Assert.Equal(1, runs);
        }

        [Fact]
        public async Task NonConcurrentTaskRunsOneFuncAtATime()
        {
            var task = new NonConcurrentTask();
            var running = 0;
            var most = 0;

            async Task Work()
            {
                // most keeps the highest number of Work calls seen running at once; a value of 1
                // means no two calls overlapped across the 20 ms delay.
                most = System.Math.Max(most, Interlocked.Increment(ref running));
                await Task.Delay(20);
                Interlocked.Decrement(ref running);
            }

            await Task.WhenAll(task.TaskFunc(Work), task.TaskFunc(Work), task.TaskFunc(Work));

            Assert.Equal(1, most);
        }

        [Fact]
        public async Task FreeWorkerTakesHighPriorityWorkFirst()
        {
            using (var pool = new Ixtarex.Util.ThreadPool(3))
            {
                var held = new ManualResetEventSlim();
                var freed = new ManualResetEventSlim();
                var order = new List<string>();
                // All three workers get blocked, two on held and one on freed, and the 100 ms
                // delay gives them time to start, so low and high both wait in the queue. Setting
                // freed lets one worker take the next item, which must be high even though it was
                // queued later; held is set only after both finish.
                _ = pool.Enqueue(() => held.Wait());
                _ = pool.Enqueue(() => held.Wait());
                _ = pool.Enqueue(() => freed.Wait());
                await Task.Delay(100);

                var low = pool.Enqueue(() => order.Add("low"), Ixtarex.Util.ThreadPool.Priority.Low);
                var high = pool.Enqueue(() => order.Add("high"), Ixtarex.Util.ThreadPool.Priority.High);
                freed.Set();

                await Task.WhenAll(low, high).WaitAsync(System.TimeSpan.FromSeconds(5));
                held.Set();
                Assert.Equal(new[] { "high", "low" }, order);
            }
        }
    }
}
