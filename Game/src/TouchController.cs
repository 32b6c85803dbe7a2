using System;

namespace Game
{
    /// <summary>
    /// The HUD's touch controls as the game drives them: a relay the UI listens to (the game
    /// can't call the UI, which references it).
    /// </summary>
    public class TouchController
    {
        public static readonly TouchController Instance = new TouchController();

        readonly TouchJoystick rightJoystick = new TouchJoystick();

        /// <summary>
        /// The right thumbstick.
        /// </summary>
        public TouchJoystick GetRightTJ()
        {
            return rightJoystick;
        }
    }

    /// <summary>
    /// A thumbstick of the touch controls; a change of its transparency is raised for the UI.
    /// </summary>
    public class TouchJoystick
    {
        public static event Action<TouchJoystick, float> AlphaChanged;

        float alpha = 1f;

        public float Alpha
        {
            get { return alpha; }
            set
            {
                alpha = value;
                AlphaChanged?.Invoke(this, value);
            }
        }
    }
}
