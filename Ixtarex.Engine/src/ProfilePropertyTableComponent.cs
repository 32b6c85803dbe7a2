/*
 * A property table tied to the profile component on the same game object, and able to reload that
 * profile's properties on request.
 */
using Ixtarex.OnlinePlatform;

namespace Ixtarex.Engine
{
	public class ProfilePropertyTableComponent : PropertyTableComponent, Ixtarex.Aspects.IFastAccess
	{
		static System.Collections.Generic.Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

		/// <summary>
		/// The profile whose properties the table shows: the one beside it.
		/// </summary>
		ProfileComponent Profile
		{
			// The lookup runs on every access and takes the first ProfileComponent among the
			// object's components, giving null when there is none.
			get { return System.Linq.Enumerable.FirstOrDefault(System.Linq.Enumerable.OfType<ProfileComponent>(GameObject.AllComponents)); }
		}
        public void Refresh()
		{
            // LoadPropertiesAsync is started without being awaited, so Refresh returns before the
            // section is read. ProfileLoaded is raised once the load ends.
            Profile.LoadPropertiesAsync(System.Threading.CancellationToken.None);
		}

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) { }
    }

}
