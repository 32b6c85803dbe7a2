/*
 * Turns touches on the btn_spinner clip into a string of dots and spaces, and clears that string
 * whenever CheckPassword reports a match. A touch begin records the tick count and advances the
 * label clip one frame. Each move adds a dot, and a release within 250 ms of its touch begin adds
 * a space. The touch listeners are attached only while the menu has focus. Credit lines are
 * collected as two parallel lists.
 */
using System;
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using UserInterface.Components;
using UserInterface.Menus.Setting.Controls;
using UserInterface.Utilities;
using static Ixtarex.Engine.UI.Animation.Tween;
using static Ixtarex.Log;

namespace UserInterface.Menus.Setting
{
	public partial class Credits : MenuBase, IFastAccess
	{
		/// <summary>
		/// texts and types are parallel lists: AddLine appends to both, so index i of each
		/// describes the same credit line.
		/// </summary>
		private List<string> texts;
		private List<CreditsType> types;
		/// <summary>
		/// Holds the Environment.TickCount of the latest touch begin, not a length; CreditsTouchEnd
		/// subtracts it to measure the press.
		/// </summary>
		private int _duration;

		private string pwdForDebug;
		private string pwdForCheat;
		private string pwdForCrash;
		private string pwdForCheatMode;

		/// <summary>
		/// Starts null; C# string concatenation treats null as empty, so the first append gives a
		/// one-character string.
		/// </summary>
		private string inputBuffer;

		private ITween tween_reset;

		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public Credits ()
		{

		}

		protected override void Init()
		{
			Assert(Parent != null);
			Assert(Parent.IsInitialized);

			CustomInit ();
		}

		protected override void RegisterFocusedListeners()
		{
			Assert(IsInitialized);
			base.RegisterFocusedListeners();
			// UnregisterFocusedListeners removes these same three handlers, and the two lists must
			// stay matched or a handler would fire twice after focus returns.
			GetMovieClip("btn_spinner").TouchEnd += CreditsTouchEnd;
			GetMovieClip("btn_spinner").TouchMove += CreditsTouchMove;
			GetMovieClip("btn_spinner").TouchBegin += CreditsTouchBegin;
		}

		protected override void UnregisterFocusedListeners()
		{
			Assert(IsInitialized);
			GetMovieClip("btn_spinner").TouchEnd -= CreditsTouchEnd;
			GetMovieClip("btn_spinner").TouchMove -= CreditsTouchMove;
			GetMovieClip("btn_spinner").TouchBegin -= CreditsTouchBegin;
			base.UnregisterFocusedListeners ();
		}

		protected override void OnFocusIn(object sender, EventArgs e)
		{
			base.OnFocusIn(sender, e);
		}

		protected override void OnFocusOut(object sender, EventArgs e)
		{
			base.OnFocusOut(sender, e);
		}

		private void DoorKeyItemTapHandler(object sender, ListViewItemEventArgs e)
		{
			if(!IsChild((DisplayObject)sender))
				return;
		}

		/// <summary>
		/// Tween callback: param must be a MovieClip, and stepping it back one frame undoes the
		/// NextFrame call in CreditsTouchBegin.
		/// </summary>
		private void OnResetHandler(ITween tween, object param)
		{
			MovieClip labelMC = ((MovieClip) param);
			labelMC.PrevFrame ();
		}
		
		private void CreditsTouchEnd(object sender, TouchEventArgs touchEvent)
		{
			// A release under 250 ms counts as a tap and adds a space. For example, a begin at
			// 10000 and an end at 10180 gives 180, so a space is appended.
			if(Environment.TickCount - _duration < 250)
			{
				inputBuffer += " ";

				if(CheckPassword(inputBuffer))
					inputBuffer = "";
			}

		}
		
		private void CreditsTouchMove(object sender, TouchEventArgs touchEvent)
		{
			// A dot is added per move event received, not per distance travelled.
			inputBuffer += ".";

			if(CheckPassword(inputBuffer))
				inputBuffer = "";

		}

		private void CreditsTouchBegin(object sender, TouchEventArgs touchEvent)
		{
			_duration = Environment.TickCount;
			GetMovieClip("label").NextFrame ();
		}

		private void AddEmptyLines(int count)
		{
			for(int i = 0; i < count; i ++)
			{
				AddLine(CreditsType.Empty, " ");
			}
		}

		private void AddLine(CreditsType type, string text)
		{
			types.Add(type);
			texts.Add(text);
		}

		#region IFastAccess implementation

		void Ixtarex.Aspects.IFastAccess.SetFastValue (int token, int level, object value)
		{

		}

		#endregion
	}
}
