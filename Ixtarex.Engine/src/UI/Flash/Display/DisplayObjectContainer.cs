namespace Ixtarex.Engine.UI.Flash.Display {
    using Ixtarex.Aspects;
    using Ixtarex.Engine.UI.Flash.Geom;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;

    /// <summary>
    /// Holds children in draw order: index 0 is drawn first. Index-based depths start at
    /// -ADJUST_DEPTH_VALUE, so index 2 gets depth -16382.
    /// </summary>
    public class DisplayObjectContainer : InteractiveObject, IFastAccess {
        private bool mouseChildren;
        private const int ADJUST_DEPTH_VALUE = 0x4000;
        private List<DisplayObject> children;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public bool MouseChildren
        {
            set {
                this.mouseChildren = value;
            }
        }

        public int NumChildren
        {
            get {
                return this.children.Count;
            }
        }

        /// <summary>
        /// Returns a copy, so callers may add or remove children while iterating it.
        /// </summary>
        public DisplayObject[] Children
        {
            get {
                return this.children.ToArray<DisplayObject>();
            }
        }

        /// <summary>
        /// The number of children (NumChildren).
        /// </summary>
        public int GetNumChildren()
        {
            return this.NumChildren;
        }

        /// <summary>
        /// The children in draw order, as a list of their own (a copy, like Children).
        /// </summary>
        public List<DisplayObject> GetChildren()
        {
            return new List<DisplayObject>(this.children);
        }

        /// <summary>
        /// The children in draw order, the one at the back first; a copy, like Children.
        /// </summary>
        public DisplayObject[] ChildrenBackToFront
        {
            get {
                return this.children.ToArray<DisplayObject>();
            }
        }

        /// <summary>
        /// A container is initialized once it is on the stage (a menu runs its Init when added).
        /// </summary>
        public bool IsInitialized
        {
            get {
                return this.Stage != null;
            }
        }

        public DisplayObjectContainer() {
            this.children = new List<DisplayObject>();
        }

        /// <summary>
        /// A container with that id (a stage's is 0).
        /// </summary>
        protected DisplayObjectContainer(int id) : this() {
            this.ID = id;
        }

        /// <summary>
        /// Returns the child added.
        /// </summary>
        public DisplayObject AddChild(DisplayObject child) {
            this.AddDisplayObject(child, -ADJUST_DEPTH_VALUE, true, null, null, BlendMode.Normal, 0f, 0, null);
            return child;
        }

        public void AddChildAt(DisplayObject child, int index) {
            this.AddDisplayObject(child, -ADJUST_DEPTH_VALUE, true, null, null, BlendMode.Normal, 0f, 0, new int?(index));
        }

        public void RemoveChild(DisplayObject child) {
            this.RemoveDisplayObject(child);
        }

        /// <summary>
        /// Returns the child removed.
        /// </summary>
        public DisplayObject RemoveChildAt(int index) {
            DisplayObject child = this.children[index];
            // Throws ArgumentOutOfRangeException for an index outside 0..NumChildren-1.
            this.RemoveDisplayObject(this.children[index]);
            return child;
        }

        public void RemoveAllChildren() {
            // Walks backwards so each RemoveAt leaves the indexes still to visit unshifted.
            for (int i = this.children.Count - 1; i >= 0; i--) {
                this.RemoveDisplayObjectAtIndex(i);
            }
        }

        /// <summary>
        /// Removes every child; with dispose, each removed child is disposed too.
        /// </summary>
        public void RemoveAllChildren(bool dispose) {
            for (int i = this.children.Count - 1; i >= 0; i--) {
                DisplayObject child = this.children[i];
                this.RemoveDisplayObjectAtIndex(i);
                if (dispose)
                    child.Dispose();
            }
        }

        public DisplayObject GetChildAt(int index) {
            return this.children[index];
        }

        /// <summary>
        /// The child's position in draw order, or -1 when it is no child of this container.
        /// </summary>
        public int GetChildIndex(DisplayObject child) {
            return this.children.IndexOf(child);
        }

        /// <summary>
        /// The first child, in draw order, with that name; null when none has it.
        /// </summary>
        public DisplayObject GetChildByName(string name) {
            return this.children.Find(x => x.Name == name);
        }

        /// <summary>
        /// Whether this is the clip of a symbol whose movie isn't there: a member its timeline would
        /// hold is made blank, of the type asked for and named so, when first asked for.
        /// </summary>
        public bool IsBlankSymbol { get; set; }

        /// <summary>
        /// The child of that name as a T, or null when there is none or it is not a T.
        /// </summary>
        public T GetChildByName<T>(string name) where T : DisplayObject {
            DisplayObject child = GetChildByName(name);
            if (child == null && IsBlankSymbol) {
                child = Library.AddBlankMember(this, typeof(T), name);
                (child as DisplayObjectContainer)?.IsBlankSymbol = true;
            }
            return child as T;
        }

        /// <summary>
        /// The descendant at that path of child names joined by dots ("mc_bg.tf_title"), as a T;
        /// null when a part of the path is missing.
        /// </summary>
        public T GetElement<T>(string path) where T : DisplayObject {
            string[] names = path.Split('.');
            DisplayObjectContainer container = this;
            for (int i = 0; i < names.Length - 1 && container != null; i++)
                container = container.GetChildByName(names[i]) as DisplayObjectContainer ?? (container.IsBlankSymbol ? container.GetChildByName<Sprite>(names[i]) : null);
            return container?.GetChildByName<T>(names[names.Length - 1]);
        }

        /// <summary>
        /// Shows or hides the child of that name (a blank symbol makes it when first asked for; none:
        /// nothing happens).
        /// </summary>
        public void SetChildVisible(string name, bool visible) {
            DisplayObject child = GetChildByName(name) ?? (IsBlankSymbol ? GetChildByName<Sprite>(name) : null);
            if (child != null)
                child.Visible = visible;
        }

        /// <summary>
        /// Every descendant at that path of child names ("mc_holder.mc_item"), each of its children
        /// of the last name that is a T.
        /// </summary>
        public List<T> GetElements<T>(string path) where T : DisplayObject {
            int last = path.LastIndexOf('.');
            DisplayObjectContainer container = last < 0 ? this : GetElement<Sprite>(path.Substring(0, last));
            string name = path.Substring(last + 1);
            List<T> elements = new List<T>();
            if (container != null) {
                foreach (DisplayObject child in container.children) {
                    if (child.Name == name && child is T)
                        elements.Add((T)child);
                }
            }
            return elements;
        }

        /// <summary>
        /// The child at that index as a T (null when it is no T); a blank symbol makes its members
        /// up to it, named by their index, when first asked for.
        /// </summary>
        public T GetChild<T>(int index) where T : DisplayObject {
            while (IsBlankSymbol && children.Count <= index) {
                DisplayObject member = Library.AddBlankMember(this, typeof(T), children.Count.ToString());
                if (member == null)
                    break;
                (member as DisplayObjectContainer)?.IsBlankSymbol = true;
            }
            return children[index] as T;
        }

        public bool Contains(DisplayObject child) {
            return this.children.Contains(child);
        }

        /// <summary>
        /// The child with that name as a movie clip; null when none has it or it is no movie clip.
        /// </summary>
        public MovieClip GetMovieClip(string name) {
            return GetChildByName(name) as MovieClip;
        }

        /// <summary>
        /// Whether obj lies inside this container, at any depth.
        /// </summary>
        public bool IsChild(DisplayObject obj) {
            for (DisplayObjectContainer p = obj?.Parent; p != null; p = p.Parent) {
                if (p == this) return true;
            }
            return false;
        }

        public void SetChildIndex(DisplayObject child, int index) {
            if (child != null) {
                // The index applies to the list after removal, so it must be within
                // 0..NumChildren-1.
                this.children.Remove(child);
                this.children.Insert(index, child);
                this.UpdateIndexes();
            }
        }

        /// <summary>
        /// Each child takes the other's place in the display list; a child not in the list is left out.
        /// </summary>
        public void SwapChildren(DisplayObject child1, DisplayObject child2) {
            int index1 = this.children.IndexOf(child1);
            int index2 = this.children.IndexOf(child2);
            if (index1 >= 0 && index2 >= 0) {
                this.children[index1] = child2;
                this.children[index2] = child1;
                this.UpdateIndexes();
            }
        }

        private void UpdateIndexes() {
            int index = 0;
            foreach (DisplayObject child in this.children) {
                child.Depth = -ADJUST_DEPTH_VALUE + index;
                index++;
            }
        }

        public void SortChildren(IComparer<DisplayObject> func) {
            this.children.Sort(func);
            this.UpdateIndexes();
        }

        /// <summary>
        /// A given index wins over replace; replace appends to the end; otherwise the child goes
        /// after every child whose depth is less than or equal to depth, so equal depths keep
        /// insertion order.
        /// </summary>
        protected void AddDisplayObject(DisplayObject child, int depth, bool replace, Matrix? matrix, ColorTransform? cxform, BlendMode blendMode, float ratio, int clipDepth, int? index = new int?()) {
            if (child != null) {
                if (index.HasValue) {
                    this.children.Insert(index.Value, child);
                } else if (replace) {
                    this.children.Add(child);
                } else {
                    int position = 0;
                    while ((position < this.children.Count) && (this.children[position].Depth <= depth)) {
                        position++;
                    }
                    this.children.Insert(position, child);
                }
                // Matrix and colour transform are only overwritten when supplied; visibility,
                // depth, clip depth and parent always are.
                child.Visible  = true;
                if (matrix.HasValue) {
                    child.Matrix   = matrix.Value;
                }
                if (cxform.HasValue) {
                    child.CxAdd    = cxform.Value;
                }
                child.Depth    = depth;
                child.ClipDepth = clipDepth;
                child.Parent   = this;
                if (depth == -ADJUST_DEPTH_VALUE) {
                    this.UpdateIndexes();
                }
                child.SetStage(base.Stage);
                base.Stage?.OnHierarchyChanged(child, true);
            }
        }

        protected void MoveDisplayObject(int depth, Matrix? matrix, ColorTransform? cxform, float ratio, int clipDepth) {
            DisplayObject child = this.children.Find(x => x.ID == this.Depth);
            if (child != null) {
                if (matrix.HasValue) {
                    child.Matrix    = matrix.Value;
                }
                if (cxform.HasValue) {
                    child.CxAdd     = cxform.Value;
                }
                child.ClipDepth = clipDepth;
            }
        }

        /// <summary>
        /// Drops any child with the same Id at this depth, then re-adds in depth order.
        /// </summary>
        protected void ReplaceDisplayObject(DisplayObject child, int depth, Matrix? matrix, ColorTransform? cxform, BlendMode blendMode, float ratio, int clipDepth) {
            this.RemoveDisplayObject(depth, child.ID);
            this.AddDisplayObject(child, depth, false, matrix, cxform, blendMode, ratio, clipDepth, null);
        }

        /// <summary>
        /// Clears the stage first so the child and its descendants are marked off stage before
        /// detaching.
        /// </summary>
        protected void RemoveDisplayObject(DisplayObject child) {
            if (child != null) {
                base.Stage?.OnHierarchyChanged(child, false);
                child.SetStage(null);
                this.children.Remove(child);
                child.Parent  = null;
                child.Visible = false;
            }
        }

        protected void RemoveDisplayObject(int depth, int id) {
            // Matches on Depth shifted by ADJUST_DEPTH_VALUE: a child at Depth -16381 matches
            // depth 3.
            this.children.RemoveAll(x => (x.ID == id) && ((ADJUST_DEPTH_VALUE + x.Depth) == depth));
        }

        protected void RemoveDisplayObjectAtIndex(int index) {
            DisplayObject child = this.children[index];
            base.Stage?.OnHierarchyChanged(child, false);
            child.SetStage(null);
            this.children.RemoveAt(index);
            child.Parent  = null;
            child.Visible = false;
        }

        /// <summary>
        /// Does nothing when hidden. Each child gets fresh params combining its own matrix and
        /// colour transforms with the inherited ones; Scale9Grid is reset so it never passes to
        /// children. The first child's bounds clip what the children draw.
        /// </summary>
        internal override void DoDisplay(DisplayParams displayParams) {
            if (base.Visible) {
                if (this.children.Count > 0) {
                    this.children[0].SetScissorRect();
                    for (int i = 0; i < this.children.Count; i++) {
                        DisplayObject child      = this.children[i];
                        DisplayParams childParams = new DisplayParams(displayParams.Params);
                        childParams.Scale9Grid = Ixtarex.Engine.UI.Flash.Geom.Rectangle.Empty;
                        childParams.Matrix     = Matrix.Concat(child.Matrix, displayParams.Matrix);
                        childParams.CxMul      = ColorTransform.Combine(child.CxMul, displayParams.CxMul);
                        childParams.CxAdd      = ColorTransform.Combine(child.CxAdd, displayParams.CxAdd);
                        childParams.Mask       = child.Mask;
                        child.DoDisplay(childParams);
                    }
                }
            }
        }

        internal override void Trace(string padding) {
            foreach (DisplayObject child in this.children) {
                Debug.WriteLine($"{padding}{child.Name}:{child.GetType().ToString()}");
                child.Trace((padding + "\t\t\t"));
            }
        }

        /// <summary>
        /// Sets IsOnStage on this container and every descendant before the base call: true for a
        /// stage, false for null.
        /// </summary>
        internal override void SetStage(Stage value) {
            if (value != null) {
                DisplayObject root = value.Root;
                while ((root != null) && (root != this)) {
                    root = root.Parent;
                }
                if (root == this) {
                    ExecuteOnAllChildren(this, x => x.IsOnStage = true, false);
                } else {
                    ExecuteOnAllChildren(this, x => x.IsOnStage = true, false);
                }
            } else {
                ExecuteOnAllChildren(this, x => x.IsOnStage = false, false);
            }
            base.SetStage(value);
            foreach (DisplayObject child in this.children) {
                child.SetStage(value);
            }
        }

        /// <summary>
        /// A child started or stopped advancing, or joined or left a stage: what the container
        /// draws may change from frame to frame now, so its cached bitmap is drawn anew.
        /// </summary>
        internal void OnChildAdvancingChanged() {
            this.InvalidateCache();
        }

        /// <summary>
        /// Children are disposed before the list is cleared and the base is disposed.
        /// </summary>
        public override void Dispose() {
            foreach (DisplayObject child in this.children) {
                child.Dispose();
            }
            this.children.Clear();
            base.Dispose();
        }

        /// <summary>
        /// Pre-order unless reversed, then post-order. Non-containers just get the action. Iterates
        /// a copy of Children, so the action may change the child list.
        /// </summary>
        public static void ExecuteOnAllChildren(DisplayObject root, Action<DisplayObject> toExecute, bool reversed) {
            if (root is DisplayObjectContainer) {
                if (!reversed) {
                    toExecute(root);
                }
                foreach (DisplayObject child in (root as DisplayObjectContainer).Children) {
                    ExecuteOnAllChildren(child, toExecute, reversed);
                }
                if (reversed) {
                    toExecute(root);
                }
            } else {
                toExecute(root);
            }
        }

        /// <summary>
        /// The token names the member that is set.
        /// </summary>
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value) {
            switch(token) {
                case 0x12000a6: {
                    this.mouseChildren = ((bool) value);
                    break;
                }
                case 0x12000f8: {
                    // Forwards the value to every child implementing IFastAccess, with token 0 and
                    // the same level.
                    this.children.ForEach(y => {
                        IFastAccess access = y as IFastAccess;
                        if (access != null) {
                            access.SetFastValue(0, level, value);
                        }
                    });
                    break;
                }
            }
        }
    }
}
