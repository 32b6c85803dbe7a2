/*
 * A sequence block that plays a clip on a CinematicComponent. It resolves the instance field by
 * device level, using the high-end field on high-end devices and the low-end field otherwise. Run
 * responds only to InConnection. It gives the component this script context when the component is
 * not already in that script, copies clipName and loop to the component, and awaits OnPlayAsync. A
 * cancelled play terminates the run, and any other result continues through OutConnection. Setting
 * the class or instance fields raises their change events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtarex.Engine;
using Ixtarex.Sequences;
using Ixtarex.Util;
using Connection = Ixtarex.Sequences.Connection;

namespace Game.SequenceBlocks;

[SequenceBlock("LOD Cinematic", "Action")]
class LODCinematicBlock : ActionBlock
{
    IScriptContext eventContext;

    EventHandler<EventArgs> changedClassNameEvent;

    public event EventHandler<EventArgs> ClassNameChanged
    {
        add { changedClassNameEvent += value; }
        remove { changedClassNameEvent -= value; }
    }

    EventHandler<EventArgs> changedInstanceNameEvent;

    public event EventHandler<EventArgs> InstanceNameChanged
    {
        add { changedInstanceNameEvent += value; }
        remove { changedInstanceNameEvent -= value; }
    }

    public event EventTriggeredEventHandler EventTriggered;

    string clipName;

    bool loop;

    protected ClassField className;

    [BlockProperty]
    public ClassField ClassName
    {
        get { return className; }
        protected set
        {
            className = value;
            OnClassNameChanged();
        }
    }

    protected InstanceField highEndInstanceName;

    [BlockProperty]
    public InstanceField HighEndInstanceName
    {
        get { return highEndInstanceName; }
        protected set
        {
            highEndInstanceName = value;
            OnInstanceNameChanged();
        }
    }
    
    protected InstanceField lowEndInstanceName;

    [BlockProperty]
    public InstanceField LowEndInstanceName
    {
        get { return lowEndInstanceName; }
        protected set
        {
            lowEndInstanceName = value;
            OnInstanceNameChanged();
        }
    }
    /// <summary>
    /// Re-evaluated on every read from the device level. Both instance fields should
    /// therefore be set for the block to work on either tier.
    /// </summary>
    InstanceField InstanceName => TagLODComponent.MasterLevel >= TagLODComponent.DeviceLevel.HighEnd ? HighEndInstanceName: LowEndInstanceName;

    protected CinematicComponent cinematicComponent;

    [BlockProperty]
    [Choice("Clip_Values")]
    public string ClipName
    {
        set
        {
            clipName = value;
            OnChanged();
        }
    }

    [BlockProperty]
    public bool Loop
    {
        set
        {
            loop = value;
            OnChanged();
        }
    }

    /// <summary>
    /// Supplies the choices for ClipName, keyed by clip name. When there is no component, it
    /// returns an empty dictionary. ToDictionary throws if two clips share a name.
    /// </summary>
    protected Dictionary<string, object> Clip_Values => cinematicComponent != null ? cinematicComponent.Clips.ToDictionary(clip => clip.Name, clip => (object)clip) : new Dictionary<string, object>();
    
    public Connection InConnection { get; private set; }
    public Connection InputInstanceConnection { get; private set; }
    public Connection OutConnection { get; private set; }
    public Connection EndOfClipConnection { get; private set; }
    public Connection OutInstanceConnection { get; private set; }
    

    public LODCinematicBlock()
    {
    }

    public override void Init(IScriptContext context)
    {
    }

    public override async void Run(Connection input, IScriptContext context, RunResult result)
    {
        // Any input other than InConnection is ignored and leaves result unchanged.
        if (input != InConnection)
            return;

        if (!cinematicComponent.IsContainedInScriptSafely(context))
        {
            // The component is given this script context only when it is not already safely
            // contained in it.
            cinematicComponent.EventContext = context;
        }
        
        // These are copied just before playing, so changes made after this Run apply on the next
        // play.
        cinematicComponent.ClipName = clipName;
        cinematicComponent.Loop = loop;

        // ConfigureAwait(true) resumes on the captured context before result is written.
        switch (await cinematicComponent.OnPlayAsync().ConfigureAwait(true))
        {
            case SequenceCallbackResult.Cancelled:
                result.setTerminate();
                break;
            default:
                result.NextConnection = OutConnection;
                break;
        }
    }
    public override void OnStop(IScriptContext context)
    {
    }
    void Cinematic_Stop(object sender, EventArgs e)
    {
        // Reports the end of a clip through EndOfClipConnection with an empty value map.
        EventTriggered?.Invoke(this, new EventTriggeredEventArgs(EndOfClipConnection, null, new Dictionary<Connection, object>()));
    }
    protected virtual void OnInstanceNameChanged()
    {
        changedInstanceNameEvent?.Invoke(this, new EventArgs());
    }

    protected virtual void OnClassNameChanged()
    {
        changedClassNameEvent?.Invoke(this, new EventArgs());
    }

    /// <summary>
    /// InstanceName is resolved each time the text is read, so the text follows the current device
    /// level. When the field is null, the name part is empty.
    /// </summary>
    public override string Text => $"{InstanceName?.Value} PlayCinematic \"{clipName}\"";
}
