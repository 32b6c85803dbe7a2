/*
 * Registers the inherited replay recording and playback as a separate "LevelReplay" component,
 * adding no behavior of its own.
 */
namespace Ixtarex.Engine
{
    [Component("LevelReplay", true)]
    [KeepInHeadlessMode(true)]
    [Ixtarex.Aspects.OptInFeature("__LevelReplay__"), Ixtarex.Aspects.OptInFeatureOnlyIf("Replay")]
    public class LevelReplayComponent : ReplayComponent
    {
    }
}
