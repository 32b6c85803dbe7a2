using System;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	/// <summary>
	/// Hands the rigid bodies of its object and children over to physics (a ragdoll): when it
	/// starts, they stop following the animation and take the Impulse, then OnAttached is called.
	/// </summary>
	[Component("Character/Ragdoll", false)]
	public class RagdollComponent : Component
	{
		/// <summary>
		/// The impulse the bodies take when the ragdoll attaches (the killing blow).
		/// </summary>
		[TemplateIgnore(true)]
		public Vector3 Impulse { get; set; }

		/// <summary>
		/// Called once the ragdoll has attached.
		/// </summary>
		[TemplateIgnore(true)]
		public Action OnAttached { get; set; }

		public override void OnStart()
		{
			base.OnStart();

			foreach (var body in new[] { GameObject }.Concat(GameObject.AllChildren).SelectMany(o => o.Components).OfType<RigidBodyComponent>().ToList())
			{
				body.AnimationMode = RigidBodyAnimationMode.None;
				body.ApplyLinearImpulse(Impulse);
			}

			if (OnAttached != null)
				OnAttached();
		}
	}
}
