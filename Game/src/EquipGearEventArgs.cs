/*
 * Event data for an equip request, holding two int ids, GearUID and HeroUID, and the
 * UserInterfaceRequestResponse of the request. It derives from EventArgs so it can be passed with
 * EventHandler<EquipGearEventArgs>. Each property has a setter only.
 */
using System;
using System.Runtime.CompilerServices;
#pragma warning disable 168
#pragma warning disable 414

using Ixtarex.Aspects;
namespace Game
{
	public class EquipGearEventArgs : EventArgs
	{
		public int GearUID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public int HeroUID
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		public UserInterfaceRequestResponse Response
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public EquipGearEventArgs(int guid, int huid, UserInterfaceRequestResponse response)
		{
		}

		int gearUID;

		int heroUID;

		UserInterfaceRequestResponse response;
	}
}
