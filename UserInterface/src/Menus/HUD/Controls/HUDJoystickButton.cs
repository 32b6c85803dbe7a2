/*
 * Base class for HUD joystick-style buttons built on ButtonBase. It exposes virtual hooks for
 * creating the drag zone, indicator and handle, and for touch and stage-touch handling, which
 * subclasses such as HUDSkillButton override. Subscribers attach to JoystickChange, which stores
 * them in a private delegate, and DispatchUpdateEvent is the one place that delegate is invoked.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;

using Ixtarex.Engine.UI.Flash.Geom;

using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;

using UserInterface.Utilities;
using UserInterface.Components;
using Ixtarex.Engine.UI.Flash.Filters;
using Ixtarex.Engine.UI.Flash.Media;

namespace UserInterface.Menus.HUD.Controls
{
	public partial class HUDJoystickButton : ButtonBase, IFastAccess
	{
        public bool IsDragging
        {
            set
            {

            }
        }

        public float DragRadius
        {
            set
            {

            }
        }

        public Vector2 Origin
        {
            set
            {

            }
        }

        public Vector2 Ratio
        {
            set
            {

            }
        }

        public Rectangle InnerHitRect
        {
            set
            {

            }
        }

        public bool DebugShowInnerHitRect
        {
            set
            {

            }
        }

        /// <summary>
        /// These custom accessors combine handlers into the private field. Adding the same handler
        /// twice makes it run twice, and removing a handler that was never added leaves the list as
        /// it was.
        /// </summary>
        public event JoystickEventHandler JoystickChange
        {
            add
            {
                joystickChange += value;
            }
            remove
            {
                joystickChange -= value;
            }
        }

        private JoystickEventHandler joystickChange;

        /// <summary>
        /// The hud argument is neither stored nor passed to ButtonBase here.
        /// </summary>
        public HUDJoystickButton(HUD hud)
            : base()
        {

        }

        protected virtual void CreateDragZone()
        {

        }

        protected virtual void CreateIndicator()
        {

        }

        protected virtual void CreateHandle()
        {

        }

        protected override void TouchBeginHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        protected override void TouchOverHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        protected override void TouchEndHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        protected override void TouchOutHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        protected virtual void StageTouchMoveHandler(object sender, TouchEventArgs touchEvent)
        {

        }

        protected virtual void StageCaptureTouchEndHandler(object sender, TouchEventArgs touchEvent)
        {
        }

        public virtual void ReleaseHandle()
        {

        }

        protected virtual void UpdatePosition(TouchEventArgs touchEvent)
        {

        }

        /// <summary>
        /// The null-conditional call reads the field once. With no subscribers it does nothing, and
        /// a handler removed mid-call cannot cause a null dereference. Handlers run synchronously
        /// in the order they were added.
        /// </summary>
        public void DispatchUpdateEvent(JoystickEventArgs e)
        {
            joystickChange?.Invoke(this, e);
        }

        public override void UpdateLayout()
        {

        }

        public virtual void Clear()
        {
        }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {

        }
    }
}
