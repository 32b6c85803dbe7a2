/*
 * Event data made of integer screen and keyboard position and size properties plus two float ratio
 * properties, all writable; KeyboardHeight alone also has a getter and keeps its value in its
 * backing field.
 */
using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    public class KeyboardEventArgs
    {
        /// <summary>
        /// Every field starts at its default, so KeyboardHeight reads 0 until it is set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public KeyboardEventArgs()
        {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        }

        int screenWidth;
        int screenHeight;
        int keyboardX;
        int keyboardY;
        int keyboardWidth;
        int keyboardHeight;
        float keyboardXRatio;
        float keyboardYRatio;
        public int ScreenWidth { [MethodImpl(MethodImplOptions.NoInlining)] set {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        } }
        public int ScreenHeight { [MethodImpl(MethodImplOptions.NoInlining)] set {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        } }
        public int KeyboardX { [MethodImpl(MethodImplOptions.NoInlining)] set {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        } }
        public int KeyboardY { [MethodImpl(MethodImplOptions.NoInlining)] set {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        } }
        public int KeyboardWidth { [MethodImpl(MethodImplOptions.NoInlining)] set {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        } }
        /// <summary>
        /// The only value that can be read back: the setter stores value after its region, and the
        /// getter returns that field.
        /// </summary>
        public int KeyboardHeight { get { return keyboardHeight; } [MethodImpl(MethodImplOptions.NoInlining)] set {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
            keyboardHeight = value;
        } }
        public float KeyboardXRatio { [MethodImpl(MethodImplOptions.NoInlining)] set {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        } }
        public float KeyboardYRatio { [MethodImpl(MethodImplOptions.NoInlining)] set {
            #region ASPECTS_ONLY
            #endregion ASPECTS_ONLY
        } }
    }
}
