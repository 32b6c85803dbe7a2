using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.IO;
using System.Threading.Tasks;

namespace Ixtarex.Util
{
    // обработчик со специализацией для сохранения в файл
    public class FileRequestHandler : RequestHandler
    {
        public event EventHandler DownloadStarted;
        public event EventHandler DownloadEnded;


        public string RemotePath { get; private set; }
        public string LocalPath { get; private set; }
        public string RelPath { get; private set; }
       
        public float DownloadSpeed { get; private set; }


        public long TotalSize { get; private set; }
        public long DownloadedSize { get; private set; }


        // interval with which DownloadSpeed is updated in milliseconds
        private DateTime lastTimeUpdatedDlSpeed;
        private long downloadedSizeSinceLastTimeUpdate = 0;
        private const int UpdateDlSpeedTickMs = 500;

        private FileStream outputFileStream;


        /// <summary>
        /// Where DownloadFile fetches a relative path from: a URL the path is appended to.
        /// </summary>
        public static string RemoteRoot { get; set; }

        /// <summary>
        /// Starts downloading RemoteRoot + relPath to relPath (through MoreWebClient); the task tells
        /// whether the file came whole. With resume, a shorter file already there is continued, else
        /// it is downloaded anew; without overwrite, a file already there is kept and nothing is
        /// downloaded.
        /// </summary>
        public static FileRequestHandler DownloadFile(string relPath, out Task<bool> task, bool resume, bool overwrite)
        {
            var download = new Download();
            download.Init(RemoteRoot + relPath, relPath, relPath);
            task = download.Completion.Task;
            if (!overwrite && File.Exists(relPath))
            {
                download.Completion.SetResult(true);
                return download;
            }
            if (!resume)
                File.Delete(relPath);
            new MoreWebClient().DownloadFile(download);
            return download;
        }

        /// <summary>
        /// A download whose end completes a task: true when it ended, false on an error.
        /// </summary>
        class Download : FileRequestHandler
        {
            public readonly TaskCompletionSource<bool> Completion = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

            public override void RequestEnded()
            {
                base.RequestEnded();
                Completion.TrySetResult(true);
            }

            protected internal override void ExceptionReceived()
            {
                base.ExceptionReceived();
                Completion.TrySetResult(false);
            }
        }

        public void Init(string remotePath, string localPath, string relPath)
        {
            this.RemotePath = remotePath;
            this.LocalPath = localPath;
            this.RelPath = relPath;
        }

        public void OnDownloadStart()
        {
            if (DownloadStarted != null)
                DownloadStarted(this, new EventArgs());
        }

        public void OnDownloadEnd()
        {
            if (DownloadEnded != null)
                DownloadEnded(this, new EventArgs());
        }

        public override void RequestStarted(HttpWebResponse response)
        {
            // ContentLength is -1 when the server sends no length. For a resumed download it is
            // the length of the rest only.
            TotalSize = response.ContentLength;

            // Check if file exists
            if (File.Exists(LocalPath))
            {
                // If it does exist check its size and continue downloading if partially downloaded
                long localFileSize = new FileInfo(LocalPath).Length;
                // The request asked for the bytes past the local file (see MoreWebClient.DownloadFile);
                // a server that sends just those answers 206 Partial Content.
                if (response.StatusCode == HttpStatusCode.PartialContent)
                {
                    outputFileStream = File.Open(LocalPath, FileMode.Append);
                    DownloadedSize = localFileSize;
                    // TotalSize holds only the bytes still to come. For example, remote 1000
                    // and local 400 give DownloadedSize 400 and TotalSize 600.
                }
                else // Otherwise overwrite the local file
                {
                    // FileMode.Create truncates the existing file to zero length.
                    outputFileStream = File.Open(LocalPath, FileMode.Create);
                    DownloadedSize = 0;
                }
            }
            else
            {
                // File doesn't exist, create an empty file
                outputFileStream = File.Open(LocalPath, FileMode.OpenOrCreate);
                DownloadedSize = 0;
            }


            DownloadSpeed = 0;
            downloadedSizeSinceLastTimeUpdate = 0;
            lastTimeUpdatedDlSpeed = DateTime.Now;
            OnDownloadStart();
        }

        public override void DataReceived(int bytesRead, byte[] data)
        {
            outputFileStream.Write(data, 0, bytesRead);
            outputFileStream.Flush(); //! shouldn't be necesarry

            DownloadedSize += bytesRead;
            downloadedSizeSinceLastTimeUpdate += bytesRead;

            // lastTimeUpdatedDlSpeed is set when the request starts, so the first update measures
            // from then.
            DateTime now = DateTime.Now;
            double elapsedMs = (now - lastTimeUpdatedDlSpeed).TotalMilliseconds;
            if (elapsedMs >= UpdateDlSpeedTickMs)
            {
                // Since in an elapsedMs interval we have received (bytesDownloadedSinceLastTimeUpdate) bytes
                // In 1000ms interval we would have receigved (1000 * bytesDownloadedSinceLastTimeUpdate) / elapsedMs
                // DownloadSpeed is measured in Kb / second
                DownloadSpeed = (float)((1000 * downloadedSizeSinceLastTimeUpdate) / elapsedMs / 1024);

                downloadedSizeSinceLastTimeUpdate = 0;
                lastTimeUpdatedDlSpeed = now;
            }
        }

        public override void RequestEnded()
        {
            // Closes the response first, then the file.
            CloseStream();
            if (outputFileStream != null)
                outputFileStream.Dispose();
            OnDownloadEnd();
        }

        /// <summary>
        /// On error both streams are closed but DownloadEnded is not raised.
        /// </summary>
        protected internal override void ExceptionReceived()
        {
            CloseStream();
            if (outputFileStream != null)
                outputFileStream.Dispose();
        }
    }
}
