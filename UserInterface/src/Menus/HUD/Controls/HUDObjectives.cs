/*
 * Base container for the objective HUDs, holding one objectives text field; HUDKillCount overrides
 * its virtual Objectives setter.
 */
using Ixtarex.Aspects;
using UserInterface.Components;
using UserInterface.Utilities;

namespace UserInterface.Menus.HUD.Controls
{
    public class HUDObjectives : ContainerBase
    {
        protected TextBase tf_objectives = null;

        [FastAccess(Name = "HUDObjectives.SetObjectives")]
        public virtual string Objectives { set { } }
        
		public HUDObjectives()
		{
        }
    }
}
