using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Ixtarex;
using Ixtarex.Aspects;
using Ixtarex.Engine;
using Ixtarex.Engine.Input;
using Ixtarex.Engine.Math;
using Ixtarex.Logs;
using Ixtarex.Sequences;
using Ixtarex.Templates;
using Ixtarex.Util;
using RectangleF = Ixtarex.Engine.Math.RectangleF;
using Vector2 = Ixtarex.Engine.Math.Vector2;

namespace Ixtarex.Engine
{
    [ComponentAttribute("Input/Game Input", true)]
    public class GameInputComponent : Component, IBindableInput, Ixtarex.Aspects.IFastAccess
    {
        private readonly GameInput gameInput;
        private static Dictionary<FastTokenKey, int> __FastAccessMap;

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
