using System;
using System.Linq;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Aspects;
using Ixtarex.Util;

namespace Game
{
	internal class COOPCharacterPrePoolingCalculatorComponent : Component
	{
		public override void OnPostStart()
		{
			// The pool limit grows by one per non-dynamic input, so three static inputs add 3.
			List<GameObject> list = (from item in base.Inputs
				where item.Dynamic == false //do not count the previewOutputs that we create during our coop process
				select item).ToList<GameObject>();
			base.GameObject.PoolingLimit += list.Count<GameObject>();
		}
	}
}
