namespace Game
{
    #region Using Statements
    
    using Game.Util;
    using Ixtarex;
    using Ixtarex.Collections;
    using Ixtarex.Engine;
    
    #endregion
    
    /// <summary>
    /// Input to skill damage equations. T types EquationOwner, so no cast is needed.
    /// </summary>
    internal class SkillEquationContext<T> : IEquationContext
        where T : SkillBaseEquationComponent
    {
        public GameObject Attacker;
        public GameObject Defender;
        public T EquationOwner;
    }
}
