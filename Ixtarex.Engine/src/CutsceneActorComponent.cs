/*
 * Adds no members to ActorComponent; it differs only by its two attributes.
 */
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
    [Component("Animation/Cutscene Actor")]
    [Scriptable]
    public class CutsceneActorComponent : ActorComponent
    {
    }
}
