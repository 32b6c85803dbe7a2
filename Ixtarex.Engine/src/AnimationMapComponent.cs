using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Ixtarex.Engine
{
    /// <summary>
    /// Component that computer the animation map
    /// </summary>
    [Component("Animation/Animation Map", false)]
    public class AnimationMapComponent : Component
    {
        private struct AnimMapping
        {
            public string GameObjectPath;
            public string AnimFilename;
        }
       
		List<string> animations = new List<string>();
		
		[FileName("JSON Files (*.json)", "*.json")]
		public List<string> Filenames {
			set {
				animations = value;
			}
		}

        /// <summary>
        /// Verb - Creates the constant binder.
        /// </summary>
        [Verb]
        public void CreateAnimationBinder()
        {
#if UNITY
            if (animations == null || animations.Count == 0)
                return;
#endif
        }
    }
}
