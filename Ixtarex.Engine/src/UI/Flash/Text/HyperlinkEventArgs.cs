using System;

namespace Ixtarex.Engine.UI.Flash.Text
{
    /// <summary>
    /// Immutable once built: the link string is set only by the constructor.
    /// </summary>
    public class HyperlinkEventArgs : EventArgs
    {
        private string m_hyperlink;

        public string Hyperlink
        {
            get
            {
                return m_hyperlink;
            }
            private set
            {
                m_hyperlink = value;
            }
        }

        public HyperlinkEventArgs(string hyperlink)
        {
            Hyperlink = hyperlink;
        }
    }
}
