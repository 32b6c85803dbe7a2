/*
 * Keeps debug texts keyed by integer id and tells listeners when one changes, next to a static
 * show/hide switch shared by every instance. SetText finds or appends the entry for an id,
 * overwrites its text and any colors passed, then raises OnTextModified. DeleteText raises it only
 * when something was removed. DebugText builds the list on first read, so both methods work on a
 * fresh component.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Engine.UI;
using Ixtarex.Engine.UI.Diagnostics;
using Ixtarex.Engine.UI.Flash;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Templates;
using Ixtarex.Aspects;

namespace Game
{
	[KeepInHeadlessMode(false)]
	[Component("Game Specific/Debug Display", false)]
	public class DebugDisplayComponent : Component, IFastAccess
	{
		private static bool showDebugDisplayTexts;
		
		private int TextIdGenerator = 0;
		
		private List<TextInfo> debugText;
		
		/// <summary>
		/// Backing delegate for the OnTextModified accessors; SetText and DeleteText invoke it
		/// directly.
		/// </summary>
		private TextModified onTextModified;
		
		[Debug("Menu")]
		public static bool ShowDebugDisplayTexts
		{
			get
			{
				return showDebugDisplayTexts;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
				// The views of the debug texts show or hide them as the switch now stands.
				showDebugDisplayTexts = value;
				// The sender is null because the property is static, and the event fires on every
				// assignment, so setting true twice raises it twice.
				OnDebugChanged?.Invoke(null, new Event());
			}
		}
		
		/// <summary>
		/// Raised when the debug display is switched on or off (ShowDebugDisplayTexts).
		/// </summary>
		public static event System.Action<EventDispatcher, Event> OnDebugChanged;
		
		/// <summary>
		/// The texts shown, in the order they were first set.
		/// </summary>
		public List<TextInfo> DebugText
		{
			get
			{
				// The null-coalescing assignment builds the list on first read; if the private
				// setter stores null, the next read builds a new empty list.
				return debugText ??= new List<TextInfo>();
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			private set
			{
				debugText = value;
			}
		}
		
		public event TextModified OnTextModified
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			add
			{
				onTextModified += value;
			}
			[MethodImpl(MethodImplOptions.NoInlining)]
			remove
			{
				onTextModified -= value;
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void SetText(int id, string text, uint? textColor = null, uint? backgroundColor = null)
		{
			// A new entry is added only when Find comes back empty, so calls to SetText alone keep
			// at most one entry per id.
			TextInfo info = DebugText.Find(t => t.Id == id);
			if (info == null)
			{
				// A new entry takes the TextInfo default colors and goes at the end of the list.
				info = new TextInfo { Id = id };
				DebugText.Add(info);
			}
			info.Text = text;
			// A color left null keeps the entry's current value, so SetText(5, "a", 0xFF00FF00)
			// followed by SetText(5, "b") leaves the text color at 0xFF00FF00.
			if (textColor != null)
				info.TextColor = textColor.Value;
			if (backgroundColor != null)
				info.BackgroundColor = backgroundColor.Value;
			// Raised only after the entry is updated, so a listener that reads DebugText sees the
			// new values.
			onTextModified?.Invoke(this, id);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public void DeleteText(int id)
		{
			// RemoveAll drops every entry with this id and returns how many it removed; an absent
			// id removes nothing and raises no event.
			if (DebugText.RemoveAll(t => t.Id == id) > 0)
				onTextModified?.Invoke(this, id);
		}
		
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public DebugDisplayComponent()
		{
		}
		
		private static Dictionary<FastTokenKey, int> __FastAccessMap;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
		
		/// <summary>
		/// Information about a text widget used to display debug texts
		/// </summary>
		public class TextInfo
		{
			private int id;
			
			private string text;
			
			private int x;
			
			private int y;
			
			private TextFormatAlign hAlign;
			
			private TextFormatVAlign vAlign;
			
			private double scale = 1.0;
			
			/// <summary>
			/// Used until SetText is given a text color.
			/// </summary>
			private uint textColor = 4294901760;
			
			private uint backgroundColor = 1073741824;
			
			private double backgroundOpacity = 0.5;
			
			public int Id
			{
				get
				{
					return id;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					id = value;
				}
			}
			
			public string Text
			{
				get
				{
					return text;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					text = value;
				}
			}
			
			public int X
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}
			
			public int Y
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}
			
			public TextFormatAlign HAlign
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}
			
			public TextFormatVAlign VAlign
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}
			
			public double Scale
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}
			
			public uint TextColor
			{
				get
				{
					return textColor;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					textColor = value;
				}
			}
			
			public uint BackgroundColor
			{
				get
				{
					return backgroundColor;
				}
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
					backgroundColor = value;
				}
			}
			
			public double BackgroundOpacity
			{
				[MethodImpl(MethodImplOptions.NoInlining)]
				set
				{
				}
			}
			
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			public TextInfo()
			{
			}
		}
		
		/// <summary>
		/// Triggered when text is modified with SetText or DeleteText
		/// </summary>
		/// <param name="swf">This component instance</param>
		/// <param name="id">Id of the text that was modified</param>
		public delegate void TextModified(DebugDisplayComponent swf, int id);
	}
}
