using System.Collections.Generic;

using Game;

using UserInterface.Bridges.PlayerProfile.VO;
using System;

namespace UserInterface.Bridges.PlayerProfile.VO
{
    public class RewardVO : VariableObject
    {
        private string          _id;
        private RewardType      _type;
        private int             _amount;
        private int             _maxAmount;
        private GearVO          _gearVO;
        private ChampionVO      _championVO;
        private string          _iconPath;
        private SkinVO          _skin;
        private List<string>    _specialOffers;
        /// <summary>
        /// Null until IsFullScreenClaim is set; the setter itself only ever stores true or false.
        /// </summary>
        private bool?           _isFullScreenClaim;

        public string           Id                  { get { return _id; } set { Set("id", ref _id, value); } }
        public RewardType       Type                { set { Set("type", ref _type, value);} }
        public int              Amount              { get { return _amount; } set { Set("amount", ref _amount, value);} }
        public int              MaxAmount           { set { Set("maxAmount", ref _maxAmount, value);} }
        public GearVO           GearVO              { set { Set("gearVO", ref _gearVO, value);} }
        public ChampionVO       ChampionVO          { get { return _championVO; } set { Set("championVO", ref _championVO, value);} }
        public string           IconPath            { set { Set("iconPath", ref _iconPath, value);} }
        public SkinVO           Skin                { get { return _skin; } set { Set("skin", ref _skin, value);} }
        public List<string>     SpecialOffers       { get { return _specialOffers; } set { Set("specialOffers", ref _specialOffers, value);} }
        public bool             IsFullScreenClaim   { set { Set("isFullScreenClaim", ref _isFullScreenClaim, value); } }
        /// <summary>
        /// The game's reward the VO was built from (null for one built from an id).
        /// </summary>
        public LevelRewardData  anchor              { get; set; }
        /// <summary>
        /// One list shared by every instance.
        /// </summary>
        public static List<RewardType> SimpleRewardTypes = new List<RewardType>()
        {
            RewardType.RT_PLAYER_XP,
            RewardType.RT_MINOR_CREDITS,
            RewardType.RT_BASE_CREDITS,
            RewardType.RT_GEMS,
            RewardType.RT_FACTION_COINS
        };
        public RewardVO()
        {
        }

        /// <summary>
        /// A reward of that id (or type id) and amount.
        /// </summary>
        public RewardVO(string id, int amount)
        {
            this.Id = id;
            this.Amount = amount;
        }

        /// <summary>
        /// The reward of a player level's item: its id and amount, with the icon of the wallet
        /// currency of that id (none for another item).
        /// </summary>
        public static RewardVO PrepareLevelUpReward(UserInterface.Managers.RootManager root, ItemReward item)
        {
            RewardVO reward = new RewardVO(item.Id, item.Amount);
            reward.IconPath = root.Profile?.GetWalletCurrencyLocIcon(item.Id);
            return reward;
        }

        /// <summary>
        /// Copies through the setters, so each value goes through Set under its usual key. A null
        /// reward throws NullReferenceException on the first read.
        /// </summary>
        public RewardVO(RewardVO reward)
        {
            // An unset source flag becomes false here, so the copy always holds a value.
            this.IsFullScreenClaim = reward._isFullScreenClaim.GetValueOrDefault();
            this.Id = reward._id;
            this.Type = reward._type;
            this.Amount = reward._amount;
            this.MaxAmount = reward._maxAmount;
            this.GearVO = reward._gearVO;
            this.ChampionVO = reward._championVO;
            this.IconPath = reward._iconPath;
        }
    }

    public static class RewardVOExtensions
    {
        /// <summary>
        /// The view objects of the game's rewards, one a reward in order (as the inventory bridge
        /// builds them).
        /// </summary>
        public static List<RewardVO> ConvertToRewardVO(this List<LevelRewardData> rewards)
        {
            return rewards.ConvertAll(UserInterface.Bridges.PlayerProfile.InventoryBridge.Instance.BuildRewardVO);
        }
    }
}
