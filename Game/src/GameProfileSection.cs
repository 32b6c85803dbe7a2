/*
 * Extends the platform's binary profile section and passes its profile and selector straight to
 * the base constructor. It overrides the base's ProfileString and JsonProfile setters and exposes
 * a SectionLoaded event to listeners.
 */
using System;
using Newtonsoft.Json.Linq;
using Ixtarex.Engine;

namespace Game
{
	public class GameProfileSection : Ixtarex.OnlinePlatform.BinaryProfileSection
	{
		public GameProfileSection(Ixtarex.OnlinePlatform.Profile profile, string selector) : base(profile, selector)
		{
		}

		public event System.Action<GameProfileSection> SectionLoaded; 

		protected override string ProfileString { set { } }

		public void FromGameObject(GameObject go) { }
		public void ToGameObject(GameObject go) { }

		public override JObject JsonProfile { protected set { } }

		static GameProfileSection() { }
	}
}
