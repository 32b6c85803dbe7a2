/*
 * Keeps the device's asset packs in step with the update server's file list. The constructor hands
 * the default update address to FileSystemDLC and runs Init. Init unmounts the mounted zip entries
 * unless filesOpen.txt exists. It then either loads the local and server hash lists and picks the
 * server address from MainGame's state, or, with no local list, falls back to the default address
 * and checks the remote list. A background RefreshServerAddress task may later replace the
 * address, the DLC flag and the server hashes, while m_localHashs is shared under
 * localAssetsMutex.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using Ixtarex.Util;
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public partial class DownloadableContent
    {
        /// <summary>
        /// The default address from the field initializer reaches FileSystemDLC before Init runs;
        /// Init may change m_serverAddress later, and only its first-time branch passes the new
        /// value on again.
        /// </summary>
        public DownloadableContent(bool listFileOpen = false)
        {
            FileSystemDLC.SetAssetsAddress(m_serverAddress);
            m_listFileOpen = listFileOpen;

            Init();
        }


        private object initMutex = new object();
        private object cacheStreamMutex = new object();
        /// <summary>
        /// Static, so it is bound once, when the type is first used, to
        /// GameApplication.Instance.DownloadFile; every EnsureFileExists and CheckRemoteVersion
        /// call here passes it.
        /// </summary>
        private static FileSystemDLC.DownloadFunction DownloadDelegate = GameApplication.Instance.DownloadFile;
        private static DownloadableContent s_instance = null;
        private bool m_isInitialized = false;
        private bool m_isInitializing = false;
        /// <summary>
        /// Hash lists keyed by asset path: the original and local ones come from fileList.json, the
        /// server one from serverFileList.json.
        /// </summary>
        private Dictionary<string, object> m_originalPackHashs;
        private Dictionary<string, object> m_localHashs;
        private Dictionary<string, object> m_serverHashs;
        private object localAssetsMutex = new object();
        private object serverAssetsMutex = new object();
        /// <summary>
        /// Starts from GameApplication.Instance.Args.UseDlc; Init and the background refresh
        /// overwrite it, and IsDLCEnabled returns it.
        /// </summary>
        private bool m_downloadableContentEnabled = GameApplication.Instance.Args.UseDlc;
        private object RefreshServerAddressTaskMutex = new object();
        /// <summary>
        /// Never cleared once set, so RefreshServerAddress starts at most one task per instance.
        /// </summary>
        private Task RefreshServerAddressTask = null;
        /// <summary>
        /// Created only in Init's update branch, so it stays null after first-time setup.
        /// </summary>
        private HashSet<string> m_filesOpen;
        private bool m_listFileOpen;
        private const string m_fileOpenListName = "filesOpen.txt";
        private string m_serverAddress = GameApplication.s_GAME_SERVER_URL + "/update/";
        private const string m_localJsonName = "fileList.json";
        private const string m_serverJsonName = "serverFileList.json";
        private const int m_maxRetries = 5;
        private string m_tag = "";
        private string m_dataCenter = null;
        private const string m_fileListNameOnIris = "fileList.json";

        private void Init()
        {
            // Only the flag check and set are locked; a caller that arrives while another is still
            // working returns at once without waiting.
            lock (initMutex)
            {
                if (m_isInitialized || m_isInitializing)
                    return;
                m_isInitializing = true;
            }
            RemoveAllDownloadedFiles();

            string bananaPath = m_localJsonName;

            // A true result means a local fileList.json is available and the update path runs;
            // false means first-time setup on the device.
            if (FileSystemDLC.EnsureFileExists(bananaPath, DownloadDelegate, FileSystemDLC.GenericHandlerDelegate))
            {
                // Update Process
                m_originalPackHashs = JsonUtility.JsonDeserializeDict(bananaPath);
                m_localHashs = JsonUtility.JsonDeserializeDict(bananaPath);
                m_filesOpen = new HashSet<string>();

                m_serverHashs = new Dictionary<string, object>();

                string bananaServerList = m_serverJsonName;
                bool isFileListDownloaded = FileSystemDLC.EnsureFileExists(bananaServerList, DownloadDelegate, FileSystemDLC.GenericHandlerDelegate);
                m_localHashs = JsonUtility.JsonDeserializeDict(bananaPath);
                m_serverHashs = JsonUtility.JsonDeserializeDict(bananaServerList);
                // Three outcomes: with no MainGame the address is null; with DLC off it becomes
                // MainGame's GameServerUrl plus "/update/" unless overridden; with DLC on a
                // background refresh starts, or an overridden address turns DLC off. IsDLCEnabled
                // still returns the Args.UseDlc value here, since nothing earlier in Init changes
                // the field.
                if (MainGame.Instance == null)
                {
                    m_serverAddress = null;
                }
                else if (!IsDLCEnabled)
                {
                    m_downloadableContentEnabled = false;
                    if (!MainGame.IsAddressOverridden)
                        m_serverAddress = MainGame.Instance.GameServerUrl + "/update/";
                }
                else
                {
                    m_downloadableContentEnabled = true;
                    if (!MainGame.IsAddressOverridden)
                    {
                        // Returns as soon as the task is queued, so the address logged just below
                        // can still be the previous one.
                        RefreshServerAddress();
                    }
                    else
                    {
                        m_downloadableContentEnabled = false;
                    }
                }

                Console.WriteLine("ServerAddress:" + m_serverAddress);
                List<string> removedList;
                List<string> applyRepair;
                // Only the count of differing entries is used, for the log. Example: 3 differing
                // entries and 120 local keys log "3 files in packs to be updated out of 120 files
                // in packs".
                List<string> diffList = JsonUtility.FileListCheckSum(m_localJsonName, m_serverJsonName, out removedList, out applyRepair);
                Console.WriteLine(diffList.Count + " files in packs to be updated out of " + m_localHashs.Keys.Count + " files in packs");
            }
            else
            {
                // First Time setup on device
                m_downloadableContentEnabled = false;
                // DLC stays off; the default address is set again and passed on, then
                // serverFileList.json is checked at that address plus its name.
                m_serverAddress = GameApplication.s_GAME_SERVER_URL + "/update/";
                FileSystemDLC.SetAssetsAddress(m_serverAddress);
                FileSystemDLC.CheckRemoteVersion("serverFileList.json", m_serverAddress + "serverFileList.json", DownloadDelegate);
            }

            // Set after either branch, so a later Init on this instance returns at the flag check.
            m_isInitialized = true;
            m_isInitializing = false;
        }

        private void RemoveAllDownloadedFiles()
        {
            // When filesOpen.txt is absent, every recursively listed zip entry except those whose
            // path contains assetsList.xml is unmounted from the Save location.
            if (!TalrolinStream.Exists("filesOpen.txt"))
            {
                List<string> removedList = new List<string>();
                List<string> updatedList = new List<string>();
                foreach (string asset in TalrolinStream.ListZipDir("/", true))
                {
                    if (!asset.Contains("assetsList.xml"))
                    {
                        removedList.Add(asset);
                    }
                }

                for (int i = 0; i < removedList.Count; i++)
                {
                    Console.WriteLine("Removing " + removedList[i]);
                }

                TalrolinStream.UpdateZip(updatedList, removedList);
            }
        }

        /// <summary>
        /// Adds a new file path to the set of files opened (not thread safe!)
        /// </summary>
        /// <param name="path">File path to add</param>
        private void AddFileOpened(string path)
        {

            // Splitting and rejoining on '/' rebuilds the same text; the loop drops the call when
            // any segment holds '@'. Example: "/packs/a.png" is stored as "packs/a.png", while
            // "packs@2/a.png" records nothing.
            string[] paths = path.Split('/');
            string normalizedPath = "";
            for (int i = 0; i < paths.Length; i++)
            {
                if (paths[i].Contains("@"))
                {
                    // Silently skip downloaded files (overridden packs)
                    return;
                }
                if (i != paths.Length - 1)
                {
                    normalizedPath += paths[i] + "/";
                }
                else
                {
                    normalizedPath += paths[i];
                }
            }

            if (normalizedPath.Length > 0 && normalizedPath[0] == '/')
            {
                normalizedPath = normalizedPath.Substring(1);
            }
            if (!m_filesOpen.Contains(normalizedPath))
            {
                m_filesOpen.Add(normalizedPath);
            }
        }

        /// <summary>
        /// Thread safe local file fileList.json update (based on server's one)
        /// </summary>
        /// <param name="path"></param>
        /// <param name="serverAssetHash"></param>
        private void UpdateLocalAssetsDictionary(string path, string serverAssetHash)
        {
            // The in-memory hash changes first, so the path stops counting as different even when
            // the list on disk is not rewritten.
            FileHashRegister(path, serverAssetHash);
            lock (localAssetsMutex)
            {
                if (FileSystemDLC.EnsureFileExists(m_localJsonName, DownloadDelegate))
                {
                    Dictionary<string, object> localAssets = JsonUtility.JsonDeserializeDict(m_localJsonName);
                    // Only paths already listed are rewritten in the file; a new path reaches
                    // m_localHashs but not fileList.json.
                    if (localAssets.ContainsKey(path))
                    {
                        localAssets[path] = serverAssetHash;
                        string jsonData = JsonUtility.JsonSerializeDict(localAssets);
                        // File.Create truncates an existing file, so the whole list is rewritten
                        // from the dictionary.
                        FileStream local = File.Create(m_localJsonName);
                        byte[] bytesToWrite = Encoding.ASCII.GetBytes(jsonData);
                        local.Write(bytesToWrite, 0, bytesToWrite.Length);
                        local.Close();
                    }
                    FileSystemDLC.AddFile(m_localJsonName);
                }
            }
        }

        /// <summary>
        /// The file's hash becomes the one known locally, so the file no longer differs from the
        /// server's list.
        /// </summary>
        private void FileHashRegister(string path, string hash)
        {
            lock (localAssetsMutex)
            {
                m_localHashs[path] = hash;
            }
        }

        private void RefreshServerAddress()
        {
            // The lock makes the null check and the assignment one step, so concurrent callers
            // cannot start two tasks.
            lock (RefreshServerAddressTaskMutex)
            {
                if (RefreshServerAddressTask == null)
                {
                    // Runs on the thread pool; any exception stays in the stored task, which
                    // nothing here awaits.
                    RefreshServerAddressTask = Task.Run(async () =>
                    {
                        //Initialize MainGame data
                        MainGame.Instance.Initialize();

                        var getServerUrlRequest = HTTPRequest.Create(RequestType.GetServerURL) as GetServerURLRequest;
                        var response = await getServerUrlRequest.SendRequestAsync();

                        // Item1 reports success and Item2 holds the response; "data" is read as a
                        // list of dictionaries with "country" and "address" strings.
                        bool _success = response.Item1;
                        Dictionary<string, object> _responseData = response.Item2;
                        if (_success)
                        {
                            if (_responseData.ContainsKey("data"))
                            {
                                Console.WriteLine("RequestType.GetServerURL returned a list of size " + (_responseData["data"] as List<object>).Count);
                                for (int i = 0; i < (_responseData["data"] as List<object>).Count; ++i)
                                {
                                    Dictionary<string, object> data = ((_responseData["data"] as List<object>)[i] as Dictionary<string, object>);
                                    if ((data["country"] as string) == null || (data["country"] as string).Length == 0)
                                        continue;

                                    Uri url = null;
                                    bool urlIsValid = Uri.TryCreate(data["address"] as string, UriKind.Absolute, out url);
                                    if (!urlIsValid)
                                    {
                                        Logger.LogInfo("Invalid url: \"" + (data["address"] as string) + "\"");
                                        continue;
                                    }
                                    // An address must parse as an absolute URI and contain
                                    // "game-services.example" before its country is looked at.
                                    if (!(data["address"] as string).Contains("game-services.example"))
                                    {
                                        Logger.LogInfo("Url should contain \"game-services.example\" domain name!");
                                        continue;
                                    }
                                    if (((data["country"] as string) == "can"))
                                    {
                                        MainGame.Instance.GameServerUrl = (data["address"] as string);
                                        m_downloadableContentEnabled = IsDLCEnabled;
                                        m_serverAddress = MainGame.Instance.GameServerUrl + "/update/";
                                        Logger.LogInfo(url.ToString());
                                        // When the ensured server list holds at least one entry,
                                        // it is rewritten from its parsed form, registered with
                                        // FileSystemDLC and made the new m_serverHashs.
                                        if (FileSystemDLC.EnsureFileExists(m_serverJsonName, DownloadDelegate))
                                        {
                                            Dictionary<string, object> serverAssets = JsonUtility.JsonDeserializeDict(m_serverJsonName);
                                            if (serverAssets.Count > 0)
                                            {
                                                string jsonData = JsonUtility.JsonSerializeDict(serverAssets);
                                                using (FileStream local = File.Create(m_serverJsonName))
                                                {
                                                    byte[] bytesToWrite = Encoding.ASCII.GetBytes(jsonData);
                                                    local.Write(bytesToWrite, 0, bytesToWrite.Length);
                                                }
                                                FileSystemDLC.AddFile(m_serverJsonName);
                                                m_serverHashs = serverAssets;
                                            }
                                        }
                                    }
                                    // Reached by the first entry that passes the checks, whatever
                                    // its country. Example: a valid "fr" entry before a "can"
                                    // entry stops the loop at "fr", and nothing changes.
                                    break;
                                }
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Checks if DLC fro gameservices is running
        /// </summary>
        public bool IsDLCEnabled
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return m_downloadableContentEnabled;
            }
        }
    }
}
