/*
 * Declares an empty public class with no members in the Tracking namespace.
 */
using Tracking;

namespace Tracking
{
    public class TrackingDll {}
}
