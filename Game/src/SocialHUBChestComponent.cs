/*
 * Social hub chest set up with an ID, full and empty chest objects, and collect and ready effect
 * templates. It has a Ready flag that is hidden from templates and from the property browser.
 * Scripts can subscribe to ChestCollectedEvent. It keeps references to the player profile, HUD and
 * game database, and has a handler shaped for ProfileComponent profile events.
 */
using Ixtarex.Engine;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using System;
using System.ComponentModel;
using Component = Ixtarex.Engine.Component;

namespace Game
{
    [Scriptable]
    class SocialHUBChestComponent : Component, ISocialHUBInteraction
    {
        private string _SocialChestID;
        public string SocialChestID { set {} }

        private GameObject _FullChest;
        public GameObject FullChest { set { } }

        private GameObject _EmptyChest;
        public GameObject EmptyChest { set { } }

        private string _CollectVFX = null;
        [FileName("All", "*.tx")]
        [PrePool(1, 2, false)]
        public string CollectVFX { set { } }

        private string _ReadyVFX = null;
        [FileName("All", "*.tx")]
        [PrePool(1, 2, false)]
        public string ReadyVFX { set { } }

        /// <summary>
        /// A game object, kept apart from the ReadyVFX template path string.
        /// </summary>
        private GameObject readyVFX;

        
        private bool _ready;
        [TemplateIgnore(true)]
        [Browsable(false)]
        public bool Ready
        {
            set { }
        }

        [Scriptable]
        public event EventHandler ChestCollectedEvent;

        private PlayerProfileComponent playerProfile;
        private HudComponent hud;
        private GameDatabase gameDatabase;

        protected override void OnCreate()
        {

        }

        public override void OnPostStart()
        {

        }

        private void ProfileLoaded(IRoutedEventNode sender, ProfileComponent.ProfileEventArgs e)
        {

        }

        public override void OnUpdate()
        {

        }

        public void Interact()
        {
        }

        private bool collecting = false;
        private void UpdateVisual()
        {

        }

        public override void OnStop()
        {
        }
    }
}
