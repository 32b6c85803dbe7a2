/*
 * Makes an object drive its parent's transform. At the chosen moment it copies its own world
 * position, world rotation and local scale onto the parent, skipping any part marked as anchored.
 * UpdateMoment selects whether the copy runs after each update or at each render; the update mode
 * also runs once at start and in the editor.
 */
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System.Collections.Generic;

namespace Game
{
	[Scriptable]
	[Component("Transform Modifier", false)]
	public class TransformModifierComponent : Component, IFastAccess
	{
		public enum MomentToUpdate
		{
			Update,
			Render
		}
		private bool anchorPosition;
		private bool anchorRotation;
		private bool anchorScale;
		private TransformModifierComponent.MomentToUpdate updateMoment;
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

		public bool AnchorPosition
		{
			set { this.anchorPosition = value; }
		}

		public bool AnchorRotation
		{
			set { this.anchorRotation = value; }
		}

		public bool AnchorScale
		{
			set { this.anchorScale = value; }
		}
		public TransformModifierComponent.MomentToUpdate UpdateMoment
		{
			set { this.updateMoment = value; }
		}
		/// <summary>
		/// Runs the update-mode copy once at start; in Render mode nothing is copied until the
		/// first render.
		/// </summary>
		public override void OnStart()
		{
			this.OnPostUpdate();
		}
		public override void OnPostUpdate()
		{
			if (TransformModifierComponent.MomentToUpdate.Update == this.updateMoment)
			{
				this.Update();
			}
		}
		public override void OnEditorUpdate()
		{
			// This path copies only in Update mode; Render mode is handled by OnRender.
			if (this.GameObject.Parent != null)
			{
				this.OnPostUpdate();
			}
		}
		public override void OnRender(RenderInfo renderInfo)
		{
			if (this.GameObject.Parent != null)
			{
				if (TransformModifierComponent.MomentToUpdate.Render == this.updateMoment)
				{
					this.Update();
				}
			}
		}
		private void Update()
		{
			if (this.GameObject.Parent == null)
			{
				return;
			}
			// An anchored part keeps the parent's own value, while unanchored parts follow this
			// object.
			if (!this.anchorPosition)
			{
				this.GameObject.Parent.WorldPosition = this.GameObject.WorldPosition;
			}
			if (!this.anchorRotation)
			{
				this.GameObject.Parent.WorldRotation = this.GameObject.WorldRotation;
			}
			if (!this.anchorScale)
			{
				// Scale is copied as local scale, while position and rotation are copied in world
				// space.
				this.GameObject.Parent.LocalScale = this.GameObject.LocalScale;
			}
		}
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch (level)
			{
				case 0:
					switch (token)
					{
						case 1:
							this.AnchorPosition = (bool)value;
							break;
						case 2:
							this.AnchorRotation = (bool)value;
							break;
						case 3:
							this.AnchorScale = (bool)value;
							break;
					}
					break;
				case 1:
					switch (token)
					{
						case 4:
							this.UpdateMoment = (TransformModifierComponent.MomentToUpdate)value;
							break;
					}
					break;
			}
		}
	}
}
