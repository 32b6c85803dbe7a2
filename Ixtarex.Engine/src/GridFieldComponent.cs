/*
 * Holds a grid field and its tile size, and tells listeners to redraw through ClassesRefreshed.
 * Creation runs RefreshClasses, which reaches RefreshViews through OnRefreshClasses unless an
 * update is open. BeginUpdate and EndUpdate bracket a batch: inside it, refresh requests raise
 * nothing, and EndUpdate raises the event once.
 */
using System;
using System.ComponentModel;
using Ixtarex.Aspects;
using Ixtarex.Templates;
using Ixtarex.Util;

namespace Ixtarex.Engine
{
    public partial class GridFieldComponent<T> : Component, IFastAccess
    {
        public string GridTexture
        {
            set
            {
                _gridTexture = value;
            }
        }

        public string GridEmptyTexture
        {
            set
            {
                _gridEmptyTexture = value;
            }
        }

        private string _gridTexture;
        private string _gridEmptyTexture;

        /// <summary>
        /// Gets the collection of editables.
        /// </summary>
        public virtual T[] Editables { get; }

        #region Events

        private void field_Changed(object sender, EventArgs e)
        {
        }

        protected override void OnCreate()
        {
            RefreshClasses();
        }

        [Browsable(false)]
        public string SerializationData
        {
            set
            {
                serializationData = value;
            }
        }

        /// <summary>
        /// Calls are not counted: two BeginUpdate calls are closed by a single EndUpdate, and the
        /// event then fires.
        /// </summary>
        public void BeginUpdate()
        {
            Updating = true;
        }

        public void EndUpdate()
        {
            // The flag is cleared before raising, so a refresh requested from a handler raises the
            // event again instead of being dropped. The event fires even if no refresh was asked
            // for during the batch.
            Updating = false;
            RefreshViews();
        }

        #endregion

        #region Updating

        private float tileSize;

        private string serializationData;

        /// <summary>
        /// Requests made while Updating are dropped, not queued; the raise in EndUpdate stands in
        /// for them.
        /// </summary>
        protected void OnRefreshClasses()
        {
            if (!Updating)
                RefreshViews();
        }

        /// <summary>
        /// The views of the field are drawn by its listeners: ClassesRefreshed tells them.
        /// </summary>
        private void RefreshViews()
        {
            ClassesRefreshed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The field's cell classes are read again; ClassesRefreshed tells the listeners.
        /// </summary>
        private void RefreshClasses()
        {
            OnRefreshClasses();
        }

        #endregion

        #region Field

        private GridField<T> @field;

        public GridField<T> Field
        {
            get
            {
                return @field;
            }
        }

        [Browsable(false)]
        [TemplateIgnore(true)]
        public float TileSize
        {
            get
            {
                return tileSize;
            }
            // tileSize stays 0 until a subclass sets it here.
            protected set
            {
                tileSize = value;
            }
        }

        /// <summary>
        /// Getter-only with no initializer, so this is false unless a subclass overrides it;
        /// Editables is likewise null.
        /// </summary>
        [Browsable(false)]
        [TemplateIgnore(true)]
        public virtual bool Editable { get; }

        #endregion

        #region Internal Class Logic

        public new event EventHandler ClassesRefreshed;
        public bool Updating { get; private set; }


        #endregion
    }
}
