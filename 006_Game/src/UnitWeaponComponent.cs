using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// A unit's weapons: the rigid bodies of its main-hand and off-hand weapons.
	/// </summary>
	[Component("Character/Unit Weapon", false)]
	internal class UnitWeaponComponent : Component
	{
		public WeaponRigidBodyComponent main { get; set; }

		public WeaponRigidBodyComponent off { get; set; }
	}
}
