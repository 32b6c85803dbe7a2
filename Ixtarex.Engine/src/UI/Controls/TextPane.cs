/*
 * TextPane is a list view that shows one item per string of Lines. Setting Lines either changes
 * the item count or, when the count is unchanged, redraws the list. For each item the base raises
 * ItemData, and LineDataHandler writes the matching string into the item's first child text field,
 * using the pane's style sheet and text format. When the pane joins the stage, the list resumes.
 */
using Ixtarex.Aspects;
using Ixtarex.Engine.UI.Flash.Events;
using Ixtarex.Engine.UI.Flash.Text;
using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Engine.UI.Flash.Geom;
using Ixtarex.Engine.UI.Controls;
using System;
using System.Collections.Generic;

namespace Ixtarex.Engine.UI.Controls
{    
    public class TextPane : ScrollableListView, IFastAccess
    {
        /// <summary>
        /// The array is stored by reference, so later changes to it by the caller show through.
        /// Setting it shows one item a line.
        /// </summary>
        public string[] Lines
        {
            get { return lines; }
            set
            {
                lines = value;
                // A null array counts as no lines. Example: going from 5 lines to 5 different
                // lines redraws the list as it is; going to 7 lines changes the count to 7.
                int count = lines == null ? 0 : lines.Length;
                if (count == itemCount)
                    DisplayList();
                else
                    ItemCount = count;
            }
        }
        private string[] lines;
        public StyleSheet StyleSheet { get; set; }
        public TextFormat DefaultTextFormat { get; set; }
        public int LineSpacing { get; set; }
        public float AutoScrollSpeed { get { return autoScrollSpeed; } set { autoScrollSpeed = value; } }
        private float autoScrollSpeed;
		
		//auto scroll has input issues 
		private bool isAutoScroll = false;

        public TextPane(ListSettings setting) : base(setting)
        {
            this.AddEventListener(EventType.ADDED_TO_STAGE, AddedToStageHandler);
            this.AddEventListener(EventType.REMOVED_FROM_STAGE, RemovedFromStageHandler);
            // LineDataHandler stays hooked for the pane's whole life, while the stage listeners
            // are added and removed as the pane joins and leaves the stage.
            this.ItemData += LineDataHandler;
        }

        private void AddedToStageHandler(object sender, EventArgs e)
        {
            this.Resume();
			
			if (isAutoScroll)
				this.AddEventListener(EventType.ENTER_FRAME, TimerHandler);
        }

        private void RemovedFromStageHandler(object sender, EventArgs e)
        {
            // Leaving the stage drops the enter-frame handler whether or not it was added.
            this.RemoveEventListener(EventType.ENTER_FRAME, TimerHandler);
        }

        private void TimerHandler(object sender, EventArgs e)
        {
            if (AutoScrollSpeed == 0)
            {
                this.RemoveEventListener(EventType.ENTER_FRAME, TimerHandler);
            }
        }

        /// <summary>
        /// A line's item holds a text field, which shows the line in the pane's style sheet and
        /// text format.
        /// </summary>
        protected virtual void LineDataHandler(object sender, ListViewItemEventArgs e)
        {
            DisplayObjectContainer line = e.DisplayItem as DisplayObjectContainer;
            Textfield field = line != null && line.NumChildren > 0 ? line.GetChildAt(0) as Textfield : null;
            // The item is left untouched when it is not a container, when its first child is not a
            // Textfield, or when the index is past the end of Lines.
            if (field == null || lines == null || e.ItemIndex >= lines.Length)
                return;
            if (StyleSheet != null)
                field.StyleSheet = StyleSheet;
            // The text format is applied only when it differs from default(TextFormat), so an
            // unset format leaves the field's own format in place.
            if (!DefaultTextFormat.Equals(default(TextFormat)))
                field.TextFormat = DefaultTextFormat;
            field.Text = lines[e.ItemIndex];
        }
		
		
		
		private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// A level 0 token calls LineDataHandler with the two arguments packed in value. Level 1
        /// tokens set the matching property with a cast, so setting Lines this way also refreshes
        /// the list.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (level)
            {
                case 0:
            switch(token)
			{
				case 270: // .LineDataHandler
                    this.LineDataHandler(value.GetArgAt(0), (Ixtarex.Engine.UI.Controls.ListViewItemEventArgs)value.GetArgAt(1));
				return;
			}
                    break;
                case 1: if (__FastAccessMap == null) { __FastAccessMap = new Dictionary<FastTokenKey, int>(); }; __FastAccessMap[new FastTokenKey(998258487, level)] = token; 
            switch(token)
			{
				case 204: // .Lines
                    this.Lines = (string[])value;
                    break;
				case 93: // .StyleSheet
                    this.StyleSheet = (StyleSheet)value;
                    break;
				case 106: // .DefaultTextFormat
                    this.DefaultTextFormat = (TextFormat)value;
                    break;
				case 207: // .LineSpacing
                    this.LineSpacing = (int)value;
                    break;
				case 110: // .AutoScrollSpeed
                    this.AutoScrollSpeed = (float)value;
                    break;
			}
                    break;
            }
        }
    }
}
