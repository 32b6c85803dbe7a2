/*
 * A scriptable debug component listed under AI/Behavior/Debug that keeps per-element debug text in
 * DebugElements and per-key drawing records in dico. Two path endpoints are given as strings, each
 * kept beside a GameObject field, and the drawing helpers take either an ElementDebug or a string
 * key.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex.Sequences;

using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Util;

namespace Game
{
    [Scriptable]
    [Component("AI/Behavior/Debug")]
    class BT_Debug : Component
    {
        /// <summary>
        /// The Begin and End endpoints are each a pair of a string and a GameObject, matching the
        /// two ref parameters of tryToFindGameObject.
        /// </summary>
        private string Path_GameObject_Begin_str;
        private string Path_GameObject_End_str;

        private GameObject pathGameObjectBegin;
        private GameObject pathGameObjectEnd;

        public string Path_GameObject_Begin
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        public string Path_GameObject_End
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
            }
        }

        /// <summary>
        /// The ref parameters let one method update either the Begin pair or the End pair in the
        /// caller's fields.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void tryToFindGameObject(string value, ref string Path_GameObject_str, ref GameObject pathGameObject)
        {
        }

        /// <summary>
        /// The debug lines the blocks of the object show: each element (a block's key, a
        /// character's name) with its latest text.
        /// </summary>
        public Dictionary<string, string> DebugElements { get; } = new Dictionary<string, string>();

        /// <summary>
        /// New entries start with their own name as text. A null or already present key is ignored,
        /// so the existing text is kept: adding "hero" twice leaves one entry holding whatever
        /// UpdateDebugInfo last wrote.
        /// </summary>
        public void AddDebugElement(string element)
        {
            if (element != null && !DebugElements.ContainsKey(element))
                DebugElements.Add(element, element);
        }

        /// <summary>
        /// Null is skipped because Dictionary.Remove throws on a null key. Removing an absent key
        /// does nothing.
        /// </summary>
        public void RemoveDebugElement(string element)
        {
            if (element != null)
                DebugElements.Remove(element);
        }

        /// <summary>
        /// The indexer adds or overwrites, so this works whether or not AddDebugElement ran first.
        /// Null is skipped because the indexer throws on a null key.
        /// </summary>
        public void UpdateDebugInfo(string element, string info)
        {
            if (element != null)
                DebugElements[element] = info;
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        [Verb]
        private void Path_ResetWeights()
        {
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void pathUpdateWeights()
        {
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        [Verb]
        private void Path_Compute()
        {
        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public override void OnUpdate()
        {
        }

        public bool shouldPausedAfterDraw = false;

        [MethodImpl( MethodImplOptions.NoInlining )]
        private void pause()
        {

        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public new void remove(string str)
        {
        }

        /// <summary>
        /// Its list of floats is created with each instance, so a new ElementDebug never has a null
        /// list.
        /// </summary>
        public class ElementDebug
        {
            public ElementDebug()
            {

            }
            public List<float> listeAABB_size = new List<float>();
        }

        /// <summary>
        /// Drawing records by string key, created with the component so the map starts empty rather
        /// than null.
        /// </summary>
        public Dictionary<string, ElementDebug> dico = new Dictionary<string, ElementDebug>();

        /// <summary>
        /// Each of these helpers has an ElementDebug overload and a string-key overload. The set
        /// variants also take an index i.
        /// </summary>
        [MethodImpl( MethodImplOptions.NoInlining )]
        public void addAABB(ElementDebug e, Vector3 position, float size, Color c)
        {

        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public void setAABB(ElementDebug e, int i, Vector3 position, float size, Color c)
        {

        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public void addAABB(string  str, Vector3 position, float size, Color c)
        {

        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public void addLine(ElementDebug e, Vector3 start, Vector3 end, Color c)
        {

        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public void setLine(ElementDebug e, int i, Vector3 start, Vector3 end, Color c)
        {

        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public void setLine(string str, int i, Vector3 start, Vector3 end, Color c)
        {

        }

        [MethodImpl( MethodImplOptions.NoInlining )]
        public void setAABB(string str, int i, Vector3 position, float size, Color c )
        {

        }
    }
}
