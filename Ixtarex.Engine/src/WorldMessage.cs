using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Ixtarex.Engine
{
	/// <summary>
	/// A message to a world (World.Execute, World.ExecuteOne): what it asks, the world answers.
	/// </summary>
	public class WorldMessage
	{
		/// <summary>
		/// The world the message is sent to.
		/// </summary>
		public World World { get; set; }

		/// <summary>
		/// The world's custom entities (World.CreateCustomEntity) that stand, as they are now.
		/// </summary>
		public Task<IEnumerable<GameObject>> EnumerateAsync()
		{
			return Task.FromResult<IEnumerable<GameObject>>(World.Root.Children.Where(entity => entity.CreateFlags != PoolableCreationFlags.World).ToArray());
		}
	}

	/// <summary>
	/// Asks the world for its entities once the changes made so far stand (those made and those
	/// destroyed): the answer is how many it holds.
	/// </summary>
	public class ProcessWorldMessage : WorldMessage
	{
		public async Task<int> ProcessAsync()
		{
			return (await EnumerateAsync()).Count();
		}
	}
}
