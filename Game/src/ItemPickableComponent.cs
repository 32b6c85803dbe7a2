using System;
using System.Collections.Generic;
using Ixtarex.Engine;

namespace Game
{
	/// <summary>
	/// Makes an object collectable by the player: the gold it carries is collected once the
	/// player's character touches it (within the character's hit box and the object's capsule),
	/// which raises WhenCollected once and disables the pickable.
	/// </summary>
	internal class ItemPickableComponent : TriggerComponent
	{
		/// <summary>
		/// The gold the item gives when collected.
		/// </summary>
		public int Gold { get; private set; }

		/// <summary>
		/// Raised once, when the player's character collects the item.
		/// </summary>
		public event Action WhenCollected;

		public void AddGold(int amount)
		{
			Gold += amount;
		}

		public override void OnStart()
		{
			Entered += Collected;
		}

		public override void OnStop()
		{
			Entered -= Collected;
		}

		protected override IEnumerable<GameObject> GetTargets()
		{
			MainCharacterManagerComponent manager = MainCharacterManagerComponent.Instance;
			CharacterComponent player = manager != null ? manager.CharacterFollowed : null;
			if (player == null)
				yield break;
			CapsuleColliderComponent capsule = GameObject.GetComponent<CapsuleColliderComponent>();
			float reach = player.HitBoxRadius + (capsule != null ? capsule.Radius : 0f);
			if (Vector3.DistanceSq(player.Position, GameObject.WorldPosition) <= reach * reach)
				yield return player.GameObject;
		}

		private void Collected(object sender, TriggerZoneEventArgs e)
		{
			Enabled = false;
			WhenCollected?.Invoke();
		}
	}
}
