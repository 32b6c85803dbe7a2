/*
 * Describes an asset to download: write-only settings, a loading flag only derived classes can
 * set, and three events.
 */
using System;

namespace Ixtarex.Engine
{
	public class DownloadableAsset
    {



        #region Properties

        private string m_Asset;
        public string Asset
		{
			set
			{
				m_Asset = value;
			}
		}

		bool searchInData;
		public bool SearchInData
		{
			set
			{
				searchInData = value;
			}
		}

		bool checkAssetForModification;
		public bool CheckAssetForModification
        {
			set
            {
				checkAssetForModification = value;
            }
        }

		public bool IsLoading
		{
			get; protected set;
		}

		#endregion

		#region DelegateEvents

		/// <summary>
		/// Drops every subscriber of all three events.
		/// </summary>
		private void ResetEventHandlers()
		{
			OnFinally = null;
			OnSuccess = null;
			OnError = null;
		}
		public event EventHandler OnFinally;
		public event EventHandler OnSuccess;
		public event EventHandler OnError;
        #endregion

        #region Constructors/Destructors

        public DownloadableAsset()
		{
		}

		/// <summary>
		/// Both flags default to true; the asset name goes straight into its field while the flags
		/// go through their setters.
		/// </summary>
		public DownloadableAsset(string asset, bool searchInData = true, bool checkForModifications = true)
		{
			m_Asset = asset;
			SearchInData = searchInData;
			CheckAssetForModification = checkForModifications;
		}
		#endregion
	}
}
