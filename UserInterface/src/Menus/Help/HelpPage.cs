/*
 * Base class for the pages shown by the help menus. It holds the navigation and tab state that
 * only subclasses can set and that the menu reads. Each subclass implements ChangePage to show a
 * page. Help reads Page and PageCount after each call to set its arrows and counter, so a subclass
 * that never assigns Page stays at page 0.
 */
using System;

using Ixtarex.Engine.UI.Flash.Display;
using Ixtarex.Aspects;

namespace UserInterface.Menus.Help
{
    public abstract class HelpPage : Sprite, IFastAccess
    {
        private HelpGroups _group;
        private int _page;
        private int _pageCount;
        private string _titleStrId;
        private bool _isTabbed;
        private string[] _tabTitles;

        public HelpGroups Group
        {
            get { return _group; }
            protected set { _group = value; }
        }

        public int Page
        {
            get { return _page; }
            protected set { _page = value; }
        }

        public int PageCount
        {
            get { return _pageCount; }
            protected set { _pageCount = value; }
        }

        public string TitleStrId
        {
            get { return _titleStrId; }
            protected set { _titleStrId = value; }
        }

        public bool IsTabbed
        {
            get { return _isTabbed; }
            protected set { _isTabbed = value; }
        }

        public String[] TabTitles
        {
            get { return _tabTitles; }
            protected set { _tabTitles = value; }
        }

        public abstract void ChangePage(int page);

        public virtual void RegisterBaseListeners()
        {
        }
        
        public virtual void UnregisterBaseListeners()
        {
        }		
    }
}
