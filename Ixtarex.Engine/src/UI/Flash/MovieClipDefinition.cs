using System;
using System.Collections.Generic;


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
		private object m_ClassObj;

		/// <summary>
		/// A timeline of the movie: the tags of each frame and the labels it gives frames.
		/// </summary>
		public MovieClipDefinition(SWFFile swfFile, int charID, PlaylistData[][] tags, FrameLabel[] labels)
			: base(swfFile, charID)
		{
			Tags = tags;
			Labels = labels;
			FrameToLabel = new Dictionary<int, string>();
			LabelToFrame = new Dictionary<string, int>();
			foreach (FrameLabel label in labels)
			{
				FrameToLabel[label.Frame] = label.Name;
				LabelToFrame[label.Name] = label.Frame;
			}
		}

		/// <summary>
		/// A movie clip of this timeline, of the class the movie gives it when it names one.
		/// </summary>
		public override Ixtarex.Engine.UI.Flash.Display.DisplayObject CreateInstance()
		{
			Type type = m_classType ?? typeof(Ixtarex.Engine.UI.Flash.Display.MovieClip);
			return (Ixtarex.Engine.UI.Flash.Display.DisplayObject)Activator.CreateInstance(type, this);
		}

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
