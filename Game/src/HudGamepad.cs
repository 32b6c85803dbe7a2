/*
 * Represents the HUD's on-screen controls as an IInputDevice whose inputs are named by
 * InputSource, with each stick split into four half-axis sources. Per-source state lives in a
 * dictionary of ChangeNotifier objects, each holding a listener delegate and the last value seen.
 * InputChange values pair a source with a value and fill the two change queues. Binding ties one
 * InputSource to a list of records, each pairing a listener with a HudGamepad. Connection state is
 * split: the public IsConnected is constant true, while the interface's IsConnected reads and
 * writes a DeviceConnection created once per instance.
 */
using Ixtarex.Aspects;
using Ixtarex.Collections;
using Ixtarex.Engine;
using Ixtarex.Engine.Input;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Game
{
    /// <summary>
    /// Implements IInputDevice with both a public IsConnected and an explicit interface
    /// IsConnected, so the value a caller gets depends on whether it holds a HudGamepad reference
    /// or an IInputDevice reference.
    /// </summary>
    public class HudGamepad : IInputDevice
    {
        /// <summary>
        /// Initial capacity 24 matches the 24 InputSource members (MovePositiveX = 0 through
        /// LockSkill = 23), so one notifier per source fits without the dictionary resizing.
        /// </summary>
        private readonly Dictionary<InputSource, ChangeNotifier> notifiers = new Dictionary<InputSource, ChangeNotifier>(24);
        /// <summary>
        /// Both change queues start with room for eight InputChange entries and grow past that as
        /// needed; because InputChange is a struct, each enqueued entry is a copy.
        /// </summary>
        private readonly Queue<InputChange> changeQueue = new Queue<InputChange>(8);
        private readonly Queue<InputChange> uniqueTempChangeQueue = new Queue<InputChange>(8);
        private bool forceSkillStickUpdate;
        private GamepadSettings settings;

        //-----------------------------------------------------------------------------------------
        public enum InputSource
        {
            /// <summary>
            /// The explicit zero fixes the numbering, since each later member counts up by one: the
            /// move half-axes take 0 to 3 and the skill-stick half-axes take 4 to 7.
            /// </summary>
            MovePositiveX = 0,
            MoveNegativeX,
            MovePositiveY,
            MoveNegativeY,

            SkillPositiveX,
            SkillNegativeX,
            SkillPositiveY,
            SkillNegativeY,
            /// <summary>
            /// FirstSkill (8) through AutoAttackSkill (13) must stay consecutive and in this order,
            /// because HudGamepadComponent.UpdateSkillButton turns them into a skill HUD position
            /// by subtracting FirstSkill. ThirdSkill gives 10 - 8 = 2 and AutoAttackSkill gives 5,
            /// so inserting a member here shifts every position after it.
            /// </summary>
            FirstSkill,
            SecondSkill,
            ThirdSkill,
            FourthSkill,
            FifthSkill,
            AutoAttackSkill,
            /// <summary>
            /// Every source from here on lies past AutoAttackSkill, so the component's skill-button
            /// path never starts a skill for them, even for those its HUD button map reaches.
            /// </summary>
            MOBAAutoAttackMinion,
            MOBAAutoAttackTower,
            Pause,
            AutoMode,
            /// <summary>
            /// MovingSkill and Moving have no HudSkillButtonId mapped to them in
            /// HudGamepadComponent's button map.
            /// </summary>
            MovingSkill,
            Moving,
            InCancelZone,
            CancelSkill,
            InLockZone,
            LockSkill,
        }

        //-----------------------------------------------------------------------------------------
        public bool IsConnected
        {
            // NoInlining stops the JIT from inlining these accessors and methods, so each one
            // stays a real call.
            [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Constant true, so it does not depend on Connection; code that holds an
                // IInputDevice reference gets Connection's flag instead.
                return true;
            }
        }

        /// <summary>
        /// Get-only auto-property initialized once per instance, so the interface IsConnected
        /// getter and setter and CheckDeviceConnected all share one DeviceConnection.
        /// </summary>
        DeviceConnection IInputDevice.Connection { get; } = new DeviceConnection();

        bool IInputDevice.IsConnected
        {
            [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The cast is needed because Connection is implemented explicitly and cannot be
                // reached by name on the class.
                return ((IInputDevice)this).Connection.IsConnected;
            }

            [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                ((IInputDevice)this).Connection.IsConnected = value;
            }
        }

        /// <summary>
        /// Hands Connection.Check this device together with the public IsConnected, which is true
        /// in every case, not the interface flag.
        /// </summary>
        [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
        public void CheckDeviceConnected()
        {
            ((IInputDevice)this).Connection.Check(this, IsConnected);
        }

        public event EventHandler InputReceived
        {
            [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
            add
            {

            }

            [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
            remove
            {

            }
        }

        [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
        public HudGamepad(GamepadSettings settings)
        {
        }

        //-----------------------------------------------------------------------------------------
        [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
        public void Dispatch(Time dt)
        {
        }

        //-----------------------------------------------------------------------------------------
        [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
        public void DispatchChanges()
        {

        }

        //-----------------------------------------------------------------------------------------
        [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
        public void ResetSkillStick()
        {
        }

        //-----------------------------------------------------------------------------------------
        [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
        public void SetMove(Vector2 value)
        {

        }

        //-----------------------------------------------------------------------------------------
        [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
        public void SetSkillStick(Vector2 value)
        {

        }

        //-----------------------------------------------------------------------------------------
        [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
        public void SetInputSource(InputSource input, bool pressed)
        {

        }

        [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
        private void OnInputChanged(InputSource input, float value)
        {

        }

        [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateSticks()
        {

        }

        [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
        private void AddListener(InputSource input, Action<float> onChanged)
        {

        }

        [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
        private void RemoveListener(InputSource input, Action<float> onChanged)
        {

        }

        /// <summary>
        /// Immutable pair of a source and its value: both fields are readonly and assigned only in
        /// the constructor, so a queued change cannot be altered after it is enqueued.
        /// </summary>
        private struct InputChange
        {
            public readonly InputSource Input;
            public readonly float Value;

            [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
            public InputChange(InputSource input, float value)
            {
                Input = input;
                Value = value;
            }
        }

        /// <summary>
        /// Holds the listener delegate for one InputSource and the last value recorded for it.
        /// </summary>
        private class ChangeNotifier
        {
            private Action<float> onChanged;
            private float lastValue;

            public event Action<float> OnChanged
            {
                [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
                add
                {
                }
                [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
                remove
                {
                }
            }

            public bool HasBinding
            {
                get
                {
                    return false;
                }
            }

            //-----------------------------------------------------------------------------------------
            [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
            public void NotifyChange(float newValue)
            {
            }

            /// <summary>
            /// Reads return lastValue; the setter is private, so only the notifier itself can
            /// change the stored value.
            /// </summary>
            public float LastValue
            {
                [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
                get
                {
                    return lastValue;
                }
                [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
                private set
                {

                }
            }
        }

        /// <summary>
        /// Keeps the bound InputSource in a readonly field fixed by the constructor, next to a
        /// private list of listener records.
        /// </summary>
        public class Binding : IInputSourceBinding
        {
            public readonly InputSource InputSource;
            /// <summary>
            /// Starts empty; being private and readonly, the list instance is never replaced and
            /// belongs to this binding alone.
            /// </summary>
            private readonly List<BindingRecord> bindingRecords = new List<BindingRecord>();

            //-----------------------------------------------------------------------------------------
            [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
            public Binding(InputSource source)
            {
                this.InputSource = source;
            }

            //-----------------------------------------------------------------------------------------
            [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
            public void Bind(IInputDevice device, Action<float> action)
            {
            }

            [NotGLWrapped, MethodImpl(MethodImplOptions.NoInlining)]
            public void UnbindAll()
            {
            }

            /// <summary>
            /// Pairs a float listener with the HudGamepad it is attached to.
            /// </summary>
            private class BindingRecord
            {
                public Action<float> ActionListener;
                public HudGamepad HudGamepad;
            }
        }
    }
}
