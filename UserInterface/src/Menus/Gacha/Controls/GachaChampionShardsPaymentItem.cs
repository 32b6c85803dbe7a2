/*
 * Declares a gacha payment item as a Sprite that also implements IHasRedDot and IFastAccess,
 * holding joker shard counts, the display children it draws into and a class-wide summon event.
 * Callers feed it through write-only setters (GachaVO, JokerShardNeeded, JokerShardAmount,
 * ShowRedDot, AssetRedDot) and can read back only MaxUseableJokerShards. The touch handler and
 * RefreshData are private, so outside code reaches an item only through those setters, the static
 * event and the IFastAccess interface.
 */
using Game;
using Ixtarex.Aspects;
using System.Collections.Generic;
using UserInterface.Bridges.Gacha;
using UserInterface.Bridges.Gacha.VO;
using UserInterface.Components;
using UserInterface.Controls.CommonMisc;
using UserInterface.Utilities;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine;

namespace UserInterface.Menus.Gacha.Controls
{
	public class GachaChampionShardsPaymentItem : Sprite, IHasRedDot, IFastAccess
	{
		/// <summary>
		/// The delegate passes the item itself, so a single handler on the static event receives
		/// the instance that raised it.
		/// </summary>
		public delegate void GachaChampionShardsSummonDelegate(GachaChampionShardsPaymentItem item);
		/// <summary>
		/// Static backing field for OnChampionShardsSummon. Because it is static, every instance of
		/// the class shares this one slot, and it starts null, which is a delegate's no-subscriber
		/// state.
		/// </summary>
		private static GachaChampionShardsPaymentItem.GachaChampionShardsSummonDelegate _onChampionShardsSummon = null;
		/// <summary>
		/// The event is static and internal. Handlers subscribe on the class rather than on one
		/// item, and only code in the same assembly can add or remove them.
		/// </summary>
		internal static event GachaChampionShardsPaymentItem.GachaChampionShardsSummonDelegate OnChampionShardsSummon
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			add
			{
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			remove
			{
			}
		}

		private GachaVO _gachaVO;
		public GachaVO GachaVO
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// Only _maxUseableJokerShards carries the = 0 initializer. The other two ints still start
		/// at 0 because value-type instance fields default to zero.
		/// </summary>
		private int _jokerShardNeeded, _jokerShardAmount, _maxUseableJokerShards = 0;
		private NewsIcon mc_newsIcon = null;
		private Sprite mc_background = null;
		private Sprite mc_portrait = null;
		private BitmapBase mc_labelBg = null;
		private BitmapBase mc_portraitFrame = null;
		private Sprite mc_portraitCanvas = null;
		private TextBase tf_amount = null;
		private BitmapBase mc_JokerShardIcon = null;
		/// <summary>
		/// Static, so every payment item shares one token map. It starts null.
		/// </summary>
		private static Dictionary<FastTokenKey, int> __FastAccessMap = null;
		/// <summary>
		/// Setter only, like the other properties here apart from MaxUseableJokerShards, so outside
		/// code can assign the value but never read it back.
		/// </summary>
		public NewsIcon AssetRedDot
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int JokerShardNeeded
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int JokerShardAmount
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public bool ShowRedDot
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		/// <summary>
		/// The getter returns _maxUseableJokerShards directly. The internal setter limits
		/// assignment to the same assembly, while any caller can read the value.
		/// </summary>
		public int MaxUseableJokerShards
		{
			get
			{
				return _maxUseableJokerShards;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			internal set
			{
			}
		}
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		public GachaChampionShardsPaymentItem()
		{
		}

		/// <summary>
		/// Has the (sender, TouchEventArgs) shape of a touch handler. Because it is private, it can
		/// only run once it is subscribed to a touch event from inside the class.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void SummonBtnTouchEnd(object sender, TouchEventArgs touchEvent)
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		private void RefreshData()
		{
		}

		/// <summary>
		/// Explicit interface implementation, so it is callable only through an IFastAccess
		/// reference, never on a GachaChampionShardsPaymentItem variable.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
		}
	} //end class
} //end namespace
