using System.Collections.Generic;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.VFX;
using UserInterface.Components;
using static Ixtarex.Engine.UI.Animation.Tween;

namespace UserInterface.Menus.ActionResult.Controls
{
    /// <summary>
    /// The victory's champion item as its first half uses it: its symbol's members and variables,
    /// its champion's experience and the experience bar's run.
    /// </summary>
    public partial class VictoryRewardChampionItem
    {
        private int m_experience;
        private VFX m_expVFX;

        /// <summary>
        /// The symbol's variables its timeline reads, by name.
        /// </summary>
        private readonly Dictionary<string, object> fastFields = new Dictionary<string, object>();

        public Sprite mc_progressBar;
        public Sprite mc_spritesContainer;
        public Sprite mc_gfx_LevelUp;
        public Sprite mc_xpRight;

        /// <summary>
        /// The champion's experience.
        /// </summary>
        public int XP
        {
            get { return ChampionVO?.XP ?? 0; }
        }

        /// <summary>
        /// The experience the champion still needs for its next level.
        /// </summary>
        public int XPRequiredToNextLevel
        {
            get { return ChampionVO == null ? 0 : ChampionVO.XPForLevel - ChampionVO.XP; }
        }

        /// <summary>
        /// Whether the champion was summoned from a friend (lent to the team).
        /// </summary>
        public bool IsSummonedChampion
        {
            get { return ChampionVO != null && ChampionVO.IsFriendLending; }
        }

        /// <summary>
        /// The bar shows that experience (after that many frames).
        /// </summary>
        public void InitExp(float xp, int delay)
        {
            if (delay > 0)
                DelayedCall(delay * Ixtarex.Engine.Time.DELTA_TIME, param => ShowExp(xp));
            else
                ShowExp(xp);
        }

        /// <summary>
        /// The bar runs up to that experience; reaching the next level shows the level-up.
        /// </summary>
        public void IncrementExp(float xp)
        {
            ShowExp(xp);
            HasLeveledUp = ChampionVO != null && xp >= ChampionVO.XPForLevel;
        }

        private void ShowExp(float xp)
        {
            int forLevel = ChampionVO?.XPForLevel ?? 0;
            LevelPercent = forLevel > 0 ? System.Math.Min(1f, xp / forLevel) : 0f;
        }

        /// <summary>
        /// The symbol's member of that name.
        /// </summary>
        private DisplayObjectContainer GetFastObject(string name)
        {
            return GetFastObject<Sprite>(name);
        }

        /// <summary>
        /// The symbol's member of that name as a T, made when the symbol has none yet.
        /// </summary>
        private T GetFastObject<T>(string name) where T : DisplayObject
        {
            T member = GetChildByName<T>(name);
            if (member == null)
            {
                // Made as the movie would: with its constructor's defaults.
                System.Reflection.ConstructorInfo constructor = System.Array.Find(typeof(T).GetConstructors(), c => System.Array.TrueForAll(c.GetParameters(), p => p.IsOptional));
                member = (T)constructor.Invoke(System.Array.ConvertAll(constructor.GetParameters(), p => p.DefaultValue));
                member.Name = name;
                AddChild(member);
            }
            return member;
        }

        /// <summary>
        /// Sets the symbol's variable of that name.
        /// </summary>
        private void SetFastIntField(string name, int value)
        {
            fastFields[name] = value;
        }

        private void SetFastBoolField(string name, bool value)
        {
            fastFields[name] = value;
        }
    }
}
