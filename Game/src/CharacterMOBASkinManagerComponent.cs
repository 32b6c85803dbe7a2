using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Aspects;
using System.Collections.Generic;
using System.Linq;

namespace Game
{
    [KeepInHeadlessMode(false)]
    [Component("Character/Character MOBA Skin Manager")]
    internal class CharacterMOBASkinManagerComponent : SkinManagerComponent, IFastAccess
    {
        #region variables
        
        private IEnumerable<IEnumerable<string>> criterias;

        #endregion

        /// <summary>
        /// The game mode forces the players' personal skins (set by the template).
        /// </summary>
        public bool ForcePersonal { get; set; }

        /// <summary>
        /// Rebuilt on every read into the criterias field. Personal skins from base.Criterias are
        /// used only when the game mode forces them (ForcePersonal).
        /// </summary>
        public override IEnumerable<IEnumerable<string>> Criterias
        {
            get
            {
                if (ForcePersonal == false)
                {
                    var modeCriteria = new List<string>();
                    CharacterComponent character = GameObject.GetComponent<CharacterComponent>(false);
                    CharacterComponent characterManager = character;
                    if (characterManager != null)
                    {
                        if (characterManager.Faction != null && characterManager.Faction.IsPlayerFaction)
                        {
                            criterias = GetCriterias(MOBASkinType.Friendly, modeCriteria);
                            criterias = criterias.Concat(GetCriterias(MOBASkinType.Standard, modeCriteria));
                        }
                        else
                        {
                            // Only the enemy branch adds Evil. It stays in modeCriteria for the
                            // Custom group and the RedTeamSkin group below until the first Clear.
                            modeCriteria.Add("Evil");
                            criterias = GetCriterias(MOBASkinType.Evil, modeCriteria);
                            criterias = criterias.Concat(GetCriterias(MOBASkinType.EvilRare, modeCriteria));
                        }

                        criterias = criterias.Concat(GetCriterias(MOBASkinType.Custom, modeCriteria));
                    }

                    modeCriteria.Add("RedTeamSkin");
                    criterias = characterManager != null ? criterias.Concat(GetCriterias(MOBASkinType.RedTeamSkin, modeCriteria)) : GetCriterias(MOBASkinType.RedTeamSkin, modeCriteria);
                    // modeCriteria is reused after being passed on. If GetCriterias keeps the list
                    // instead of copying it, these Clear and Add calls change what it yields.
                    modeCriteria.Clear();
                    modeCriteria.Add("BlueTeamSkin");
                    criterias = criterias.Concat(GetCriterias(MOBASkinType.BlueTeamSkin, modeCriteria));
                    modeCriteria.Clear();
                    modeCriteria.Add("BHelperMOBA");
                    criterias = criterias.Concat(GetCriterias(MOBASkinType.BHelper, modeCriteria));
                }
                else
                {
                    criterias = base.Criterias;
                }

                // IAP and BattlePass groups are appended in both branches, each with its own empty
                // list.
                criterias = criterias.Concat(GetCriterias(MOBASkinType.IAP, new List<string>()));
                criterias = criterias.Concat(GetCriterias(MOBASkinType.BattlePass, new List<string>()));
                return criterias;
            }
        }

        /// <summary>
        /// The criteria group of the skins of one type: "MOBA", the type's tag as
        /// CharacterMOBASkinComponent.Criteria inserts it, then the mode criteria. The group is
        /// built when it is enumerated, from the mode criteria as they are then.
        /// </summary>
        private IEnumerable<IEnumerable<string>> GetCriterias(MOBASkinType skinType, List<string> modeCriteria)
        {
            var criteria = new List<string> { "MOBA" };
            if (skinType != MOBASkinType.Standard)
            {
                criteria.Add(skinType == MOBASkinType.BHelper ? "BHelperMOBA" : skinType.ToString());
            }
            criteria.AddRange(modeCriteria.Where(c => !criteria.Contains(c)));
            yield return criteria;
        }

        #region Fast Access

        [Ixtarex.Aspects.FastAccessMethodAttribute()]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
            }
        }
        #endregion
    }
}
