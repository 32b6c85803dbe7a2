/*
 * Bull-demon boss animator that adds hand selection through the RightAxe parameter. It resolves an
 * aim bone by name once the network exists. It plays a soul VFX on the network's Emit_Soul event
 * while keeping the base RequestRecovery handling.
 */
using Ixtarex.Engine;
using Game;
using Ixtarex.Logs;
using Ixtarex.Util;
using Ixtarex.Sequences;

namespace Game
{
	[ScriptableAttribute]
	internal class BossBullDemonAnimatorComponent : BossAnimatorComponent
	{
		private string aimBoneName;

		private GameObject aimBone;

		public string AimBoneName
		{
			set
			{
				this.aimBoneName = value;
			}
		}

		public override void OnStart()
		{
			base.OnStart();
			if (base.Morpheme != null)
			{
				// AimBoneName must be set before OnStart; the bone is looked up only here.
				this.aimBone = base.Morpheme.GetBoneByName(this.aimBoneName);
			}
		}

		[Scriptable]
		public void HitRam(MethodBlock.EventOut ramHit)
		{
		}

		[Scriptable]
		public void PositionAxeAnticipation(GameObject anticipation)
		{
		}

		[Scriptable]
		public void ChooseHand(Hand hand)
		{
			// Left pushes 0 and Right pushes 1; any other value pushes nothing.
			switch (hand)
			{
			case Hand.Left:
				base.PushMorpheme(BossMorphemeID.RightAxe, 0);
				break;
			case Hand.Right:
				base.PushMorpheme(BossMorphemeID.RightAxe, 1);
				break;
			}
		}

		protected override void OnMorphemeDiscreteEvent(object sender, MorphemeEventArgs e)
		{
			// The base handler runs first, so RequestRecovery still reaches
			// RecoveryAnimationEnded.
			base.OnMorphemeDiscreteEvent(sender, e);
			string name = e.EventName;
			if (name != null && name == "Emit_Soul")
			{
				GameObject.GetComponentInChildren<VfxHandlerComponent>()?.PlayOneShot("VFX_Character_Mammox_Hit_Soul");
			}
		}

		[Scriptable]
		public enum Hand
		{
			Left = 0,
			Right = 1
		}
	}
}
