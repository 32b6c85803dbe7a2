/*
 * Popup built with a champion and its skill-ups. It clears its title when shown and, on any touch
 * end on itself, pops the menu stack with PopAllAbove(null).
 */
namespace UserInterface.Menus.PowerUp.Controls
{
    using System.Collections.Generic;
    using Game;
    using Ixtarex.Aspects;
    using Ixtarex.Engine;
    using Ixtarex.Engine.UI.Flash.Display;
    using Ixtarex.Engine.UI.Flash.Events;
    using Ixtarex.Util;
    using UserInterface.Bridges.PlayerProfile.VO;
    using UserInterface.Components;
    using UserInterface.Utilities;

    public class ChampionSkillUpPopUp : PopUp
    {
        private List<SkillVO> _skillUps;
        private ChampionVO _championVo;

        private TextBase tf_title;

        public ChampionSkillUpPopUp(ChampionVO championVo, List<SkillVO> skillUps) : base()
        {
            // Keeps a reference to the caller's list, not a copy.
            _skillUps = skillUps;
            _championVo = championVo;
        }
        public override void Show()
        {
            base.Show();
            tf_title.Text = "";
        }


        protected override void RegisterEventListeners()
        {
            base.RegisterEventListeners();
            // TouchEnd is subscribed on the popup itself, so a tap anywhere on it closes it.
            TouchEnd += CloseBtnTouchEndHandler;
        }

        protected override void UnregisterEventListeners()
        {
            base.UnregisterEventListeners();
            TouchEnd -= CloseBtnTouchEndHandler;
        }

        private void CloseBtnTouchEndHandler(object sender, Ixtarex.Engine.UI.Flash.Display.TouchEventArgs touchEvent)
        {
            UserInterface.Managers.RootManager.Instance.MenuStack.PopAllAbove(null);
        }

        private void OnDisposeTweenComplete(Ixtarex.Engine.UI.Animation.Tween.ITween tween, object param)
        {
            base.Dispose();
        }

        private void OnCloseTweenComplete(Ixtarex.Engine.UI.Animation.Tween.ITween tween, object param)
        {
            // Asks the parent menu to remove its popup once the close tween completes.
            this.ParentMenu.RemovePopUp();
        }
    }
}
