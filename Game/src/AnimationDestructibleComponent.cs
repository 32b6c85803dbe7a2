/*
 * Breaks a destructible object through an IAnimator on the same object. Activation first copies
 * the four animation settings into animator inputs, then runs the base break. While started, the
 * component listens to the animator's events. When a clip ends whose name contains
 * "destructiontile" or "destructionwall", it disables the parent object. For walls it also pulses
 * an input on the parent's animator and disables this object once it carries a tweener. Every
 * disable is posted to World.Context and not done inside the animator callback.
 */
using Ixtarex.Engine;
using Ixtarex.Sequences;
using System.Collections.Generic;

namespace Game
{
    [Ixtarex.Engine.ComponentAttribute("Objects/AnimationDestructible")]
    [Ixtarex.Sequences.ScriptableAttribute]
    internal class AnimationDestructibleComponent : DestructibleComponent, Ixtarex.Aspects.IFastAccess
    {

        public string BeginAnimation { set; private get; }
        public string IdleAnimation { set; private get; }
        public string DestructionAnimation { set; private get; }
        public bool DestroyDestructibleAfterDestructionAnimation { set; private get; }

        /// <summary>
        /// Fetched again in OnStart, OnStop and ActivateDestructible, so it holds whatever animator
        /// the object has at the last of those calls.
        /// </summary>
        private IAnimator animator;

        private static Dictionary<Ixtarex.Aspects.FastTokenKey, int> __FastAccessMap;

        public override void OnStart()
        {
            base.OnStart();

            if (GameObject.TryGetComponent(out animator))
            {
                animator.EventHandlers += AnimatorEventHandlers;
            }
        }

        public override void OnStop()
        {
            base.OnStop();

            // The animator is looked up again so the handler added in OnStart is removed from the
            // same component.
            if (GameObject.TryGetComponent(out animator))
            {
                animator.EventHandlers -= AnimatorEventHandlers;
            }
        }

        private void AnimatorEventHandlers(object sender, AnimatorEventArgs e)
        {
            // The name is read only when the sender is an EmbeddedAnimatorComponent. Any other
            // sender gives an empty string, both Contains checks fail and nothing happens.
            string stateName = (sender as EmbeddedAnimatorComponent)?.CurrentClipName ?? string.Empty;

            if (e.Name == AnimatorEventArgs.ClipEnd)
            {
                if (stateName.Contains("destructiontile"))
                {
                    // The parent is captured in a local so the posted action disables the object
                    // that was the parent when the clip ended.
                    var objToDisable = GameObject.Parent;

                    World.Context.Post((x) =>
                    {
                        objToDisable.Enabled = false;
                    }, objToDisable);
                }

                // This check is independent of the one above, so a clip name containing both words
                // runs both branches.
                if (stateName.Contains("destructionwall"))
                {
                    const string key = "DestructibleDestructionAnimationDone";
                    var objToDisable = GameObject.Parent;
                    var otherObjToDisable = GameObject;
                    IAnimator anim = null;
                    TweenerComponent tween = null;

                    // The input is set now and cleared only when the posted action runs. It
                    // therefore stays true until World.Context executes that action, which also
                    // disables the parent.
                    if (GameObject.Parent.TryGetComponent(out anim))
                    {
                        anim.SetInput(key, true);

                        World.Context.Post((x) =>
                        {
                            anim.SetInput(key, false);
                            objToDisable.Enabled = false;
                        }, objToDisable);
                    }

                    // ActivateDestructible adds a TweenerComponent, so once the object has been
                    // activated that way this branch disables it.
                    if (GameObject.TryGetComponent(out tween))
                    {
                        World.Context.Post((x) =>
                        {
                            otherObjToDisable.Enabled = false;
                        }, otherObjToDisable);
                    }
                }
            }
        }

        public override void ActivateDestructible(Vector3 impulseDirection)
        {
            // The inputs are written before the base call, and the isDead guard lives in the base
            // method. A second activation therefore still rewrites the inputs, although the base
            // break returns early.
            if (GameObject.TryGetComponent<IAnimator>(out animator))
            {
                animator.SetInput("BeginAnimation", BeginAnimation);

                animator.SetInput("IdleAnimation", IdleAnimation);

                animator.SetInput("DestructionAnimation", DestructionAnimation);

                animator.SetInput("DestroyDestructibleAfterDestructionAnimation", DestroyDestructibleAfterDestructionAnimation);
            }

            base.ActivateDestructible(impulseDirection);
        }
    }
}
