using System.Collections.Concurrent;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A physics material: its id, as the physics engine reports it in contacts, and the colours of
	/// the skid, sand and mud marks it leaves. It registers itself with the world's physics while
	/// it runs.
	/// </summary>
	[Component("Physics/Physics Material", false)]
	public class PhysicsMaterialComponent : Component
	{
		static ConcurrentDictionary<int, PhysicsMaterialComponent> materialsById = new ConcurrentDictionary<int, PhysicsMaterialComponent>();

		public int Id { get; set; }
		public Color ColorSkidStart { get; set; }
		public Color ColorSkidEnd { get; set; }
		public Color ColorSandStart { get; set; }
		public Color ColorSandEnd { get; set; }
		public Color ColorMudStart { get; set; }
		public Color ColorMudEnd { get; set; }

		/// <summary>
		/// The running material with this id, or null.
		/// </summary>
		public static PhysicsMaterialComponent GetMaterial(int id)
		{
			PhysicsMaterialComponent material;
			materialsById.TryGetValue(id, out material);
			return material;
		}

		public override void OnStart()
		{
			materialsById[Id] = this;
			World.Physics.RegisterPhysicsMaterial(this);
		}

		public override void OnStop()
		{
			materialsById.TryRemove(Id, out _);
			World.Physics.UnregisterPhysicsMaterial(this);
		}
	}
}
