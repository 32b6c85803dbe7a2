using Ixtarex.DeltaDNA;
using Ixtarex.Engine;
using Ixtarex.Engine.Values;
using Ixtarex.OnlinePlatform;
using Ixtarex.Util.Extensions;

namespace Game
{
	/// <summary>
	/// Inside namespace Game, an unqualified BinaryProfileSection resolves to this subclass, not
	/// the platform class.
	/// </summary>
	public class BinaryProfileSection : Ixtarex.OnlinePlatform.BinaryProfileSection
	{
		private bool LoadedJson
		{
			set
			{

			}
		}
	}
}
