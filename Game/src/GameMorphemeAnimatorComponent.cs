using System;
using System.Collections.Generic;
using Ixtarex.Engine;
using Ixtarex.Sequences;

namespace Game
{
/// <summary>
/// Subclasses map their enums to Morpheme ids through the two abstract lookups. Every setter below
/// goes through them.
/// </summary>
public abstract class GameMorphemeAnimatorComponent<ControlParameterEnum, MessageEnum> : GameMorphemeAnimatorComponent
{
    #region MORPHEME
    protected List<int> morphemeIds = null;
    protected List<int> morphemeMessages = null;

    /// <summary>
    /// Occurs when [Morpheme message sent event].
    /// </summary>
    public event EventHandler<MessageEnum> MorphemeMessageSentEvent;

    static GameMorphemeAnimatorComponent()
    {
    }

    protected abstract int GetMessageID(MessageEnum message);

    protected abstract int GetControlParameterID(ControlParameterEnum controlParameter);

    #endregion // MORPHEME

    #region COMPONENT

    protected virtual void SetupSerializationValue(ControlParameterEnum morphemeID)
    {
    }

    #endregion // COMPONENT

    #region NODE

    #region INIT

    /// <summary>
    /// This empty override means the base version does not run for this type.
    /// </summary>
    public override void InitNodeId()
    {
    }

    public override void InitNetworkSerialization()
    {
    }

    #endregion // INIT


    /// <summary>
    /// Sends the morpheme message.
    /// </summary>
    /// <param name="msgID">The MSG ID.</param>
    [Scriptable]
    public virtual void SendMorphemeMessage(MessageEnum msgID)
    {
        // The id is looked up first, so a failing lookup stops the event from being raised.
        Morpheme.SendMessage(GetMessageID(msgID));

        // The event is null when nothing is subscribed.
        if (MorphemeMessageSentEvent != null)
            MorphemeMessageSentEvent(this, msgID);
    }

    /// <summary>
    /// Sets the float parameter.
    /// </summary>
    /// <param name="param">The parameter.</param>
    /// <param name="value">The value.</param>
    [Scriptable]
    public void SetFloat(ControlParameterEnum param, float value)
    {
        Morpheme.SetFloat(GetControlParameterID(param), value);
    }
    [Scriptable]
    public void SetInt(ControlParameterEnum param, int value)
    {
        // Ints are stored as floats. Values above 2^24 lose precision, e.g. 16777217 is stored as
        // 16777216.
        Morpheme.SetFloat(GetControlParameterID(param), value);
    }

    [Scriptable]
    public void SetBool(ControlParameterEnum param, bool value)
    {
        // Bools are encoded as 1.0 for true and 0.0 for false.
        Morpheme.SetFloat(GetControlParameterID(param), value ? 1.0f : 0.0f);
    }

    [Scriptable]
    public void SetVector3(ControlParameterEnum param, Vector3 value)
    {
        Morpheme.SetVector3(GetControlParameterID(param), value);
    }

    /// <summary>
    /// Pushes the message to the network, as SendMorphemeMessage does.
    /// </summary>
    public void PushMessage(MessageEnum msgID)
    {
        SendMorphemeMessage(msgID);
    }

    /// <summary>
    /// Pushes the control parameter's value to the network, as SetFloat does.
    /// </summary>
    public void PushMorpheme(ControlParameterEnum param, float value)
    {
        SetFloat(param, value);
    }

    #endregion // NODE
}

/// <summary>
/// This non-generic base lets callers hold any animator without knowing its enum types.
/// </summary>
public abstract class GameMorphemeAnimatorComponent : MorphemeCharacterAnimatorComponent
{
    #region ANIMATION
    internal abstract bool IsGameplay { get; }

    internal abstract ISkillAnimator SkillAnimator { get; }
    #endregion // ANIMATION

    #region MORPHEME NODE

    #region ACTIONS

    public abstract void InterruptAnimation();
    #endregion // ACTIONS

    #endregion // MORPHEME NODE

    /// <summary>
    /// Revive must be implemented. Death, hurt and victory do nothing unless overridden.
    /// </summary>
    internal abstract void OnRevive(bool forceRevive = false);
    internal virtual void OnDeath(Vector3 killingBlow, bool useRagdoll) { }
    internal virtual void OnHurt(SkillDamageComponent skillDamage, Vector3 hitDirection) { }
    internal virtual void OnVictory() { }

    /// <summary>
    /// Posts the named event to the animation network, as the message of that name.
    /// </summary>
    public void PostEvent(string eventName)
    {
        Morpheme.SendMessage(Morpheme.GetMessageId(eventName));
    }

    /// <summary>
    /// Raised when the animation the animator was sent to ends.
    /// </summary>
    public event EventHandler AnimationEnded;

    /// <summary>
    /// The movement the animation follows, as the character last gave it: its direction, base
    /// speed and the buff and skill speed modifiers.
    /// </summary>
    internal Vector2 MoveVector { get; private set; }
    internal float BaseMoveSpeed { get; private set; }
    internal float BuffedMoveSpeedModifier { get; private set; }
    internal float SkillMoveSpeedModifier { get; private set; }

    internal virtual void UpdateMovement(Vector2 moveVector, float baseMoveSpeed, float buffedMoveSpeedModifier, float skillMoveSpeedModifier)
    {
        MoveVector = moveVector;
        BaseMoveSpeed = baseMoveSpeed;
        BuffedMoveSpeedModifier = buffedMoveSpeedModifier;
        SkillMoveSpeedModifier = skillMoveSpeedModifier;
    }

}
}
