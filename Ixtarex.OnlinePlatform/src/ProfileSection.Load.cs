using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Ixtarex.OnlinePlatform
{
	/// <summary>
	/// Loading a section from the storage (GET {storage}/ba/storage/v1/profile/{user}/{selector})
	/// and reading its JSON by path.
	/// </summary>
	public abstract partial class ProfileSection
	{
		/// <summary>
		/// How Profile builds a section by name: (profile, scope) to section.
		/// </summary>
		public static readonly Dictionary<string, Func<Profile, string, ProfileSection>> RegisteredProfileFactories =
			new Dictionary<string, Func<Profile, string, ProfileSection>>
			{
				{ "StandardProfile", (profile, scope) => new StandardProfile(profile, scope) },
			};

		/// <summary>
		/// Loads the section once; later calls wait for that load. A failed load throws and is
		/// tried again on the next call.
		/// </summary>
		public Task LoadAsync()
		{
			return this.loadTask.TaskFunc(async () =>
			{
				var storage = this.Session.GetService<StorageService>();
				var message = FedRequestMessage.createFedMessageV2WithHeader(HttpMethod.Get, storage,
					"/profile/" + storage.getGPPUserId(this.Credential) + "/" + this.Selector, this.Credential);
				var response = (await storage.SendAsync(message, this.Session.CancellationToken)).HttpResponseMessage;
				response.EnsureSuccessStatusCode();
				SetProfile(await response.Content.AsString(), response.Headers.ETag);
			});
		}

		/// <summary>
		/// The section's JSON read and written by path (see ProfileData).
		/// </summary>
		protected ProfileData data
		{
			get { return new ProfileData(this.JsonProfile ?? (this.JsonProfile = new JObject())); }
		}

		protected IEnumerable<T> GetEnumerable<T>(string path)
		{
			return this.data.Enumerable(path).Select(x => x.ToObject<T>());
		}

		protected bool Contains<T>(string path, T item)
		{
			return GetEnumerable<T>(path).Contains(item);
		}

		/// <summary>
		/// Appends the items to the array at path, creating it when absent.
		/// </summary>
		protected void AddRange<T>(string path, params T[] items)
		{
			var array = this.data.Get<JToken>(path) as JArray ?? new JArray();
			foreach (var item in items)
			{
				array.Add(JToken.FromObject(item));
			}
			this.data.Set(path, array);
		}
	}

	/// <summary>
	/// A JSON object read and written by path: segments split on '/' or '.', and "name[i]" takes
	/// element i of an array, counting from the end when negative ("transports[-1]/client_id" is
	/// the client_id of the last transport). A missing step gives default(T).
	/// </summary>
	public class ProfileData
	{
		private readonly JObject root;

		public ProfileData(JObject root)
		{
			this.root = root;
		}

		private static IEnumerable<string> Segments(string path)
		{
			return path.Split(new[] { '/', '.' }, StringSplitOptions.RemoveEmptyEntries);
		}

		private static JToken Step(JToken token, string segment)
		{
			var open = segment.IndexOf('[');
			var name = open < 0 ? segment : segment.Substring(0, open);
			var next = token is JObject ? token[name] : null;
			if (open >= 0 && next is JArray)
			{
				var array = (JArray)next;
				var index = int.Parse(segment.Substring(open + 1, segment.IndexOf(']') - open - 1));
				index = index < 0 ? array.Count + index : index;
				next = index >= 0 && index < array.Count ? array[index] : null;
			}
			else if (open >= 0)
			{
				next = null;
			}
			return next;
		}

		public T Get<T>(string path)
		{
			JToken token = root;
			foreach (var segment in Segments(path))
			{
				token = token == null ? null : Step(token, segment);
			}
			return token == null || token.Type == JTokenType.Null ? default(T) : token.ToObject<T>();
		}

		/// <summary>
		/// Sets the value at path, creating the objects on the way; null removes it.
		/// </summary>
		public void Set(string path, object value)
		{
			var segments = Segments(path).ToList();
			JObject parent = root;
			foreach (var segment in segments.Take(segments.Count - 1))
			{
				var next = Step(parent, segment) as JObject;
				if (next == null)
				{
					next = new JObject();
					parent[segment] = next;
				}
				parent = next;
			}
			var last = segments[segments.Count - 1];
			if (value == null)
			{
				parent.Remove(last);
			}
			else
			{
				parent[last] = value as JToken ?? JToken.FromObject(value);
			}
		}

		public IEnumerable<JToken> Enumerable(string path)
		{
			var array = Get<JToken>(path) as JArray;
			return array == null ? new JToken[0] : array.Children();
		}
	}
}
