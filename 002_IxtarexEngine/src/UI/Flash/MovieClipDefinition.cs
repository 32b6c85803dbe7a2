using System;
using System.Collections.Generic;

using Ixtarex.Engine.Util;

using Logger = Ixtarex.Engine.Log.Log;

namespace Ixtarex.Engine.UI.Flash
{
    /// <summary>
    /// Holds one clip's frame playlists and its label-to-frame lookups in both directions.
    /// </summary>
    public class MovieClipDefinition : CharacterDefinition
    {
		private PlaylistData[][] m_tags;
		private FrameLabel[] m_labels;
		private Dictionary<int, string> m_frameToLabel;
		private Dictionary<string, int> m_labelToFrame;
		private Type m_classType;

		public PlaylistData[][] Tags
		{
			get
			{
				return m_tags;
			}
            private set
			{
                    m_tags = value;
			}
		}

		/// <summary>
		/// Each outer entry of Tags is one frame, so the count is Tags.Length; reading it before
		/// Tags is set throws.
		/// </summary>
		public Int32 FrameCount {
			get {
				return m_tags.Length;
			}
		}

		public FrameLabel[] Labels
		{
			get
			{
				return m_labels;
			}
            private set
			{
				m_labels = value;
			}
		}

		public Dictionary<int, string> FrameToLabel
		{
			get
			{
				return m_frameToLabel;
			}
            private set
			{
				m_frameToLabel = value;
			}
		}

		public Dictionary<string, int> LabelToFrame
		{
			get
			{
				return m_labelToFrame;
			}
            private set
			{
				m_labelToFrame = value;
			}
		}

        /// <summary>
        /// Write-only. It creates an instance through the type's parameterless constructor before
        /// storing the type, so a type without one throws and m_classType keeps its old value.
        /// </summary>
        public Type ClassType
        {
            set
            {
                m_ClassObj = Activator.CreateInstance(value);
                m_classType = value;
            }
        }
    }
}
