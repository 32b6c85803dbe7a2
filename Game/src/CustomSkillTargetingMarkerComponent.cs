using System;
using Game;
using Ixtarex.Engine;
using Ixtarex.Templates;

namespace Game
{
    /// <summary>
    /// How the skill targeting places a custom marker: at the character's chest, or left to the
    /// marker itself as its skill's parameters change.
    /// </summary>
    public enum CustomMarkerMethod
    {
        SetPositionToChest,
        SkillParameterChange
    }

    internal abstract class CustomSkillTargetingMarkerComponent : Component
    {
        /// <summary>
        /// Markers of one group sit together in the targeting's marker list: a marker goes Group
        /// places after the first one of its group.
        /// </summary>
        public int Group { get; set; }

        /// <summary>
        /// How the targeting places this marker (template-set).
        /// </summary>
        public CustomMarkerMethod Method { get; set; }

        /// <summary>
        /// True while the marker takes part in the targeting (shown, coloured and used for the
        /// cursor): the marker's object is enabled.
        /// </summary>
        [TemplateIgnore(true)]
        public bool IsActive
        {
            get { return GameObject != null && GameObject.Enabled; }
        }

        /// <summary>
        /// Called by the targeting each time it moves the marker; set by the targeting for the
        /// markers it places itself (SetPositionToChest).
        /// </summary>
        [TemplateIgnore(true)]
        public Action OnPositionChanged { get; set; } = () => { };

        /// <summary>
        /// Configures this marker for the given skill, whose values may be used.
        /// </summary>
        public abstract void InitMarker(SkillComponent skill);
    }
}
