/*
 * Keeps a scene made of a root GameObject tree and runs it frame by frame. The root holds a
 * SceneComponents object that stays from level to level and a LevelComponents object that each
 * level load replaces. Every attached component sits in one set and in cached ComponentGroups,
 * keyed by method name or system type, which the per-frame phases walk in order. Update first runs
 * the fixed steps that are due (constant update, physics update, simulation step), then posts the
 * pre-update, update and post-update phases to the world's GameSynchronizationContext and runs
 * them there. Level loads are serialized by a one-slot semaphore, and disposal tears down in a
 * fixed order. The native world pointer is made in Initialize, registered in a static map by
 * Connect, and destroyed last in Dispose.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Sequences;
using static Ixtarex.Engine.BitStream;
using System.IO;
using System.Xml.Linq;
using Ixtarex.Logs;
// The world's anti-cheat manager is the engine's AntiCheatComponent.
using AntiCheatManagerComponent = Ixtarex.Engine.AntiCheatComponent;
using Application = Ixtarex.Engine.GameApplication;
using GameObjectFlags = Ixtarex.Engine.GameObject.FlagsType;
using TemplateComponent = Ixtarex.Engine.Component;
// The world's sound manager is the engine's VoxManager.
using SoundManager = Ixtarex.Engine.VoxManager;
// The world's Mathf is the engine's Math.
using Mathf = Ixtarex.Engine.Math;

namespace Ixtarex.Engine
{
    [Scriptable]
    public partial class World : IRoutedEventNode, IDisposable, INativeReference
    {
        #region Public Event Subscriptions
        /// <summary>
        /// Backing delegates for the public events below. The On methods test them for null so that
        /// raising an event with no subscribers does nothing.
        /// </summary>
        private ChildItemDelegate anyObjectAdded;
        private ChildItemDelegate anyObjectRemoved;
        private ComponentItemDelegate anyComponentAdded;
        private ComponentItemDelegate anyComponentRemoved;
        private ValueChangingEventHandler<SoundListenerComponent> currentSoundListenerChanged;

        internal void OnAnyObjectAdded(GameObjectListItemArgs e)
        {
            if (anyObjectAdded != null)
                anyObjectAdded(e);
        }

        internal void OnAnyObjectRemoved(GameObjectListItemArgs e)
        {
            if (anyObjectRemoved != null)
                anyObjectRemoved(e);
        }

        internal void OnAnyComponentAdded(ComponentListItemArgs e)
        {
            if (anyComponentAdded != null)
                anyComponentAdded(e);
        }

        internal void OnAnyComponentRemoved(ComponentListItemArgs e)
        {
            if (anyComponentRemoved != null)
                anyComponentRemoved(e);
        }

        /// <summary>
        /// The world itself is passed as sender, unlike the list events above, which pass only
        /// their arguments.
        /// </summary>
        internal void OnCurrentSoundListenerChanged(ValueChangingEventArgs<SoundListenerComponent> value)
        {
            if (currentSoundListenerChanged != null)
                currentSoundListenerChanged(this, value);
        }

        /// <summary>
        /// Runs before a component leaves a list. The world's current sound listener is cleared
        /// only when all of these hold: the leaving component is a SoundListenerComponent, it is
        /// leaving its own object's component list, that object is in this world, the object has no
        /// other listener, and the leaving component is the current listener.
        /// </summary>
        internal void OnBeforeAnyComponentRemoved(ComponentListItemArgs e)
        {
            if (e.Value is SoundListenerComponent && e.List == e.Value.GameObject.Components &&
                e.GameObject.World == this)
            {
                // The count is taken before removal, so it still includes the leaving component.
                // With cnt 1, the single listener must be e.Value for the listener to be cleared.
                // With cnt 2, the object keeps another listener and CurrentSoundListener stays. A
                // count of 0 is also accepted.
                int cnt = e.GameObject.Components[typeof(SoundListenerComponent)].Count;
                if ((cnt == 0 || (cnt == 1 && ReferenceEquals(e.Value, e.GameObject.Components[typeof(SoundListenerComponent)][0]))) &&
                    ReferenceEquals(CurrentSoundListener, e.Value))
                    CurrentSoundListener = null;
            }
        }

        /// <summary>
        /// Explicit accessors over the private fields let the On methods above invoke the stored
        /// delegate directly.
        /// </summary>
        public event ChildItemDelegate AnyObjectAdded
        {
            add { anyObjectAdded += value; }
            remove { anyObjectAdded -= value; }
        }

        public event ChildItemDelegate AnyObjectRemoved
        {
            add { anyObjectRemoved += value; }
            remove { anyObjectRemoved -= value; }
        }

        public event ComponentItemDelegate AnyComponentAdded
        {
            add { anyComponentAdded += value; }
            remove { anyComponentAdded -= value; }
        }

        public event ComponentItemDelegate AnyComponentRemoved
        {
            add { anyComponentRemoved += value; }
            remove { anyComponentRemoved -= value; }
        }

        public event ValueChangingEventHandler<SoundListenerComponent> CurrentSoundListenerChanged
        {
            add { currentSoundListenerChanged += value; }
            remove { currentSoundListenerChanged -= value; }
        }

        #endregion

        #region Routed Event Node Implementation

        /// <summary>
        /// One handler store per world. Because IRoutedEventNode.Parent is null, a routed event
        /// raised here goes no further up.
        /// </summary>
        private RoutedEventNodeHandlers handlers = new RoutedEventNodeHandlers();

        IRoutedEventNode IRoutedEventNode.Parent { get { return null; } }

        public void AddHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler)
            where T : RoutedEventArgs
        {
            handlers.AddHandler(routedEvent, handler);
        }

        public void RemoveHandler<T>(RoutedEvent<T> routedEvent, RoutedEventHandler<T> handler)
            where T : RoutedEventArgs
        {
            handlers.RemoveHandler(routedEvent, handler);
        }

        public void RaiseEvent<T>(RoutedEvent<T> routedEvent, T args)
            where T : RoutedEventArgs
        {
            handlers.RaiseEvent(this, routedEvent, args);
        }

        /// <summary>
        /// Returns the same store whatever create asks, because the store is made together with the
        /// field.
        /// </summary>
        IRoutedEventNodeHandlers IRoutedEventNode.GetRoutedEventNodeHandlers(bool create)
        {
            return handlers;
        }


        #endregion


        #region Exceptions
        /// <summary>
        /// Raised once for each exception left in exceptionQueue when Dispose drains it.
        /// ShouldHandleException also invokes it, with a null sender and null exception, to probe
        /// whether a handler cancels.
        /// </summary>
        public delegate void ExceptionOccurredEventHandler(object sender, ExceptionOccurredArgs e);
        public event ExceptionOccurredEventHandler ExceptionOccurred;

        /// <summary>
        /// Derives from CancelEventArgs so that a handler can set Cancel. ShouldHandleException
        /// returns that flag.
        /// </summary>
        public class ExceptionOccurredArgs : CancelEventArgs
        {
            public Exception Exception
            {
                get;
                private set;
            }

            public ExceptionOccurredArgs(Exception e)
            {
                Exception = e;
            }
        }

        #endregion

        #region Loading

        /// <summary>
        /// One-slot semaphore made in Initialize. ExecuteLoadLevel holds it for the whole load, and
        /// BeginUnload waits on it, so disposal does not start unloading while a level is loading.
        /// </summary>
        private SemaphoreSlim levelLoading;
        public static List<string> GlobalExcludeLayers;
        private HashSet<Task> objectCreationTasks;
        /// <summary>
        /// Every component attached to the world. AttachComponent and DetachComponent use the Add
        /// and Remove results to ignore a component that is already in or already out.
        /// </summary>
        private HashSet<Component> components;

        /// <summary>
        /// First unload step in Dispose. It waits for a running level load, asks the server
        /// component (when the world has one) to unload its scene, and only then starts the native
        /// unload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BeginUnload()
        {
            if (levelLoading != null)
                levelLoading.Wait();
            if (Server != null)
                Server.UnloadScene(); //try to release the whole server before the world is destroyed

            World_BeginUnload_private(self);
        }

        /// <summary>
        /// Native end of the unload. Dispose calls it after pools, groups and posted callbacks are
        /// gone and before the context is disposed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EndUnload()
        {
            World_EndUnload_private(self);
        }

        /// <summary>
        /// Set once in the constructor, after the scene components are loaded.
        /// </summary>
        public ILoadingScreenProvider LoadingMenu { get; private set; }

        /// <summary>
        /// Runs a level load under levelLoading. The release sits in finally, so a load that throws
        /// still frees the slot for later loads and for BeginUnload.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExecuteLoadLevel(LevelArguments parameters, IProgress<float> progress = null)
        {
            levelLoading.Wait();
            try
            {
                LoadLevelLocked(parameters, progress);
            }
            finally
            {
                levelLoading.Release();
            }
        }

        /// <summary>
        /// Caller must hold levelLoading. Steps: raise LoadingScene, strip the root down to its
        /// first child, destroy the remaining non-scene objects, make a new LevelComponents,
        /// resolve and instantiate the template, raise LoadedScene, then play when asked.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LoadLevelLocked(LevelArguments parameters, IProgress<float> progress)
        {
            // LoadingScene handlers run while the previous level is still complete.
            OnLoadingScene();

            // Children returns a fresh list on each read, so the count is re-read after each
            // removal. Example: root children [SceneComponents, LevelComponents, Level] → Level is
            // destroyed, then LevelComponents, leaving SceneComponents. Without scene components,
            // the object kept is whichever child came first.
            while (Children.Count != 1)
            {
                RemoveChild(Children[Children.Count - 1]);
            }

            // The objects of the previous level go; the scene components stay.
            foreach (GameObject child in Root.Children.ToArray())
            {
                // The loop runs over a copy of the root's children, because Destroy changes that
                // list while the loop runs.
                if (child != sceneComponents)
                    child.Destroy();
            }
            // Replaces the levelComponents field with a fresh object under the root. The previous
            // one went in the steps above.
            InitLevelComponents();

            // The arguments are recorded before the template is read, so they stay set even when
            // reading throws.
            CurrentLevelArguments = parameters;
            // The template is resolved in this order: the template given directly; else the
            // stream, read by the reader chosen from TemplateFile's extension or ".template" when
            // no file name is given; else the file opened by name. With none of them set, no level
            // object is made and the world is left empty.
            TObject template = parameters.Template;
            if (template == null && parameters.TemplateStream != null)
                template = ReadTemplate(parameters.TemplateStream, parameters.TemplateFile ?? ".template");
            else if (template == null && parameters.TemplateFile != null)
            {
                // The file stream is disposed as soon as the template has been read.
                using (Stream stream = TemplateReader.FileOpenRead(parameters.TemplateFile))
                    template = ReadTemplate(stream, parameters.TemplateFile);
            }

            if (template != null)
            {
                Log.Info("World: loading the level " + (parameters.TemplateFile ?? template.SourceName));
                // The level object goes under the root. FinishCreate reports its creation progress
                // through progress, which may be null.
                GameObject level = Instantiate(template, Root);
                level.FinishCreate(progress);
                // Only counted when a template was instantiated. CurrentLevelIndex is this count
                // minus one.
                LevelManager.LevelCount++;
            }
            // Empty when the level came from a stream or a template given directly.
            CurrentLevelPath = parameters.TemplateFile ?? "";

            // LoadedScene handlers run, then a full collection, so the garbage of the old level is
            // collected before play.
            OnLoadedScene();
            // Dispose resets the totals and closes the context only when this flag is set.
            haveValidTimeForLevelLoading = true;

            // Setting Play when already in Play returns from the setter without changes. Otherwise
            // OnPlayModeChanged unpauses and starts the world.
            if (parameters.Play)
                PlayMode = PlayMode.Play;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLoadingScene()
        {
            // The profiler event brackets the LoadingScene handlers, so their time shows under
            // this name.
            Profiler.PushEvent("PrepareForLevelLoading");
            if (LoadingScene != null)
                LoadingScene(this, EventArgs.Empty);
            Profiler.PopEvent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLoadedScene()
        {
            Profiler.PushEvent("OnLoadedScene");
            if (LoadedScene != null)
                LoadedScene(this, EventArgs.Empty);
            // The collection runs inside the profiler event, so its time is counted in
            // OnLoadedScene.
            GC.Collect();
            Profiler.PopEvent();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveToFile(string fileName)
        {
            // The directory and file name are split, because the native file maker takes them
            // separately. ForceOpen is passed with File.
            string dir = Path.GetDirectoryName(fileName);
            var fileStream = NativeFile.MakeFile(dir, Path.GetFileName(fileName), NativeFile.FileImportFlags.File | NativeFile.FileImportFlags.ForceOpen);

            // The file name is passed on as well, because the template writer picks its format
            // from its extension.
            SaveToStream(fileStream.Stream, fileName);

            fileStream.Flush();
            fileStream.Dispose();
        }

        /// <summary>
        /// Writes the object of the loaded level (not the scene and level components) as its
        /// template, in the format that the file name's extension names.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveToStream(Stream stream, string fileName)
        {
            // Starts as an empty template, which is what gets saved when the root has no child
            // besides the scene and level components. When there are several such children, the
            // last one in root order is written.
            var level = new TObject();
            foreach (GameObject child in Root.Children)
            {
                if (child != sceneComponents && child != levelComponents)
                    level = (TObject)TObject.From(child);
            }
            TemplateManager.Default.SaveTemplate(level, stream, fileName);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void World_Disposing()
        {
            if (StaticBatchingComponent != null)
                StaticBatchingComponent.DestroyAllBatches();

            if (resumeComponents != null)
            {
                // Works on a copy, because the loop changes component lists while it runs.
                foreach (Component component in resumeComponents.ToArray())
                {
                    GameObject go = component.GameObject;

                    go.Components.Remove(component);

                    // Components of objects that are already being destroyed or already destroyed
                    // are left once they are out of the list. Only live objects' components get
                    // the detach below.
                    if ((go.Flags & (GameObjectFlags.Destroying | GameObjectFlags.Destroyed)) != 0)
                        continue;

                    if (go.Components.Contains(component))
                        go.Components.Remove(component);

                    // Native components are finalized and disposed. Managed ones are switched off
                    // through the pool path instead.
                    component.World = null;
                    component.ClearPolicies();

                    if (component.IsNative)
                        component.FinalizeAndDispose();
                    else
                        SetPoolableState(component, false);
                }
            }
            // Cleared even when it was already null.
            resumeComponents = null;
        }

        #endregion

        #region Ordering
        public BitStreamContext BitstreamContext { get; private set; }

        public event EventHandler LoadingScene;
        public event EventHandler LoadedScene;

        private List<Component> componentsToUpdateOnLoad;
        private List<Component> componentsToRenderOnLoad;
        private List<GameObject> gameObjectsToDispose;

        public LevelArguments CurrentLevelArguments { get; private set; }

        public static Action ThreadInit;

        /// <summary>
        /// Per system, the added and removed handlers hooked on its concurrent group. They are kept
        /// so that OnComponentSystemRemoved can unhook the same delegate instances.
        /// </summary>
        private ConcurrentDictionary<IComponentSystem, Tuple<Action<Component, ComponentGroup>, Action<Component, ComponentGroup>>> systemEventHandlers;
        /// <summary>
        /// Groups by key (the key objects plus the active-only flag). Read through .Value.
        /// </summary>
        private ConcurrentCache<ComponentGroup.Key, ComponentGroup> groups;
        /// <summary>
        /// Component type to its table. Tables exist only for types asked for through
        /// GetGroupTable.
        /// </summary>
        private ConcurrentDictionary<Type, ComponentGroupTable> groupTables;
        /// <summary>
        /// The per-frame method groups, made in InitializeOrdering. Invoke walks them during the
        /// frame phases.
        /// </summary>
        private ComponentGroup updateMethodGroup;
        private ComponentGroup physicsUpdateMethodGroup;
        private ComponentGroup postUpdateMethodGroup;
        private ComponentGroup constantUpdateMethodGroup;
        private ComponentGroup editorUpdateMethodGroup;
        private ComponentGroup beforeRenderMethodGroup;
        private ComponentGroup renderMethodGroup;
        private ComponentGroup before3DRenderMethodGroup;
        private ComponentGroup after3DRenderMethodGroup;
        /// <summary>
        /// All active components that implement IComponentSystem. Its events bind each system to
        /// the world.
        /// </summary>
        private ComponentGroup systemGroup;

        /// <summary>
        /// One group a per-frame method: it takes the active components whose type overrides the
        /// method, kept in scene order, which is the order the frame calls them in.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeOrdering()
        {
            // The world's synchronization component is null until one joins the world.
            if (Synchronization != null)
                Synchronization.ForceSynchronization(GetBatchIterationCount(), "World:ipc");

            // One group per overridable per-frame method, made during construction. Only the
            // update, physics update, post-update and constant update groups are walked by the
            // frame code shown here.
            updateMethodGroup = GetMethodGroup(nameof(Component.OnUpdate));
            physicsUpdateMethodGroup = GetMethodGroup(nameof(Component.OnPhysicsUpdate));
            postUpdateMethodGroup = GetMethodGroup(nameof(Component.OnPostUpdate));
            constantUpdateMethodGroup = GetMethodGroup(nameof(Component.OnConstantUpdate));
            editorUpdateMethodGroup = GetMethodGroup(nameof(Component.OnEditorUpdate));
            beforeRenderMethodGroup = GetMethodGroup(nameof(Component.OnBeforeRender));
            renderMethodGroup = GetMethodGroup(nameof(Component.OnRender));
            before3DRenderMethodGroup = GetMethodGroup(nameof(Component.OnBefore3DRender));
            after3DRenderMethodGroup = GetMethodGroup(nameof(Component.OnAfter3DRender));

            // The selector admits IComponentSystem types, and the key is the interface type
            // itself. Active-only, with no ordering.
            systemGroup = GetGroup(type => typeof(IComponentSystem).IsAssignableFrom(type), new object[] { typeof(IComponentSystem) }, ComponentGroupOptions.ActiveOnly);
            // The cast holds because the selector admits only IComponentSystem types. Adding and
            // removing a system therefore runs OnComponentSystemAdded and
            // OnComponentSystemRemoved.
            systemGroup.ComponentAdded += (component, group) => OnComponentSystemAdded((IComponentSystem)component);
            systemGroup.ComponentRemoved += (component, group) => OnComponentSystemRemoved((IComponentSystem)component);

            // Routes each attached or detached component by its OrderType into the update groups
            // or the render lists. An OrderType not listed leaves the component only in the groups
            // its type selects.
            ComponentListChanged += (sender, e) =>
                {
                    // Only Adding and Removed reasons are handled; any other list event is
                    // ignored.
                    if (e.Reason == ListItemEventArgs.Event.Adding)
                    {
                        switch (e.Value.OrderType)
                        {
                            case ExecutionOrder.Update:
                                updateMethodGroup.Add(e.Value);
                                break;
                            case ExecutionOrder.PhysicsUpdate:
                                physicsUpdateMethodGroup.Add(e.Value);
                                break;
                            case ExecutionOrder.ConstantUpdate:
                                constantUpdateMethodGroup.Add(e.Value);
                                break;
                            case ExecutionOrder.Render:
                                // Each render list is re-sorted after every addition, so the lists
                                // stay ordered by the components' own comparison. Removal keeps
                                // the remaining order and needs no sort.
                                renderComponents.Add(e.Value);
                                renderComponents.Sort();
                                break;
                            case ExecutionOrder.Render3DOpaque:
                                before3DRenderComponents.Add(e.Value);
                                before3DRenderComponents.Sort();
                                break;
                            case ExecutionOrder.Render3DTransparent:
                                after3DRenderComponents.Add(e.Value);
                                after3DRenderComponents.Sort();
                                break;
                            default:
                                break;
                        }
                    }
                    else if (e.Reason == ListItemEventArgs.Event.Removed)
                    {
                        // The removal mirrors the addition case by case. Sorting is not needed on
                        // this side.
                        switch (e.Value.OrderType)
                        {
                            case ExecutionOrder.Update:
                                updateMethodGroup.Remove(e.Value);
                                break;
                            case ExecutionOrder.PhysicsUpdate:
                                physicsUpdateMethodGroup.Remove(e.Value);
                                break;
                            case ExecutionOrder.ConstantUpdate:
                                constantUpdateMethodGroup.Remove(e.Value);
                                break;
                            case ExecutionOrder.Render:
                                renderComponents.Remove(e.Value);
                                break;
                            case ExecutionOrder.Render3DOpaque:
                                before3DRenderComponents.Remove(e.Value);
                                break;
                            case ExecutionOrder.Render3DTransparent:
                                after3DRenderComponents.Remove(e.Value);
                                break;
                            default:
                                break;
                        }
                    }
                };
        }

        /// <summary>
        /// The component leaves the group whose OnUpdate the world calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void UnregisterUpdate(Component component)
        {
            // The component stops getting OnUpdate calls but stays in the world and in all its
            // other groups.
            updateMethodGroup.Remove(component);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private ComponentGroup GetMethodGroup(string method)
        {
            // Selects types that override the method. Example: a type that overrides OnUpdate →
            // GetMethod returns the override, whose DeclaringType is that type, so it is selected.
            // A type that does not override it gets Component's method, whose DeclaringType is
            // Component, so it is rejected. The key is the method name; the group is active-only
            // and ordered.
            return GetGroup(type => type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).DeclaringType != typeof(Component),
                new object[] { method }, ComponentGroupOptions.ActiveOnly | ComponentGroupOptions.Ordered);
        }

        /// <summary>
        /// The world's group of the key, made on the first call: it takes the components whose
        /// type passes the selector.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ComponentGroup GetGroup(Func<Type, bool> typeSelector, object[] key, ComponentGroupOptions options)
        {
            // Only the key objects and the ActiveOnly flag make the key. Two calls with the same
            // key and active flag share the first group made, even when the selector or other
            // options differ.
            var groupKey = new ComponentGroup.Key(key, options.HasFlag(ComponentGroupOptions.ActiveOnly));
            ComponentGroup group;
            // Most calls end here once the group exists.
            if (groups.Value.TryGetValue(groupKey, out group))
                return group;

            // The group stored by GetOrAdd is returned and gets the created event and Initialize.
            // ComponentGroupAdded handlers run before Initialize.
            group = groups.Value.GetOrAdd(groupKey, new ComponentGroup(this, typeSelector, key, options));
            OnComponentGroupCreated(group);
            group.Initialize();
            return group;
        }

        /// <summary>
        /// The table of the groups that take a component type, made on the first call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal ComponentGroupTable GetGroupTable(Type type)
        {
            // Made on the first request for the type. OnGroupComponentAdded fills only tables that
            // already exist.
            return groupTables.GetOrAdd(type, t => new ComponentGroupTable(this, t));
        }

        /// <summary>
        /// Every component of the world, in no set order.
        /// </summary>
        public IEnumerable<Component> Components
        {
            // The live set, not a copy. Pause and Unpause enumerate it directly, so components
            // must not attach or detach during that loop.
            get { return components; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal IEnumerable<Component> ComponentsEnumerable()
        {
            // A copy, so callers may attach or detach components while iterating it.
            return components.ToArray();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal IEnumerable<Component> ComponentsEnumerable(Type type)
        {
            // Matches the exact runtime type only. Example: asked for Base, a component of a type
            // derived from Base is not returned.
            return components.Where(component => component.GetType() == type).ToArray();
        }

        /// <summary>
        /// The world's first component that is a T; null when it has none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T Get<T>() where T : class
        {
            // Searches a copy of the set. The set keeps no order, so with several T components,
            // which one comes first is not fixed.
            return ComponentsEnumerable().Get<T>();
        }

        /// <summary>
        /// A component joins the world: the groups of its type, and the global component property
        /// of its type when that one is still empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AttachComponent(Component component)
        {
            // A second attach of the same component returns here, with no second subscription and
            // no events.
            if (!components.Add(component))
                return;
            // Active changes reach the groups only through this subscription, which lasts while
            // the component is in the world.
            component.OnStatusChanged += Component_StatusChanged;
            // Order on attach: list event (method groups and render lists), then the group cache
            // and tables, then the global property.
            OnComponentListChanged(ListItemEventArgs.Event.Adding, component);
            OnGroupComponentAdded(component);
            AssignGlobalComponent(component, true);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void DetachComponent(Component component)
        {
            if (!components.Remove(component))
                return;
            // On detach the groups go before the list event, the reverse of the attach order.
            component.OnStatusChanged -= Component_StatusChanged;
            OnGroupComponentRemoved(component);
            OnComponentListChanged(ListItemEventArgs.Event.Removed, component);
            AssignGlobalComponent(component, false);
        }

        /// <summary>
        /// While a component is in the world, active-only groups follow its active state.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Component_StatusChanged(object sender, Component.StatusChangedArgs e)
        {
            // Changes that leave the active state alone do not touch group membership.
            if (e.ActiveChanged)
                OnGroupComponentActiveChanged((Component)sender);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGroupComponentActiveChanged(Component component)
        {
            // The cache re-checks the component against its groups, so active-only groups take it
            // in or drop it as its state changes.
            groups.Value.UpdateGroupMembership(component);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGroupComponentAdded(Component component)
        {
            // Each of the component's template types feeds only the tables already made. Types
            // with no table are skipped.
            groups.Value.Add(component);

            foreach (Template type in component.Types)
            {
                ComponentGroupTable table;
                if (!groupTables.TryGetValue(type.UnderlyingType, out table))
                    continue;

                table.Add(component);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnComponentSystemAdded(IComponentSystem system)
        {
            // Called when a system joins systemGroup. The system is told its world first. A
            // concurrent group gets per-system handlers; any other group has its membership
            // changes routed through World_GroupMembershipChanged. Either way the group is then
            // taken into the world.
            system.OnOwnerWorldChanged(this);

            if (system.Group is ConcurrentComponentGroup)
            {
                Tuple<Action<Component, ComponentGroup>, Action<Component, ComponentGroup>> handlers;

                // A pair already stored for the system is reused. Otherwise a new pair is made and
                // stored.
                if (!systemEventHandlers.TryGetValue(system, out handlers))
                {
                    Action<Component, ComponentGroup> addedHandler = (c, g) => system.OnComponentAdded(c);
                    Action<Component, ComponentGroup> removedHandler = (c, g) => system.OnComponentRemoved(c);

                    handlers = Tuple.Create(addedHandler, removedHandler);

                    // A failed TryAdd means another pair was stored meanwhile. The method then
                    // returns before replaying, subscribing or TakeInGroup.
                    if (!systemEventHandlers.TryAdd(system, handlers))
                    {
                        Debug.Fail("Add should've succeeded!");
                        return;
                    }
                }

                // Members already in the group are reported to the system before the live handlers
                // are hooked.
                system.Group.ForEach((c, g) => system.OnComponentAdded(c));

                ConcurrentComponentGroup systemGroupAsConcurrent = (ConcurrentComponentGroup)system.Group;

                systemGroupAsConcurrent.ConcurrentComponentAdded += handlers.Item1;
                systemGroupAsConcurrent.ConcurrentComponentRemoved += handlers.Item2;
            }
            else
            {
                // For a non-concurrent group, additions and removals arrive as membership changes
                // and are forwarded inside the synchronizer context.
                system.Group.MembershipChanged += World_GroupMembershipChanged;
            }
            // Runs for both kinds of group.
            TakeInGroup(system.Group, system);
        }

        /// <summary>
        /// A system's group becomes the world's group of its key, owned by the system; the
        /// world's components of its types join it now, through the handlers hooked on it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void TakeInGroup(ComponentGroup group, IComponentSystem owner)
        {
            // A group that already belongs to this world is left as it is.
            if (group.World == this)
                return;
            // The group takes this world and its owner, then replaces any cached group with the
            // same key, then raises the created event and initializes.
            group.TakeIn(this, owner);
            groups.Value[new ComponentGroup.Key(group.KeyObject, group.ActiveOnly)] = group;
            OnComponentGroupCreated(group);
            group.Initialize();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnComponentSystemRemoved(IComponentSystem system)
        {
            // The system's world is cleared before it is told about its remaining members.
            system.OnOwnerWorldChanged(null);

            if (system.Group is ConcurrentComponentGroup)
            {
                Tuple<Action<Component, ComponentGroup>, Action<Component, ComponentGroup>> handlers;

                // With no stored pair the method returns after Debug.Fail, without reporting
                // removals.
                if (!systemEventHandlers.TryRemove(system, out handlers))
                {
                    Debug.Fail("Remove should've succeeded!");
                    return;
                }

                // Each current member is reported removed before the handlers are unhooked.
                system.Group.ForEach((c, g) => system.OnComponentRemoved(c));

                ConcurrentComponentGroup systemGroupAsConcurrent = system.Group as ConcurrentComponentGroup;
                if (systemGroupAsConcurrent != null)
                {
                    systemGroupAsConcurrent.ConcurrentComponentAdded -= handlers.Item1;
                    systemGroupAsConcurrent.ConcurrentComponentRemoved -= handlers.Item2;
                }
            }
        }

        /// <summary>
        /// The owner's callback runs inside the group synchronizer's context, which is entered with
        /// the world's synchronization component. That component stays null until one joins the
        /// world.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SystemGroup_ComponentAdded(Component component, ComponentGroup group)
        {
            using (group.Synchronizer.EnterSynchronizationContext(Synchronization))
            {
                ((IComponentSystem)group.Owner).OnComponentAdded(component);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SystemGroup_ComponentRemoved(Component component, ComponentGroup group)
        {
            using (group.Synchronizer.EnterSynchronizationContext(Synchronization))
            {
                ((IComponentSystem)group.Owner).OnComponentRemoved(component);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void World_GroupMembershipChanged(Component component, ComponentGroup group)
        {
            // Event values other than Added and Removed are ignored.
            switch (group.Event)
            {
                case ComponentGroupEvent.Added:
                    SystemGroup_ComponentAdded(component, group);
                    break;
                case ComponentGroupEvent.Removed:
                    SystemGroup_ComponentRemoved(component, group);
                    break;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGroupComponentRemoved(Component component)
        {
            // Mirrors OnGroupComponentAdded: the cache first, then the existing tables of each
            // template type.
            groups.Value.Remove(component);

            foreach (Template type in component.Types)
            {
                ComponentGroupTable table;
                if (!groupTables.TryGetValue(type.UnderlyingType, out table))
                    continue;

                table.Remove(component);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGroupLocalMembershipChanged(Component component, ComponentGroup group)
        {
            // The table is keyed by the runtime type of the selector delegate, and is made if
            // missing. The event is Adding when the group now includes the component, Removed
            // otherwise.
            ComponentGroupTable table = GetGroupTable(group.TypeSelector.GetType());

            CollectionEventType evt = group.Includes(component) ?
                CollectionEventType.Adding : CollectionEventType.Removed;

            table.OnComponentEvent(evt, component);
        }

        public IEnumerable<ComponentGroup> Groups
        {
            // One entry per key, taken from the cache.
            get { return groups.Value.Flatten(g => g.Key); }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnComponentGroupCreated(ComponentGroup group)
        {
            if (ComponentGroupAdded != null)
                ComponentGroupAdded(group);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearGroups()
        {
            // Each cached group is disposed, then the cache and tables are emptied.
            foreach (ComponentGroup group in groups.Value.Flatten(g => g.Key))
                IDisposableExtensions.DisposeExplicit(group);

            groups.Value.Clear();

            groupTables.Clear();

            // The fields keep their group objects, emptied, after the cache is cleared.
            updateMethodGroup.Clear();
            physicsUpdateMethodGroup.Clear();
            postUpdateMethodGroup.Clear();
            constantUpdateMethodGroup.Clear();
            editorUpdateMethodGroup.Clear();

            beforeRenderMethodGroup.Clear();
            before3DRenderMethodGroup.Clear();
            after3DRenderMethodGroup.Clear();
            renderMethodGroup.Clear();

            systemGroup.Clear();
            // Only the stored pairs go; this step does not touch the groups they were hooked on.
            systemEventHandlers.Clear();

        }

        /// <summary>
        /// A group disposed leaves the world's tables.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnComponentGroupDisposed(ComponentGroup group)
        {
            // The body raises ComponentGroupRemoved and does nothing more.
            if (ComponentGroupRemoved != null)
                ComponentGroupRemoved(group);
        }

        public event EventHandler<ListItemEventArgs> ComponentListChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnComponentListChanged(ListItemEventArgs.Event reason, Component component)
        {
            // A new arguments object is made for each change.
            if (ComponentListChanged != null)
                ComponentListChanged(this, new ListItemEventArgs(reason, component));
        }

        public event Action<ComponentGroup> ComponentGroupAdded;
        public event Action<ComponentGroup> ComponentGroupRemoved;
        #endregion

        #region Internals

        /// <summary>
        /// Set to the forced fixed step before each step, so physics code reads the step length
        /// here.
        /// </summary>
        public Time PhysicsDeltaTime { get; private set; }

        /// <summary>
        /// Works out from the frame time how many fixed steps are due.
        /// </summary>
        private FrameRegulator physicsFrameRegulator;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdatePhysicsSimulation(int stepCount)
        {
            // Start the engine's update. This calls the physics collision callback to one point before the collision.
            // An important consideration is that we have already transformed the underlying object from whatever the 
            // underlying object position was to where we detected the stage would collide. Therefore the physics
            // engine does not have to collide (setting the position through the transformation cascades into the
            // physics coordinate system).
            var canvas = Physics.GetCanvasForWorld(this);

            // The step is skipped when the world has no physics canvas or its canvas is being or
            // has been disposed.
            if (canvas != null && !canvas.IsDisposing && !canvas.IsDisposed)
            {
                // Grind the engine by one step.
                canvas.World.Step(PhysicsDeltaTime.Seconds, stepCount);

                // Contacts are read after the step and recorded as this step's collisions.
                foreach (var iter in canvas.GetContacts())
                {
                    Physics.AddCollisionForThisStep(iter);
                }
            }
        }

        /// <summary>
        /// Made in the constructor right after Initialize, with the batch iteration count as it
        /// stands then.
        /// </summary>
        private readonly GameSynchronizationContext synchronization;

        public GameSynchronizationContext Context
        {
            get { return synchronization; }
        }

        private CancellationTokenSource levelCancellationTokenSource;
        private CancellationTokenSource cancellationTokenSource;

        internal bool SupportsLegacyColliders { get; set; }

        /// <summary>
        /// Filled by EnqueuePoolSetup and drained by LoadQueuedPools.
        /// </summary>
        private List<PoolSetupInfo> poolSetupQueue;
        /// <summary>
        /// One pool per template, made on first use by GetPool.
        /// </summary>
        private ConcurrentDictionary<TObject, GameObjectPool> gameObjectPools;

        /// <summary>
        /// A queued pool request, kept until LoadQueuedPools runs.
        /// </summary>
        private struct PoolSetupInfo
        {
            public TObject Template;
            public int Increment;
            public int MaxSize;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogGameObjectPools()
        {
            // One line per pool (its template and PeekSize) in the "Rendering" category.
            foreach (var v in gameObjectPools)
                Log.Debug(string.Format("{0} -> {1}", v.Key, v.Value.PeekSize), "Rendering");
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetPools()
        {
            // Each pool is reset to the smaller of its instance count and its initial size.
            // Example: 10 instances with initial size 4 → 4; 2 instances with initial size 4 → 2.
            foreach (var v in gameObjectPools.Values)
                v.Reset(Mathf.Min(v.Instances.Count, v.InitialSize));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CleanPools()
        {
            foreach (var v in gameObjectPools.Values)
                v.Clean();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DestroyPools()
        {
            // Pools are disposed here. Dispose later disposes their handles and clears the
            // dictionary.
            foreach (var v in gameObjectPools.Values)
                v.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnqueuePoolSetup(TObject template, int increment, int max)
        {
            // Nothing is made until LoadQueuedPools runs.
            poolSetupQueue.Add(new PoolSetupInfo { Template = template, Increment = increment, MaxSize = max });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadQueuedPools()
        {
            // Entries are preloaded in the order they were queued, then the queue is emptied.
            foreach (PoolSetupInfo info in poolSetupQueue)
            {
                Preload(info.Template, info.Increment);
            }
            ClearPoolSetupQueue();
        }

        /// <summary>
        /// The template's pool makes increment more sleeping instances; the pool is made on the
        /// first call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Preload(TObject template, int increment)
        {
            // The sizes 0 and 0 apply only when the pool is new. MinSize is then set from the
            // current count. Example: 5 instances and increment 3 → MinSize 8.
            GameObjectPool pool = GetPool(template, 0, 0);
            pool.MinSize = pool.Instances.Count() + increment;
        }

        /// <summary>
        /// The world's pool of the template, made on the first call with the sizes given.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameObjectPool GetPool(TObject template, int minSize, int maxSize)
        {
            // The sizes are used only by the factory, so an existing pool keeps the sizes it
            // already has.
            return gameObjectPools.GetOrAdd(template, t => new GameObjectPool(this, t) { MinSize = minSize, MaxSize = maxSize });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearPoolSetupQueue()
        {
            poolSetupQueue.Clear();
        }

        #endregion

        #region Tree Traversal, Methods

        public GameSynchronizationContext RenderContext
        {
            // The application's render context, shared by all worlds, not the world's own
            // synchronization context.
            get { return GameApplication.Instance.RenderContext; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BeginRender(RenderInfo renderInfo)
        {
            // RenderInfo is stored before the handlers run, so they can read the view from it.
            RenderInfo = renderInfo;
            OnBeginRender();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnBeginRender()
        {
            // The render events carry no arguments. Handlers read RenderInfo.
            if (OnBeginRender_Event != null)
                OnBeginRender_Event();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnEndRender()
        {
            if (OnEndRender_Event != null)
                OnEndRender_Event();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnBefore3DRender()
        {
            if (OnBefore3DRender_Event != null)
                OnBefore3DRender_Event();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnAfter3DRender()
        {
            if (OnAfter3DRender_Event != null)
                OnAfter3DRender_Event();
        }

        /// <summary>
        /// Set by BeginRender. ResumeNow reuses it as it stands.
        /// </summary>
        internal RenderInfo RenderInfo { get; private set; }

        public event Action OnBeginRender_Event;
        public event Action OnEndRender_Event;
        public event Action OnBefore3DRender_Event;
        public event Action OnAfter3DRender_Event;
        public event Action OnBeginPostProcess_Event;
        public event Action OnEndPostProcess_Event;

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnBeginPostProcess()
        {
            if (OnBeginPostProcess_Event != null)
                OnBeginPostProcess_Event();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnEndPostProcess()
        {
            if (OnEndPostProcess_Event != null)
                OnEndPostProcess_Event();
        }


        #endregion

        #region Render stuff

        /// <summary>
        /// Kept sorted by the ComponentListChanged handler in InitializeOrdering.
        /// </summary>
        private List<Component> renderComponents;
        private List<Component> before3DRenderComponents;
        private List<Component> after3DRenderComponents;

        #region MainCamera

        private CameraComponent mainCamera;

        public CameraComponent MainCamera
        {
            get { return mainCamera; }
            set
            {
                // The setter raises OnActiveCameraChanged on every set, including when the value
                // does not change. The arguments carry no data.
                CameraComponent old = mainCamera;

                mainCamera = value;

                if (OnActiveCameraChanged != null)
                    OnActiveCameraChanged(this, new SetActiveCameraEventArgs());
            }
        }

        public event EventHandler<SetActiveCameraEventArgs> OnActiveCameraChanged;

        public class SetActiveCameraEventArgs : EventArgs
        {
        }

        #endregion // MainCamera

        #region RenderLayerHandler

        /// <summary>
        /// Native code calls back with the layer number at the start and end of each render layer.
        /// </summary>
        public delegate void RenderLayerHandlerCallback(int renderLayer);

        /// <summary>
        /// Static hooks shared by all worlds. A world installs the native callbacks only if
        /// OnBeginRenderLayer is set when that world is constructed.
        /// </summary>
        public static RenderLayerHandlerCallback OnBeginRenderLayer;
        public static RenderLayerHandlerCallback OnEndRenderLayer;

        /// <summary>
        /// These static fields hold the delegates that SetRenderLayerHandlerCallbacks hands to
        /// native code, so the same instances stay reachable for as long as the class is loaded.
        /// </summary>
        private static RenderLayerHandlerCallback BeginRenderLayerCallback = BeginRenderLayer;
        private static RenderLayerHandlerCallback EndRenderLayerCallback = EndRenderLayer;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoTouch.MonoPInvokeCallback(typeof(RenderLayerHandlerCallback))]
        private static void BeginRenderLayer(int renderLayer)
        {
            // MonoPInvokeCallback marks the method so that, under ahead-of-time compilation,
            // native code can call back into it.
            if (OnBeginRenderLayer != null)
                OnBeginRenderLayer(renderLayer);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoTouch.MonoPInvokeCallback(typeof(RenderLayerHandlerCallback))]
        private static void EndRenderLayer(int renderLayer)
        {
            if (OnEndRenderLayer != null)
                OnEndRenderLayer(renderLayer);
        }

        public enum RenderLayer
        {
            RegisterOnly = -32768, //-2^15    //cannot be enabled
            Deferred = -5000, //-5000    //for deferred rendering
            Background = -4000, //-4000
            Culling = -2111,
            Default = 0,
            Depth = 64,
            Outline = 4000,
            FirstPerson = 8000,
            CameraLens = 8100,
            Hud3d = 8200,
            EditorOnly = 9000,
            EditorOverlay = 9100,
        }

        #endregion

        #region Delegates

        /// <summary>
        /// Native code passes the world as a GCHandle pointer, which the static handlers below turn
        /// back into the World.
        /// </summary>
        public delegate void OnBeginRenderFunction(nint world);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoTouch.MonoPInvokeCallback(typeof(OnBeginRenderFunction))]
        private static void _OnBeginRender(nint worldHandle)
        {
            // The pointer is turned back into its GCHandle and the handle's target is cast to
            // World. The same pattern is used by each static handler below.
            World world = (World)(LongToHandle(worldHandle).Target);
            world.OnBeginRender();
        }

        public delegate void OnEndRenderFunction(nint world);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoTouch.MonoPInvokeCallback(typeof(OnEndRenderFunction))]
        private static void _OnEndRender(nint worldHandle)
        {
            World world = (World)(LongToHandle(worldHandle).Target);
            world.OnEndRender();
        }

        public delegate void OnBefore3DRenderFunction(nint world);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoTouch.MonoPInvokeCallback(typeof(OnBefore3DRenderFunction))]
        private static void _OnBefore3DRender(nint worldHandle)
        {
            World world = (World)(LongToHandle(worldHandle).Target);
            world.OnBefore3DRender();
        }

        public delegate void OnAfter3DRenderFunction(nint world);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoTouch.MonoPInvokeCallback(typeof(OnAfter3DRenderFunction))]
        private static void _OnAfter3DRender(nint worldHandle)
        {
            World world = (World)(LongToHandle(worldHandle).Target);
            world.OnAfter3DRender();
        }

        public delegate void OnBeginPostProcessFunction(nint world);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoTouch.MonoPInvokeCallback(typeof(OnBeginPostProcessFunction))]
        private static void _OnBeginPostProcess(nint worldHandle)
        {
            World world = (World)(LongToHandle(worldHandle).Target);
            world.OnBeginPostProcess();
        }

        public delegate void OnEndPostProcessFunction(nint world);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoTouch.MonoPInvokeCallback(typeof(OnEndPostProcessFunction))]
        private static void _OnEndPostProcess(nint worldHandle)
        {
            World world = (World)(LongToHandle(worldHandle).Target);
            world.OnEndPostProcess();
        }

        /// <summary>
        /// World native pointer to World for every live world. Connect adds the entry and Dispose
        /// removes it before the native world is destroyed.
        /// </summary>
        private static ConcurrentDictionary<nint, World> nativeWorlds = new ConcurrentDictionary<nint, World>();

        /// <summary>
        /// The component of a live world that the engine knows by its native object; null for none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static Component GetEntityBySelf(IntPtr self)
        {
            // Scans the components of every live world and returns the first whose native pointer
            // matches. The cost grows with the total number of components.
            foreach (World world in nativeWorlds.Values)
            {
                foreach (Component component in world.components)
                {
                    if (component is INativeReference && ((INativeReference)component).Self == self)
                        return component;
                }
            }
            return null;
        }

        /// <summary>
        /// Static delegate instances for the native render-phase setters, kept in static fields
        /// like the layer callbacks above.
        /// </summary>
        private static World.OnBeginRenderFunction _OnBeginRenderDelegate = new World.OnBeginRenderFunction(World._OnBeginRender);
        private static World.OnEndRenderFunction _OnEndRenderDelegate = new World.OnEndRenderFunction(World._OnEndRender);
        private static World.OnBefore3DRenderFunction _OnBefore3DRenderDelegate = new World.OnBefore3DRenderFunction(World._OnBefore3DRender);
        private static World.OnAfter3DRenderFunction _OnAfter3DRenderDelegate = new World.OnAfter3DRenderFunction(World._OnAfter3DRender);
        private static World.OnBeginPostProcessFunction _OnBeginPostProcessDelegate = new World.OnBeginPostProcessFunction(World._OnBeginPostProcess);
        private static World.OnEndPostProcessFunction _OnEndPostProcessDelegate = new World.OnEndPostProcessFunction(World._OnEndPostProcess);

        #endregion

        #endregion

        #region Play mode

        private PlayMode renderPlayMode;
        private PlayMode playMode;

        public PlayMode PlayMode
        {
            get { return playMode; }
            set
            {
                // Setting the current mode again returns here, with no event and no state change.
                PlayMode previousMode = playMode;

                if (previousMode == value)
                    return;

                playMode = value;

                OnPlayModeChanged(previousMode, playMode);
            }
        }

        private EventHandler<PlayModeChangedEventArgs> playModeChanged;


        public event EventHandler<PlayModeChangedEventArgs> PlayModeChanged
        {
            add { playModeChanged += value; }
            remove { playModeChanged -= value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPlayModeChanged(PlayMode previousMode, PlayMode mode)
        {
            // Handlers run before the world is started, paused or stopped. Any mode other than
            // Play or Pause ends in Stop.
            if (playModeChanged != null)
                playModeChanged(this, new PlayModeChangedEventArgs(previousMode, mode));

            // Play runs the world (resuming it when paused), Pause pauses it, Stop stops it.
            if (mode == PlayMode.Play)
            {
                // Unpause comes first, because Update does nothing while Paused is set.
                Unpause();
                Start();
            }
            else if (mode == PlayMode.Pause)
                Pause();
            else
                Stop();
        }

        #endregion

        #region Updating

        /// <summary>
        /// Filled only in builds that define LOG_UNROOTED_OBJECTS, because calls to the Conditional
        /// methods below are removed otherwise. Dispose asserts the set is empty.
        /// </summary>
        private HashSet<ObjectRootInfo> unrootedObjects = new HashSet<ObjectRootInfo>();

        public bool IsRunning { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Start()
        {
            // Starting a running world does nothing. Otherwise the native world starts before the
            // objects do.
            if (IsRunning)
                return;

            Log.Info("World::Start");
            IsRunning = true;

            World_Start_private(self);

            //Here also we run a function in which we properly start the objects
            (new BeginEndStartUtility(this)).BeginStart();

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Stop()
        {
            if (!IsRunning)
                return;

            // The frame count runs from the last time the totals were zeroed.
            Log.Info("World::Stop after " + totalFrames + " frames");
            IsRunning = false;

            World_Stop_private(self);

            //Here also we run a function in which we properly stop the objects
            (new BeginEndStopUtility(this)).BeginStop();
        }

        [Conditional("LOG_UNROOTED_OBJECTS")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddUnrootedObject(GameObject gameObject, string previousPath)
        {
            // Each entry records the stack at the time it is added.
            unrootedObjects.Add(new ObjectRootInfo(gameObject, previousPath));
        }

        [Conditional("LOG_UNROOTED_OBJECTS")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RemoveUnrootedObject(GameObject gameObject)
        {
            ObjectRootInfo info = new ObjectRootInfo(gameObject, null);
            unrootedObjects.RemoveWhere((o) => info.Equals(o));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogUnrootedObjects()
        {
            // The set is copied and emptied before the loop, so entries added while objects are
            // destroyed below wait for the next call.
            ObjectRootInfo[] objects = unrootedObjects.ToArray();
            unrootedObjects.Clear();

            foreach (ObjectRootInfo go in objects)
            {
                // Skipped: objects destroyed or being destroyed, the root, three fixed previous
                // paths, and the sprite and message panel cases below. Every other object is
                // reported and destroyed.
                if (go.GameObject.Flags.HasFlag(GameObjectFlags.Destroyed))
                    continue;

                if (go.GameObject.Flags.HasFlag(GameObjectFlags.Destroying))
                    continue;

                if (go.GameObject.Flags.HasFlag(GameObjectFlags.Root))
                    continue;

                if
                    (
                    go.PreviousPath == "root : Zombie 7 (Local)" ||
                    go.PreviousPath == "root : Female Zombie 1 (HighPoly) (Local)" ||
                    go.PreviousPath == "root : Male Zombie 1 (Local)"
                    )
                    continue;

                if (go.GameObject.Template.Name == "Sprite" && go.GameObject.Parent != null && go.GameObject.Parent.Name == "RenderedWithModals")
                    continue; //Hacky: a message panel is shown while its sprite is moved to a message panel rendering layer that doesn't exist, so the sprite ends up elsewhere

                if (go.GameObject.Parent != null && go.GameObject.Parent.Type.Name == "MessagePanel")
                    continue; //Hacky: a message panel is shown while its sprite is moved to a message panel rendering layer that doesn't exist, so the sprite ends up elsewhere

                if
                    (
                    go.GameObject.Type.Name == "MessagePanel" ||
                    go.GameObject.Type.Name == "HowToPlayMessagePanel" ||
                    go.GameObject.Type.Name == "MessagePanelYesNo"
                    )
                    continue; //Hacky: a message panel is shown while its sprite is moved to a message panel rendering layer that doesn't exist, so the sprite ends up elsewhere

                var builder = new StringBuilder();

                // The report gives the previous path, the object's flags and the stack captured
                // when the entry was made.
                builder.AppendLine(string.Format("{0} has been detected as unrooted, elected for destruction, and yet has not been destroyed, reason: {1}", go.PreviousPath, go.GameObject.Flags));
                builder.AppendLine();
                builder.AppendLine(go.StackTrace);

                string str = builder.ToString();

                // Internal builds stop in Debug.Fail; other builds log a warning. Either way the
                // object is destroyed next.
                if (Application.IsInternal)
                    Debug.Fail(str);
                else
                    Log.Warning(str);

                Destroy(go.GameObject);
            }
        }

        /// <summary>
        /// The object leaves the world: it is destroyed with its subtree and its components.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Destroy(GameObject gameObject)
        {
            // Kept as a world-level entry point. The work is GameObject.Destroy's.
            gameObject.Destroy();
        }

        public partial struct ObjectRootInfo : IEqualityComparer<ObjectRootInfo>
        {
            /// <summary>
            /// Captured in the constructor, so even the probe entry built in RemoveUnrootedObject
            /// carries a stack.
            /// </summary>
            public readonly string StackTrace;
            public readonly string PreviousPath;
            public readonly GameObject GameObject;
            public ObjectRootInfo(GameObject gameObject, string previousPath)
            {
                this.GameObject = gameObject;
                this.StackTrace = System.Environment.StackTrace; //Not supported on Mac
                this.PreviousPath = previousPath;
            }

            /// <summary>
            /// Entries are the same when they are about the same object.
            /// </summary>
            public bool Equals(ObjectRootInfo x, ObjectRootInfo y)
            {
                // Only identity of the object counts; the path and stack are ignored.
                return ReferenceEquals(x.GameObject, y.GameObject);
            }

            public int GetHashCode(ObjectRootInfo obj)
            {
                // Null objects hash to 0, consistent with the identity test above.
                return obj.GameObject != null ? obj.GameObject.GetHashCode() : 0;
            }
        }

        private bool started;

        public bool Started { get { return started; } }

        #endregion

        #region Construction

        /// <summary>
        /// Taken from the static counter by pre-increment, so the first world gets 1.
        /// </summary>
        private readonly int id;
        public int Id { get { return id; } }
        private static int IdGenerator = 0;
        /// <summary>
        /// Bound once here and called by ConstantUpdate on every fixed step.
        /// </summary>
        private Action physicsUpdateDelegate;
        private Action preSynchronizeDelegate;
        private Action synchronizeDelegate;
        private Action postSynchronizeDelegate;

        /// <summary>
        /// Order: root object, id, native world and registries (Initialize), context, unparented
        /// LevelComponents, frame groups, root creation, registration, scene components,
        /// LevelComponents under the root, loading screen, zeroed totals, application notice, and
        /// the render-layer callbacks when a hook is set.
        /// </summary>
        public World(bool headless = false, bool createSceneComponents = true, bool? server = null, string sceneComponentsFile = "SceneComponents.tx")
        {
            //We do this initialization here instead of directly in fields because we need to do it before calling Native
            Root = new GameObject(this)
            {
                Name = "root"
            };
            // The Root flag makes LogUnrootedObjects skip this object.
            // The scene root is active as soon as it is created, without a parent.
            Root.Flags |= GameObjectFlags.Root;

            // A new world has no level, so its path starts empty.
            CurrentLevelPath = "";

            id = ++IdGenerator;
            physicsUpdateDelegate = OnPhysicsUpdate;

            SceneComponentsFile = sceneComponentsFile;

            // Kept as given; null leaves the role undecided.
            IsServer = server;

            // Synchronization uses a delegate retrieved from the synchronization context.
            // We initialize that delegate once and reuse it to avoid GC each call.
            preSynchronizeDelegate = PreSynchronize;
            synchronizeDelegate = Synchronize;
            postSynchronizeDelegate = PostSynchronize;

            // Must precede InitializeOrdering and any attach, because the group cache and
            // component set are made here.
            Initialize();

            // The context runs its posted work on the thread that builds the world, in Update.
            synchronization = new GameSynchronizationContext(GetBatchIterationCount());
            // Enabled before any level object can post work to the context.
            synchronization.Enabled = true;

            // Made without a parent. It joins the root only after the scene components, so those
            // stay the root's first child.
            levelComponents = new GameObject(this)
            {
                Name = "LevelComponents",

                CreateFlags = PoolableCreationFlags.World
            };

            // The groups and the list handler exist before the root finishes its creation and
            // before scene components attach.
            InitializeOrdering();

            Root.FinishCreate();

            // Registers self, made in Initialize, in nativeWorlds, and forwards the application's
            // notices.
            Connect();
            Headless = headless;

            // Either flag being false skips them. Example: s_CreateSceneComponents false →
            // sceneComponents stays null, and LevelComponents becomes the root's first child, the
            // one a level load keeps.
            createSceneComponents &= s_CreateSceneComponents;
            if (createSceneComponents)
                InitSceneComponents();
            // The level components join the root after the scene components: those are the root's
            // first child, which a level load keeps.
            levelComponents.Parent = Root;
            // Set after the object has joined the root.
            levelComponents.IsSceneRoot = true;

            // The loading screen is one of the scene components, so it is looked for once they are in.
            LoadingMenu = LoadingScreenProviderFactory.Create(this);

            // Zeroes the time and frame totals, so they count from the end of construction.
            EnsureTotalTimeValidity = true;

            Application.Instance.WorldConstructed(this);

            // Installed only when a begin hook is set at this point. A hook set later does not
            // install them for this world.
            if (OnBeginRenderLayer != null)
                SetRenderLayerHandlerCallbacks(BeginRenderLayerCallback, EndRenderLayerCallback);
        }

        /// <summary>
        /// Everything the world holds before its first object: the native world, the component
        /// registry, the groups and the pools, and the fixed step of the constant update.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Initialize()
        {
            // ConstructNative is virtual and runs here, during the constructor, so an override
            // runs before the body of a derived constructor.
            ConstructNative();
            components = new HashSet<Component>();
            groups = new ConcurrentCache<ComponentGroup.Key, ComponentGroup>(new ComponentGroup.Key.EqualityComparer());
            groupTables = new ConcurrentDictionary<Type, ComponentGroupTable>();
            systemEventHandlers = new ConcurrentDictionary<IComponentSystem, Tuple<Action<Component, ComponentGroup>, Action<Component, ComponentGroup>>>();
            globalComponents = new ConcurrentCache<Type, Component>();
            renderComponents = new List<Component>();
            before3DRenderComponents = new List<Component>();
            after3DRenderComponents = new List<Component>();
            gameObjectPools = new ConcurrentDictionary<TObject, GameObjectPool>();
            poolSetupQueue = new List<PoolSetupInfo>();
            exceptionQueue = new Queue<Exception>();
            levelLoading = new SemaphoreSlim(1);
            // Fixed step of 1/30 s. ConstantUpdate rounds 1 / 0.0333… to a rate of 30 steps per
            // second.
            ConstantDeltaTime = new Time(1f / 30f);
            constantUpdateDT.Target = ConstantDeltaTime;
            // The regulator is given this cap on every frame, limiting the fixed steps run in one
            // update.
            MaxConstantFramesInOneUpdate = 4;
            physicsFrameRegulator = new FrameRegulator();
            // _Update returns at once until this flag is set.
            bInitialized = true;
            // The world's own teardown of its batches and resumed components runs as it is disposed.
            Disposing += World_Disposing;
        }

        /// <summary>
        /// The world follows the application: its minimize, resume and focus notices are raised
        /// again as the world's own events.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Connect()
        {
            // A second Connect with the same pointer overwrites the entry.
            nativeWorlds[self] = this;
            GameApplication application = GameApplication.Instance;
            // With no application, only the native registration is made.
            if (application == null)
                return;
            // Each notice is forwarded with ?.Invoke, so a world with no subscribers ignores it.
            application.AppMinimized += () => AppMinimized?.Invoke();
            application.AppResumed += () => AppResumed?.Invoke();
            application.AppFocusLost += () => AppFocusLost?.Invoke();
            application.AppFocusGained += () => AppFocusGained?.Invoke();
        }

        public event Action AppResumed;
        public event Action AppFocusGained;
        public event Action AppMinimized;
        public event Action AppFocusLost;

        /// <summary>
        /// Subscribed by Initialize to World_Disposing, which runs at the start of Dispose.
        /// </summary>
        protected event Action Disposing;

        /// <summary>
        /// Raised by Dispose once the world has let go of its objects, pools and groups.
        /// </summary>
        public event EventHandler FreeMemory;

        private bool disposed;

        public void Dispose()
        {
            // A call made after disposal has already started or finished does nothing.
            if (IsDisposing || IsDisposed)
                return;
            // Set before anything else, so Update returns early for the rest of the teardown.
            IsDisposing = true;

            // Runs before the try block, so World_Disposing tears down batches and resumed
            // components first.
            if (Disposing != null)
                Disposing();
            try
            {
                // Work already posted to the context runs before anything is destroyed.
                synchronization.Flush();

                //Disable sound before destroying anything
                if (CurrentSoundListener != null)
                    CurrentSoundListener.MuteSound(true);

                // Assigning false puts the fixed step back to ConstantDeltaTime.
                ForceConstantUpdateEnabled = false;
                // Waits for a running level load before the native unload starts.
                BeginUnload();
                Stop();
                if (LevelReplay != null)
                    LevelReplay.StopRecording();

                // Only after a level has loaded: the totals restart and the context drops its
                // queued work.
                if (haveValidTimeForLevelLoading)
                {
                    CurrentLevelArguments = null;
                    ResetTimeForLevelLoading(true);
                    CloseContext();
                }

                //If this object is passed null to GameObject.Constructor() a new world is created...
                Root.Destroy();

                // The pools go after the root, so pooled objects outlive the tree they were used
                // in.
                DestroyPools();

                // Exceptions still queued are reported one by one. With no subscriber they are
                // dequeued and dropped.
                while (exceptionQueue.Any())
                {
                    World.ExceptionOccurredArgs e = new World.ExceptionOccurredArgs(exceptionQueue.Dequeue());
                    if (ExceptionOccurred != null)
                        ExceptionOccurred(this, e);
                }

                // In builds without LOG_UNROOTED_OBJECTS the set is never filled, so the assertion
                // holds.
                Log.Assert(unrootedObjects.Count == 0, "unrootedObjects victims are not properly destroyed");

                ClearPoolSetupQueue();
                ClearGlobalComponentCache();
                // Global properties are cleared before the groups, while the component
                // registrations are still in place.
                ClearGroups();

                StaticBatchingComponent = null;

                // Callbacks posted during the steps above run here, before the context is
                // disposed.
                ProcessAsyncRequestsAndCallbacks();

                // Each pool's handle for this world is disposed, then the dictionary is emptied.
                foreach (var pool in gameObjectPools.Values)
                    pool.GetHandle(this).Dispose();//This is required for test fw to pass (persistent player preferences is reset afterwards and it's has a non-finalized pool) and for some optimization cases (pause menu preferences for example).

                gameObjectPools.Clear();

                // Inside the class the event field can be assigned, so this drops every subscriber
                // at once.
                OnActiveCameraChanged = null;

                // The same check as in the constructor, so the callbacks are removed only where
                // they were installed.
                if (OnBeginRenderLayer != null)
                    SetRenderLayerHandlerCallbacks(null, null);

                EndUnload();
                synchronization.Dispose();

                if (FreeMemory != null)
                    FreeMemory(this, EventArgs.Empty);

                if (Application.Instance != null)
                    Application.Instance.WorldDestroyed(this);
            }
            catch (System.Exception exc)
            {
                // A failure in the teardown is reported through Debug.Fail. The steps after the
                // catch still run.
                Debug.Fail("Exception handling not available.", exc.ToString());
            }
            // The native world goes last, once nothing calls into it any more.
            nativeWorlds.TryRemove(self, out _);
            // Destroys the native world and zeroes the pointer.
            CloseHandle();
            disposed = true;
            // IsDisposed is true from here on, so a later Dispose call returns at its first check.
            IsDisposing = false;
        }

        /// <summary>
        /// Set while Dispose runs.
        /// </summary>
        public bool IsDisposing { get; private set; }

        /// <summary>
        /// Set once Dispose has run.
        /// </summary>
        public bool IsDisposed { get { return disposed; } }

        /// <summary>
        /// Set once a level has loaded: the world's totals then count from that load.
        /// </summary>
        private bool haveValidTimeForLevelLoading;

        /// <summary>
        /// The totals restart (when ensureValidity is set) and no level load is timed any more.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetTimeForLevelLoading(bool ensureValidity)
        {
            // With false, the totals are left as they are and only the flag is cleared.
            EnsureTotalTimeValidity = ensureValidity;
            haveValidTimeForLevelLoading = false;
        }

        /// <summary>
        /// The requests and callbacks posted to the world's context while it was torn down run now.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ProcessAsyncRequestsAndCallbacks()
        {
            // Runs the items queued on the world's own context, on the calling thread.
            synchronization.ExecuteItems();
        }

        /// <summary>
        /// The level's context closes: the posted work still queued is dropped, and the callers
        /// waiting on a sent one are released after it runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseContext()
        {
            // Used only from Dispose after a level has loaded.
            synchronization.Reset();
        }

        /// <summary>
        /// The rounds that a world's context makes over its posted work in one frame: the work posted
        /// by a round's work runs in the next round of the same frame, up to this many rounds. It is
        /// read as a world is made.
        /// </summary>
        public static int BatchIterationCount = 1;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private int GetBatchIterationCount()
        {
            // Read by the constructor for the context and by InitializeOrdering for the forced
            // synchronization.
            return BatchIterationCount;
        }

        #endregion

        #region Imported

        /// <summary>
        /// Drained in Dispose, where each entry is raised through ExceptionOccurred.
        /// </summary>
        private Queue<Exception> exceptionQueue;

        /// <summary>
        /// With no subscribers, the result is true only when a debugger is attached. Otherwise
        /// every handler is invoked with a null sender and a null exception, and the result is
        /// whether any of them set Cancel. Example: one handler that sets Cancel → true.
        /// </summary>
        public bool ShouldHandleException
        {
            get
            {
                if (ExceptionOccurred == null || ExceptionOccurred.GetInvocationList().Length == 0)
                    return Debugger.IsAttached;

                var args = new World.ExceptionOccurredArgs(null);
                ExceptionOccurred(null, args);

                return args.Cancel;
            }
        }

        /// <summary>
        /// ConstantUpdate reads it for both the regulator's rate and PhysicsDeltaTime. Example:
        /// 1/60 s → rate 60 and steps of 1/60 s.
        /// </summary>
        internal Ixtarex.Engine.Time ForceConstantUpdateTime
        {
            get { return constantUpdateDT.Target; }
            set { constantUpdateDT.Target = value; }
        }

        internal bool ForceConstantUpdateEnabled
        {
            // Assigning false restores ConstantDeltaTime. Assigning true does nothing.
            set { if (!value) ForceConstantUpdateTime = ConstantDeltaTime; }
        }
        #endregion

        #region Update

        /// <summary>
        /// Per frame: audio progress, queued static buffers, raw dt stored, scaled DeltaTime set,
        /// three phases posted, then the due fixed steps run at once. So a frame's fixed steps come
        /// before its posted phases, which Update runs right after. Example: dt 0.02 and TimeSpeed
        /// 0.5 → DeltaTime 0.01, while time stays 0.02.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _Update(double dt)
        {
            if (!bInitialized)
                return;

            SoundManager.OnAudioProgress();
            World.ProcessQueuedStaticBufferGenerators();
            time = dt;
            DeltaTime = new Time((float)(dt * timeSpeed));
            // The three phases are posted in this order. Any work already queued on the context
            // runs in the same ExecuteItems call.
            synchronization.Post(preSynchronizeDelegate);
            synchronization.Post(synchronizeDelegate);
            synchronization.Post(postSynchronizeDelegate);


            ConstantUpdate();
        }

        /// <summary>
        /// One frame of the world, dt seconds after the previous one: the constant steps that
        /// are due, then the posted work, among it the update phases. Nothing runs while paused.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Update(double dt)
        {
            // A paused or disposing world skips the whole frame, so its totals and fixed clock do
            // not advance.
            if (Paused || IsDisposing || disposed)
                return;
            _Update(dt);
            // Runs the posted work, including the three phases, on the calling thread, making up
            // to BatchIterationCount rounds.
            synchronization.ExecuteItems();
        }

        /// <summary>
        /// Before the components: the native animations advance.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PreSynchronize()
        {
            // Uses the unscaled frame time.
            UpdateAnimations_private(time);
        }

        /// <summary>
        /// The components' update, in scene order.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Synchronize()
        {
            // Walks the update group in its order.
            Invoke(updateMethodGroup, Component.Events.Update);
        }

        /// <summary>
        /// The components' post-update, then the native transforms and animation callbacks.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void PostSynchronize()
        {
            // The totals add the unscaled frame time, so TimeSpeed leaves TotalTime unchanged.
            Invoke(postUpdateMethodGroup, Component.Events.PostUpdate);
            UpdateTransformations_private();
            SynchronizeTransformations_private();
            FlushAnimationCallbacks_private();
            totalTime += time;
            totalFrames++;
        }

        /// <summary>
        /// The fixed steps that the physics frame regulator finds due since the last frame (at most
        /// MaxConstantFramesInOneUpdate): each runs the constant update of the components, then
        /// their physics update and the simulation's step.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ConstantUpdate()
        {
            // Set while the fixed steps run, so components can tell they are inside one.
            InConstantUpdate = true;
            // Fixed time owed this frame is the frame time times TimeSpeed times TimeScale.
            // Example: 0.1 s, TimeSpeed 1, TimeScale 0.5 → 0.05 s, which at 30 Hz is 1.5 steps'
            // worth.
            physicsFrameRegulator.DeltaTime = (float)(time * timeSpeed * scalableFixedTime.TimeScale);
            // Rounded to a whole rate. Example: 1/30 s → 30.
            physicsFrameRegulator.FrameRate = (float)System.Math.Round(1 / ForceConstantUpdateTime.Seconds);
            physicsFrameRegulator.MaxFramesPerUpdate = MaxConstantFramesInOneUpdate;
            int frames = physicsFrameRegulator.Update();
            for (int i = 0; i < frames; i++)
            {
                // Every step of the frame has the same length.
                PhysicsDeltaTime = ForceConstantUpdateTime;
                Invoke(constantUpdateMethodGroup, Component.Events.ConstantUpdate);
                // Calls OnPhysicsUpdate: the physics update group, then one simulation step.
                physicsUpdateDelegate();
                totalConstantFrames++;
            }
            // True when at least one step ran this frame.
            isUpdatingConstantInThisFrame = frames > 0;
            InConstantUpdate = false;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPhysicsUpdate()
        {
            // The components' physics update runs once per fixed step, before the simulation.
            Invoke(physicsUpdateMethodGroup, Component.Events.PhysicsUpdate);
            // The simulation takes the fixed step once the components have had theirs.
            if (Physics != null)
                UpdatePhysicsSimulation(1);
        }

        /// <summary>
        /// Calls the event on each component of the group that is still active when its turn
        /// comes; the group may change meanwhile.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void Invoke(ComponentGroup group, Action<Component> componentEvent)
        {
            // Walks a copy of the group. A component deactivated earlier in the same loop is
            // skipped. One added during the loop waits for the next call.
            foreach (Component component in group.Components.ToArray())
            {
                if (component.Active)
                    componentEvent(component);
            }
        }

        /// <summary>
        /// The time of the frame being updated, scaled by TimeSpeed.
        /// </summary>
        public Time DeltaTime { get; private set; }

        /// <summary>
        /// The time of the frame being updated, not scaled by TimeSpeed.
        /// </summary>
        public Time RealDeltaTime { get { return new Time((float)time); } }

        /// <summary>
        /// The frame times summed since the totals were last zeroed (EnsureTotalTimeValidity).
        /// </summary>
        public Time TotalTime { get { return new Time((float)totalTime); } }

        /// <summary>
        /// The date and time of the world's clock: the device's local time.
        /// </summary>
        public DateTime CurrentDateTime { get { return DateTime.Now; } }

        /// <summary>
        /// Set when the post-process chain needs the camera's depth texture.
        /// </summary>
        public bool UseDepthTexture { get; set; }

        /// <summary>
        /// The first data path of the application, which the data files are read under.
        /// </summary>
        public static string RootFolder
        {
            // Null when there is no application.
            get { return GameApplication.Instance?.DataPath; }
        }

        public bool IsUpdatingConstantInThisFrame
        {
            get { return isUpdatingConstantInThisFrame; }
        }

        /// <summary>
        /// The step the constant updates run at: its Target is ConstantDeltaTime unless a step is
        /// forced (ForceConstantUpdateTime).
        /// </summary>
        private class ConstantUpdateStep
        {
            /// <summary>
            /// Kept as a separate object so its Target can be switched without changing
            /// ConstantDeltaTime.
            /// </summary>
            public Time Target { get; set; }
        }

        private readonly ConstantUpdateStep constantUpdateDT = new ConstantUpdateStep();
        /// <summary>
        /// Running totals, zeroed by EnsureTotalTimeValidity. The time field holds the last frame's
        /// unscaled dt.
        /// </summary>
        private double totalTime;
        private double time;
        private int totalConstantFrames;
        private int totalFrames;

        #endregion

        #region Components

        public GameObject Root { get; private set; }

        /// <summary>
        /// Replaced on each level load by InitLevelComponents.
        /// </summary>
        private GameObject levelComponents;
        private GameObject sceneComponents;

        public GameObject LevelComponents
        {
            get { return levelComponents; }
        }

        public GameObject SceneComponents
        {
            get { return sceneComponents; }
        }

        private string SceneComponentsFile { get; set; }

        /// <summary>
        /// Worlds are made with their scene components only while this is set.
        /// </summary>
        public static bool s_CreateSceneComponents = true;

        /// <summary>
        /// The scene components: an object under the root that stays from level to level. Its
        /// content is read from the scene components file among the data paths, when there is
        /// one.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitSceneComponents()
        {
            // Created under the root with the Serializable flag and the World creation flag.
            sceneComponents = new GameObject(this)
            {
                Name = "SceneComponents",
                Parent = Root,

                Flags = GameObjectFlags.Serializable,
                CreateFlags = PoolableCreationFlags.World
            };

            // The empty directory makes the file name alone be looked up.
            NativeFile file = NativeFile.MakeFile("", SceneComponentsFile, NativeFile.FileImportFlags.File);

            try
            {
                LoaderSettings settings = LoaderSettings.Default;
                // A missing path in the file does not raise an error.
                settings.ErrorOnPathNotFound = false;

                SceneComponents.Load(file, settings);
            }
            catch (FileNotFoundException exc)
            {
                // A missing file is only logged, and construction goes on with an empty scene
                // components object.
                Log.Warning(string.Format("SceneComponents failed to load {0}, reason: {1}, have you supplied the correct directory?", exc.FileName, exc));
            }
            catch (Exception e)
            {
                // Any other failure is logged at debug level only.
                Log.Debug("Unhandled exception loading SceneComponents.", exception: e);
            }

            // Runs after either catch.
            file.Dispose();
        }

        /// <summary>
        /// The objects under the root, in the order they joined it.
        /// </summary>
        public IList<GameObject> Children
        {
            // A new list on each call, so changing it leaves the tree as it is.
            get { return Root.Children.ToList(); }
        }

        /// <summary>
        /// The child leaves the world: it is destroyed with its subtree.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveChild(GameObject child)
        {
            // The same as Destroy. Nothing is reparented.
            Destroy(child);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitLevelComponents()
        {
            // The field points to the new object. The previous one went with the other root
            // children in LoadLevelLocked.
            levelComponents = new GameObject(this)
            {
                Name = "LevelComponents",
                Parent = Root,
                // The root of what the level makes as it runs (characters, pooled instances).
                IsSceneRoot = true,

                CreateFlags = PoolableCreationFlags.World
            };
        }

        #endregion

        #region Levels

        public string CurrentLevelPath { get; private set; }

        /// <summary>
        /// The level name that empties the world, and the one that stands for the first level of
        /// the game definition.
        /// </summary>
        public const string NONE = "";
        /// <summary>
        /// Resolved by GetLevelArguments to the first level of the game definition.
        /// </summary>
        public const string FIRST_LEVEL = "@first";

        /// <summary>
        /// Replaces the level: the objects of the level template found in the data paths under
        /// the name (or the name with ".level") join the world, which then plays.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadLevel(string level)
        {
            // Runs on the calling thread and blocks while another load holds levelLoading.
            ExecuteLoadLevel(GetLevelArguments(level));
        }

        /// <summary>
        /// Replaces the level with the one whose template is the data (a level file's bytes, read
        /// by the default template reader), which then plays.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadBinaryLevel(byte[] data)
        {
            // The bytes carry no file name, so the reader is chosen by ".template", and
            // CurrentLevelPath ends up empty.
            ExecuteLoadLevel(new LevelArguments { TemplateStream = new MemoryStream(data), Play = true });
        }

        /// <summary>
        /// Loads the level at the next frame, on the world's thread.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task LoadLevelAsync(string level)
        {
            // The load runs when the world's context executes its items, which happens in Update.
            // A paused world returns before that, so the task waits until the world runs again.
            var completion = new TaskCompletionSource<bool>();
            synchronization.Post(state =>
            {
                try
                {
                    LoadLevel(level);
                    completion.SetResult(true);
                }
                catch (Exception e)
                {
                    // A failing load faults the task instead of throwing on the world's thread.
                    completion.SetException(e);
                }
            }, null);
            return completion.Task;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static LevelArguments GetLevelArguments(string level)
        {
            // NONE gives empty arguments with Play off. The load then clears the level, makes
            // nothing, and does not change the play mode.
            if (level == NONE)
                return new LevelArguments();

            if (level == FIRST_LEVEL)
            {
                // Needs a running application with a game definition that has a LevelsComponent.
                // Without one, or with an empty list, the call throws.
                var levels = GameApplication.Instance?.GameDefinition?.FindComponent(component => component is LevelsComponent) as LevelsComponent;
                if (levels == null || levels.Levels.Count == 0)
                    throw new InvalidOperationException("The game definition names no level.");
                level = levels.Levels[0];
            }

            // The bare name is tried first, then with ".level". Example: "Forest" → "Forest", then
            // "Forest.level".
            string file = GameApplication.FindDataFile(level) ?? GameApplication.FindDataFile(level + ".level");
            if (file == null)
                throw new FileNotFoundException("Level not found in the data paths: " + level, level);
            return new LevelArguments { TemplateFile = file, Play = true };
        }

        /// <summary>
        /// A game object made from the template, added under the parent: it is created, and
        /// started when the parent runs.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameObject Instantiate(TObject template, GameObject parent)
        {
            // Created with a fresh template context, then parented. Joining the parent is what
            // starts the object when the parent runs.
            var gameObject = (GameObject)TemplateActivator.Create(template, typeof(GameObject), new TemplateContext());
            gameObject.Parent = parent;
            return gameObject;
        }

        /// <summary>
        /// The template in the stream, read by the reader of the name's extension.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TObject ReadTemplate(Stream stream, string name)
        {
            // The extension picks the reader. Example: "a.level" → the ".level" reader. The reader
            // is disposed after the read.
            using (TemplateReader reader = TemplateReader.CreateReader(Path.GetExtension(name), stream, name))
            {
                return reader.ReadDefaultTemplate();
            }
        }
        /// <summary>
        /// One less than the count LoadLevelLocked raises per level it instantiates, so it is -1
        /// before any such level.
        /// </summary>
        public int CurrentLevelIndex { get { return LevelManager.LevelCount - 1; } }
        #endregion

        private SoundListenerComponent currentSoundListener;

        public SoundListenerComponent CurrentSoundListener
        {
            get { return currentSoundListener; }
            set
            {
                // OldValue is read before the field is assigned inside the initializer. The event
                // runs on every set, including setting the same listener again.
                ValueChangingEventArgs<SoundListenerComponent> args = new ValueChangingEventArgs<SoundListenerComponent>
                {
                    OldValue = currentSoundListener,
                    Value = currentSoundListener = value
                };
                OnCurrentSoundListenerChanged(args);
            }
        }

        /// <summary>
        /// Property type to the component held in that property. GetComponentByType reads it.
        /// </summary>
        private ConcurrentCache<Type, Component> globalComponents;

        /// <summary>
        /// The global component properties below, each set from the first component of its type
        /// that joins the world and cleared when that one leaves.
        /// </summary>
        private static readonly PropertyInfo[] globalComponentProperties = typeof(World)
            .GetProperties(BindingFlags.Instance | BindingFlags.Public)
            .Where(property => typeof(Component).IsAssignableFrom(property.PropertyType) && property.SetMethod != null && !property.SetMethod.IsPublic)
            .ToArray();

        /// <summary>
        /// Visits every global property whose type the component is an instance of. On attach, the
        /// property is filled only while empty, so the first component wins. On detach, it is
        /// cleared only when it holds this component, and it is not refilled. Example: two physics
        /// components attach → the first becomes Physics; when it detaches, Physics becomes null
        /// although the second is still attached.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void AssignGlobalComponent(Component component, bool attached)
        {
            foreach (PropertyInfo property in globalComponentProperties)
            {
                if (!property.PropertyType.IsInstanceOfType(component))
                    continue;
                if (attached && property.GetValue(this) == null)
                {
                    property.SetValue(this, component);
                    globalComponents.Value[property.PropertyType] = component;
                }
                else if (!attached && property.GetValue(this) == component)
                {
                    property.SetValue(this, null);
                    globalComponents.Value.TryRemove(property.PropertyType, out _);
                }
            }
        }

        /// <summary>
        /// The global component of the type; null when the world has none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Component GetComponentByType(Type type)
        {
            // Looks up by property type, so a type that is not exactly a global property's type
            // gives null.
            Component component;
            return globalComponents.Value.TryGetValue(type, out component) ? component : null;
        }

        /// <summary>
        /// The global component of the type; null when the world has none.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public T GetComponentByType<T>() where T : Component
        {
            // The as cast gives null for both a missing entry and a mismatched type.
            return GetComponentByType(typeof(T)) as T;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearGlobalComponentCache()
        {
            // The keys are copied first, because AssignGlobalComponent removes entries as it goes.
            foreach (Type type in globalComponents.Value.Keys.ToArray())
                AssignGlobalComponent(globalComponents.Value[type], false);
            globalComponents.Clear();
        }

        #region Global Components

        /// <summary>
        /// Global properties like these, with a Component type and a non-public setter, are picked
        /// up by the reflection filter above and set by AssignGlobalComponent.
        /// </summary>
        public GUIComponent GUI { get; private set; }

        public TechniqueMapManagerComponent TechniqueMap { get; private set; }

        public SynchronizationComponent Synchronization { get; private set; }

        public CommanderComponent Commander { get; private set; }

        public ReplayComponent LevelReplay { get; private set; }

        public ClientComponent Client { get; private set; }

        public ServerComponent Server { get; private set; }

        public MatchmakingComponent Matchmaking { get; private set; }

        public ShadowMapComponent ShadowMapComponent { get; private set; }

        public StaticBatchingComponent StaticBatchingComponent { get; private set; }

        public PhysicsComponent Physics { get; private set; }

        public DlcComponent Dlc { get; private set; }

        public CrmManager CRM { get; private set; }

        public SocialManager Social { get; private set; }

        public ClanManager Clan { get; private set; }

        public TemporaryCacheComponent TemporaryCache { get; private set; }

        public ProfileManagerComponentBase Profile { get; private set; }

        public OfflineStoreBase OfflineStore { get; private set; }

        public NotificationComponent Notification { get; private set; }

        public PvsManager VisibilityManager { get; private set; }

        public FriendsComponent Friends { get; private set; }

        public MessagingManager Messaging { get; private set; }

        public QAAutomationComponent QAAutomation { get; private set; }

        public CrossPromoComponent CrossPromo { get; private set; }

        public OnlinePlatformComponent OnlinePlatform { get; private set; }

        public AuthenticationComponent Authentication { get; private set; }

        public SoundManagerComponent Audio { get; private set; }

        public TrackingHitsComponent TrackingHits { get; private set; }

        public TrackingComponent Tracking { get; private set; }

        public BrowserComponent Browser { get; private set; }

        public LocalStorageComponent LocalStorage { get; private set; }

        public LocalizationComponent Localization { get; private set; }

        public LocalizationFormatterComponent LocalizationFormatter { get; private set; }

        public CreditsComponent Credits { get; private set; }

        public AntiCheatManagerComponent AntiCheatManager { get; private set; }

        public OutlineManagerComponent OutlineManager { get; private set; }

        public IBLManagerComponent IBLManager { get; private set; }

        public IrradianceManagerComponent IrradianceManager { get; private set; }

        public UserPreferencesComponent UserPreferences { get; private set; }

        public CRMLegalDataComponent CRMLegalData { get; private set; }


        #endregion

        #region Rendering

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void InitPvsManager(PvsManager pvsManager)
        {
            // Sets the property directly, outside the global component cache.
            VisibilityManager = pvsManager;
        }

        #endregion

        #region Debugging

        /// <summary>
        /// Stores the delegate, registers a wrapper with the debugging exception, sets the reason,
        /// and throws. This method never returns normally.
        /// </summary>
        public void PauseNow(ResumeDelegate resumeDelegate)
        {
            // StopDebugging calls this stored delegate.
            this.resumeDelegate = resumeDelegate;
            CustomDebuggingException.ResumeDelegates.Add(() => resumeDelegate());
            CustomDebuggingException.ReasonType = CustomDebuggingException.Reason.ScenegraphError;
            throw new CustomDebuggingException();
        }

        private bool pauseNow;
        private List<Component> resumeComponents;

        //Called by PauseNow()
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void ResumeNow()
        {
            int i = 0; //commodity variable for debug
            while (pauseNow)
            {
                if (i == 0)
                {
                    UpdateFromRenderThread(0.0f);
                    World_BeginScene(self);
                }
            }

            {
                // Stops in the debugger when one is attached before the extra frame.
                if (Debugger.IsAttached)
                    Debugger.Break();

                // Runs one frame outside the normal loop: update, native BeginScene, render
                // callbacks (through the view of the last frame), a waited flush on the
                // synchronization context, then EndScene.
                UpdateFromRenderThread(0.0f);
                World_BeginScene(self);
                // The view stored by the last BeginRender is reused.
                RenderInfo renderInfo = RenderInfo;

                BeginRender(renderInfo);

                // The flush runs on the synchronization context, and the wait blocks until it is
                // done.
                synchronization.Perform(() =>
                {
                    World_FlushRender(self);
                }).Wait();

                World_EndScene(self);
            }
        }

        private int toPauseNow = -1;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopDebugging()
        {
            // Calls the stored delegate only while pauseNow is set.
            if (resumeDelegate != null && pauseNow)
                resumeDelegate();
        }

        #endregion

        #region Public Delegates

        public delegate void ResumeDelegate();

        private ResumeDelegate resumeDelegate;

        #endregion

        public int ConstantFramesInThisUpdate
        {
            set
            {
                // The setter can only clear the flag. Example: 0 → false; a positive value keeps
                // what is already there.
                isUpdatingConstantInThisFrame = IsUpdatingConstantInThisFrame && (value > 0);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void Pause()
        {
            // Paused is set first, so Update stops at once. The native pause runs through the
            // context and is waited for, then each component gets OnPause from the live set.
            if (Paused)
                return;

            Paused = true;

            synchronization.Perform(() =>
            {
                World_Pause_private(self);
            }).Wait();


            foreach (Component component in Components)
            {
                component.OnPause();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void Unpause()
        {
            // Mirrors Pause: native unpause through the context and waited for, then OnResume for
            // each component.
            if (!Paused)
                return;

            Paused = false;

            synchronization.Perform(() =>
            {
                World_Unpause_private(self);
            }).Wait();


            foreach (Component component in Components)
            {
                component.OnResume();
            }
        }

        public bool InConstantUpdate { get; internal set; }

        /// <summary>
        /// Each state is a nesting counter. Example: BeginCreate twice and EndCreate once →
        /// InCreate is still true.
        /// </summary>
        public bool InCreate { get { return inCreate != 0; } }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void BeginCreate()
        {
            ++inCreate;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void EndCreate()
        {
            --inCreate;
        }

        public bool InDestroy { get { return inDestroy != 0; } }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void BeginDestroy()
        {
            ++inDestroy;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void EndDestroy()
        {
            --inDestroy;
        }

        public bool InPostStart { get { return inPostStart != 0; } }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void BeginPostStart()
        {
            ++inPostStart;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void EndPostStart()
        {
            --inPostStart;
        }

        public bool InStart { get { return inStart != 0; } }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void BeginStart()
        {
            ++inStart;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void EndStart()
        {
            --inStart;
        }

        public bool InStop { get { return inStop != 0; } }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void BeginStop()
        {
            ++inStop;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void EndStop()
        {
            --inStop;
        }

        private int inCreate;
        private int inDestroy;
        private int inPostStart;
        private int inStart;
        private int inStop;


        /// <summary>
        /// Both Self properties return the same pointer.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return self; } }

        /// <summary>
        /// The world's native object, which the native calls take.
        /// </summary>
        public IntPtr Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return self; } }

        //---------------------------------------------------------------------
        [TemplateIgnore(true)]
        IntPtr self;

        /// <summary>
        /// The world is its own native reference.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public INativeReference ToNativeObject()
        {
            return this;
        }

        /// <summary>
        /// "__Internal" binds to functions linked into the app itself. Every import here passes the
        /// world's pointer first, and the bool parameters are marshaled as one byte (U1).
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr World_Construct();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SetActiveCamera_private(IntPtr self, IntPtr camera);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SetRootVisible_private(IntPtr self, IntPtr gameObject, [MarshalAs(UnmanagedType.U1)] bool value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool World_IsRootVisible_private(IntPtr self, IntPtr gameObject);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SetZeroOpacityCheckHack(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool value);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SetParticuleSystemMultiBufferCount(IntPtr self, int value);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_GetRenderListsSceneNodesCount(IntPtr self, IntPtr count);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_GetRenderListsSceneNodes(IntPtr self, IntPtr sceneNodes);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SetRenderLayerHandlerCallbacks(IntPtr self, World.RenderLayerHandlerCallback onBeginRenderLayerCallback, World.RenderLayerHandlerCallback onEndRenderLayerCallback);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SetOnBeginPostProcess_private(IntPtr self, World.OnBeginPostProcessFunction onBeginPostProcess);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SetOnEndPostProcess_private(IntPtr self, World.OnEndPostProcessFunction onEndPostProcess);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SetOnBeginRender_private(IntPtr self, World.OnBeginRenderFunction onBeginRender);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SetOnEndRender_private(IntPtr self, World.OnEndRenderFunction onEndPostRender);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SetOnBefore3DRender_private(IntPtr self, World.OnBefore3DRenderFunction onBefore3DRendering);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SetOnAfter3DRender_private(IntPtr self, World.OnAfter3DRenderFunction onAfter3DRendering);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr World_GetPvsManagerHandle(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_UpdateAnimations_private(IntPtr self, double dt);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_UpdateTransformations_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SynchronizeTransformations_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_FlushAnimationCallbacks_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_UpdateRenderSceneManager_private(IntPtr self, IntPtr camera, double dt);
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]

        private static extern IntPtr World_GetAnimSystemHandle(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SetSharedFrustumCuller(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SetSharedFrustumCullerActive(IntPtr self, [MarshalAs(UnmanagedType.U1)] bool active);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SetSharedFrustumCullerFrustum(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SetRenderFilterMask(IntPtr self, int mask);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern int World_GetRenderFilterMask(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        [return: MarshalAs(UnmanagedType.U1)]
        private static extern bool World_BeginScene(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_EndScene(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_FlushRender(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_Render_private(IntPtr self, IntPtr cameraHandle, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_Render_private0(IntPtr self, IntPtr cameraHandle, int filter, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_Render_private1(IntPtr self, IntPtr cameraHandle, int filter, IntPtr clearColor, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_Render_private2(IntPtr self, IntPtr cameraHandle, int filter, IntPtr clearColor, [MarshalAs(UnmanagedType.U1)] bool keepStats, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_RenderToTarget_private(IntPtr self, IntPtr renderTargetHandle, IntPtr cameraHandle, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_RenderToTarget_private0(IntPtr self, IntPtr renderTargetHandle, IntPtr cameraHandle, int filterMask, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_RenderToTarget_private1(IntPtr self, IntPtr renderTargetHandle, IntPtr cameraHandle, int filterMask, IntPtr rootObjectHandle, IntPtr clearColor, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_GetRenderStats(IntPtr self, IntPtr ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern Profiler.SceneStats World_GetSceneStats(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SwapRenderWorkQueue_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_Start_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_Stop_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_BeginUnload_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_EndUnload_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_Pause_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_Unpause_private(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_GetRenderStats_private(IntPtr self, out RenderStatsType ret);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_FlushRenderWorkQueue_private(IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSharedFrustumCuller()
        {
            // Like the wrappers below, it passes self to the native function and adds nothing
            // else.
            World_SetSharedFrustumCuller(self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSharedFrustumCullerActive([MarshalAs(UnmanagedType.U1)] bool active)
        {
            World_SetSharedFrustumCullerActive(self, active);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSharedFrustumCullerFrustum()
        {
            World_SetSharedFrustumCullerFrustum(self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EndScene()
        {
            World_EndScene(self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void FlushRender()
        {
            World_FlushRender(self);
        }

        /// <summary>
        /// Draws the world through the camera on the engine (the renderer's work): the components'
        /// render hooks see the view in RenderInfo (its camera, whether it is an editor view, debug
        /// drawing, menus in the main view only) and the frame's render stats come back.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public unsafe void Render(CameraComponent camera, bool secondaryView, bool gameView, bool drawDebug, out RenderStatsType stats)
        {
            // Editor view when it is not a game view, menus only when it is not a secondary view.
            // Stats come back from the native call, and OnEndRender runs after it.
            BeginRender(new RenderInfo { Camera = camera, IsEditorView = !gameView, DebugVisible = drawDebug, MenuVisible = !secondaryView });
            RenderStatsType value;
            // The native side writes the stats through the address of the local variable, which
            // stays valid for the duration of the call.
            World_Render_private(self, ((INativeReference)camera).Self, (IntPtr)(&value));
            stats = value;
            OnEndRender();
        }

        public struct RenderStatsType
        {
            public int DrawCalls;
            public int Triangles;
            public int FPS;
        }

        public RenderStatsType RenderStats
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                RenderStatsType val;
                // Filled by the native call through the out parameter.
                World_GetRenderStats_private(self, out val);
                return val;
            }
        }

        public Profiler.SceneStats SceneStats
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return World_GetSceneStats(self);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetRenderListsSceneNodesCount(nint count)
        {
            World_GetRenderListsSceneNodesCount(self, count);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void GetRenderListsSceneNodes(nint sceneNodes)
        {
            World_GetRenderListsSceneNodes(self, sceneNodes);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetRenderLayerHandlerCallbacks(World.RenderLayerHandlerCallback onBeginRenderLayerCallback, World.RenderLayerHandlerCallback onEndRenderLayerCallback)
        {
            // Passing null for both callbacks, as Dispose does, removes them.
            World_SetRenderLayerHandlerCallbacks(self, onBeginRenderLayerCallback, onEndRenderLayerCallback);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetOnBeginPostProcess_private(World.OnBeginPostProcessFunction onBeginPostProcess)
        {
            World_SetOnBeginPostProcess_private(self, onBeginPostProcess);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetOnEndPostProcess_private(World.OnEndPostProcessFunction onEndPostProcess)
        {
            World_SetOnEndPostProcess_private(self, onEndPostProcess);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetOnBeginRender_private(World.OnBeginRenderFunction onBeginRender)
        {
            World_SetOnBeginRender_private(self, onBeginRender);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetOnEndRender_private(World.OnEndRenderFunction onEndPostRender)
        {
            World_SetOnEndRender_private(self, onEndPostRender);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetOnBefore3DRender_private(World.OnBefore3DRenderFunction onBefore3DRendering)
        {
            World_SetOnBefore3DRender_private(self, onBefore3DRendering);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetOnAfter3DRender_private(World.OnAfter3DRenderFunction onAfter3DRendering)
        {
            World_SetOnAfter3DRender_private(self, onAfter3DRendering);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateAnimations_private(double dt)
        {
            World_UpdateAnimations_private(self, dt);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateTransformations_private()
        {
            World_UpdateTransformations_private(self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SynchronizeTransformations_private()
        {
            World_SynchronizeTransformations_private(self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FlushAnimationCallbacks_private()
        {
            World_FlushAnimationCallbacks_private(self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void UpdateRenderSceneManager_private(nint camera, double dt)
        {
            World_UpdateRenderSceneManager_private(self, camera, dt);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetActiveCamera_private(IntPtr camera)
        {
            World_SetActiveCamera_private(self, camera);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SetRootVisible_private(IntPtr gameObject, [MarshalAs(UnmanagedType.U1)] bool value)
        {
            World_SetRootVisible_private(self, gameObject, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetZeroOpacityCheckHack([MarshalAs(UnmanagedType.U1)] bool value)
        {
            World_SetZeroOpacityCheckHack(self, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetParticleSystemMultiBufferCount(int value)
        {
            World_SetParticuleSystemMultiBufferCount(self, value);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void SwapRenderWorkQueue_private()
        {
            World_SwapRenderWorkQueue_private(self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void FlushRenderWorkQueue_private()
        {
            World_FlushRenderWorkQueue_private(self);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static GCHandle LongToHandle(System.Int64 l)
        {
            // Turns a pointer back into the GCHandle it came from.
            return GCHandle.FromIntPtr((IntPtr)l);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static System.Int64 HandleToLong(IntPtr h)
        {
            return (System.Int64)(h);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative()
        {
            // Called from Initialize during construction, so self is set before Connect registers
            // it.
            self = World_Construct();
        }

        Action disposeOnProcessExit;

        bool autoDestroy;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            // Replaces the native object the world points to.
            Log.Info("init self!");

            // With autoDestroy, the current native world is destructed before the new pointer is
            // adopted.
            if (this.self != System.IntPtr.Zero && autoDestroy)
            {
                World_Destruct(this.self);
            }
            this.self = _self;
            this.autoDestroy = autoDestroy;

            disposeOnProcessExit = this.Dispose;

            // Each call adds a handler that disposes the world at process exit. Dispose returns
            // early if the world is already disposed.
            AppDomain.CurrentDomain.ProcessExit += (s, e) => disposeOnProcessExit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            Log.Debug("GCHandle: At CloseHandle! " + this.self);
            // Destroys the native world and zeroes the pointer.
            World_Destruct(this.self);
            this.self = (IntPtr)0;
        }
        public bool Headless { get; private set; }

        public bool? IsServer { get; private set; }

        public bool IsCompiling { set; private get; }

        public bool Paused { get; private set; }

        bool pauseSynchronized;


        /// <summary>
        /// Scales DeltaTime and the fixed clock. RealDeltaTime and the totals stay unscaled.
        /// </summary>
        float timeSpeed = 1;

        public float TimeSpeed { get { return timeSpeed; } set { timeSpeed = value; } }

        /// <summary>
        /// The scale of the world's fixed-step clock, on top of TimeSpeed (1: as fast).
        /// </summary>
        public class ScalableFixedTime
        {
            /// <summary>
            /// Multiplies the fixed clock on top of TimeSpeed; 1 leaves it unchanged.
            /// </summary>
            public float TimeScale { get; set; } = 1f;
        }

        private readonly ScalableFixedTime scalableFixedTime = new ScalableFixedTime();

        /// <summary>
        /// The scale of the fixed-step clock: the constant updates run TimeSpeed x its TimeScale as fast
        /// as real time.
        /// </summary>
        public ScalableFixedTime GetWorldTimeScalableFixedTime()
        {
            return scalableFixedTime;
        }

        /// <summary>
        /// A time warp over the fixed-step clock for the frame of that time: its scale multiplies the
        /// clock's.
        /// </summary>
        public void ModifyFixedTimeSpeed(float timeScale, Time frameTime)
        {
            // Multiplies the current scale, so effects build up. Example: two calls with 0.5 →
            // 0.25. Nothing shown here resets it.
            scalableFixedTime.TimeScale *= timeScale;
        }

        public Ixtarex.Engine.Time ConstantDeltaTime { get; private set; }

        public int MaxConstantFramesInOneUpdate { get; private set; }

        public int MinConstantFramesInOneUpdate { get; internal set; }

        public bool EnsureTotalTimeValidity
        {
            set
            {
                // Only true zeroes the totals; false does nothing.
                if (value)
                {
                    totalTime = 0.0;
                    totalFrames = 0;
                    totalConstantFrames = 0;

                }
            }
        }

        public int TotalConstantFrames { get { return totalConstantFrames; } }

        public int TotalFrames { get { return totalFrames; } }


        /// <summary>
        /// _Update does nothing until Initialize sets this.
        /// </summary>
        bool bInitialized;

        bool isUpdatingConstantInThisFrame;

        /// <summary>
        /// The static buffers (meshes' vertices and indices, ...) that other threads ask to be
        /// made; they are made on the game thread, before a frame's update.
        /// </summary>
        private static ConcurrentQueue<Action> queuedStaticBufferGenerators = new ConcurrentQueue<Action>();

        /// <summary>
        /// Makes the static buffer on the game thread, at the next frame's start.
        /// </summary>
        internal static void QueueStaticBufferGenerator(Action generator)
        {
            // Can be called from any thread; the queue is concurrent.
            queuedStaticBufferGenerators.Enqueue(generator);
        }

        /// <summary>
        /// Runs each generator queued so far, in the order they came; one queued meanwhile waits
        /// for the next frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void ProcessQueuedStaticBufferGenerators()
        {
            // The count is taken first. Example: 3 queued, and one generator queues another → 3
            // run now and the 4th runs next frame. The queue is static, so the first world to
            // update in a frame drains it for all worlds.
            for (int count = queuedStaticBufferGenerators.Count; count > 0 && queuedStaticBufferGenerators.TryDequeue(out Action generator); count--)
            {
                generator();
            }
        }

        #region Pools

        /// <summary>
        /// The category of the pool's log entries.
        /// </summary>
        private const string PoolLogCategory = "Pool";

        /// <summary>
        /// The object SetPoolableState recycled last, which the enclosing calls skip.
        /// </summary>
        private TComponent JustRecycledCache;

        /// <summary>
        /// The templates already checked for assertions, with and without; checked again once a
        /// pooled object is used again.
        /// </summary>
        private HashSet<TObject> assertingTemplates = new HashSet<TObject>();
        /// <summary>
        /// Both sets are emptied whenever an object is enabled again.
        /// </summary>
        private HashSet<TObject> nonAssertingTemplates = new HashSet<TObject>();

        /// <summary>
        /// Stays null until a call asks to create it.
        /// </summary>
        private PooledInstances pooledInstances;

        /// <summary>
        /// The world's record of the pooled instances switched off; made on the first call that
        /// asks to create it, null before.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PooledInstances GetPooledInstances(bool create)
        {
            // With create false this can return null.
            if (pooledInstances == null && create)
                pooledInstances = new PooledInstances();
            return pooledInstances;
        }

        /// <summary>
        /// Raised once SetPoolableState has switched an object or component off (false) or on (true).
        /// </summary>
        public event Action<TComponent, bool> PoolableStateChanged;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnPoolableStateChanged(TComponent poolable, bool enabled)
        {
            if (PoolableStateChanged != null)
                PoolableStateChanged(poolable, enabled);
        }

        /// <summary>
        /// A component, as the template entry of its own type, is switched as itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPoolableState(Template poolable, bool enabled)
        {
            // The cast throws when the entry is not a TComponent. The outer catch in the overload
            // it calls does not cover this cast.
            SetPoolableState((TComponent)poolable, enabled);
        }

        /// <summary>
        /// A component is switched as itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPoolableState(Component poolable, bool enabled)
        {
            SetPoolableState((TComponent)poolable, enabled);
        }

        /// <summary>
        /// Off: switch it off, recycle its components, move it to the recycle bin. On: clear
        /// assertion checks, mark it Active, re-enable components and world-made children, call
        /// OnEnable. An exception is logged and not rethrown, and the event is then skipped.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPoolableState(TComponent poolable, bool enabled)
        {
            // Reset at entry, so after a nested call returns the field holds what that call left.
            JustRecycledCache = null;

            try
            {
                //in case we want to Disable the component
                if (!enabled)
                {
                    //NOTE: DO NOT CACHE This value: If a component is Disabled, and then Reenabled, it might also change the Stack
                    String pathStack = poolable.Stack.String;

                    // An object that is already off is not switched again, but is still recycled.
                    if (poolable.Enabled)
                    {
                        //If it's enabled, disable it first
                        poolable.Enabled = false;

                        if (Log.IsDebugEnabled(this))
                            Log.Debug(string.Format("<color=green>Recycling: {0} at path {1}</color>", poolable, pathStack), PoolLogCategory);
                    }

                    {
                        var component = poolable as TVObject;

                        // Marks the object so that the nested calls below skip it.
                        JustRecycledCache = poolable;

                        // A debug-only pass over named objects. Template components are recycled
                        // through the Template overload, other kinds are logged, and children are
                        // switched off, being recycled when that throws.
                        if (Log.IsDebugEnabled(this) && poolable.Name != null)
                        {
                            foreach (Component m in component.Components)
                                if (m is Template)
                                    SetPoolableState((Template)m, false);
                                else
                                    Log.Error(string.Format("Expected Template for {0}, got something else", m.Stack.String), PoolLogCategory);

                            foreach (GameObject g in component.Children)
                            {
                                try
                                {
                                    g.Enabled = false;
                                }
                                catch (Exception exc)
                                {
                                    Log.Fatal(string.Format("Unhandled exception while Disabling child {0}", exc), PoolLogCategory);
                                    try
                                    {
                                        SetPoolableState(g as TComponent, false);
                                    }
                                    catch (Exception e)
                                    {
                                        Log.Fatal("Unhandled exception while Recycling child", PoolLogCategory, exception: e);
                                    }

                                }
                            }
                        }

                        // Each component is recycled unless it is the one recycled last. A failure
                        // is logged and the loop goes on.
                        foreach (TComponent m in component.Components)
                        {
                            try
                            {
                                if (JustRecycledCache != m) //So Park/Get doesn't happen twice...
                                    SetPoolableState(m, false);
                            }
                            catch (Exception ex)
                            {
                                Log.Fatal(string.Format("Unhandled exception while Recycling component {0}", m.ToString()), PoolLogCategory);
                                Log.Fatal(string.Format("InnerException: {0}", ex.ToString()), PoolLogCategory);
                            }
                        }
                        var handler = GetPooledInstances(true);

                        // Moves the object's pooled instance into the recycle bin, giving each
                        // pool's handle for this world.
                        handler.MoveToRecycleBin(g => g.GetHandle(this), poolable.MyPooledInstance);
                        poolable.PoolableState = InternalBaseObject.PoolableActiveState.RecycleBin;

                        Log.Debug(string.Format("I am dying a quick death >/{0}\" -1 rmV/+ {1:X} -b <{2}", poolable, (Int64)(((TVObject)poolable).ToNativeObject().Self), poolable.Path.String), PoolLogCategory);

                        // Set again at the end, so a caller walking the parent's components skips
                        // this object.
                        JustRecycledCache = poolable;
                    }
                }
                else
                {
                    // The assertion records are emptied before the object comes back.
                    assertingTemplates.Clear();
                    nonAssertingTemplates.Clear();

                    Assertion.Clear(poolable);

                    {
                        var graph = poolable;

                        // Marked Active before its components are enabled.
                        graph.PoolableState = InternalBaseObject.PoolableActiveState.Active;

                        //Reenable all our Components
                        foreach (TComponent m in graph.Components)
                        {
                            // Skips the component recycled last, so a nested call does not run
                            // twice.
                            if (m != JustRecycledCache) //So Park/Get doesn't happen twice...
                                SetPoolableState(m, true);
                        }

                        {
                            // Only GameObjects made with the World creation flag get switched on
                            // here, together with their children.
                            if (graph is GameObject && graph.CreateFlags.HasFlag(PoolableCreationFlags.World))
                            {
                                {
                                    try
                                    {
                                        graph.Enabled = true;
                                    }
                                    catch (Exception exc)
                                    {
                                        Log.Fatal(string.Format("Unhandled exception while Enabling parent {0}", exc), PoolLogCategory);
                                    }
                                }

                                var go = ((TVObject)graph);

                                foreach (var child in go.Children)
                                {
                                    try
                                    {
                                        // Children that are TComponents recurse. Others are
                                        // switched on through GameObject.SetEnabledFromComponent.
                                        if (child is TComponent)
                                            SetPoolableState((TComponent)child, true);
                                        else
                                            GameObject.SetEnabledFromComponent(child, true);
                                    }
                                    catch (Exception exc)
                                    {
                                        Log.Fatal(string.Format("Unhandled exception while enabling child {0}", exc), PoolLogCategory);
                                    }
                                }
                            }

                            JustRecycledCache = null;
                        }



                        TComponent poolable1 = poolable;

                        // OnEnable runs only for components that are enabled after the steps
                        // above.
                        foreach (TComponent m in poolable1.Components)
                        {
                            if (m.Enabled)
                                m.OnEnable();
                        }
                    }
                }

                // Runs after either branch, and only when no exception escaped it.
                OnPoolableStateChanged(poolable, enabled);
            }
            catch (Exception e)
            {
                Log.Error("Unhandled Exception when enabling/disableing.", PoolLogCategory, exception: e);
            }
        }
        #endregion

        /// <summary>
        /// What the world knows of the program's types, as its streams number them.
        /// </summary>
        public WorldMetaInfo MetaInfo { get; } = new WorldMetaInfo();

        /// <summary>
        /// Thread-static, so it carries the source from the constructor argument to the field
        /// initializer within one thread's construction.
        /// </summary>
        [ThreadStatic]
        private static INotificationSystem constructedProcessSource;

        /// <summary>
        /// A world of its own for a process source (a notification scheduler's entities): headless,
        /// with no scene components, and not one of the application's worlds, so it never becomes
        /// the active world.
        /// </summary>
        public World(INotificationSystem processSource) : this(ConstructForProcessSource(processSource), false)
        {
        }

        /// <summary>
        /// Evaluated as the first argument of the chained constructor, before that constructor
        /// runs, so the source is stored first. It returns true, so the chained world is headless;
        /// the false after it turns scene components off.
        /// </summary>
        private static bool ConstructForProcessSource(INotificationSystem processSource)
        {
            constructedProcessSource = processSource;
            return true;
        }

        /// <summary>
        /// Read once by the ProcessSource initializer in the constructor that runs the field
        /// initializers, then cleared. For the other constructor the field is null, so
        /// ProcessSource stays null.
        /// </summary>
        private static INotificationSystem TakeConstructedProcessSource()
        {
            INotificationSystem processSource = constructedProcessSource;
            constructedProcessSource = null;
            return processSource;
        }

        /// <summary>
        /// The source the world was made for (World(INotificationSystem)); null for the application's worlds.
        /// </summary>
        public INotificationSystem ProcessSource { get; } = TakeConstructedProcessSource();

        /// <summary>
        /// The entity joins the world under its root, as one of its custom entities (WorldMessage.EnumerateAsync).
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameObject CreateCustomEntity(GameObject entity)
        {
            // The entity is simply parented to the root, and the same object is returned.
            entity.Parent = Root;
            return entity;
        }

        /// <summary>
        /// Sends the world a message; its answer, once there, is handed to the handler, whose result
        /// is the task's.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<TOut> Execute<TResult, TOut>(Func<WorldMessage, Task<TResult>> message, Func<TResult, TOut> handler)
        {
            // The message gets a new WorldMessage for this world. Once its task completes, the
            // result goes through the handler.
            return handler(await message(new WorldMessage { World = this }));
        }

        /// <summary>
        /// Sends the world one message of that kind; the handler gets the answer's task once it is done.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public async Task<TResult> ExecuteOne<TMessage, TResult>(Func<TMessage, Task<TResult>> message, Func<Task<TResult>, TResult> handler) where TMessage : WorldMessage, new()
        {
            // A faulted answer throws at the await, so the handler runs only for a completed
            // answer.
            Task<TResult> answer = message(new TMessage { World = this });
            await answer;
            return handler(answer);
        }

        /// <summary>
        /// Sends the world one message of that kind; the handler awaits the answer itself.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Task<TResult> ExecuteOne<TMessage, TResult>(Func<TMessage, Task<TResult>> message, Func<Task<TResult>, Task<TResult>> handler) where TMessage : WorldMessage, new()
        {
            // Not async: the handler gets the task as it is returned, possibly unfinished. This
            // overload is chosen when the handler returns a task.
            return handler(message(new TMessage { World = this }));
        }

    }
}
