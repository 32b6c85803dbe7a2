/*
 * A local storage component, listed under "Online Platform/Business/Local Storage" and marked to
 * be kept in headless mode. Its OnStop and Set overrides only call the base class, and its
 * IFastAccess setter has an empty body.
 */
using Ixtarex.Engine;
using System.Runtime.CompilerServices;
using Ixtarex.Aspects;
using Ixtarex.OnlinePlatform;
using Newtonsoft.Json.Linq;
using Ixtarex.Logs;

namespace Game
{
    [Component("Online Platform/Business/Local Storage", true)]
    [KeepInHeadlessMode(true)]
    public class GameLocalStorageComponent : LocalStorageComponent, IFastAccess
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameLocalStorageComponent()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        override public void OnStop()
        {
            base.OnStop();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        override public void Set(string key, JToken value)
        {
            // The key and the JToken are passed on unchanged, so null or repeated keys are handled
            // as the base class handles them.
            base.Set(key, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
