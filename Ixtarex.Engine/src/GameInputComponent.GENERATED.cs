using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Input;
using static Ixtarex.Engine.Math;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using Vector2 = Ixtarex.Engine.Vector2;

namespace Ixtarex.Engine
{
    [ComponentAttribute("Input/Game Input", true)]
    public class GameInputComponent : Component, IBindableInput, Ixtarex.Aspects.IFastAccess
    {
        private readonly GameInput gameInput;
        private readonly List<object> inputWriters = new List<object>();
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

        /// <summary>
        /// Set by token (level 0, token 0).
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// Where this input's commit falls among the frame's bound inputs (the lowest commits first).
        /// </summary>
        public int InputCommitOrder { get; set; }

        /// <summary>
        /// Virtual so subclasses can extend the commit. The base version only forwards to
        /// gameInput.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void Commit()
        {
            this.gameInput.Commit();
        }

        /// <summary>
        /// Clears the buffered input held by gameInput.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            this.gameInput.Reset();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public GameInputComponent()
        {
            this.gameInput = new GameInput();
        }

        /// <summary>
        /// A bound source's value for the action of that name, committed with the frame.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void AddValue(string actionName, int sourceId, float value)
        {
            this.gameInput.AddValue(actionName, sourceId, value);
        }

        /// <summary>
        /// Registers a writer that sets this input's actions from code (a character's AI or replay); kept with
        /// the input for as long as it lives.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected void AddInputWriter(object writer)
        {
            this.inputWriters.Add(writer);
        }

        /// <summary>
        /// The input action of that name, which the bindings of the presets set.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InputAction GetAction(string actionName)
        {
            return this.gameInput.GetAction(actionName);
        }

        /// <summary>
        /// Only level 0 token 0 (State) is handled, and other pairs are ignored.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        void Ixtarex.Aspects.IFastAccess.SetFastValue(int token, int level, object value)
        {
            switch (level)
            {
                case 0:
                {
                    switch (token)
                    {
                        case 0:
                        {
                            this.State = (int) (value);
                            break;
                        }
                    }
                    break;
                }
            }
        }
    }
}
