using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;
using System.Threading;
using Ixtarex.Templates;
using Ixtarex.Util;
using Ixtarex.Sequences;
using BitStream;
using System.IO;
using System.Xml.Linq;
using Ixtarex.Logs;

namespace Ixtarex.Engine
{
    [Scriptable]
    public partial class World : IRoutedEventNode, IDisposable, INativeReference
    {
        #region Public Event Subscriptions
        private ChildItemDelegate anyObjectAdded;
        private ChildItemDelegate anyObjectRemoved;
        private ComponentItemDelegate anyComponentAdded;
        private ComponentItemDelegate anyComponentRemoved;
        private ValueChangingEventHandler<SoundListenerComponent> currentSoundListenerChanged;

        internal void OnAnyObjectAdded(GameObjectListItemArgs e)
        {
            if (anyObjectAdded != null)
                anyObjectAdded(e);
            // The profiling marker is emitted after the handlers have run, on every call.
            Native.C_World_bat5f188aa0a3d3c1(ref NativeProfilingStrings.OnAnyObjectAdded);
        }

        internal void OnAnyObjectRemoved(GameObjectListItemArgs e)
        {
            if (anyObjectRemoved != null)
                anyObjectRemoved(e);
            Native.C_World_b61a8dbe2beba400(ref NativeProfilingStrings.OnAnyObjectRemoved);
        }

        internal void OnAnyComponentAdded(ComponentListItemArgs e)
        {
            if (anyComponentAdded != null)
                anyComponentAdded(e);
            Native.C_World_b17101883a64e9e0(ref NativeProfilingStrings.OnAnyComponentAdded);
        }

        internal void OnAnyComponentRemoved(ComponentListItemArgs e)
        {
            if (anyComponentRemoved != null)
                anyComponentRemoved(e);
            Native.C_World_4d0ca66b11303272(ref NativeProfilingStrings.OnAnyComponentRemoved);
        }

        internal void OnCurrentSoundListenerChanged(ValueChangingEventArgs<SoundListenerComponent> value)
        {
            if (currentSoundListenerChanged != null)
                currentSoundListenerChanged(value);
        }

        internal void OnBeforeAnyComponentRemoved(ComponentListItemArgs e)
        {
            // Only removals from the component's own object's list, on an object that belongs to
            // this world, are considered. Removals from any other list or world leave
            // CurrentSoundListener untouched.
            if (e.Value is SoundListenerComponent && e.List == e.Value.GameObject.Components &&
                e.GameObject.World == this)
            {
                int cnt = e.GameObject.Components[typeof(SoundListenerComponent)].Count;
                // The listener is cleared only when the component being removed is the last
                // SoundListenerComponent on its object and is also the current one. With two
                // listeners on the object the count is 2, so CurrentSoundListener stays as it is.
                if ((cnt == 0 || (cnt == 1 && ReferenceEquals(e.Value, e.GameObject.Components[typeof(SoundListenerComponent)][0]))) &&
                    ReferenceEquals(CurrentSoundListener, e.Value))
                    CurrentSoundListener = null;
            }
        }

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

        private RoutedEventNodeHandlers handlers = new RoutedEventNodeHandlers();

        /// <summary>
        /// A null parent makes World the top of the routed event chain.
        /// </summary>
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


        #endregion


        #region Exceptions
        public delegate void ExceptionOccuredEventHandler(object sender, ExceptionOccuredArgs e);
        public event ExceptionOccuredEventHandler ExceptionOccured;

        /// <summary>
        /// Cancel is used as the "handled" answer read by ShouldHandleException.
        /// </summary>
        public class ExceptionOccuredArgs : CancelEventArgs
        {
            public Exception Exception
            {
                get;
                private set;
            }

            public ExceptionOccuredArgs(Exception e)
            {
                Exception = e;
            }
        }

        #endregion

        #region Profiling

        /// <summary>
        /// Calls are omitted unless ENABLE_PROFILER is defined; the fields then keep their default
        /// value and are still passed by ref above.
        /// </summary>
        [Conditional("ENABLE_PROFILER")]
        private static void CreateNativeProfilingStrings()
        {
            NativeProfilingStrings.OnAnyObjectAdded = Native.S_b4b3df14b1b1af6d("World", "OnAnyObjectAdded", 1);
            NativeProfilingStrings.OnAnyObjectRemoved = Native.S_7bb52f5a5faacf17("World", "OnAnyObjectRemoved", 1);
            NativeProfilingStrings.OnAnyComponentAdded = Native.S_43e4ddec35b0726b("World", "OnAnyComponentAdded", 1);
            NativeProfilingStrings.OnAnyComponentRemoved = Native.S_d13284b8ae37a276("World", "OnAnyComponentRemoved", 1);
        }

        private static class NativeProfilingStrings
        {
            public static System.IntPtr OnAnyObjectAdded;
            public static System.IntPtr OnAnyObjectRemoved;
            public static System.IntPtr OnAnyComponentAdded;
            public static System.IntPtr OnAnyComponentRemoved;
        }
        #endregion

        #region Loading

