/*
 * Downloads groups of packs and adds each finished pack to the files the game reads. UpdateGroups
 * supplies a dictionary from group name to a list of pack names. For each pack, the pack file and
 * its ".idx" index are fetched side by side through FileRequestHandler. Only when both succeed is
 * the pack handed to LocalAnubisManager.AddToPackSearchPath and remembered in loadedPacks.
 * In-flight downloads live in downloadingTasks. The DownloadGroupFailed flag makes the first
 * failure raise DownloadFailed once and turns later requests away until Update's continuation
 * clears it. Byte totals of started downloads are summed in static fields shared by every
 * instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Net.Sockets;
using System.Threading.Tasks;
using Ixtarex.Templates;
using Ixtarex.Util;


namespace Ixtarex.Engine
{
    public class PackManager
    {
        private Dictionary<string, object> groups;
        const string PackConfigPath = "Config/packs.json";

        public struct DownloadInfos
        {
            public enum Unit
            {
                B,
                KB,
                MB
            }

            public uint DownloadTotalByte { get; }
            public uint DownloadedByte { get; }

            public float Downloaded;
            public Unit DownloadedUnit;

            public float DownloadTotal;
            public Unit DownloadTotalUnit;

            public float CurrentDownloadSpeed;
            public Unit CurrentDownloadSpeedUnit;
        }

        List<string> loadedPacks = new List<string>();
        /// <summary>
        /// Ties one pack's two downloads together, so they can be cancelled as a pair and found
        /// again by name or by handler.
        /// </summary>
        class DownloadingPack
        {
            public DownloadingPack(string name, Task<bool> downloadTask, Task<bool> downloadIndexTask, FileRequestHandler downloadFile, FileRequestHandler downloadFileIndex)
            {
                Name = name;
                DownloadTask = downloadTask;
                DownloadIndexTask = downloadIndexTask;
                DownloadFile = downloadFile;
                DownloadFileIndex = downloadFileIndex;

                // The same handler is attached to DownloadEnded on both requests; whichever
                // request ends first detaches it from both. Only the pack file's DownloadStarted
                // feeds the size totals; the index file is not counted.
                DownloadFile.DownloadEnded += DownloadFile_DownloadEnded;
                DownloadFile.DownloadStarted += downloadFile_DownloadStarted;
                DownloadFileIndex.DownloadEnded += DownloadFile_DownloadEnded;
            }
            /// <summary>
            /// Cancels both requests and detaches every handler, so a cancelled entry can no longer
            /// change the shared totals.
            /// </summary>
            public void Cancel()
            {
                DownloadFile.Cancel();
                DownloadFileIndex.Cancel();

                DownloadFile.DownloadEnded -= DownloadFile_DownloadEnded;
                DownloadFile.DownloadStarted -= downloadFile_DownloadStarted;

                DownloadFileIndex.DownloadEnded -= DownloadFile_DownloadEnded;
                DownloadFileIndex.DownloadStarted -= downloadFile_DownloadStarted;
            }

            public string Name { get; set; }

            public Task<bool> DownloadTask { get; private set; }
            public Task<bool> DownloadIndexTask { get; private set; }

            public FileRequestHandler DownloadFile { get; private set; }
            public FileRequestHandler DownloadFileIndex { get; private set; }

            void DownloadFile_DownloadEnded(object sender, EventArgs e)
            {
                DownloadFile.DownloadEnded -= DownloadFile_DownloadEnded;
                DownloadFileIndex.DownloadEnded -= DownloadFile_DownloadEnded;
            }
            void downloadFile_DownloadStarted(object sender, EventArgs e)
            {
                // Runs once per pack. It adds the file's full size and the bytes already present
                // when it started to the shared totals, then detaches itself inside the lock. For
                // example, a 1000-byte pack that starts with 400 bytes present raises the totals
                // by 1000 and 400.
                lock(totalToDownloadPacksSizeMutex)
                {
                    totalToDownloadPacksSize += DownloadFile.TotalSize;
                    totalDownloadCompletedPacksSize += DownloadFile.DownloadedSize;
                    DownloadFile.DownloadStarted -= downloadFile_DownloadStarted;
                }
            }
        }
        object downloadingTasksMutex = new Object();
        List<DownloadingPack> downloadingTasks = new List<DownloadingPack>();

        /// <summary>
        /// Shared by every pack of every group. Once one download fails, AddPackToSearchPath
        /// returns false before awaiting and AddGroupToSearchPath does nothing, until Update's
        /// continuation sets the flag back to false.
        /// </summary>
        bool DownloadGroupFailed = false;
        EventHandler DownloadFailedEventHandler;
        /// <summary>
        /// Static and guarded by totalToDownloadPacksSizeMutex. Every new PackManager resets both
        /// totals to zero, including progress counted by other instances.
        /// </summary>
        static long totalToDownloadPacksSize;
        static Object totalToDownloadPacksSizeMutex = new Object();
        static long totalDownloadCompletedPacksSize;

        /// <summary>
        /// Explicit accessors over a private delegate. Handlers receive the failed
        /// FileRequestHandler as sender and null EventArgs.
        /// </summary>
        public event EventHandler DownloadFailed
        {
            add
            {
                DownloadFailedEventHandler += value;
            }
            remove
            {
                DownloadFailedEventHandler -= value;
            }
        }

        public PackManager()
        {
            totalToDownloadPacksSize = 0;
            totalDownloadCompletedPacksSize = 0;
        }

        // update configuration
        public void UpdateGroups(Dictionary<string, object> groupsJson)
        {
            this.groups = groupsJson;
        }

        public void Update()
        {
            // WhenAll takes the DownloadTask of each entry present now. Once all of them finish,
            // whether they succeed, fail or are cancelled, the continuation clears the failure
            // flag and the list. With an empty list the continuation runs almost at once, which is
            // how the flag set by CancelAllDownloads is cleared on the next Update.
            Task.WhenAll(downloadingTasks.Select(t => t.DownloadTask)).ContinueWith(t =>
            {
                DownloadGroupFailed = false;
                downloadingTasks.Clear();
            });
        }

        async Task<bool> AddPackToSearchPath(string packName)
        {
            // A pack already registered returns true without downloading again.
            if (loadedPacks.Contains(packName)) return true;

            List<DownloadingPack> taskToRemove = null;
            // Any earlier request for the same pack is cancelled before new ones start, so only
            // the newest pair per name stays active. The old tasks are disposed only after the
            // lock is released.
            lock (downloadingTasksMutex)
            {
                taskToRemove = downloadingTasks.FindAll(p => p.Name == packName);
                foreach (var t in taskToRemove)
                    t.Cancel();
            }

            bool downloadSuccess = false;
            FileRequestHandler downloadFile = null;
            FileRequestHandler downloadFileIndex = null;
            Task<bool> downloadTask = null;
            Task<bool> downloadIndexTask = null;
            lock (downloadingTasksMutex)
            {
                // The pack file and its index start together. The index result is awaited only
                // once the pack file has succeeded.
                downloadFile = FileRequestHandler.DownloadFile(packName, out downloadTask, true, true);
                downloadFileIndex = FileRequestHandler.DownloadFile(packName + ".idx", out downloadIndexTask, true, true);
                var downloadingPack = new DownloadingPack(packName, downloadTask, downloadIndexTask, downloadFile, downloadFileIndex);
                downloadingTasks.Add(downloadingPack);
            }

            taskToRemove?.ForEach(t => t.DownloadTask.Dispose());

            // The flag is checked after the downloads are registered, so under a failed group the
            // new pair stays in downloadingTasks until Update or CancelAllDownloads clears the
            // list.
            if (DownloadGroupFailed) return false;
            downloadSuccess = await downloadTask;
            if (downloadSuccess)
            {
                // Entries are matched by handler reference, not by name, so only this call's own
                // pair is removed.
                downloadingTasks.Remove(downloadingTasks.First(t => t.DownloadFile == downloadFile));
                downloadSuccess = await downloadIndexTask;
                if (downloadIndexTask.IsCompleted) downloadingTasks.RemoveAll(t => t.DownloadFileIndex == downloadFileIndex);
            }
            else
            {
                // Only the first failure since the flag was last cleared raises DownloadFailed.
                // The sender is the pack-file handler here and the index handler further down.
                if (!DownloadGroupFailed)
                {
                    DownloadGroupFailed = true;
                    if (DownloadFailedEventHandler != null) DownloadFailedEventHandler(downloadFile, null);
                }

                return false;
            }
            if (downloadSuccess)
            {
                // Both files have arrived. The pack joins the search path and its name goes into
                // loadedPacks, so later calls return true at once.
                Ixtarex.Engine.LocalAnubisManager.AddToPackSearchPath(packName);
                loadedPacks.Add(packName);
                return true;
            }
            else
            {
                if (!DownloadGroupFailed)
                {
                    DownloadGroupFailed = true;
                    if (DownloadFailedEventHandler != null) DownloadFailedEventHandler(downloadFileIndex, null);
                }

                return false;
            }
        }


        // Add a group to the pack search path.
        // You need to download index file + dump files

        public async Task<bool> AddGroupToSearchPathAsync(string group)
        {
            var tasks = new List<Task<bool>>();
            // Every pack's download starts before any is awaited, so they run in parallel. Results
            // are then awaited in list order, and the first false returns false without waiting
            // for the rest. groups must first be set through UpdateGroups, the group name must
            // exist in it, and each element must be a string.
            foreach (string p in (IList<object>)groups[group]) tasks.Add(AddPackToSearchPath(p));
            foreach (var t in tasks) if (!await t) return false;
            return true;
        }

        public void AddGroupToSearchPath(string group)
        {
            // Fire-and-forget: outcomes are seen only through DownloadFailed and loadedPacks.
            if (DownloadGroupFailed) return;
            List<Task<bool>> downloadTasks = new List<Task<bool>>();
            foreach (string packName in (IList<object>)groups[group])
                downloadTasks.Add(AddPackToSearchPath(packName));
        }

        public void CancelAllDownloads()
        {
            lock (downloadingTasksMutex)
            {
                // The flag is set under the same lock as the list. Any AddPackToSearchPath that
                // has not yet reached its failure check then returns false, and the flag stays set
                // until Update's continuation clears it.
                DownloadGroupFailed = true;
                foreach (var t in downloadingTasks)
                    t.Cancel();

                downloadingTasks.Clear();
            }
        }
    }
}
