/*
 * Gives the game a profile section built on the platform's binary one, passing the profile and
 * selector straight to its base constructor.
 */
using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.OnlinePlatform;

namespace Game
{
	public class BinaryProfileSection : Ixtarex.OnlinePlatform.BinaryProfileSection
	{
		public BinaryProfileSection(Profile profile, string selector) : base(profile, selector)
		{
		}

		private bool LoadedJson
		{
			// The setter's body is empty, so whatever is assigned is dropped.
			set
			{

			}
		}
	}
}
