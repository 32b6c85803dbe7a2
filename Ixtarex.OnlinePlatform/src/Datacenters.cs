/*
 * Turns a JSON array of datacenter objects into a list of Datacenter structs, each read from the
 * keys "status", "dc-preferred", "dc-name" and "dc-country". Both constructors fill the list
 * through FromJson, which rejects a null or empty array. Preferred picks the first entry flagged
 * preferred.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace Ixtarex.OnlinePlatform
{
	public class Datacenters
	{
		private List<Datacenter> datacenters;

		public Datacenters(string datacenters)
		{
			this.datacenters = new List<Datacenter>();
			FromJson(JArray.Parse(datacenters));
		}

		public Datacenters(JArray datacenters)
		{
			this.datacenters = new List<Datacenter>();
			FromJson(datacenters);
		}

		public IReadOnlyList<Datacenter> AllDatacenters
		{
			get
			{
				// Returns the list itself under a read-only type, not a copy.
				return datacenters;
			}
		}

		public Datacenter Preferred
		{
			get
			{
				// First throws InvalidOperationException when no entry is preferred; with several,
				// the earliest in array order wins.
				return datacenters.First(dc => dc.Preferred);
			}
		}

		private void FromJson(JArray datacenters)
		{
			if(datacenters == null
			   || datacenters.Count == 0)
				throw new ArgumentException("JArray cannot be null or empty");

			foreach(var datacenter in datacenters)
			{
				// Each array element is converted to a JObject before parsing.
				this.datacenters.Add(new Datacenter(datacenter.ToObject<JObject>()));
			}
		}
	}

	public struct Datacenter
	{
		public Datacenter(JObject datacenter) : this()
		{
			if(datacenter == null)
				throw new ArgumentException("The JObject datacenter can't be empty or null");

			status = datacenter["status"].ToObject<string>();
			preferred = datacenter["dc-preferred"].ToObject<bool>();
			name = datacenter["dc-name"].ToObject<string>();
			country = datacenter["dc-country"].ToObject<string>();
		}

		private readonly string status;
		private readonly bool preferred;
		private readonly string name;
		private readonly string country;

		public string Status
		{
			get { return status; }
		}

		public bool Preferred
		{
			get { return preferred; }
		}

		public string Name
		{
			get { return name; }
		}

		public string Country
		{
			get { return country; }
		}
	}
}
