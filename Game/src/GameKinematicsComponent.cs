using System;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
	/// <summary>
	/// The character's kinematics: its bone transforms follow the animation. Once the character is
	/// a ragdoll, its animator sets updateDynamicJoints, which tells whether the dynamic joints are
	/// to be updated.
	/// </summary>
	[Component("Character/Game Kinematics", false)]
	public class GameKinematicsComponent : Component
	{
		[TemplateIgnore(true)]
		public Func<bool> updateDynamicJoints;
	}
}
