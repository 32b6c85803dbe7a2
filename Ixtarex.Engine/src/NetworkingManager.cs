using System.Collections.Generic;
using System.Linq;

namespace Ixtarex.Engine
{
	/// <summary>
	/// The side a node is reached on: its server's copy or a client's.
	/// </summary>
	public enum Role
	{
		CLIENT,
		SERVER,
	}

	/// <summary>
	/// Where a component stands in the network: its node (its game object's number) and the
	/// template it takes its data from.
	/// </summary>
	public struct NetworkId
	{
		public int nodeId;
		public string templateId;

		public NetworkId(int nodeId, string templateId)
		{
			this.nodeId = nodeId;
			this.templateId = templateId;
		}
	}

	/// <summary>
	/// A part of a node the network keeps in step: the template it comes from, its id, and the
	/// synchronized property of its owner that holds it.
	/// </summary>
	public class NetworkComponent
	{
		public readonly string templateId;
		public readonly string id;
		readonly Component owner;
		readonly string propertyName;

		public NetworkComponent(Component owner, string propertyName, string templateId, string id)
		{
			this.owner = owner;
			this.propertyName = propertyName;
			this.templateId = templateId;
			this.id = id;
		}

		/// <summary>
		/// Its owner's property is sent again, whole, to the other side.
		/// </summary>
		public void TriggerSyncOfAllProperties()
		{
			owner.World?.Synchronization?.SetComponentPropertyDirty(owner, propertyName);
		}
	}

	/// <summary>
	/// A game object as the network reaches it, with the parts it keeps in step.
	/// </summary>
	public class NetworkNode
	{
		public readonly int Id;
		public readonly Role Role;
		public readonly GameObject GameObject;

		public NetworkNode(GameObject gameObject, Role role)
		{
			GameObject = gameObject;
			Id = gameObject.Id;
			Role = role;
		}

		/// <summary>
		/// The events its time limited events components hold.
		/// </summary>
		public IEnumerable<NetworkComponent> Components
		{
			get { return GameObject.AllComponents.OfType<TimeLimitedEventsComponent>().SelectMany(c => c.NetworkComponents).ToList(); }
		}
	}

	/// <summary>
	/// Finds the nodes of the program's worlds (ProgramWorlds). A world with no synchronization, or a server's,
	/// holds the server's copy of its objects; a client's holds the client's.
	/// </summary>
	public class NetworkingManager
	{
		static readonly NetworkingManager instance = new NetworkingManager();

		public static NetworkingManager Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// The node of that number reached on that side; its Wait gives null when this program
		/// does not hold it.
		/// </summary>
		public NodeRequest GetNode(int nodeId, Role role)
		{
			foreach (var world in ProgramWorlds)
			{
				var remote = world.Synchronization != null && world.Synchronization.IsRemote;
				if (remote != (role == Role.CLIENT))
					continue;
				var found = world.Children.SelectMany(child => new[] { child }.Concat(child.AllChildren)).FirstOrDefault(go => go.Id == nodeId);
				if (found != null)
					return new NodeRequest(new NetworkNode(found, role));
			}
			return new NodeRequest(null);
		}

		/// <summary>
		/// The worlds of the program: its game definition's and those it plays.
		/// </summary>
		internal static IEnumerable<World> ProgramWorlds
		{
			get
			{
				var application = GameApplication.Instance;
				var worlds = application?.Worlds?.ToList() ?? new List<World>();
				if (application?.GameDefinitionWorld != null && !worlds.Contains(application.GameDefinitionWorld))
					worlds.Insert(0, application.GameDefinitionWorld);
				return worlds;
			}
		}

		/// <summary>
		/// A node asked for: Wait gives it once it is found.
		/// </summary>
		public struct NodeRequest
		{
			readonly NetworkNode node;

			public NodeRequest(NetworkNode node)
			{
				this.node = node;
			}

			public NetworkNode Wait()
			{
				return node;
			}
		}
	}
}
