/*
 * Ties a native node-binder object to this component's game object. Before each 3D render, it
 * parents that object under RootOverride and places every bound child node at the weighted mean of
 * its anchor nodes' transforms. Node paths, anchor url and tag, weights and active flags are read
 * from the native object through its handle, which OnCreate creates. Results are cached in
 * bindings by native index, so anchors found once are reused. OnStop puts the saved parent back,
 * and Dispose2 destroys the native object once.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Runtime.InteropServices;
using System.ComponentModel;
using Ixtarex.Logs;
using Ixtarex.Util;

using Ixtarex.Templates;
using Ixtarex.Aspects;

using System.Runtime.CompilerServices;

namespace Ixtarex.Engine
{
    [Component("Graphics/Node Binder", true)]
    public class NodeBinderComponent : Component, IDisposable, INativeReference, IFastAccess
    {
        /// <summary>
        /// One anchor and its weight; a default entry has no anchor, so it is skipped when
        /// averaging and looked up again next frame.
        /// </summary>
        private struct BindingData
        {
            public GameObject Anchor;
            public float Weight;
        }

        /// <summary>
        /// A node found by its native path, with one slot per native binding datum at the same
        /// index.
        /// </summary>
        private struct NodeBinding
        {
            public GameObject Node;
            public List<BindingData> Bindings;
        }

        private GameObject rootOverride;
        private List<NodeBinding> bindings;
        /// <summary>
        /// The parent from before the first reparenting; set only while reparented, and put back by
        /// OnStop and OnGameObjectChanged.
        /// </summary>
        private GameObject savedParent;

        /// <summary>
        /// Native handle: zero until ConstructNative runs and again once disposed.
        /// </summary>
        [TemplateIgnore(true)]
        IntPtr self;
        private Action DisposingHandle;
        /// <summary>
        /// Decides whether Dispose2 fires Disposing and destroys the native object.
        /// </summary>
        bool autoDestroy;
        bool disposed;

        [DllImport("__Internal", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl), MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern void NodeBinderComponent_Destruct(IntPtr self);

        [DllImport("__Internal", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl), MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr NodeBinderComponent_Construct(IntPtr gameObject);

        [DllImport("__Internal", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl), MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern int NodeBinderComponent_GetNumberOfNodeBindings_private(IntPtr self);

        [DllImport("__Internal", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl), MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr NodeBinderComponent_GetNodeBindingName_private(IntPtr self, int index);

        [DllImport("__Internal", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl), MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern int NodeBinderComponent_GetNumberOfBindingData_private(IntPtr self, int index);

        [DllImport("__Internal", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl), MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr NodeBinderComponent_GetBindingDataURL_private(IntPtr self, int bindingIndex, int dataIndex);

        [DllImport("__Internal", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl), MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern IntPtr NodeBinderComponent_GetBindingDataTag_private(IntPtr self, int bindingIndex, int dataIndex);

        [DllImport("__Internal", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl), MethodImplAttribute(MethodImplOptions.NoInlining)]
        static extern float NodeBinderComponent_GetBindingDataWeight_private(IntPtr self, int bindingIndex, int dataIndex);

        [DllImport("__Internal", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl), MethodImplAttribute(MethodImplOptions.NoInlining)][return: MarshalAs(UnmanagedType.U1)]
        static extern bool NodeBinderComponent_GetBindingDataActive_private(IntPtr self, int bindingIndex, int dataIndex);

        public GameObject RootOverride
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            set
            {
                rootOverride = value;
            }
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void OnCreate()
        {
            base.OnCreate();
            // ConstructNative makes a native object only while the handle is zero.
            ConstructNative(GameObject.Self);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void OnStart()
        {
            base.OnStart();

            // Binds right away only if the object has not already been reparented.
            if (!savedParent)
                UpdateBindings();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void OnBefore3DRender(RenderInfo renderInfo)
        {
            base.OnBefore3DRender(renderInfo);
            // Runs every frame so that weights and active flags from the native side are read
            // fresh.
            UpdateBindings();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public override void OnStop()
        {
            if (savedParent)
            {
                GameObject.Parent = savedParent;
                savedParent = null;
            }

            base.OnStop();
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected override void OnDestroy()
        {
            bindings = null;
            base.OnDestroy();
        }

        /// <summary>
        /// Does nothing while RootOverride is null, so the game object keeps its parent until one
        /// is set.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void UpdateBindings()
        {
            if (rootOverride == null)
                return;

            var numBindings = NodeBinderComponent_GetNumberOfNodeBindings_private(self);
            // A change in the native binding count discards the whole cache, so every node below
            // is found again by path.
            if (bindings == null || bindings.Count != numBindings)
                bindings = new List<NodeBinding>(numBindings);

            for (var i = 0; i < numBindings; ++i)
            {
                var nodePath = NativeUtils.PtrToString(NodeBinderComponent_GetNodeBindingName_private(self, i));
                var numBindingData = NodeBinderComponent_GetNumberOfBindingData_private(self, i);

                NodeBinding binding;
                var nodeBindingNotFound = true;
                // binding is a copy of the struct, but its Bindings list is shared, so writes to
                // its slots land in the cached entry. The list only grows to the native count.
                if (i < bindings.Count)
                {
                    binding = bindings[i];
                    nodeBindingNotFound = false;
                    while (binding.Bindings.Count < numBindingData)
                        binding.Bindings.Add(default(BindingData));
                }
                else
                {
                    // A node whose path finds nothing is skipped this frame and gets no entry.
                    var node = GameObject.Find(nodePath);
                    if (node == null)
                        continue;

                    binding = new NodeBinding();
                    binding.Node = node;
                    // All slots start as default, with no anchor.
                    binding.Bindings = new List<BindingData>(new BindingData[numBindingData]);
                }

                for (var j = 0; j < numBindingData; ++j)
                {
                    BindingData bindingData;

                    // A cached entry reuses the anchor found earlier; a slot without an anchor is
                    // looked up again.
                    if (!nodeBindingNotFound && binding.Bindings[j].Anchor != null)
                    {
                        bindingData = binding.Bindings[j];
                    }
                    else
                    {
                        var url = NativeUtils.PtrToString(NodeBinderComponent_GetBindingDataURL_private(self, i, j));
                        var tag = NativeUtils.PtrToString(NodeBinderComponent_GetBindingDataTag_private(self, i, j));
                        // e.g. url "a" and tag "b" give "a#b"; an empty url gives just the tag.
                        var path = string.IsNullOrEmpty(url) ? tag : url + "#" + tag;
                        var anchor = rootOverride.Find(path);
                        // An anchor not found leaves the slot as it was and moves to the next
                        // datum.
                        if (anchor == null)
                            continue;
                        bindingData.Anchor = anchor;
                    }

                    // The weight is read again every frame, even for a cached anchor.
                    bindingData.Weight = NodeBinderComponent_GetBindingDataWeight_private(self, i, j);

                    var active = NodeBinderComponent_GetBindingDataActive_private(self, i, j);
                    // An inactive zero-weight binding is stored as default, dropping its anchor; a
                    // cached slot without an anchor is looked up again.
                    if (!active && bindingData.Weight == 0)
                        binding.Bindings[j] = default(BindingData);
                    else
                        binding.Bindings[j] = bindingData;
                }

                if (nodeBindingNotFound)
                    bindings.Add(binding);
            }

            // Saved only once, so the parent from before the first reparenting is the one
            // restored.
            if (!savedParent)
                savedParent = GameObject.Parent;
            // From here on, the anchors' transforms and the child nodes share RootOverride as
            // their root.
            GameObject.Parent = rootOverride;

            foreach (var o in bindings)
            {
                var child = o.Node;
                var aggregatedTranslation = new Vector3();
                var aggregatedRotation = new Quaternion();
                var aggregatedScale = new Vector3();
                var selfXform = child.Transform;
                var selfXformLocal = child.TransformLocal;
                var aggregatedWeight = 0.0f;

                foreach (var b in o.Bindings)
                {
                    if (b.Anchor == null)
                        continue;
                    // Translation and scale become weighted means: weights 1 and 3 on x = 0 and x
                    // = 4 give (0 + 12) / 4 = 3.
                    aggregatedTranslation += b.Weight * b.Anchor.Transform.Translation;
                    aggregatedRotation += b.Weight * b.Anchor.Transform.Rotation;
                    aggregatedScale += b.Weight * b.Anchor.Transform.Scale;
                    aggregatedWeight += b.Weight;
                }

                // A total weight of zero, with no anchors or all weights zero, resets the node to
                // zero translation and unit scale.
                if (aggregatedWeight != 0.0f)
                {
                    aggregatedTranslation *= 1.0f / aggregatedWeight;
                    aggregatedScale *= 1.0f / aggregatedWeight;
                    selfXform.Set(aggregatedTranslation, aggregatedRotation, aggregatedScale);
                }
                else
                {
                    selfXform.Set(new Vector3(0.0f), new Quaternion(), new Vector3(1.0f));
                }
                // The transform is assigned back to the child so that the computed values take
                // effect.
                child.Transform = selfXform;
            }
        }

        /// <summary>
        /// Undoes the binding: restores the saved parent, clears the position, rotation and scale
        /// offsets, and makes a native object if the handle is zero. Clearing savedParent lets the
        /// next UpdateBindings save the parent afresh.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void OnGameObjectChanged(object sender, EventArgs e)
        {
            GameObject.Parent = savedParent;
            GameObject.PositionOffset = new Vector3();
            GameObject.RotationOffset = new Quaternion();
            GameObject.ScaleOffset = new Vector3(1.0f);
            ConstructNative(GameObject.Self);
            savedParent = null;
        }

        [TemplateIgnore(true)]
        IntPtr INativeReference.Self
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            get
            {
                return self;
            }
        }

        protected event Action Disposing
        {
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            add { DisposingHandle += value; }
            [MethodImplAttribute(MethodImplOptions.NoInlining)]
            remove { DisposingHandle -= value; }
        }

        /// <summary>
        /// Stores the handle and subscribes CloseHandle, so that disposing zeroes the handle.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected void InitSelf(IntPtr _self, bool autoDestroy = true)
        {
            self = _self;
            this.autoDestroy = autoDestroy;
            Disposing += CloseHandle;
        }

        /// <summary>
        /// Unsubscribes itself, so it runs once per InitSelf.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        private void CloseHandle()
        {
            Disposing -= CloseHandle;
            self = IntPtr.Zero;
        }

        /// <summary>
        /// Disposing here also stops the finalizer from running for this object.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
            Dispose();
            GC.SuppressFinalize(this);
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        public void Dispose()
        {
            Dispose2(true);
        }

        /// <summary>
        /// The handle is taken before Disposing fires because CloseHandle zeroes self; the captured
        /// value is then the one destroyed. A second call returns at once.
        /// </summary>
        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void Dispose2(bool disposing)
        {
            if (disposed)
                return;
            var handle = self;
            if (autoDestroy && DisposingHandle != null)
                DisposingHandle();
            if (IntPtr.Zero != handle && autoDestroy)
                NodeBinderComponent_Destruct(handle);
            self = IntPtr.Zero;

            disposed = true;
        }

        [MethodImplAttribute(MethodImplOptions.NoInlining)]
        protected virtual void ConstructNative(IntPtr gameObject)
        {
            // Skips construction while a handle is held, so repeated calls never make a second
            // native object.
            if (IntPtr.Zero == self)
            {
                InitSelf(NodeBinderComponent_Construct(gameObject));
            }
        }
    }
}
