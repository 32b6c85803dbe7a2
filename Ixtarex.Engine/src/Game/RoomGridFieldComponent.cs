/*
 * A byte-valued grid field component that keeps a list of room definition components for its
 * lifetime. OnCreate makes the list and subscribes to this component's own Changed event, and
 * OnDestroy reverses both steps. Each change calls RefreshClasses, whose body is empty. roomTiles
 * walks the enabled definitions in the list and reports each one's squared distance from this
 * component's position, paired with the definition itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Newtonsoft.Json;
using Ixtarex;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Aspects;
using Ixtarex.Logs;
using Ixtarex.Templates;

namespace Game
{
    [Component("Scripting/Room Grid Field", hidden: false)]
    public class RoomGridFieldComponent : GridFieldComponent<byte>
        , IFastAccess   
    { 
        #region IFastAccess

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (token)
            {
                default:
                    // With no case labels, every token reaches the default branch.
                    Log.Assert(false, ToString());
                    break;
            }
        }
        static Dictionary<FastTokenKey, int> __FastAccessMap;

        #endregion

        private RoomDefinitionComponent nearestDefinition;

        
        protected RoomDefinitionComponent NearestDefinition
        {
            get { return nearestDefinition; }
            private set { nearestDefinition = value; }
        }


        private RoomDefinitionComponent interpolateDefinition;

        
        protected RoomDefinitionComponent InterpolateDefinition
        {
            get { return interpolateDefinition; }
            private set { interpolateDefinition = value; }
        }


        private List<RoomDefinitionComponent> roomDefinitions;

        
        protected List<RoomDefinitionComponent> RoomDefinitions
        {
            get { return roomDefinitions; }
            private set { roomDefinitions = value; }
        }


        /// <summary>
        /// The base class returns the room definition type; derived classes can override this to
        /// name another type.
        /// </summary>
        public virtual Type definitionType
        {
            get
            {                
                return typeof(RoomDefinitionComponent);
            }
        }

        // =====================================================
        // Component override
        // =====================================================

        public override void OnStart()
        {
            base.OnStart();
        }

        // =====================================================
        // init/quit
        // =====================================================
        protected override void OnCreate()
        {
            base.OnCreate();
            // The list exists only between OnCreate and OnDestroy. roomTiles reads it during
            // enumeration, so enumerating outside that span throws a NullReferenceException.
            this.RoomDefinitions = new List<RoomDefinitionComponent>();
            this.Changed += this.Component_Changed;
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribing with the same method group removes the handler; without it, the event
            // would still reference this instance after destruction.
            this.Changed -= this.Component_Changed;
            this.RoomDefinitions = null;
        }

        private void Component_Changed(object sender, EventArgs e)
        {
            this.RefreshClasses();
        }

        private void RefreshClasses(IEnumerable<string> newClasses = null)
        {
        }

        /// <summary>
        /// Each access allocates a new two-element array holding 0 and 1.
        /// </summary>
        public override byte[] Editables => new[] { (byte)0x00, (byte)0x01 };        

        public override void OnUpdate()
        {
            
        }

        /// <summary>
        /// Both fields can only be set through write-only properties, and nothing in this class
        /// reads them back.
        /// </summary>
        public struct TileInfo
        {
            private float distanceSq;
            private RoomDefinitionComponent definitionComponent;

            public float DistanceSq { set { this.distanceSq = value; } }
            public RoomDefinitionComponent DefinitionComponent { set { this.definitionComponent = value; } }
        }

        private IEnumerable<TileInfo> roomTiles(float radius)
        {
            // The method is an iterator, so this runs lazily: each enabled definition, in list
            // order, is measured only when the caller asks for the next item.
            foreach (var roomComponent in this.RoomDefinitions.Where(e => e.IsEnabled))
            {
                var transform = roomComponent.GetTransformation(useLerp: false);
                // The definition's transformation is read with useLerp set to false, and its
                // position is compared with this component's own Transformation position.
                var distanceSq = Vector3.DistanceSq(transform.Position, this.Transformation.Position);

                yield return new TileInfo() { DistanceSq = distanceSq, DefinitionComponent = roomComponent };
            }
        }
    }
}
