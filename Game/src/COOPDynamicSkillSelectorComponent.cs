/*
 * In multiplayer server or client roles, points the object's skill manager at a named skill
 * selector once start-up finishes, first swapping in the co-op preset's skill list when one is
 * loaded.
 */
using Game.Util;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util;

namespace Game
{
	class COOPDynamicSkillSelectorComponent : Ixtarex.Engine.Component
	{
		string skillSelector;
		SkillManagerComponent skillManager;
		COOPModeComponent coopModeComponent;

		public string SkillSelector { set{ skillSelector = value; } }
		
		protected override void OnCreate()
		{
		}

		public override void OnPostStart()
		{
			if(new ApplicationRole(World).IsServerOrClientMultiplayer)
			{
				coopModeComponent = World.Root.GetComponent<COOPModeComponent>(true);
				skillManager = GameObject.GetComponent<SkillManagerComponent>(true);
				if(skillManager != null)
				{
					if(!string.IsNullOrEmpty(skillSelector))
					{
						SkillSelection sel = new SkillSelection{
							SelectorName = skillSelector,
						};
						// Each link in this chain may be null; if any is, the skill manager keeps
						// its current list.
						if(coopModeComponent!=null && coopModeComponent.Preset!=null && coopModeComponent.Preset.SkillList !=null)
							skillManager.SkillList = coopModeComponent.Preset.SkillList;
						skillManager.UseSelector(sel);
					}
				}
			}
		}
	}
}
