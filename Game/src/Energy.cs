/*
 * Energy defines a refillable resource: its id, icon, category, localization id and refill rate,
 * all loaded from data. The interface methods return these properties as they are, and the 2D icon
 * comes from a path built under the currency icon folder.
 */
using System.Runtime.CompilerServices;
using Ixtarex.Engine;

namespace Game
{
    public class Energy : IRefillable, IHasId<string>, IHas2DIcon
    {
        /// <summary>
        /// Only Energy has an explicit value, so EnergyPVP is 1 and EnergySNK is 2; inserting a
        /// member between them renumbers the ones after it.
        /// </summary>
        public enum Type
        {
            Energy = 0,
            EnergyPVP,
            EnergySNK,
        };

        /// <summary>
        /// MetaComponent keys its Energies dictionary by this value, so a duplicate or null Id
        /// makes ToDictionary throw while loading.
        /// </summary>
        public string Id { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string Icon { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public Type Category { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string LocId { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// Together with the next property this sets the refill rate, e.g. 300 seconds with 1 per
        /// interval gives 12 units an hour.
        /// </summary>
        public float RefillIntervalInSeconds { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public float RefillAmountPerInterval { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// Energy icons share the currency icon folder.
        /// </summary>
        public string EffectiveIconPath { [MethodImpl(MethodImplOptions.NoInlining)] get { return Icon == null ? null : AssetPaths.CurrencyUIImage_DirectoryName + @"Icons/" + Icon; } }

        /// <summary>
        /// Returns the stored value as is; nothing here checks that the interval is positive.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetRefillIntervalInSeconds() { return RefillIntervalInSeconds; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public float GetRefillAmountPerInterval() { return RefillAmountPerInterval; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetId() { return Id; }

        /// <summary>
        /// Returns null when Icon is null; for an Icon of "x.png" it returns the currency folder
        /// followed by "Icons/x.png".
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Get2DIcon() { return EffectiveIconPath; }
    }
}
