/*
 * Holds a monster list's spawn data, readable by others but settable only from inside. Property
 * tokens written by index have no cases of their own here, so each one goes to the base table.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using System.ComponentModel;

namespace Game
{
    internal class MonsterListComponent : PropertyTableComponent, IFastAccess
    {
        [TemplateIgnore(true)]
        [Browsable(false)]
        public SpawnedHeroData SpawnData { get; private set; }

        public void SetSpawnData(string monsterTemplate, SpawnedHeroData spawnData)
        {

        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch ((PropertyTokens.MonsterListFields)token)
            {
                // With no listed cases, every token reaches the inherited SetFastValue unchanged.
                default:
                    base.SetFastValue(token, level, value);
                    return;
            }
        }
    }
}
