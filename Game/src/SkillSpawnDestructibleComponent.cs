using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Util;
using Ixtarex.Sequences;
using System;
using System.Collections.Generic;

namespace Game
{
    /// <summary>
    /// A <see cref="SkillEffectComponent"/> that takes care of destructible
    /// </summary>
    [Scriptable]
    [Component("Skills/Spawn Destructible")]
    internal class SkillSpawnDestructibleComponent : SkillEffectComponent
    {
        #region Exposed Parameters
        [FileName("*.tx", "*.*")]
        public string DestructibleTemplate
        {
            set
            {
                if (global::Ixtarex.Log.IsDebugEnabled(this))
                {
                    Log.Debug("SkillSpawnDestructibleComponent is setting the template for " + (GameObject == null ? "NULL" : GameObject.Name) + " to " + value);
                }
                destructibleTemplateFile = value;
            }
        }
        #endregion

        string destructibleTemplateFile;

        #region Events
        [Scriptable]
        public event EventHandler<SpawnDestructibleEventArgs> OnDestroyed = null;
        #endregion

        #region Private Variables
        /// <summary>
        /// Each entry is expected to have DestructibleDestroyed handling its DestructibleDeathEvent;
        /// RemoveDestructible undoes both.
        /// </summary>
        private List<DestructibleComponent> spawnedDestructibles = new List<DestructibleComponent>();
        #endregion

        public override void OnStart()
        {
            // empty, we need this to be scriptable
        }

        public override void OnStop()
        {
            // empty, we need this to be scriptable
        }

        /// <summary>
        /// Removes the destructible from the list of spawned destructibles
        /// </summary>
        /// <param name="destructible">GameObject of the destructible component.</param>
        [Scriptable]
        public void RemoveDestructible(GameObject destructible)
        {
            // Only the first entry with a matching GameObject is removed and unsubscribed. The
            // break must follow Remove, because continuing to enumerate a List after changing it
            // throws.
            foreach (DestructibleComponent spawnedDestructible in spawnedDestructibles)
            {
                if (spawnedDestructible.GameObject == destructible)
                {
                    spawnedDestructible.RemoveHandler(DestructibleComponent.DestructibleDeathEvent, DestructibleDestroyed);
                    spawnedDestructibles.Remove(spawnedDestructible);
                    break;
                }
            }
        }

        /// <summary>
        /// Destroys the destructible.
        /// </summary>
        /// <param name="sender">Event sender.</param>
        /// <param name="e">Event argument.</param>
        public void DestructibleDestroyed(object sender, EventArgs e)
        {
            // Senders that are not a DestructibleComponent are ignored, since the args are built
            // from the component's CachedGameObject.
            if (sender is DestructibleComponent && OnDestroyed != null)
            {
                OnDestroyed(this, new SpawnDestructibleEventArgs((DestructibleComponent)sender));
            }
        }
    }

    /// <summary>
    /// Event arguments for the respective events invoked by the <see cref="SkillSpawnDestructibleComponent"/>
    /// </summary>
    public class SpawnDestructibleEventArgs : SkillEventArgs
    {
        private GameObject affectedObject;

        public GameObject Destructible
        {
            set
            {
                affectedObject = value;
            }
        }

        /// <summary>
        /// The destructible must not be null; its GameObject is read immediately.
        /// </summary>
        public SpawnDestructibleEventArgs(DestructibleComponent destructible)
        {
            affectedObject = destructible.GameObject;
        }
    }
}
