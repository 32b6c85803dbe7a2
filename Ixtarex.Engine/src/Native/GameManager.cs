using System;
using System.Linq;
using System.Runtime.CompilerServices;
using Ixtarex.Engine;
using Ixtarex.Synchronization;

namespace Ixtarex.Native
{
	/// <summary>
	/// The running game as the native layer sees it: its definition's ads component, whose ads
	/// network the in-game browser takes down before it starts.
	/// </summary>
	public class GameManager
	{
		readonly GameObject definition;

		GameManager(GameObject definition)
		{
			this.definition = definition;
		}

		/// <summary>
		/// The running game; null while the application has no game definition.
		/// </summary>
		public static GameManager _Instance
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get
			{
				var definition = GameApplication.Instance?.GameDefinition;
				return definition != null ? new GameManager(definition) : null;
			}
		}

		/// <summary>
		/// The game's ads component (on its definition or under it); null when the game has none.
		/// </summary>
		public AdsComponent _Ads
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return definition.AllComponents.OfType<AdsComponent>().FirstOrDefault(); }
		}

		/// <summary>
		/// The game's ads network stops running, then done runs.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void deInitCustomNetwork(Action done)
		{
			var ads = _Instance?._Ads;
			if (ads != null)
				ads.NetworkState = NetworkState.Stopped;
			done();
		}
	}

	/// <summary>
	/// The debug switches of the native layer.
	/// </summary>
	public static class XDebug
	{
		/// <summary>
		/// Every step is logged: true while the log takes debug entries.
		/// </summary>
		public static bool logAll
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Ixtarex.Log.IsDebugEnabled(null); }
		}

		/// <summary>
		/// A debug check: when the condition holds, an error naming the caller's place is logged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void PrintError(bool condition,
						[CallerFilePath] string file = "",
						[CallerMemberName] string member = "",
						[CallerLineNumber] int line = 0)
		{
			if (condition)
				Ixtarex.Log.Error("Error condition met in " + member, "XDebug", null, null, file, member, line);
		}
	}
}
