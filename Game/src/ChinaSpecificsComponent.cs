/*
 * Keeps a notice board for the "china" market. It reads notice entries from a JSON data file in
 * the game's data and keeps those whose channel matches the current character's and whose date
 * window holds now. Each kept notice is marked with whether its id is in a read list stored per
 * language in the user's local application data folder. OnCreate sets the default file names and
 * loads the read list, LoadNoticeBoardMessages parses the board, and MaskNoticeReaded records a
 * read notice and saves the list. GetImagePath and DownloadImage fetch missing notice images over
 * HTTP and reload the board through LoadNoticeboardDoneEvent once an image is there.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Game
{
	/// <summary>
	/// One notice as deserialized from the notice board JSON; ParseNoticeBoard uses its Channels,
	/// Id, StartDate, EndDate and Image.
	/// </summary>
	public class NoticeBoardItem
	{
		/// <summary>
		/// Only the first entry is used: it is parsed as an integer and compared with the character
		/// id's channel, so it must hold digits.
		/// </summary>
		[JsonProperty]
		public string[] Channels
		{
			get;
			set;
		}

		[JsonProperty]
		public int Id
		{
			get;
			set;
		}

		[JsonProperty]
		public Dictionary<string, string> Contents
		{
			get;
			set;
		}

		[JsonProperty]
		public Dictionary<string, string> Titles
		{
			get;
			set;
		}

		/// <summary>
		/// Exclusive end of the window in which the notice is shown, compared against local time
		/// from DateTime.Now.
		/// </summary>
		[JsonProperty]
		public DateTime EndDate
		{
			get;
			set;
		}

		/// <summary>
		/// Inclusive start of the display window; current notices are also sorted by it, earliest
		/// first.
		/// </summary>
		[JsonProperty]
		public DateTime StartDate
		{
			get;
			set;
		}

		[JsonProperty]
		public string Image
		{
			get;
			set;
		}

		[JsonProperty]
		public string Redirection
		{
			get;
			set;
		}

		/// <summary>
		/// Set in ParseNoticeBoard from NoticeReadedList and by MaskNoticeReaded.
		/// </summary>
		public bool Readed
		{
			get;
			set;
		}
	}

	public class ChinaSpecificsArgs : EventArgs
	{
		public ChinaSpecificsArgs()
		{
		}
	}

	public partial class ChinaSpecificsComponent : Component, IFastAccess
	{
		public new class NoticeBoardRequestResponse : UserInterfaceRequestResponse
		{
			public string Id;

			public string Path;
		}

		/// <summary>
		/// OnCreate resets this and the two file names below to fixed values, so values given
		/// through the setters before creation are replaced.
		/// </summary>
		private string m_subdirectory = "";

		private string m_noticeBoardDataFile = "";

		private string m_licenseScreenFile = "";

		/// <summary>
		/// The current notices, filtered and sorted by start date; ParseNoticeBoard replaces the
		/// whole list.
		/// </summary>
		public List<NoticeBoardItem> NoticeboardList = new List<NoticeBoardItem>();

		/// <summary>
		/// Ids of notices the user has read, loaded in OnCreate and written back by
		/// SaveNoticeReadedList; MaskNoticeReaded adds an id only once.
		/// </summary>
		public List<int> NoticeReadedList = new List<int>();

		/// <summary>
		/// Image names with a download in progress, so DownloadImage does not start a second
		/// download of the same image.
		/// </summary>
		private List<string> downloadingImages = new List<string>();

		/// <summary>
		/// Once true, DownloadLicenseScreenIfNeeded does nothing.
		/// </summary>
		private bool m_isLicenseScreenDownloaded;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public string Subdirectory
		{
			set
			{
				m_subdirectory = value;
			}
		}

		public string NoticeBoardDataFile
		{
			set
			{
				m_noticeBoardDataFile = value;
			}
		}

		public string LicenseScreenFile
		{
			set
			{
				m_licenseScreenFile = value;
			}
		}

		public bool IsLicenseScreenDownloaded
		{
			set
			{
				m_isLicenseScreenDownloaded = value;
			}
		}

		private string m_market = "";

		/// <summary>
		/// The market this client serves: ';'-separated fields, its name first ("china" keeps the notices' read list).
		/// </summary>
		public string Market
		{
			set
			{
				m_market = value;
			}
		}

		private int m_iCurrentCharId;

		/// <summary>
		/// The player's character id; its leading digits (over 100000000) name its channel.
		/// </summary>
		public int CurrentCharId
		{
			set
			{
				m_iCurrentCharId = value;
			}
		}

		private string m_assetServerUrl = "";

		/// <summary>
		/// Address the notice images and the licence screen are downloaded from.
		/// </summary>
		public string AssetServerUrl
		{
			set
			{
				m_assetServerUrl = value;
			}
		}

		/// <summary>
		/// The user's own writable folder, where the notices' read list and downloads are kept.
		/// </summary>
		private static string PersistentDataPath
		{
			get
			{
				return Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			}
		}

		/// <summary>
		/// The notice board's data: the bytes of the notice board data file, null when the game's data has none.
		/// </summary>
		private byte[] Data
		{
			get
			{
				string file = GameApplication.FindDataFile(m_noticeBoardDataFile);
				return file != null ? File.ReadAllBytes(file) : null;
			}
		}

		/// <summary>
		/// Downloads a notice image into the writable folder; the notice board is loaded again once it is there.
		/// </summary>
		private async void DownloadImage(string imageName, Session session, CancellationToken ct)
		{
			if (downloadingImages.Contains(imageName))
				return;
			downloadingImages.Add(imageName);
			try
			{
				await LoadAssetFromServer(imageName, session, null, ct);
				// Raising the event runs the handlers GetImagePath subscribed, which reload the
				// notice board now that the image file exists.
				LoadNoticeboardDoneEvent?.Invoke(this, new ChinaSpecificsArgs());
			}
			catch (Exception ex)
			{
				Ixtarex.Log.Info("[ERROR] ChinaSpecificsComponent::DownloadImage : " + imageName + ", exception " + ex.Message);
			}
			finally
			{
				// Removed in finally so that a failed download can be tried again on a later call.
				downloadingImages.Remove(imageName);
			}
		}

		/// <summary>
		/// Downloads a file from the asset server into the writable folder at the same relative path; the callback, when
		/// given, gets the path it was written to.
		/// </summary>
		private async System.Threading.Tasks.Task LoadAssetFromServer(string cachingPath, Session session, Action<string> callback, CancellationToken ct)
		{
			using (HttpClient client = new HttpClient())
			{
				// The URL is the server address without trailing slashes, one slash, then the
				// relative path with local separators turned into '/'; for example, server
				// "assets/" and path "cn\a.png" on Windows give "assets/cn/a.png".
				byte[] bytes = await client.GetByteArrayAsync(m_assetServerUrl.TrimEnd('/') + "/" + cachingPath.Replace(System.IO.Path.DirectorySeparatorChar, '/'), ct);
				string path = System.IO.Path.Combine(PersistentDataPath, cachingPath);
				// Creates the target folder first, since WriteAllBytes does not create missing
				// folders.
				Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
				File.WriteAllBytes(path, bytes);
				callback?.Invoke(path);
			}
		}

		public event EventHandler<ChinaSpecificsArgs> LoadNoticeboardDoneEvent;

		protected override void OnCreate()
		{
			m_subdirectory = "";
			m_noticeBoardDataFile = "config/NoticeBoardConfig.json";
			m_licenseScreenFile = "licencescreen.toc";
			try
			{
				string text = m_market;
				// Any market whose first ';'-separated field is not exactly "china", or an empty
				// market, returns here with NoticeReadedList left empty.
				if (string.IsNullOrEmpty(text) || !new List<string>(text.Split(';'))[0].Equals("china"))
				{
					return;
				}
				// A missing file throws and is only logged, leaving the list empty.
				using (TextReader textReader = new StreamReader(System.IO.Path.Combine(PersistentDataPath, World.Localization.Language.LanguageCode + "/NoticeReaded.json")))
				{
					using (JsonReader reader = new JsonTextReader(textReader))
					{
						while (true)
						{
							if (!reader.Read())
							{
								return;
							}
							// Every integer token anywhere in the file is taken as an id, which
							// matches the object with a "readed" array that SaveNoticeReadedList
							// writes.
							if (reader.TokenType == JsonToken.Integer)
							{
								NoticeReadedList.Add(Convert.ToInt32(reader.Value));
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				Ixtarex.Log.Info("[ERROR] ChinaSpecificsComponent::OnCreate : unable to locale " + World.Localization.Language.LanguageCode + "/NoticeReaded.json, exception " + ex.Message);
			}
		}

		public void MaskNoticeReaded(int id)
		{
			int i;
			// The search has no bound: the id must belong to a notice in NoticeboardList,
			// otherwise indexing past the end throws.
			for (i = 0; id != NoticeboardList[i].Id; i++)
			{
			}
			if (!NoticeReadedList.Contains(id))
			{
				NoticeReadedList.Add(id);
			}
			NoticeboardList[i].Readed = true;
			// Every call rewrites the whole read list file, even when the id was already recorded.
			SaveNoticeReadedList();
		}

		private void SaveNoticeReadedList()
		{
			try
			{
				// Overwrites the file under a folder named after the language code; StreamWriter
				// does not create that folder, so if it is missing the write throws and is only
				// logged.
				using (TextWriter textWriter = new StreamWriter(System.IO.Path.Combine(PersistentDataPath, World.Localization.Language.LanguageCode + "/NoticeReaded.json")))
				{
					using (JsonWriter jsonWriter = new JsonTextWriter(textWriter) { Formatting = Formatting.Indented })
					{
						jsonWriter.WriteStartObject();
						jsonWriter.WritePropertyName("readed");
						jsonWriter.WriteStartArray();
						foreach (int noticeId in NoticeReadedList)
						{
							jsonWriter.WriteValue(noticeId);
						}
						jsonWriter.WriteEndArray();
						jsonWriter.WriteEndObject();
					}
				}
			}
			catch (Exception ex)
			{
				Ixtarex.Log.Info("[ERROR] ChinaSpecificsComponent::SaveNoticeReadedList : exception " + ex.Message);
			}
		}

		public void LoadNoticeBoardMessages()
		{
			try
			{
				// Data reads the file from disk on each access, so the file is read twice here.
				if (Data != null)
				{
					byte[] data = Data;
					ParseNoticeBoard(data);
				}
			}
			catch (Exception ex)
			{
				Ixtarex.Log.Info("EXCEPTION" + ex.Message);
			}
		}

		private void ParseNoticeBoard(byte[] data, bool isNew = false)
		{
			try
			{
				string json = Encoding.UTF8.GetString(data);
				try
				{
					List<NoticeBoardItem> list = new List<NoticeBoardItem>();
					try
					{
						// If the JSON cannot be deserialized, the error is logged and the empty
						// list is kept, so the board below is replaced by an empty one.
						list = JsonConvert.DeserializeObject<List<NoticeBoardItem>>(json);
					}
					catch (Exception ex)
					{
						Ixtarex.Log.Info("FAILED SERIALIZE : " + ex.Message);
					}
					DateTime now = DateTime.Now;
					foreach (NoticeBoardItem item in list)
					{
						item.Readed = NoticeReadedList.Contains(item.Id);
					}
					// A notice is current when the character's channel, the id divided by
					// 100000000 in integer arithmetic, equals its first channel and now lies in
					// [StartDate, EndDate); for example, id 312345678 gives channel 3 and matches
					// Channels[0] "3".
					List<NoticeBoardItem> currentNotices = list.FindAll((NoticeBoardItem x) => m_iCurrentCharId / 100000000 == int.Parse(x.Channels[0]) && now >= x.StartDate && now < x.EndDate);
					currentNotices.Sort((NoticeBoardItem x, NoticeBoardItem y) => x.StartDate.CompareTo(y.StartDate));
					// Images are fetched only when a caller passes isNew; LoadNoticeBoardMessages
					// calls without it.
					if (isNew)
					{
						int noticeCount = NoticeboardList.Count;
						foreach (NoticeBoardItem notice in currentNotices)
						{
							// The count equals noticeCount only when no current notice has this id, so
							// images are fetched only for newly appeared notices.
							if (NoticeboardList.FindAll((NoticeBoardItem x) => notice.Id != x.Id).Count == noticeCount)
							{
								GetImagePath(notice.Image, delegate(NoticeBoardRequestResponse rusp)
								{
									Ixtarex.Log.Info("GetImagePath " + rusp.Path);
								});
							}
						}
					}
					// Assigned only after the comparison above, since that check needs the
					// previous notices.
					NoticeboardList = currentNotices;
				}
				catch (Exception ex2)
				{
					Ixtarex.Log.Info("ERROR: NoticeBoardItem was not found -> " + ex2.Message);
				}
			}
			catch (Exception ex3)
			{
				Ixtarex.Log.Info("EXCEPTION" + ex3.Message);
			}
		}

		/// <summary>
		/// Finds the online session, subscribes a board reload to LoadNoticeboardDoneEvent, and
		/// then either starts an image download or, when the image is already on disk, raises the
		/// event at once.
		/// </summary>
		public void GetImagePath(string imageName, Action<NoticeBoardRequestResponse> callback)
		{
			Session currentSession = null;
			try
			{
				if (OnlinePlatformManager.Instance != null)
				{
					currentSession = OnlinePlatformManager.Instance.Session;
					// Without a session the method stops before subscribing or downloading; when
					// the platform manager itself is missing, it goes on with a null session.
					if (currentSession == null)
					{
						Ixtarex.Log.Info("__LOG__ BasicPrefsComponent::FlowManager Failed to retrieve current session - cannot redirect the asset file system.");
						return;
					}
				}
				else
				{
					Ixtarex.Log.Info("__LOG__ ERROR : BasicPrefsComponent::FlowManager is NULL - canot redirect the asset file system.");
				}
			}
			catch (Exception ex)
			{
				ex.GetType();
				Ixtarex.Log.Info("__LOG__ ERROR when trying to apply LoadText override : " + ex.Message);
				return;
			}
			// The handler reloads the board from the data file whenever the event is raised,
			// either by DownloadImage after a download or directly below.
			LoadNoticeboardDoneEvent += delegate
			{
				LoadNoticeBoardMessages();
				Ixtarex.Log.Info("LoadNoticeBoardMessages");
			};
			string persistentDataPath = PersistentDataPath;
			char directorySeparatorChar = System.IO.Path.DirectorySeparatorChar;
			// The image name is a path relative to the local application data folder, the same
			// place LoadAssetFromServer writes to.
			string text = persistentDataPath + directorySeparatorChar + imageName;
			if (!File.Exists(text))
			{
				CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
				CancellationToken ct = cancellationTokenSource.Token;
				// Not awaited: DownloadImage runs on and raises the event itself once the file is
				// written.
				DownloadImage(imageName, currentSession, ct);
				Ixtarex.Log.Info(text + " does not exist, need to download from " + imageName);
			}
			else
			{
				// The handler added above ensures the event has a subscriber, so it is raised
				// without a null check.
				LoadNoticeboardDoneEvent(this, new ChinaSpecificsArgs());
			}
		}

		public void DownloadLicenseScreenIfNeeded()
		{
			if (!m_isLicenseScreenDownloaded)
			{
				Session currentSession = OnlinePlatformManager.Instance.Session;
				// With a subdirectory, the file is fetched from and saved under it; otherwise it
				// sits at the root of both the server and the folder.
				string cachingPath = ((!string.IsNullOrEmpty(m_subdirectory)) ? System.IO.Path.Combine(m_subdirectory, m_licenseScreenFile) : m_licenseScreenFile);
				CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
				CancellationToken ct = cancellationTokenSource.Token;
				// The task is not awaited, and the flag is set right after it starts, so a later
				// call does not start another download even if this one fails.
				LoadAssetFromServer(cachingPath, currentSession, null, ct);
				m_isLicenseScreenDownloaded = true;
			}
		}

		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	}
}
