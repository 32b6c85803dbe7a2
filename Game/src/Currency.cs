/*
 * Currency holds one wallet currency's definition: its id, localization key, icon, category,
 * limits and the pack offered when the player is short. CurrencyCost is an amount of a currency by
 * id, parsed from "Id:Amount" text.
 */
using System;
using System.Runtime.CompilerServices;
using Ixtarex.Collections;
using Ixtarex.Engine;

namespace Game
{
    public class Currency : IHasId<string>, IHas2DIcon
    {
        /// <summary>
        /// Count is listed last, so its value (30) equals the number of members before it, None
        /// included.
        /// </summary>
        public enum Type
        {
            None = 0,
            Soft,
            Hard,
            Social,
            Pvp,
            Event,
            Gacha,
            Essence,
            Shard,
            Potion,
            Exp,
            Outfit,
            GuildCurrency,
            ChaosOrb,
            ChaosOrbShard,
            Point,
            Guildwar,
            WarToken,
            MysteriousShard,
            SNK,
            JokerShard,
            SummoningStone,
            RareStone,
            RareShard,
            Free,
            BronzeSkull,
            SilverSkull,
            GoldSkull,
            SpeedStone,
            SpeedShard,
            Count
        }
        
        public string Id { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string LocId { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string Icon { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int Value { get; [MethodImpl(MethodImplOptions.NoInlining)] private set; }
        public Type Category { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public string SubCategory { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int WeeklyLimit { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int MaximumAmount { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        /// <summary>
        /// The shop pack offered when the player has not enough of this currency (null: none).
        /// </summary>
        public string NECPackId { get; set; }
        /// <summary>
        /// Null when Icon is null. Otherwise the currency UI directory plus "Icons/" plus Icon,
        /// e.g. Icon "gem.png" gives that directory followed by "Icons/gem.png".
        /// </summary>
        public string EffectiveIconPath { [MethodImpl(MethodImplOptions.NoInlining)] get { return Icon == null ? null : AssetPaths.CurrencyUIImage_DirectoryName + @"Icons/" + Icon; } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetId() { return Id; }

        /// <summary>
        /// Returns the full path from EffectiveIconPath, not the bare Icon name that
        /// Shard.Get2DIcon returns.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string Get2DIcon() { return EffectiveIconPath; }
    }

    public class CurrencyCost
    {
        public string Id { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }
        public int Amount { get; [MethodImpl(MethodImplOptions.NoInlining)] set; }

        /// <summary>
        /// A cost written "Id:Amount" (e.g. "Gem:50"); a text without an amount costs 0 of its id.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static CurrencyCost Parse(string text)
        {
            // Null text becomes empty, and splitting "" yields one empty part, so the cost comes
            // out as Id "" with Amount 0.
            string[] parts = (text ?? string.Empty).Split(':');
            // Surrounding spaces are trimmed, so " Gold : 12 " gives Id "Gold" and Amount 12.
            // Parts after the second are ignored ("Gem:50:x" costs 50). A non-numeric amount makes
            // int.Parse throw. Invariant culture keeps parsing the same in every locale.
            return new CurrencyCost { Id = parts[0].Trim(), Amount = parts.Length > 1 ? int.Parse(parts[1].Trim(), System.Globalization.CultureInfo.InvariantCulture) : 0 };
        }
    }
}
