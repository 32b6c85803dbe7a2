/*
 * Holds the settings of an IK chain, all given through write-only setters. These are a root
 * object, a target object, a flag for computing lengths at start, and an ordered list of links.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Util;
using Game;
using System;
using System.Collections.Generic;

namespace Game
{
	class IKChainComponent : Component, IFastAccess
	{
		private bool computeLenghtsAtStart;
		public bool ComputeLenghtsAtStart
		{
			set { computeLenghtsAtStart = value; }
		}

		private Ixtarex.Engine.GameObject ikRoot;
		public Ixtarex.Engine.GameObject IKRoot
		{
			set { ikRoot = value; }
		}
		private Ixtarex.Engine.GameObject ikTarget;
		public Ixtarex.Engine.GameObject IKTarget
		{
			set { ikTarget = value; }
		}

		/// <summary>
		/// One link of the chain, pairing the game object it stands for with a length, both set
		/// from outside.
		/// </summary>
		public class IKLink
		{
			private Ixtarex.Engine.GameObject gameObject;
			public Ixtarex.Engine.GameObject Object
			{
				set { gameObject = value; }
			}
			private float length;
			public float Length
			{
				set { length = value; }
			}

		}
		private List<IKLink> iKChain;
		public List<IKLink> IKChain
		{
			set { iKChain = value; }
		}

		public override void OnPostStart()
		{
		}

		public override void OnPostUpdate()
		{
		}
		private void UpdateChain()
		{
		}
	}
}
