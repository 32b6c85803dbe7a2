/*
 * Runs the engine's render loop on its own named foreground thread. Each pass calls
 * GameApplication.RenderUpdateInternal and then drains the work queued on Context, until the
 * cancellation token is set. Stop cancels and joins, so the loop finishes its current pass first.
 * When the app regains focus, a graphics context restore is posted to the render thread and the
 * caller waits for it to finish.
 */
using System;
using System.Linq;
using Ixtarex.Collections;
using System.Threading;
using Ixtarex.Util;
using System.Security;

namespace Ixtarex.Engine
{
    internal class RenderThread
        : IDisposable
    {
        public GameSynchronizationContext Context { get; private set; }

        CancellationTokenSource cancellation;
        Thread thread;

        public RenderThread(GameSynchronizationContext renderContext)
            : base()
        {
            Context = renderContext;
        }

        private void Start()
        {
            cancellation = new CancellationTokenSource();
            // The lambda captures this local rather than the field, so the worker keeps its token
            // after Stop clears the field.
            CancellationTokenSource cancellationReference = cancellation;

            ResolvedEffect.m_sRenderThread = GameApplication.Instance.RenderThread;

            thread = new Thread((_) => {
                try
                {
                    Worker(cancellationReference.Token);
                }
                catch
                {
                    throw;
                }
            });

            // A foreground thread keeps the process running until it exits, so the process cannot
            // end while the loop runs.
            thread.IsBackground = false;
            thread.Name = "Ixtarex.Engine.Render Thread"; // this is really useful for debugging
            thread.Start();

            GameApplication.Instance.AppFocusGained += GameApplication_AppFocusGained;
            GameApplication.Instance.AppFocusLost += GameApplication_AppFocusLost;
        }

        public bool IsAlive { get { return thread != null && thread.IsAlive; } }

        private void Stop()
        {
            // kill the render thread

            if (cancellation == null)
                return;

            if (GameApplication.Instance != null)
            {
                GameApplication.Instance.AppFocusGained -= GameApplication_AppFocusGained;
                GameApplication.Instance.AppFocusLost -= GameApplication_AppFocusLost;
            }

            cancellation.Cancel();

            // Join blocks until the worker sees the cancellation after its current pass.
            thread.Join(); // wait for exit

            cancellation = null;
            thread = null;
        }

        void GameApplication_AppFocusLost()
        {
        }

        void GameApplication_AppFocusGained()
        {
            // The caller blocks until the render thread has run the restore inside ExecuteItems.
            // Calling this on the render thread itself would wait forever, because that thread
            // could not reach ExecuteItems while it waits.
            using (var signal = new ManualResetEventSlim())
            {
                Context.Post(delegate
                {
                    GameApplication.Instance.GraphicsDevice.ContextRestore();
                    DeviceDepdendantResourceProxy.ContextRestore();
                    signal.Set();
                }, null);

                signal.Wait();
            }
        }

        public void Dispose()
        {
            Stop();
        }

        private void Worker(CancellationToken ct)
        {
            while (!ct.IsCancellationRequested)
            {
                try
                {
                    GameApplication.Instance.RenderUpdateInternal(this);
                }
                catch
                {
                    throw;
                }
                finally
                {
                    // In finally, so queued items still run when RenderUpdateInternal throws,
                    // before the exception ends the loop.
                    Context.ExecuteItems();
                }
            }
        }
    }
}
