/*
 * Shows a label in a textfield, either as plain text (Label) or as the localized text of an id
 * (LabelID). While the button is on the stage it receives language updates, and when flagged
 * LOCALIZED it rereads its id's text on each change. Setting LabelID looks the text up and marks
 * the textfield localized, or only sets the LOCALIZED flag when there is no textfield yet. Setting
 * Label first drops the id and all localization. Fast-access tokens reach the same setters; other
 * tokens go to the generic handler.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Logs;
using Ixtarex.Util;
using Locale = Ixtarex.Engine.LocalizationComponent;

namespace Ixtarex.Engine.UI.Controls
{
	public partial class Button : Control, IFastAccess
	{
		protected Textfield tf;
		protected string labelID;

		/// <summary>
		/// A button takes touches: it is pressed (TouchBegin), released (TouchEnd) and clicked
		/// (TouchTap) by the finger on it, unless it is disabled (MouseEnabled false).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Button()
			: base()
		{
			MouseEnabled = true;
			// The button subscribes when it is added to the stage and unsubscribes when it is
			// removed, so only buttons on the stage get language updates.
			AddedToStage += AddedToStageHandler;
			RemovedFromStage += RemovedFromStageHandler;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void AddedToStageHandler(object sender, System.EventArgs e)
		{
			Locale.SubscribeLanguageUpdateHandler(LanguageChangedHandler);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void RemovedFromStageHandler(object sender, System.EventArgs e)
		{
			Locale.UnsubscribeLanguageUpdateHandler(LanguageChangedHandler);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		protected new virtual void LanguageChangedHandler(Culture? from, Culture to)
		{
			// LabelID sets this flag only when no textfield exists yet, and Label clears it
			// through Delete, so a plain label is never overwritten here.
			if (!HasFlag(Flag.LOCALIZED))
			{
				return;
			}

			RefreshText();
		}

		public Textfield Textfield
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return tf;
			}
		}

		public virtual string Label
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// Delete is given the current id, so it always clears that id, the LOCALIZED flag
				// and the textfield's Localized state before the plain text is written.
				Delete(labelID);

				if (tf != null)
				{
					tf.Text = value;
				}
			}
		}

		public virtual string LabelID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				return labelID;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				labelID = value;

				// An empty id is stored, but nothing is looked up, and the flag and the textfield
				// keep their state.
				if (value.IsEmpty())
				{
					return;
				}

				Break.IfNull(Locale.Instance);
				Break.IfFalse(Locale.Instance.HasText(labelID));

				if (tf != null)
				{
					tf.Text = Locale.Instance.GetText(labelID);
					tf.LabelID = labelID;
					tf.Localized = true;
				}
				else
				{
					// With no textfield only the flag records the id; RefreshText writes nothing
					// until a textfield exists.
					SetFlag(Flag.LOCALIZED, true);
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual void RefreshText()
		{
			if (tf != null)
			{
				tf.Text = Locale.Instance.GetText(labelID);
			}
		}

		/// <summary>
		/// The label is no longer the text of that id: the id is forgotten, and neither the button
		/// nor its textfield follows language changes any more.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void Delete(string id)
		{
			if (labelID == id)
				labelID = null;
			SetFlag(Flag.LOCALIZED, false);
			if (tf != null)
				tf.Localized = false;
		}

		#region Fast Access

		private const int TOKEN_Label = 1;
		private const int TOKEN_LabelID = 2;

		private new static Dictionary<FastTokenKey, int> __FastAccessMap = new Dictionary<FastTokenKey, int>
		{
			{ new FastTokenKey(TOKEN_Label, "Label"), TOKEN_Label },
			{ new FastTokenKey(TOKEN_LabelID, "LabelID"), TOKEN_LabelID },
		};

		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (token)
			{
				case TOKEN_Label:
				{
					Label = (string)value;
					break;
				}

				case TOKEN_LabelID:
				{
					LabelID = (string)value;
					break;
				}

				default:
				{
					// Tokens other than the two Label tokens go to the generic handler.
					GenericFastAccess.SetFastValue(this, token, level, value);
					break;
				}
			}
		}

		#endregion
	}
}
