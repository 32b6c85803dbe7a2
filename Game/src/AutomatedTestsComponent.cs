using System;
using System.Net.Sockets;
using System.Net;
using System.IO;
using System.Threading.Tasks;
using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Aspects;

namespace Game
{
    public class AutomatedTestsResults
    {
        private int _loading_time_result;

        public int LoadingTime { set { _loading_time_result = value; } }


        private int _draw_calls_result;

        public int DrawCalls { set { _draw_calls_result = value; } }


        private int _fps_result;

        public int FPS { set { _fps_result = value; } }


        private int _triangles_result;

        public int Triangles { set { _triangles_result = value; } }
    }

    /**
     * This class is used in testing builds exclusively and should not be used in released
     * builds. This class collects results from automated tests and send the results back
     * to the test farm using a client. In theory, it can collect data from tests run locally
     * using automated commands, but in practise this hasn't been done as it's easier to 
     * continue the existing testing infrastructure.
     */
    [Component(
        "Game Specific/Tests/Automated Tests",
        false)]
    class AutomatedTestsComponent : Component
    {
        private AutomatedTestsResults results;

        private DateTime loadingStartTime;

        /// <summary>
        /// Becomes true once the loading time is recorded, so it is measured only for the first
        /// spawn.
        /// </summary>
        private bool firstUpdate;
        private bool enableTest;
        private bool sendResult;

        public AutomatedTestsComponent()
        {

        }
        // Use this for initialization
        protected override void OnCreate()
        {
            // We only want this script when running the 'testing' mode of the game
            // This is not compiled for release builds so should be safe.
            results = new AutomatedTestsResults();

            // Keep track of the loading speed of the game
            loadingStartTime = DateTime.Now;

            firstUpdate = false;

            enableTest = false;
            sendResult = false;

            // The test farm's runner is served from the start.
            _ = ConnectserverTask();
        }

        public override void OnUpdate()
        {
            // Enable the test once after the player is spawned
            if (World.Root.GetComponent<MainCharacterManagerComponent>(true)?.CharacterFollowed != null && !firstUpdate)
            {
                // Captures the total time taken to load the gameplay and player - profiling
                // isn't included here because it is measured from in the application itself.
                var loadingEndTime = DateTime.Now;
                // Time from OnCreate to the first update with a player. For example, created at
                // 10.00 s and spawned at 14.25 s gives 4250.
                results.LoadingTime = (int)(loadingEndTime - loadingStartTime).TotalMilliseconds;

                firstUpdate = true;
            }
        }

        async protected Task ConnectserverTask()
        {
            // Listens on all interfaces, port 8001, and serves only the first runner that
            // connects.
            var tcpListener = new TcpListener(IPAddress.Any, 8001);
            tcpListener.Start();

            await Task.Delay(2000);
            var client = await tcpListener.AcceptTcpClientAsync();
            NetworkStream stream = client.GetStream();
            StreamWriter wr = new StreamWriter(stream);

            // Polls every 200 ms. "starttest" is sent once the player exists, and "results" once
            // the player is gone again after the test started.
            while (true)
            {
                await Task.Delay(200);

                if (!enableTest && World.Root.GetComponent<MainCharacterManagerComponent>(true)?.CharacterFollowed != null)
                {
                    enableTest = true;
                    wr.WriteLine("starttest");
                    // Flushed at once so the runner sees the line now rather than when the
                    // writer's buffer fills.
                    wr.Flush();
                }

                // The flag keeps "results" from being sent again on every later poll.
                if (enableTest && World.Root.GetComponent<MainCharacterManagerComponent>(true)?.CharacterFollowed == null && !sendResult)
                {
                    sendResult = true;
                    wr.WriteLine("results");
                    wr.Flush();
                }
            }
        }
        /*----------Async functions------------*/
        [Verb]
        async public void Connect()
        {
            var clientTask = new TcpClient();
            try
            {
                // Targets the local listener on port 8001. A failed connection ends the call
                // quietly.
                await clientTask.ConnectAsync("127.0.0.1", 8001);
            }
            catch (Exception e) { clientTask.Close(); return; }

            var stream = clientTask.GetStream();
            var reader = new StreamReader(stream);
            var writer = new StreamWriter(stream);

            while (true)
            {
                // Null means the other end closed the stream, which ends the loop.
                var line = await reader.ReadLineAsync();
                if (line == null)
                    break;
            }
            reader.Dispose();
            clientTask.Close();

        }
    }
}
