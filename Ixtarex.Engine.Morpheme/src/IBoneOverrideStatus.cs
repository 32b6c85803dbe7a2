/*
 * Exposes one read-only flag, ShouldOverride, for implementers to report.
 */
namespace Ixtarex.Engine
{
    public interface IBoneOverrideStatus    {
         bool ShouldOverride {get;}
    }
}
