using System;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Component used for handling mobile device events, like AppDidBecomeActive, AppWillEnterBackground etc.
    /// </summary>
    public partial class DeviceEventDispatcherComponent
    {
        /// <summary>
        /// Only one pending alert is tracked; a second ShowEmailAlert call replaces the first
        /// source, and the first task then never completes.
        /// </summary>
        private TaskCompletionSource<string> showEmailAlertSource;

        /// <summary>
        /// Delegate used for showing a text alert with the supplied text.
        /// </summary>
        public delegate void ShowTextAlertCallback(string text);

        private static ShowTextAlertCallback OnShowEmailAlertDelegate;

        /// <summary>
        /// Called from native code with the text entered in the e-mail alert.
        /// </summary>
        [MonoTouch.MonoPInvokeCallback(typeof(ShowTextAlertCallback))]
        internal static void OnShowEmailAlert(string text)
        {
            if (instance != null)
            {
                // The field is cleared before SetResult. A continuation run by SetResult that
                // starts a new alert keeps its fresh source instead of having it nulled
                // afterwards.
                var showEmailAlertSource = instance.showEmailAlertSource;
                instance.showEmailAlertSource = null;
                showEmailAlertSource.SetResult(text);
            }
        }

        /// <summary>
        /// Completes only when native code calls OnShowEmailAlert with the entered text.
        /// </summary>
        public async Task<string> ShowEmailAlert()
        {
            this.showEmailAlertSource = new TaskCompletionSource<string>();
            this.ShowEmailAlert_private();
            var value = await showEmailAlertSource.Task;
            return value;
        }
    }
}
