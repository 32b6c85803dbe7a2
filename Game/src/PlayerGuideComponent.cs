/*
 * Declares a component that holds the player guide as a list of topics. Each topic names its tabs
 * and holds PlayerGuideTab entries with titles, image paths, a redirect, a button string and
 * paragraph string ids. A DatabaseLoader field and a database-changed handler sit beside the topic
 * list, and the class implements IFastAccess with a static token map like the other components.
 */
using System.Collections.Generic;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Game.Util;

namespace Game
{
    [KeepInHeadlessMode(false)]
    [Component("Meta/PlayerGuideTable", false)]
    public class PlayerGuideComponent : Component, IFastAccess
    {
        protected override void OnCreate()
        {
        }

        protected override void OnDestroy()
        {
        }

        private void PlayerGuideDatabaseChanged(Database database)
        {
        }

        /// <summary>
        /// Get-only auto-property with its own hidden backing storage, separate from the topics
        /// field; it can be assigned only from a constructor or initializer.
        /// </summary>
        public List<PlayerGuideTopic> Topics { get; }

        public PlayerGuideComponent()
        {
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through an IFastAccess reference.
        /// </summary>
        void IFastAccess.SetFastValue(int token, int level, object value)
        {
        }

        private List<PlayerGuideTopic> topics;

        private DatabaseLoader playerGuideDatabaseLoader;

        /// <summary>
        /// Static, so one map is shared by every instance of this component.
        /// </summary>
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        public class PlayerGuideTopic
        {
            public string Id
            {
                set
                {
                }
            }

            public bool Enabled
            {
                set
                {
                }
            }

            public string TopicTitleString
            {
                set
                {
                }
            }

            /// <summary>
            /// TabList holds the tabs as one string, while the private TabIds holds them as an
            /// array. TabIds can be set only from inside PlayerGuideTopic.
            /// </summary>
            public string TabList
            {
                set
                {
                }
            }

            private string[] TabIds
            {
                set
                {
                }
            }

            public List<PlayerGuideTab> Tabs
            {
                set
                {
                }
            }

            public PlayerGuideTopic()
            {
            }

            private string id;

            private bool enabled;

            private string topicTitleString;

            private string[] tabIds;

            private List<PlayerGuideTab> tabs;
        }

        public class PlayerGuideTab
        {
            public string Id
            {
                set
                {
                }
            }

            public string TabTitleString
            {
                set
                {
                }
            }

            public string TabImgTitleString
            {
                set
                {
                }
            }

            public string ImgPath1
            {
                set
                {
                }
            }

            public string ImgPath2
            {
                set
                {
                }
            }

            public string Redirect
            {
                set
                {
                }
            }

            public string GoBtnString
            {
                set
                {
                }
            }

            /// <summary>
            /// Paragraphs takes the paragraphs as one string, alongside ParagraphStrIds, which
            /// takes them as an array of string ids.
            /// </summary>
            public string Paragraphs
            {
                set
                {
                }
            }

            public string[] ParagraphStrIds
            {
                set
                {
                }
            }

            public PlayerGuideTab()
            {
            }

            private string id;

            private string tabTitleString;

            private string tabImgTitleString;

            private string imgPath1;

            private string imgPath2;

            private string redirect;

            private string goBtnString;

            private string[] paragraphStrIds;
        }
    }
}
