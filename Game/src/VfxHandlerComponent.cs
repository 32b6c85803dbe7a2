/*
 * Tracks the effects spawned on an object in an active list and in named queues, and ends or
 * destroys them on request. PlayOneShot instantiates a template under Attachment (or the owner)
 * and records it; fire-and-forget effects report their own destruction through
 * VFXFireAndForgetDestroy. The public Remove overloads find entries by template or by game object
 * and pass them to the private Remove. That method either lets a VfxAnimatorComponent play its end
 * clip or destroys the object outright, then unregisters it, calls its OnStop callback and clears
 * queue entries. OnStop notifies and clears every entry without destroying the objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Sequences;
using System.Diagnostics;

namespace Game
{
    [Ixtarex.Engine.ComponentAttribute("Util/Vfx Handler", false)]
    [KeepInHeadlessMode(false)]
    [ScriptableAttribute]
    class VfxHandlerComponent : Component
    {
        static bool spawnVFX;

        /// <summary>
        /// Spawn vfx setting - used for debugging purposes
        /// </summary>
        [Ixtarex.Engine.UI.Diagnostics.Debug("Debug")]
        public static bool SpawnVFX
        {
            set { spawnVFX = value; }
        }
        /// <summary>
        /// The base getter has no setter and returns null, so PlayOneShot parents to the owner
        /// unless a subclass overrides this.
        /// </summary>
        public virtual GameObject Attachment { get; }
        readonly List<Vfx> activeVfx = new List<Vfx>();
        readonly Dictionary<string, List<Vfx>> queuedVfx = new Dictionary<string, List<Vfx>>();

        bool _isVisible = true;

        [TemplateIgnore(true)]
        public bool IsVisible
        {
            set
            {
                // Only a real change walks the effects and toggles each one's
                // VisualComponentListComponent; entries whose object is null are logged and
                // skipped.
                if (_isVisible != value)
                {
                    _isVisible = value;
                    int count = activeVfx.Count;
                    for (int i = count - 1; i >= 0; count = activeVfx.Count, --i)
                    {
                        GameObject fx = activeVfx[i].GameObject;
                        if (fx == null)
                        {
                            System.Diagnostics.Debug.WriteLine(GameObject.Name + " vfx handler contains a null vfx at index " + i + ". Shouldn't happen. What to do??");
                            continue;
                        }
                        VisualComponentListComponent visualComponentList = fx.GetComponent<VisualComponentListComponent>();
                        if (visualComponentList != null)
                        {
                            visualComponentList.SetVisible(_isVisible);
                        }
                    }
                }
            }
        }

        [ScriptableAttribute]
        public void Remove(string vfx)
        {
            int count = this.activeVfx.Count;
            for (int i = (count - 1); i >= 0; --i)
            {
                var activeVfx = this.activeVfx[i];
                if (activeVfx.Template == vfx)
                {
                    this.Remove(activeVfx, false);
                    return;
                }
            }
            foreach (KeyValuePair<string, List<Vfx>> pair in this.queuedVfx)
            {
                int vfxCount = pair.Value.Count;
                for (int i = (vfxCount - 1); i >= 0; --i)
                {
                    var queuedVfx = pair.Value[i];
                    if (queuedVfx.Template == vfx)
                    {
                        this.Remove(queuedVfx, false);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Spawns the effect of the template under the attachment (the owner when none is set) and
        /// keeps it as an active effect until StopOneShot or DestroyOneShot. A template missing from
        /// the data paths spawns nothing.
        /// </summary>
        public void PlayOneShot(string template)
        {
            string file = GameApplication.FindDataFile(template);
            if (file == null)
            {
                Log.Warning("Vfx template not found: " + template);
                return;
            }

            Ixtarex.Templates.TObject vfxTemplate;
            // The stream is only needed while the template is read, so it is closed before
            // instantiation.
            using (var stream = System.IO.File.OpenRead(file))
                vfxTemplate = World.ReadTemplate(stream, file);
            GameObject fx = World.Instantiate(vfxTemplate, Attachment ?? GameObject);
            // Entries are appended, so the newest effect of a template is the one that
            // Remove(string) and DestroyOneShot reach first.
            activeVfx.Add(new Vfx { Template = template, GameObject = fx });
            // A fire-and-forget effect ends by itself; its entry goes with it.
            foreach (IFireAndForgetVFX fireAndForget in fx.Components.OfType<IFireAndForgetVFX>())
                fireAndForget.DestroyEvent += VFXFireAndForgetDestroy;
        }

        /// <summary>
        /// Ends the effect of the template, playing its end clip first.
        /// </summary>
        public void StopOneShot(string template)
        {
            Remove(template);
        }

        /// <summary>
        /// Destroys the effect of the template at once, without its end clip.
        /// </summary>
        public void DestroyOneShot(string template)
        {
            // Only the newest matching active entry is destroyed; the queues are not searched.
            for (int i = activeVfx.Count - 1; i >= 0; --i)
            {
                if (activeVfx[i].Template == template)
                {
                    Remove(activeVfx[i], true);
                    return;
                }
            }
        }

        /// <summary>
        /// Unlike the template overload, this removes every active and queued entry holding the
        /// object, not just the first one.
        /// </summary>
        public void Remove(GameObject go, bool forceDestroy = false)
        {
            int count = activeVfx.Count;
            for (int i = count - 1; i >= 0; --i)
            {
                var vfx = activeVfx[i];
                if (vfx.GameObject == go)
                {
                    Remove(vfx, forceDestroy);
                }
            }
            foreach (KeyValuePair<string, List<Vfx>> pair in this.queuedVfx)
            {
                count = pair.Value.Count;
                for (int i = count - 1; i >= 0; --i)
                {
                    var vfx = pair.Value[i];
                    if (vfx.GameObject == go)
                    {
                        Remove(vfx, forceDestroy);
                    }
                }
            }
        }

        void Remove(Vfx vfx, bool forceDestroy = false)
        {
            // Only an entry still in the active list is ended and notified. For any other entry,
            // the queue is cleaned only when its object is already null.
            if (activeVfx.Remove(vfx))
            {
                if (vfx.GameObject != null)
                {
                    var script = vfx.GameObject.GetComponent<VfxAnimatorComponent>();
                    if (script != null && forceDestroy == false)
                    {
                        // A null delegate makes the animator destroy its owner after the end clip,
                        // so either setting ends with the object destroyed once the clip is done.
                        script.DestroyDelegate = vfx.UnparentOnRemove ? default(Action) : vfx.GameObject.Destroy;
                        script.TriggerEnd();
                    }
                    else
                    {
                        if (vfx.UnparentOnRemove) vfx.GameObject.Destroy();
                        else vfx.GameObject.Destroy();
                    }

                    // Unregistering and OnStop run right after TriggerEnd, before the end clip has
                    // finished.
                    if (vfx.VisualComponentList != null)
                        vfx.VisualComponentList.UnregisterChild(vfx.GameObject.GetComponent<VisualComponentListComponent>());

                    if (vfx.OnStop != null)
                        vfx.OnStop(vfx.GameObject);
                }

                if (vfx.Queue != null)
                {
                    // Queue entries sharing the object are removed too, so the queues keep no
                    // reference to the removed effect.
                    RemoveFromQueue(cvar => cvar.GameObject == vfx.GameObject);
                }
            }
            else
            {
                // Remove it from the appropriate queue.
                if (vfx.Queue != null)
                {
                    RemoveFromQueue(
                        cvar => {
                            return (cvar == vfx && vfx.GameObject == null);
                        });
                }
            }
        }

        void RemoveFromQueue(Predicate<Vfx> predicate)
        {
            foreach (KeyValuePair<string, List<Vfx>> pair in this.queuedVfx)
            {
                var list = pair.Value;
                // Iterating backwards keeps RemoveAt from shifting entries that are still to be
                // visited.
                for (int i = list.Count - 1; i >= 0; --i)
                {
                    if (predicate(list[i]))
                    {
                        list.RemoveAt(i);
                    }
                }
            }
        }

        /// <summary>
        /// Intended to remove all visual effects without playing their exit visual effects.
        /// It means that the objects will be destroyed at the next frame.
        /// </summary>
        protected void RemoveAll()
        {
            // Entries stay in activeVfx; only their objects are destroyed and unregistered.
            int count = activeVfx.Count;
            for (int i = count - 1; i >= 0; --i)
            {
                GameObject gameObject = activeVfx[i].GameObject;
                gameObject.Destroy();

                VisualComponentListComponent visualComponentList = activeVfx[i].VisualComponentList;
                if (visualComponentList != null)
                {
                    visualComponentList.UnregisterChild(gameObject.GetComponent<VisualComponentListComponent>());
                }
            }
        }

        public override void OnStop()
        {
            // Objects are not destroyed here; each entry is only unregistered and reported through
            // OnStop before both collections are emptied.
            foreach (Vfx fx in activeVfx)
            {
                if (fx.VisualComponentList != null)
                    fx.VisualComponentList.UnregisterChild(fx.GameObject.GetComponent<VisualComponentListComponent>());
                if (fx.OnStop != null) fx.OnStop(fx.GameObject);
            }

            activeVfx.Clear();
            queuedVfx.Clear();
        }

        /// <summary>
        /// One tracked effect: its template name, the spawned object, an optional queue name and
        /// priority, and the callback and visual list to release when it is removed.
        /// </summary>
        public class Vfx
        {
            public string Template;
            public GameObject GameObject;
            public string Queue;
            public int? Priority;
            public bool UnparentOnRemove;
            public Action<GameObject> OnStop;
            public VisualComponentListComponent VisualComponentList;
        }

        void VFXFireAndForgetDestroy(object sender, EventArgs e)
        {
            // The sender is the fire-and-forget component, whose GameObject identifies the entry;
            // the handler unsubscribes afterwards because that object is about to be destroyed.
            IFireAndForgetVFX vfx = (IFireAndForgetVFX)sender;
            int count = activeVfx.Count;
            for (int i = count - 1; i >= 0; count = activeVfx.Count, --i)
            {
                var item = activeVfx[i];
                if (item.GameObject == vfx.GameObject)
                {
                    // Remove runs without forceDestroy, so an object with a VfxAnimatorComponent
                    // gets TriggerEnd, while the fire-and-forget component destroys the object
                    // itself right after.
                    Remove(item);
                }
            }

            vfx.DestroyEvent -= VFXFireAndForgetDestroy;
        }
    }
}