        private SemaphoreSlim levelLoading;
        public static List<string> GlobalExcludeLayers;
        private HashSet<Task> objectCreationTasks;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BeginUnload()
        {
            // Waits on the level-loading semaphore when one exists, so unloading does not start
            // while that semaphore is unavailable.
            if (levelLoading != null)
                levelLoading.Wait();
            // The server scene is unloaded before the native world starts its own unload.
            Server.UnloadScene(); //try to release the whole server before the world is destroyed

            var o = CoreDll.RemoteCall("World_BeginUnload_private", HandleToLong(ToNativeObject().Self));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void EndUnload()
        {
            var o = CoreDll.RemoteCall("World_EndUnload_private", HandleToLong(ToNativeObject().Self));
        }

        public ILoadingScreenProvider LoadingMenu { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ExecuteLoadLevel(LevelArguments parameters, IProgress<float> progress = null)
        {
            OnLoadingScene();

            // Children are removed from the tail so the indexes of the remaining children do not
            // shift; the first child is always kept.
            while (Children.Count != 1)
            {
                RemoveChild(Children[Children.Count - 1]);
            }

            {
                // The script reads the world, the arguments and the progress from the object
                // stack. The three pops must match the three pushes, or the stack stays unbalanced
                // for later calls.
                PushObject(this);
                PushObject(parameters);
                PushObject(progress);
                XData pars = CallFunction("WorldExtension:__Scriptable_ExecuteLoadLevel");
                PopObject();
                PopObject();
                PopObject();
            }

            OnLoadedScene();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLoadingScene()
        {
            Profiler.BeginSample("PrepareForLevelLoading");
            if (LoadingScene != null)
                LoadingScene(this, EventArgs.Empty);
            Profiler.EndSample();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnLoadedScene()
        {
            Profiler.BeginSample("OnLoadedScene");
            if (LoadedScene != null)
                LoadedScene(this, EventArgs.Empty);
            // Collection runs after the LoadedScene handlers, so their garbage is reclaimed as
            // well as the garbage from loading.
            GC.Collect();
            Profiler.EndSample();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SaveToFile(string fileName)
        {
            string dir = Path.GetDirectoryName(fileName);
            var fileStream = NativeFile.NativeFile.MakeFile(dir, Path.GetFileName(fileName), NativeFile.FileImportFlags.File | NativeFile.FileImportFlags.ForceOpen);

            SaveToStream(fileStream.Stream, fileName);

            // Flush comes before Dispose so that buffered data reaches the file.
            fileStream.Flush();
            fileStream.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void World_Disposing()
        {
            if (StaticBatchingComponent != null)
                StaticBatchingComponent.DestroyAllBatches();

            if (resumeComponents != null)
            {
                // The loop runs over a copy because the components, and the collections they
                // belong to, change during the loop.
                foreach (Component component in resumeComponents.ToArray())
                {
                    GameObject go = component.GameObject;

                    go.Components.Remove(component);

                    // Components on objects that are already being destroyed are removed from
                    // their object, but are neither disposed nor recycled here.
                    if ((go.Flags & (GameObjectFlags.Destroying | GameObjectFlags.Destroyed)) != 0)
                        continue;

                    if (go.Components.Contains(component))
                        go.Components.Remove(component);

                    component.World = null;
                    component.ClearPolicies();

                    // Native components are finalized and disposed; managed ones go back to their
                    // pool by being disabled through SetPoolableState.
                    if (component.IsNative)
                        ((TemplateComponent)component).FinalyzeAndDispose();
                    else
                        SetPoolableState(component, false);
                }
            }
            // Set to null so that a later call skips the loop.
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

        private ConcurrentDictionary<IComponentSystem, Tuple<Action<Component, ComponentGroup>, Action<Component, ComponentGroup>>> systemEventHandlers;
        private ConcurrentCache<ComponentGroup.Key, ComponentGroup> groups;
        private ConcurrentDictionary<Type, ComponentGroupTable> groupTables;
        private ComponentGroup updateMethodGroup;
        private ComponentGroup physicsUpdateMethodGroup;
        private ComponentGroup postUpdateMethodGroup;
        private ComponentGroup constantUpdateMethodGroup;
        private ComponentGroup editorUpdateMethodGroup;
        private ComponentGroup beforeRenderMethodGroup;
        private ComponentGroup renderMethodGroup;
        private ComponentGroup before3DRenderMethodGroup;
        private ComponentGroup after3DRenderMethodGroup;
        private ComponentGroup systemGroup;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitializeOrdering()
        {
            Synchronization.ForceSynchronization(GetBatchIterationCount(), "World:ipc");

            // Components are routed by OrderType only when Adding or Removed occurs; other list
            // events and order types are ignored. This handler must stay in sync with the groups
            // and lists cleared in ClearGroups.
            ComponentListChanged += (sender, e) =>
                {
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
                                renderComponents.Add(e.Value);
                                // The render lists are re-sorted after every add, so each insert
                                // costs a full sort. List.Sort uses the default comparer and
                                // throws InvalidOperationException if Component provides no
                                // comparison.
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
                                // Removing an item keeps the remaining order, so no re-sort is
                                // needed on removal.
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGroupComponentActiveChanged(Component component)
        {
            groups.Value.UpdateGroupMembership(component);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnGroupComponentAdded(Component component)
        {
            // A component joins the cached groups first and then the table of each of its types.
            // Types with no table yet are skipped, so a table created later does not see earlier
            // components through this path.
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
            system.OnOwnerWorldChanged(this);

            if (system.Group is ConcurrentComponentGroup)
            {
                Tuple<Action<Component, ComponentGroup>, Action<Component, ComponentGroup>> handlers;

                // The added/removed delegate pair is created once per system and stored.
                // OnComponentSystemRemoved can then unsubscribe the very same instances; new
                // lambdas with the same body would not match and would not be removed.
                if (!systemEventHandlers.TryGetValue(system, out handlers))
                {
                    Action<Component, ComponentGroup> addedHandler = (c, g) => system.OnComponentAdded(c);
                    Action<Component, ComponentGroup> removedHandler = (c, g) => system.OnComponentRemoved(c);

                    handlers = Tuple.Create(addedHandler, removedHandler);

                    if (!systemEventHandlers.TryAdd(system, handlers))
                    {
                        Debug.Fail("Add should've succeeded!");
                        return;
                    }
                }

                // Components already in the group are replayed to the system before the events are
                // hooked, so the system also learns about members that joined before it was added.
                system.Group.ForEach((c, g) => system.OnComponentAdded(c));

                ConcurrentComponentGroup systemGroupAsConcurrent = (ConcurrentComponentGroup)system.Group;

                systemGroupAsConcurrent.ConcurrentComponentAdded += handlers.Item1;
                systemGroupAsConcurrent.ConcurrentComponentRemoved += handlers.Item2;
            }
            else
            {
                // Non-concurrent groups are routed through World_GroupMembershipChanged, which
                // calls the system inside the group's synchronizer context.
                system.Group.MembershipChanged += World_GroupMembershipChanged;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void OnComponentSystemRemoved(IComponentSystem system)
        {
            system.OnOwnerWorldChanged(null);

            if (system.Group is ConcurrentComponentGroup)
            {
                Tuple<Action<Component, ComponentGroup>, Action<Component, ComponentGroup>> handlers;

                // TryRemove hands back the delegates stored at add time, which are the only ones
                // that can be unsubscribed from the group events.
                if (!systemEventHandlers.TryRemove(system, out handlers))
                {
                    Debug.Fail("Remove should've succeeded!");
                    return;
                }

                // This mirrors the add path. Every current member is reported as removed before
                // the handlers are detached.
                system.Group.ForEach((c, g) => system.OnComponentRemoved(c));

                ConcurrentComponentGroup systemGroupAsConcurrent = system.Group as ConcurrentComponentGroup;
                if (systemGroupAsConcurrent != null)
                {
                    systemGroupAsConcurrent.ConcurrentComponentAdded -= handlers.Item1;
                    systemGroupAsConcurrent.ConcurrentComponentRemoved -= handlers.Item2;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void SystemGroup_ComponentAdded(Component component, ComponentGroup group)
        {
            // The using block guarantees that the synchronization context is exited even if the
            // system's handler throws.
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
            // Only Added and Removed reach the system; any other group event is ignored.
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
            // Tables are looked up by the runtime type of the group's selector, not by the group
            // instance.
            ComponentGroupTable table = GetGroupTable(group.TypeSelector.GetType());

            // Includes is evaluated after the change, so the table gets Adding if the component
            // now belongs to the group and Removed otherwise.
            CollectionEventType evt = group.Includes(component) ?
                CollectionEventType.Adding : CollectionEventType.Removed;

            table.OnComponentEvent(evt, component);
        }

        public IEnumerable<ComponentGroup> Groups
        {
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
            // Every group is disposed before the cache is cleared; clearing first would drop the
            // only references to groups that still need disposing.
            foreach (ComponentGroup group in groups.Value.Flatten(g => g.Key))
                IDisposableExtensions.DisposeExplicit(group);

            groups.Value.Clear();

            // Tables, method groups, the system group and the stored handler pairs are all reset
            // so that a following level starts with no membership left over.
            groupTables.Clear();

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
            systemEventHandlers.Clear();

        }

        public event Action<ComponentGroup> ComponentGroupAdded;
        public event Action<ComponentGroup> ComponentGroupRemoved;
        #endregion

        #region Internals

        public Time PhysicsDeltaTime { get; private set; }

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

            // Stepping is skipped when there is no canvas for this world or it is being disposed,
            // so nothing is stepped during teardown.
            if (canvas != null && !canvas.IsDisposing && !canvas.IsDisposed)
            {
                // Grind the engine by one step.
                canvas.World.Step(PhysicsDeltaTime.Seconds, stepCount);

                // Contacts are read after the step, so the collisions recorded belong to the step
                // just taken.
                foreach (var iter in canvas.GetContacts())
                {
                    Physics.AddCollisionForThisStep(iter);
                }
            }
        }

        private readonly GameSynchronizationContext synchronization;

        public GameSynchronizationContext Context
        {
            get { return synchronization; }
        }

        private CancellationTokenSource levelCancellationTokenSource;
        private CancellationTokenSource cancellationTokenSource;

        internal bool SupportsLegacyColliders { get; set; }

        private List<PoolSetupInfo> poolSetupQueue;
        private ConcurrentDictionary<TObject, GameObjectPool> gameObjectPools;

        private struct PoolSetupInfo
        {
            public TObject Template;
            public int Increment;
            public int MaxSize;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogGameObjectPools()
        {
            foreach (var v in gameObjectPools)
                Log.Trace(LogTags.RD_RENDERING, "{0} -> {1}", v.Key, v.Value.PeekSize);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ResetPools()
        {
            // A pool is reset to the smaller of its live instance count and its initial size. For
            // example, 3 instances with an initial size of 10 reset to 3, and 25 instances with an
            // initial size of 10 reset to 10.
            foreach (var v in gameObjectPools.Values)
                v.Reset(Mathf.Min(v.Instances.Count, v.InitialSize));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CleanPools()
        {
            foreach (var v in gameObjectPools.Values)
                v.Prune();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void DestroyPools()
        {
            foreach (var v in gameObjectPools.Values)
                v.Destroy();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void EnqueuePoolSetup(TObject template, int increment, int max)
        {
            poolSetupQueue.Add(new PoolSetupInfo { Template = template, Increment = increment, MaxSize = max });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void LoadQueuedPools()
        {
            // Each queued setup is preloaded once, then the queue is cleared so that a second call
            // does nothing until new setups are queued.
            foreach (PoolSetupInfo info in poolSetupQueue)
            {
                Preload(info.Template, info.Increment);
            }
            ClearPoolSetupQueue();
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
            get { return RenderSceneManager.Instance.Get().InternalContext; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void BeginRender(RenderInfo renderInfo)
        {
            RenderInfo = renderInfo;
            OnBeginRender();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void OnBeginRender()
        {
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

        internal RenderInfo RenderInfo { get; private set; }


        #endregion

        #region Render stuff

        private List<Component> renderComponents;
        private List<Component> before3DRenderComponents;
        private List<Component> after3DRenderComponents;

        #region MainCamera

        private CameraComponent mainCamera;

        public CameraComponent MainCamera
        {
            set
            {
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

        public delegate void RenderLayerHandlerCallback(int renderLayer);

        public static RenderLayerHandlerCallback OnBeginRenderLayer;
        public static RenderLayerHandlerCallback OnEndRenderLayer;

        /// <summary>
        /// Static fields keep these delegates reachable for as long as native code may call them; a
        /// collected delegate would leave native code holding a dead function pointer.
        /// </summary>
        private static RenderLayerHandlerCallback BeginRenderLayerCallback = BeginRenderLayer;
        private static RenderLayerHandlerCallback EndRenderLayerCallback = EndRenderLayer;

        /// <summary>
        /// Xamarin.iOS needs MonoPInvokeCallback on static methods that native code calls back,
        /// because of ahead-of-time compilation.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoTouch.MonoPInvokeCallback(typeof(RenderLayerHandlerCallback))]
        private static void BeginRenderLayer(int renderLayer)
        {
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void TakeScreenshot(CameraComponent camera, string fileName, int width = 4096, int height = 0)
        {
            // Check parameters validity
            if (string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentException("fileName must be set (TakeScreenshot)");
            }

            // Compute screenshot dimensions
            uint screenshotWidth = (uint)width;
            uint screenshotHeight;
            // A non-positive height is derived from the swap chain's width and height, scaled by
            // the requested width.
            if (height == 0 || height <= 0)
            {
                screenshotHeight = (uint)(screenshotWidth / this.RenderContext.Device.SwapChainFormat.Width * this.RenderContext.Device.SwapChainFormat.Height);
            }
            else
            {
                screenshotHeight = (uint)height;
            }

            // Create Engine Texture
            Texture2D texture2d = Texture2D.CreateForCapture(screenshotWidth, screenshotHeight, TextureFormat.ARGB8, false);
            RenderTarget renderTarget = new RenderTarget(texture2d);

            // Call the photo mode rendering.
            this.PhotoMode(renderTarget, camera);

            // The texture content is checked after capture; a lost texture throws before it would
            // be queued for saving.
            if (texture2d.Data.IsLost)
            {
                throw new Exception("Texture Data is lost");
            }

            renderTarget.Dispose(); //Will delete the underlying texture

            // Save Native texture from TakeScreenshot. This way 2 TakeScreenshot call can be perfomed at once (or in the same game tick)
            // and prevent overlap.
            var screenshots = RenderStateMachine.Instance.Get().ScreenShotsTexturesToSave;
            // The queue is shared with the render state machine. Enqueueing the content and waking
            // it happen under the same lock, so the content cannot go to sleep between the two
            // steps.
            lock (screenshots)
            {
                screenshots.Enqueue(texture2d.Data.Content.Self);
                //Make sure the content won't destroy itself before we are done with the screenshot.
                texture2d.Data.Content.AwakeIfSleeping();
            }
        }

        #endregion

        #region Delegates

        public delegate void OnBeginRenderFunction(nint world);

        [MethodImpl(MethodImplOptions.NoInlining)]
        [MonoTouch.MonoPInvokeCallback(typeof(OnBeginRenderFunction))]
        private static void _OnBeginRender(nint worldHandle)
        {
            // The handle value is a GCHandle pointer that native code passes back. Its Target must
            // be a World; a freed handle makes Target fail.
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

        private static ConcurrentDictionary<nint, World> nativeWorlds = new ConcurrentDictionary<nint, World>();

        /// <summary>
        /// These delegates are handed to native code and must stay reachable for the life of the
        /// process; that is why they are static.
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
            set
            {
                PlayMode previousMode = playMode;

                // Assigning the current mode returns early, so PlayModeChanged fires only on a
                // real change.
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
            if (playModeChanged != null)
                playModeChanged(this, new PlayModeChangedEventArgs { PreviousPlayMode = previousMode, PlayMode = mode });
        }

        #endregion

        #region Updating

        private HashSet<ObjectRootInfo> unrootedObjects = new HashSet<ObjectRootInfo>();

        public bool IsRunning { get; private set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Start()
        {
            if (IsRunning)
                return;

            InfoTrace.Message("World::Start");
            IsRunning = true;

            CoreDll.RemoteCall("World_Start_private", HandleToLong(ToNativeObject().Self));

            //Here also we run a function in which we properly start the objects
            (new BeginEndStartUtility(this)).BeginStart();

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void Stop()
        {
            if (!IsRunning)
                return;

            InfoTrace.Message("World::Stop");
            IsRunning = false;

            CoreDll.RemoteCall("World_Stop_private", HandleToLong(ToNativeObject().Self));

            //Here also we run a function in which we properly stop the objects
            (new BeginEndStopUtility(this)).BeginStop();
        }

        /// <summary>
        /// The ConditionalAttribute drops calls to this method unless LOG_UNROOTED_OBJECTS is
        /// defined.
        /// </summary>
        [Conditional("LOG_UNROOTED_OBJECTS")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void AddUnrootedObject(GameObject gameObject, string previousPath)
        {
            unrootedObjects.Add(new ObjectRootInfo(gameObject, previousPath));
        }

        [Conditional("LOG_UNROOTED_OBJECTS")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal void RemoveUnrootedObject(GameObject gameObject)
        {
            ObjectRootInfo info = new ObjectRootInfo(gameObject, null);
            // Matching goes through info.Equals, so every stored entry equal to one built for this
            // object is removed, however many times it was added.
            unrootedObjects.RemoveWhere((o) => info.Equals(o));
        }

        public partial struct ObjectRootInfo : IEqualityComparer<ObjectRootInfo>
        {
            public readonly string StackTrace;
            public readonly string PreviousPath;
            public readonly GameObject GameObject;
            public ObjectRootInfo(GameObject gameObject, string previousPath)
            {
                this.GameObject = gameObject;
                // The stack trace is captured when the entry is created, so the log shows where
                // the object lost its root and not where it was found.
                this.StackTrace = System.Environment.StackTrace; //Not supported on Mac
                this.PreviousPath = previousPath;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void LogUnrootedObjects()
        {
            // The set is snapshotted and cleared first, because Destroy below can add new entries.
            // Entries added during the loop are reported on the next call.
            ObjectRootInfo[] objects = unrootedObjects.ToArray();
            unrootedObjects.Clear();

            foreach (ObjectRootInfo go in objects)
            {
                // Objects that are already destroyed or being destroyed are skipped, as are
                // objects that are roots.
                if (go.GameObject.Flags.HasFlag(GameObjectFlags.Destroyed))
                    continue;

                if (go.GameObject.Flags.HasFlag(GameObjectFlags.Destroying))
                    continue;

                if (go.GameObject.Flags.HasFlag(GameObjectFlags.Root))
                    continue;

                // Entries with one of these exact previous paths are never reported or destroyed
                // here.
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

                builder.AppendLine(string.Format("{0} has been detected as unrooted, elected for destruction, and yet has not been destroyed, reason: {1}", go.PreviousPath, go.GameObject.Flags));
                builder.AppendLine();
                builder.AppendLine(go.StackTrace);

                string str = builder.ToString();

                // Internal builds stop on an assertion; other builds only log a warning. In both
                // cases the object is then destroyed.
                if (Application.IsInternal)
                    Debug.Fail(str);
                else
                    Log.Warn(LogTags.WD_SCENE, str);

                Destroy(go.GameObject);
            }
        }

        private bool started;

        public bool Started { get { return started; } }

        #endregion

        #region Construction

        private readonly int id;
        public int Id { get { return id; } }
        private static int IdGenerator = 0;
        private Action physicsUpdateDelegate;
        private Action preSynchronizeDelegate;
        private Action synchronizeDelegate;
        private Action postSynchronizeDelegate;

        public World(bool headless = false, bool createSceneComponents = true, bool? server = null, string sceneComponentsFile = "SceneComponents.tx")
        {
            //We do this initialization here instead of directly in fields because we need to do it before calling Native
            Root = new GameObject(this)
            {
                Name = "root"
            };
            // The Root flag makes LogUnrootedObjects skip this object.
            Root.Flags |= GameObjectFlags.Root;

            CurrentLevelPath = "";

            // Ids start at 1 and increase for each world constructed.
            id = ++IdGenerator;
            physicsUpdateDelegate = OnPhysicsUpdate;

            SceneComponentsFile = sceneComponentsFile;

            IsServer = server;

            // Synchronization uses a delegate retrieved from the synchronization context.
            // We initialize that delegate once and reuse it to avoid GC each call.
            preSynchronizeDelegate = PreSynchronize;
            synchronizeDelegate = Synchronize;
            postSynchronizeDelegate = PostSynchronize;

            // Initialize runs before the synchronization context and LevelComponents are created,
            // so it cannot rely on either of them.
            Initialize();

            synchronization = new GameSynchronizationContext(GetBatchIterationCount());

            levelComponents = new GameObject(this)
            {
                Name = "LevelComponents",

                CreateFlags = PoolableCreationFlags.World
            };

            LoadingMenu = LoadingScreenProviderFactory.Create(this);

            InitializeOrdering();

            Connect();
            Headless = headless;

            // The static switch can veto scene components; both it and the argument must be true.
            createSceneComponents &= s_CreateSceneComponents;
            if (createSceneComponents)
                InitSceneComponents();

            EnsureTotalTimeValidity = true;

            Application.Instance.WorldConstructed(this);

            // Layer callbacks are registered only if OnBeginRenderLayer is already set when the
            // world is constructed; a handler set later is not registered here.
            if (OnBeginRenderLayer != null)
                RenderSceneManager.SetRenderLayerHandlerCallbacks(RenderSceneManager.Instance.Get().self, BeginRenderLayerCallback, EndRenderLayerCallback);
        }

        public event Action AppResumed;
        public event Action AppFocusGained;
        public event Action AppMinimized;
        public event Action AppFocusLost;

        protected event Action Disposing;

        private bool disposed;

        public void Dispose()
        {
            Speedtree.ResetForWorld(this);
            PartsHelper.ResetForWorld(this);

            // The two ResetForWorld calls above run on every call, including calls made after
            // disposal has already started or finished.
            if (IsDisposing || IsDisposed)
                return;

            CloseHandle();
            try
            {
                // Work already posted to the context is flushed before anything is torn down, so
                // queued callbacks do not run against a half-disposed world.
                synchronization.Flush();

                AssertionManager.GetInstance().UnregisterAssertHandler(AssertHandler);

                //Disable sound before destroying anything
                if (CurrentSoundListener != null)
                    CurrentSoundListener.MuteSound(true);

                ForceConstantUpdateEnabled = false;
                // Unload, then stop, then stop recording: this order lets the server scene and the
                // native scene unload while the world is still marked as running.
                BeginUnload();
                Stop();
                LevelReplay.StopRecording();


                if (haveValidTimeForLevelLoading)
                {
                    CurrentLevelArguments = null;
                    ResetTimeForLevelLoading(true);
                    CloseContext();
                }

                //If this object is passed null to GameObject.Constructor() a new world is created...
                Root.Destroy();

                //Force to process stuff so later it doesn't happen. We want it to delete everything now!
                incrementalState = null;

                // Pools are destroyed before the incremental drain so that their objects are
                // included in the finalization passes below.
                DestroyPools();

                //Finalize objects that had deletion pending from incremental
                while (PoolableGroupFinalization.AreGroupsInPool())
                {
                    Profiler.BeginSample("ForceIncremental");
                    // Incremental is repeated until it returns false, then a collection runs so
                    // that finalizers can hand further groups back. The outer loop stops only when
                    // no group remains in the pool.
                    while (Incremental() == true) { }
                    Profiler.EndSample();
                    System.GC.Collect();
                }

                // Queued exceptions are drained even when no handler is subscribed, so the queue
                // is always empty after disposal.
                while (exceptionQueue.Any())
                {
                    World.ExceptionOccuredArgs e = new World.ExceptionOccuredArgs(exceptionQueue.Dequeue());
                    if (ExceptionOccured != null)
                        ExceptionOccured(this, e);
                }

                // unrootedObjects is filled only when LOG_UNROOTED_OBJECTS is defined, so in other
                // builds this check always passes.
                ASSERT.TRUE(unrootedObjects.Count == 0, "unrootedObjects victims are not properly destroyed");

                ClearPoolSetupQueue();
                ClearGlobalComponentCache();
                ClearGroups();

                // Reset before destroying the components within the world.
                RenderMaterialManager.Reset();

                // Must be destroyed after particle systems are destroyed
                ParticleSystemManager.Instance.Get(true).Destroy();

                ShadowState.ResetMemory();

                StaticBatchingComponent = null;

                ProcessAsyncRequestsAndCallbacks();

                dialogPanelPool.Dispose();

                WarningPanel.ResetMemory();
                WarningPanel.AssetReferenceDictionary = null;

                foreach (var pool in gameObjectPools.Values)
                    pool.GetHandle(this).Dispose();//This is required for test fw to pass (persistent player preferences is reset afterwards and it's has a non-finalized pool) and for some optimization cases (pause menu preferences for example).

                gameObjectPools.Clear();

                OnActiveCameraChanged = null;
                RenderMaterialManager.OnParameterChanged = null;


                if (OnBeginRenderLayer != null)
                    RenderSceneManager.SetRenderLayerHandlerCallbacks(RenderSceneManager.Instance.Get().self, null, null);

                // The rest of the teardown runs as a task on Synchronizer.TaskScheduler, so
                // Dispose returns before it completes. It is started with CancellationToken.None
                // and cannot be cancelled.
                Task.Factory.StartNew(() =>
                {
                    Logic.PurchaseErrorPanelCleanUp();

                    if (Logic.OnPurchaseErrorPanelCreated != null)
                    {
                        Logic.OnPurchaseErrorPanelCreated(null);
                    }

                    // This Perform is not waited on; the task goes on to collect while it may
                    // still be queued.
                    synchronization.Perform(() =>
                    {
                        NativeProfilerGlobalInScopeH();
                    });

                    // Free objects from memory.
                    GC.Collect();

                    synchronization.Perform(() =>
                    {
                        GC.Collect();
                    });

                    //Unload all the main assets. (texture2d and others)
                    synchronization.Perform(() =>
                    {
                        // Asset unloading runs on the synchronization context and is waited on, so
                        // CommitAll and ExitMainThreadUnloadMode only run once the unload has been
                        // issued.
                        Native.C_World_SceneComponent_UnloadAssets_2f4a0d639b3a3a98(this.ToNativeObject().Self);
                    }).Wait();

                    //Flush all pending commits for unloading the main Assets
                    World.CommitAll();
                    AssetSystemInstance.ExitMainThreadUnloadMode();
                    GC.Collect();

                    NativeCacheCleanUpGlobalInScopeI();

                    // Synchronize disposal.
                    synchronization.Perform(() =>
                    {
                        NativeProfilerGlobalInScopeH();
                    }).Wait();

                    // The context is disposed only after the last waited Perform, so no work
                    // posted above is still pending on it.
                    synchronization.Dispose();
                    NativeProfilerGlobalInScopeH();

                    // Assets may still reside in memory here depending on the synchronization so
                    // we need to collect again to de-reference them.

                    CoreDll.CollectAll();

                    if (FreeMemory != null)
                        FreeMemory(this, EventArgs.Empty);

                    AssertPersistentStateFromNativeMemory.Destroy();

                    NPC.Destruct();

                    GC.Collect();

                    NativeCacheCleanUpGlobalInScopeI();
                    NativeProfilerGlobalInScopeH();
                }, CancellationToken.None, TaskCreationOptions.None, Synchronizer.TaskScheduler);

                Logic.Destroy();
                NativeFileExtra.EncryptionKey = "";

                // Application.Instance can be null here, for instance during process exit.
                if (Application.Instance != null)
                    Application.Instance.WorldDestroyed(this);

                Randomization.Initialize();

                // Make sure we don't have mesh components registered
                ASSERT.TRUE(Render.MeshList.InstancesSmallAdd.Count == 0, "There are mesh components registered");
                ASSERT.TRUE(Render.MeshList.InstancesSmallRemove.Count == 0, "There are mesh components registered");
                ASSERT.TRUE(Render.MeshList.InstancesLargeAdd.Count == 0, "There are mesh components registered");
                ASSERT.TRUE(Render.MeshList.InstancesLargeRemove.Count == 0, "There are mesh components registered");
            }
            catch (System.Exception exc)
            {
                // Exceptions are reported through Debug.Fail and not rethrown, so Dispose never
                // throws to its caller. Debug.Fail only acts in builds with DEBUG defined.
                Debug.Fail("Exception handling not available.", exc.ToString());
            }
        }

        #endregion

        #region Imported

        private Queue<Exception> exceptionQueue;

        public bool ShouldHandleException
        {
            get
            {
                // With no subscribers, an exception is handled only while a debugger is attached.
                if (ExceptionOccured == null || ExceptionOccured.GetInvocationList().Length == 0)
                    return Debugger.IsAttached;

                var args = new World.ExceptionOccuredArgs(null);
                // Handlers are queried with a null exception; they claim handling by setting
                // Cancel.
                ExceptionOccured(null, args);

                // All handlers share the same args, so the last one to write Cancel decides the
                // result.
                return args.Cancel;
            }
        }

        internal Ixtarex.Engine.Time ForceConstantUpdateTime
        {
            get { return constantUpdateDT.Target; }
            set { constantUpdateDT.Target = value; }
        }

        internal bool ForceConstantUpdateEnabled
        {
            // Assigning false resets the target back to ConstantDeltaTime; assigning true has no
            // effect.
            set { if (!value) ForceConstantUpdateTime = ConstantDeltaTime; }
        }
        #endregion

        #region Update

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void _Update(double dt)
        {
            // Does nothing until initialization has completed.
            if (!bInitialized)
                return;

            //Update HTTP requests here. Normally we should be in the same
            //game thread that started the NativeLoading.
            SoundManager.OnAudioProgress();
            Native.C_World_HttpUpdateRequests_f146e9fba984fff6();
            Native.C_World_NativeLoadingUpdate_7e48536c70f44f00();
            AssetSystemInstance.HttpRequestUpdate();
            World.ProcessQueuedStaticBufferGenerators();
            // The three phases are posted in pre, main, post order using the cached delegates, so
            // posting allocates nothing per frame.
            synchronization.Post(preSynchronizeDelegate);
            synchronization.Post(synchronizeDelegate);
            synchronization.Post(postSynchronizeDelegate);


            // ConstantUpdate runs immediately on this thread and does not wait for the posted
            // synchronization phases.
            ConstantUpdate();
        }

        private double totalTime;
        private double time;
        private int totalConstantFrames;
        private int totalFrames;

        #endregion

        #region Components

        public GameObject Root { get; private set; }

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

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitSceneComponents()
        {
            sceneComponents = new GameObject(this)
            {
                Name = "SceneComponents",

                Flags = GameObjectFlags.Serializable,
                CreateFlags = PoolableCreationFlags.World
            };

            NativeFile.NativeFile file = NativeFile.NativeFile.MakeFile("", SceneComponentsFile, NativeFile.FileImportFlags.File);

            try
            {
                LoaderSettings settings = LoaderSettings.Default;
                settings.ErrorOnPathNotFound = false;

                SceneComponents.Load(file, settings);
            }
            catch (FileNotFoundException exc)
            {
                Log.Warn(LogTags.WD_GLOBAL, string.Format("SceneComponents failed to load {0}, reason: {1}, have you supplied the correct directory?", exc.FileName, exc));
            }
            catch (Exception e)
            {
                Log.Debug(LogTags.WD_GLOBAL, "Unhandled exception loading SceneComponents.", e);
            }

            file.Dispose();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void InitLevelComponents()
        {
            levelComponents = new GameObject(this)
            {
                Name = "LevelComponents",

                CreateFlags = PoolableCreationFlags.World
            };
        }

        #endregion

        #region Levels

        public string CurrentLevelPath { get; private set; }
        /// <summary>
        /// Is -1 when no level is loaded: LevelCount 0 gives -1, and LevelCount 3 gives 2.
        /// </summary>
        public int CurrentLevelIndex { get { return LevelManager.LevelCount - 1; } }
        #endregion

        private SoundListenerComponent currentSoundListener;

        public SoundListenerComponent CurrentSoundListener
        {
            get { return currentSoundListener; }
            set
            {
                // Initializers run in order, so OldValue captures the previous listener before the
                // field is overwritten. Handlers therefore see the new value already stored, and
                // the event fires on every assignment, including one that repeats the current
                // value.
                ValueChangingEventArgs<SoundListenerComponent> args = new ValueChangingEventArgs<SoundListenerComponent>
                {
                    OldValue = currentSoundListener,
                    Value = currentSoundListener = value
                };
                OnCurrentSoundListenerChanged(args);
            }
        }

        private ConcurrentCache<Type, Component> globalComponents;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ClearGlobalComponentCache()
        {
            globalComponents.Clear();
        }

        #region Global Components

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
            VisibilityManager = pvsManager;
        }

        #endregion

        #region Debugging

        public void PauseNow(ResumeDelegate resumeDelegate)
        {
            this.resumeDelegate = resumeDelegate;
            // The lambda captures the parameter, so a later reassignment of the resumeDelegate
            // field does not change what gets called.
            CustomDebuggingException.ResumeDelegates.Add(() => resumeDelegate());
            CustomDebuggingException.ReasonType = CustomDebuggingException.Reason.ScenegraphError;
            // Always throws, so PauseNow never returns normally.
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
                    CoreDll.TryRun(CoreDll.RemoteCall("World_BeginScene", HandleToLong(ToNativeObject().Self)));
                }
            }

            {
                if (Debugger.IsAttached)
                    Debugger.Break();

                // Runs one frame outside the normal loop: update, native BeginScene, render
                // callbacks, a waited flush on the synchronization context, then EndScene.
                UpdateFromRenderThread(0.0f);
                RenderInfo renderInfo = CoreDll.TryRun(CoreDll.RemoteCall("World_BeginScene", HandleToLong(ToNativeObject().Self))).Release<RenderInfo>();

                BeginRender(renderInfo);

                synchronization.Perform(() =>
                {
                    var o = CoreDll.RemoteCall("World_FlushRender", HandleToLong(ToNativeObject().Self));
                }).Wait();

                CoreDll.TryRun(CoreDll.RemoteCall("World_EndScene", HandleToLong(ToNativeObject().Self)));
            }
        }

        private int toPauseNow = -1;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void StopDebugging()
        {
            // Resumes only while a pause is in progress and a delegate is set.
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
                // Can only clear the flag, never set it. A value of 0 clears it; a positive value
                // keeps whatever it already is.
                isUpdatingConstantInThisFrame = IsUpdatingConstantInThisFrame && (value > 0);
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void Pause()
        {
            // Idempotent. Paused is set before the native call, so a second call made while the
            // call is waiting returns early.
            if (Paused)
                return;

            Paused = true;

            // The native pause is waited on, so components are notified only after the native
            // world has paused.
            synchronization.Perform(() =>
            {
                var o = CoreDll.RemoteCall("World_Pause_private", HandleToLong(ToNativeObject().Self));
            }).Wait();


            // Components are notified on the calling thread, after the native call has finished.
            foreach (Component component in Components)
            {
                component.OnPause();
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Scriptable]
        public void Unpause()
        {
            if (!Paused)
                return;

            Paused = false;

            synchronization.Perform(() =>
            {
                var o = CoreDll.RemoteCall("World_Unpause_private", HandleToLong(ToNativeObject().Self));
            }).Wait();


            foreach (Component component in Components)
            {
                component.OnResume();
            }
        }

        public bool InConstantUpdate { get; internal set; }

        /// <summary>
        /// These are nesting counters. The flag stays true while any Begin has no matching End, so
        /// every Begin must be paired with exactly one End.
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


        [TemplateIgnore(true)]
        IntPtr INativeReference.Self { [MethodImpl(MethodImplOptions.NoInlining)] get { return self; } }

        //---------------------------------------------------------------------
        [TemplateIgnore(true)]
        IntPtr self;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public INativeReference ToNativeObject()
        {
            return this;
        }

        /// <summary>
        /// "__Internal" binds to symbols linked into the app binary, which is how native code is
        /// reached on iOS.
        /// </summary>
        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_Destruct(IntPtr self);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern IntPtr World_Construct();

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SetActiveCamera_private(IntPtr self, IntPtr camera);

        [DllImport("__Internal", CallingConvention = CallingConvention.Cdecl), MethodImpl(MethodImplOptions.NoInlining)]
        private static extern void World_SetRootVisible_private(IntPtr self, IntPtr gameObject, [MarshalAs(UnmanagedType.U1)] bool value);

        /// <summary>
        /// Marshalled as one byte; the default bool marshalling is four bytes and would not match a
        /// native bool.
        /// </summary>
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
        private static extern void World_FlushRenderWorkQueue_private(IntPtr self);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSharedFrustumCuller()
        {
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
        /// Filled from native memory by Release, so the field order and types must match the native
        /// layout: three ints.
        /// </summary>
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
                // The stats come back through RemoteCall and are copied out by Release into the
                // managed struct.
                CoreDll.RemoteReturnData ret = CoreDll.RemoteCall("World_GetRenderStats_private", HandleToLong(ToNativeObject().Self));
                RenderStatsType val = ret.Release<RenderStatsType>();
                return val;
            }
        }

        public Profiler.SceneStats SceneStats
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                Profiler.SceneStats ret = World_GetSceneStats(self);
                return ret;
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
        public void SetParticuleSystemMultiBufferCount(int value)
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
            // These convert between GCHandle pointers and the 64-bit values passed to RemoteCall
            // and to the native callbacks.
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
            self = World_Construct();
        }

        Action disposeOnProcessExit;

        bool autoDestroy;

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            InfoTrace.Message("init self!");

            // The previous native object is destroyed only when the new call passes autoDestroy as
            // true; otherwise it is just replaced.
            if (this.self != System.IntPtr.Zero && autoDestroy)
            {
                World_Destruct(this.self);
            }
            this.self = _self;
            this.autoDestroy = autoDestroy;

            // Each call adds another ProcessExit subscription, which invokes whatever Dispose is
            // stored at exit time.
            disposeOnProcessExit = this.Dispose;

            AppDomain.CurrentDomain.ProcessExit += (s, e) => disposeOnProcessExit();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            InfoTrace.Trace("GCHandle: At CloseHandle! " + this.self);
            World_Destruct(this.self);
            // Zeroed so that self no longer refers to the destroyed native object.
            this.self = (IntPtr)0;
        }
        public bool Headless { get; private set; }

        public bool? IsServer { get; private set; }

        public bool IsCompiling { set; private get; }

        public bool Paused { get; private set; }

        bool pauseSynchronized;


        float timeSpeed = 1;

        public float TimeSpeed { set { timeSpeed = value; } }

        public Ixtarex.Engine.Time ConstantDeltaTime { get; private set; }

        public int MaxConstantFramesInOneUpdate { get; private set; }

        public int MinConstantFramesInOneUpdate { get; internal set; }

        public bool EnsureTotalTimeValidity
        {
            set
            {
                // Assigning true zeroes all totals; assigning false leaves them as they are.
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


        bool bInitialized;

        bool isUpdatingConstantInThisFrame;

        #region Pools

        private static bool emptyCallerThreadCache = false;

        private static void NativeCacheCleanUpGlobalInScopeI()
        {
            // Off the main thread the pools are cleared at once; on the main thread only a flag is
            // set.
            if (!GameSynchronizationContext.ThreadIsMainThread)
            {
                BitOperations.ClearAll();
                TemporaryNativeMemory.Instance.ClearAll();

                XDataArrayPool.Instance.Clear();
                XDataDictionaryPool.Instance.Clear();

            }
            else
                emptyCallerThreadCache = true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void SetPoolableState(TComponent poolable, bool enabled)
        {
            // JustRecycledCache records the object most recently recycled. The recursive calls
            // compare against it so that the same component is not parked or fetched twice.
            JustRecycledCache = null;

            try
            {
                // The counter is reset both before and after the work. The reset after also runs
                // when an exception was caught.
                DialogPanel.UniqueCounter = 0;

                //in case we want to Disable the component
                if (!enabled)
                {
                    //NOTE: DO NOT CACHE This value: If a component is Disabled, and then Reenabled, it might also change the Stack
                    String pathStack = poolable.Stack.String;

                    // Only a component that is still enabled is disabled and logged; one already
                    // disabled goes straight to recycling.
                    if (poolable.Enabled)
                    {
                        //If it's enabled, disable it first
                        poolable.Enabled = false;

                        if (Log.IsDebugEnabled)
                            Log.Debug(LogTags.WD_POOL, "<color=green>Recycling: {0} at path {1}</color>", poolable, pathStack);
                    }

                    {
                        var component = poolable as TVObject;

                        JustRecycledCache = poolable;

                        // The recursive pass over Template components and children runs only when
                        // debug logging is enabled and the object has a name.
                        if (Log.IsDebugEnabled && poolable.Name != null)
                        {
                            foreach (Component m in component.Components)
                                if (m is Template)
                                    SetPoolableState((Template)m, false);
                                else
                                    Log.Error(LogTags.WD_POOL, "Expected Template for {0}, got something else", m.Stack.String);

                            foreach (GameObject g in component.Children)
                            {
                                try
                                {
                                    g.Enabled = false;
                                }
                                catch (Exception exc)
                                {
                                    Log.Fatal(LogTags.WD_POOL, "Unhandled exception while Disabling child {0}", exc);
                                    try
                                    {
                                        SetPoolableState(g as TComponent, false);
                                    }
                                    catch (Exception e)
                                    {
                                        Log.Fatal(LogTags.WD_POOL, "Unhandled exception while Recycling child", e);
                                    }

                                }
                            }
                        }

                        foreach (TComponent m in component.Components)
                        {
                            try
                            {
                                // The component just recycled by a nested call is skipped so that
                                // it is not processed a second time.
                                if (JustRecycledCache != m) //So Park/Get doesn't happen twice...
                                    SetPoolableState(m, false);
                            }
                            catch (Exception ex)
                            {
                                Log.Fatal(LogTags.WD_POOL, "Unhandled exception while Recycling component {0}", m.ToString());
                                Log.Fatal(LogTags.WD_POOL, "InnerException: {0}", ex.ToString());
                            }
                        }
                        var handler = GetPooledInstances(true);

                        // The instance is moved to the recycle bin before its state is marked
                        // RecycleBin.
                        handler.MoveToRecycleBin(g => g.GetHandle(this), poolable.MyPooledInstance);
                        poolable.PoolableState = InternalBaseObject.PoolableActiveState.RecycleBin;

                        Log.Debug(LogTags.WD_POOL, LogTags.WD_INSTANCE, "I am dying a quick death >/{0}\" -1 rmV/+ {1:X} -b <{2}", poolable, (Int64)(((TVObject)poolable).ToNativeObject().Self), poolable.Path.String);

                        // Set last, so that an enclosing loop skips this object when it reaches
                        // it.
                        JustRecycledCache = (TComponent)poolable;
                    }
                }
                else
                {
                    // Assertion caches are cleared before reactivation so that checks run again
                    // for the reused object.
                    assertingTemplates.Clear();
                    nonAssertingTemplates.Clear();

                    Assertion.Clear(poolable);

                    {
                        var graph = poolable;

                        // Marked Active before its components are re-enabled, so nested calls
                        // already see an active parent.
                        graph.PoolableState = InternalBaseObject.PoolableActiveState.Active;

                        //Reenable all our Components
                        foreach (TComponent m in graph.Components)
                        {
                            if (m != JustRecycledCache) //So Park/Get doesn't happen twice...
                                SetPoolableState(m, true);
                        }

                        {
                            // Children are re-enabled only for GameObjects created with the World
                            // flag; other graphs only get their components back.
                            if (graph is GameObject && graph.CreateFlags.HasFlag(PoolableCreationFlags.World))
                            {
                                {
                                    try
                                    {
                                        graph.Enabled = true;
                                    }
                                    catch (Exception exc)
                                    {
                                        Log.Fatal(LogTags.WD_POOL, "Unhandled exception while Enabling parent {0}", exc);
                                    }
                                }

                                var go = ((TVObject)graph);

                                foreach (var child in go.Children)
                                {
                                    try
                                    {
                                        // Pooled children are reactivated recursively; any other
                                        // child is just enabled.
                                        if (child is TComponent)
                                            SetPoolableState((TComponent)child, true);
                                        else
                                            GameObject.SetEnabledFromComponent(child, true);
                                    }
                                    catch (Exception exc)
                                    {
                                        Log.Fatal(LogTags.WD_POOL, "Unhandled exception while enabling child {0}", exc);
                                    }
                                }
                            }

                            JustRecycledCache = null;
                        }



                        TComponent poolable1 = (TComponent)poolable;

                        // OnEnable runs last, once the whole graph is active, and only for
                        // components that are currently enabled.
                        foreach (TComponent m in poolable1.Components)
                        {
                            if (m.Enabled)
                                m.OnEnable();
                        }
                    }
                }

                // Skipped when an exception was caught above, so listeners are told only about
                // completed changes.
                OnPoolableStateChanged(poolable, enabled);
            }
            catch (Exception e)
            {
                // Exceptions are logged and not rethrown, so a failed enable or disable leaves the
                // object partly switched.
                Log.Error(LogTags.WD_POOL, "Unhandled Exception when enabling/disableing.", e);
            }
            DialogPanel.UniqueCounter = 0;
        }
        #endregion


    }
}
