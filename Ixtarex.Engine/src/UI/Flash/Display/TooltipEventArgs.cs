using System;

namespace Ixtarex.Engine.UI.Flash.Display
{
    /// <summary>
    /// A display object that shows a tooltip when touched: its tooltip's id, title and text.
    /// </summary>
    public interface ITooltipHandler
    {
        string TooltipID { get; }

        string TooltipTitle { get; }

        string TooltipText { get; }
    }

    /// <summary>
    /// A tooltip asked for: its id, title and text, and the object it is for.
    /// </summary>
    public class TooltipEventArgs : EventArgs
    {
        public TooltipEventArgs(string id, string title, string text, object target)
        {
            ID = id;
            Title = title;
            Text = text;
            Target = target;
        }

        public string ID { get; }

        public string Title { get; }

        public string Text { get; }

        public object Target { get; }
    }

    public static class TooltipHandlerExtensions
    {
        /// <summary>
        /// The object as a tooltip handler; null when it shows no tooltip.
        /// </summary>
        public static ITooltipHandler IsTooltipHandler(this object target)
        {
            return target as ITooltipHandler;
        }
    }
}
