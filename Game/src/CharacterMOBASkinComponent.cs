using Ixtarex.Engine;
using Ixtarex.Util;
using System.Collections.Generic;
using Ixtarex.Aspects;

namespace Game
{
	[KeepInHeadlessMode(false)]
	[Component("Character/Character MOBA Skin")]
    internal class CharacterMOBASkinComponent : SkinComponent, IFastAccess
	{

        #region variables

        MOBASkinType skinType = MOBASkinType.Standard;

        #endregion

        /// <summary>
        /// Always false. EnabledIf below names it.
        /// </summary>
        private bool False
        {
            get
            {
                return false;
            }
        }

        [EnabledIf("False")]
        public MOBASkinType SkinType { set { skinType = value; } }

        /// <summary>
        /// The character (its CharacterComponent) this skin dresses, set by its
        /// VisualCharacterLoaderComponent.
        /// </summary>
        [Ixtarex.Templates.TemplateIgnore(true)]
        public Component Character { get; set; }

        /// <summary>
        /// Re-applies the skin as the given kind: the kind is kept and the skin manager selects the
        /// skin from the new criteria. The two switches (false at the only caller) and the role are
        /// not read: the criteria hold the kind alone (the role is the character's CharacterRole).
        /// </summary>
        public void ReApply(MOBASkinType type, bool switch1, bool switch2, System.Enum role)
        {
            skinType = type;
            SetAsCurrent();
        }

        /// <summary>
        /// The skin's materials are applied again when its meshes are shown.
        /// </summary>
        public void UpdateMaterial(bool shown)
        {
            if (shown)
                Apply();
        }

        public override List<string> Criteria
        {
            get
            {
                // The list from base.Criteria is changed in place: MOBA goes to index 0 and the
                // type tag to index 1, so base entries shift. Example: base [A] with Evil gives
                // [MOBA, Evil, A], and Standard gives [MOBA, A].
                var baseCriteria = base.Criteria;
                baseCriteria.Insert(0, "MOBA");

                // Tag strings must match those the skin manager adds, such as BHelperMOBA for
                // BHelper.
                switch (skinType)
                {
                    case MOBASkinType.Friendly:
                        baseCriteria.Insert(1, "Friendly");
                        break;
                    case MOBASkinType.Evil:
                        baseCriteria.Insert(1, "Evil");
                        break;
                    case MOBASkinType.EvilRare:
                        baseCriteria.Insert(1, "EvilRare");
                        break;
                    case MOBASkinType.Standard:
                        break;
                    case MOBASkinType.RedTeamSkin:
                        baseCriteria.Insert(1, "RedTeamSkin");
                        break;
                    case MOBASkinType.BlueTeamSkin:
                        baseCriteria.Insert(1, "BlueTeamSkin");
                        break;
					case MOBASkinType.BHelper:
						baseCriteria.Insert(1, "BHelperMOBA");
						break;
                    case MOBASkinType.IAP:
                        baseCriteria.Insert(1, "IAP");
                        break;
                    case MOBASkinType.BattlePass:
                        baseCriteria.Insert(1, "BattlePass");
                        break;
                    case MOBASkinType.Custom:
                        baseCriteria.Insert(1, "Custom");
                        break;
                }

                return baseCriteria;
            }
        }

		#region Fast Access
		[Ixtarex.Aspects.FastAccessMethodAttribute()]
		void IFastAccess.SetFastValue(int token, int level, object value)
		{
			switch(token)
			{
			}
		}
		#endregion
    }
}
