/*
 * Editor-only bakeable component whose Bake verb only logs each hero's name from the game
 * database. That database is taken from GameDatabase.Instance in OnCreate, so Bake relies on
 * OnCreate having run.
 */
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [EditorOnly]
    [Component("Util/CharacterSkillListBaker")]
    [KeepInHeadlessMode(false)]
    class CharacterSkillListBakerComponent : Component, IBakeable
    {
        private GameDatabase gameDatabase;

        #region IBakeable implementation

        public bool UseBaseFileName
        {
            set { }
        }

        /// <summary>
        /// Getter-only with no initializer, so it stays false.
        /// </summary>
        public bool IsDirty { get; }

        #endregion

        protected override void OnCreate()
        {
            gameDatabase = GameDatabase.Instance;
            base.OnCreate();
        }

        [Verb]
        public void Bake()
        {
            var heroDatalist = gameDatabase.Heroes;

            foreach (var hero in heroDatalist)
            {
                Log.Info(hero.Name);
            }
        }
    }
}
