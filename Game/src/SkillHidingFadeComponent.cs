/*
 * Changes how an object's meshes look while it is hidden: HideObject applies the configured
 * transparency, visibility and shadow settings to every MeshComponent found on the object, and
 * ShowObject resets them. The settings are set only through the write-only properties, so they
 * must be set before HideObject is called.
 */
using Ixtarex.Aspects;
using Ixtarex.Sequences;
using Ixtarex.Engine;
using System.Linq;

namespace Game
{
	[Scriptable]
	class SkillHidingFadeComponent : SkillEffectComponent, IFastAccess
	{

		public float AllyHiddenValue
		{
			set
			{
				_AllyHiddenValue = value;
			}
		}

		public float EnemyHiddenValue
		{
			set
			{
				_EnemyHiddenValue = value;
			}
		}

		public bool DisableShadowsWhenHidden
		{
			set
			{
				_DisableShadowsWhenHidden = value;
			}
		}

		public bool DisablePlayerVisualWhenHidden
		{
			set
			{
				_DisablePlayerVisualWhenHidden = value;
			}
		}

		float _AllyHiddenValue;
		float _EnemyHiddenValue;

		bool _DisableShadowsWhenHidden;
		bool _DisablePlayerVisualWhenHidden;

		[Scriptable]
		public void HideObject(GameObject affectedObject)
		{
			affectedObject.FindComponents<MeshComponent>().ToList().ForEach(x => 
			{
				// A mesh is turned off only for a PlayerComponent object with
				// DisablePlayerVisualWhenHidden set.
				x.Enabled = !((affectedObject is PlayerComponent) && _DisablePlayerVisualWhenHidden);
				// PlayerComponent objects take the ally value; any other object takes the enemy
				// value.
				x.Transparency = (affectedObject is PlayerComponent) ? _AllyHiddenValue : _EnemyHiddenValue;
				x.CastShadow = !_DisableShadowsWhenHidden;
			});

		}

		[Scriptable]
		public void ShowObject(GameObject affectedObject)
		{
			affectedObject.FindComponents<MeshComponent>().ToList().ForEach(x => 
			{
				x.Enabled = true;
				x.Transparency = 100;
				x.CastShadow = true;
			});
		}
	}
}
