/*
 * Adds no members to RoleComponent; it differs only by its two attributes.
 */
using Ixtarex.Sequences;

namespace Ixtarex.Engine
{
    [Component("Animation/Cutscene Role")]
    [Scriptable]
    public class CutsceneRoleComponent : RoleComponent
    {
    }
}
