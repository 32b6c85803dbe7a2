/*
 * Abstract base of the legacy collider components. It stores the collision layer each one belongs
 * to and acts as collision handler, collider and fast-access target.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Engine.Physics;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public abstract partial class LegacyColliderComponent : Component, ICollisionHandler, ICollider, IFastAccess
    {
        CollisionLayer collisionLayer;
        static Dictionary<FastTokenKey, int> __FastAccessMap;

        protected LegacyColliderComponent()
        {
        }

        [TemplateIgnore(true)]
        [Browsable(false)]
        public CollisionLayer CollisionLayer { set {} }

        /// <summary>
        /// The Choice attribute takes this property's allowed values from
        /// CollisionLayerName_Values, so the layer is picked by name. The enum-typed CollisionLayer
        /// is kept out of property browsing and templates.
        /// </summary>
        [Choice("CollisionLayerName_Values")]
        public string CollisionLayerName { set {} }

        [TemplateIgnore(true)]
        [Browsable(false)]
        public Dictionary<string, string> CollisionLayerName_Values { get; }

        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }
    }
}
