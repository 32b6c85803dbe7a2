using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Controls;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Text;
using System.Runtime.CompilerServices;

namespace UserInterface.Components
{
    /// \addtogroup UserInterface
    /// @{

    // -------------------------- Doxygen-1.8.16 type aliasing bug -------------------------

    /// A minimized chat item component used in ActionChatBubble.
    /**
    *	This component simply has two textfields that are assign their values
    *	via the Message and Username setters.
    */
	public class MinimizedChatItem : Control, IFastAccess
	{
		/// <summary>
		/// Each setter below feeds one of these two TextBase fields. Both properties are set-only,
		/// so neither value can be read back from outside.
		/// </summary>
		private TextBase tf_username;
		private TextBase tf_message;

		public string Username
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
        }
        
        /// Message Setter
        public string Message
        {
			[MethodImpl(MethodImplOptions.NoInlining)]
			set
			{
			}
        }

        public MinimizedChatItem()
        {
        }

        /// <summary>
        /// Explicit IFastAccess implementation; it can be called only through an interface
        /// reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
	}
	/** @} */ // end of group
}
/// \endcond
