/*
 * Describes one shard kind by id, localization key, icon, category and weekly limit. It exposes
 * its id and icon through the IHasId and IHas2DIcon interfaces.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
    public class Shard : IHasId<string>, IHas2DIcon
    {
        /// <summary>
        /// Count is last, so its value, 2, equals the number of members before it.
        /// </summary>
        public enum Type
        {
            None = 0,
            Champion,
            Count
        };

        public string Id { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string LocId { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string Icon { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public Type Category { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int WeeklyLimit { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetId() { return Id; }

        /// <summary>
        /// Returns Icon as stored, with no directory prefix.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Get2DIcon() { return Icon; }
    }
}
