/*
 * Collects the material components of this object's children and resets the fade timer to the fade
 * time, which defaults to 2. Both start-up and Init do this.
 */
using Ixtarex.Engine;
using Ixtarex.Aspects;
using System.Linq;

namespace Game
{
    internal class CharactersDialogueFadeComponent : Component, IFastAccess
    {
        #region Variables

        float fadeTime = 2;
        float currentTime = 0;
        MaterialComponent[] materials;

        #endregion

        #region Properties

        public float FadeTime { set { fadeTime = value; } }

        #endregion

        #region Unity Methods

        public override void OnStart()
        {
            materials = GameObject.GetComponentsInChildren<MaterialComponent>().ToArray();
            currentTime = fadeTime;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Init repeats the start-up setup on demand, so the material list can be rebuilt after the
        /// children change without restarting the component.
        /// </summary>
        public void Init()
        {
            materials = GameObject.GetComponentsInChildren<MaterialComponent>().ToArray();
            currentTime = fadeTime;
        }

        #endregion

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
