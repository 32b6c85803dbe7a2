namespace UserInterface
{
    /// <summary>
    /// Keys the UI looks up (localization ids, asset names).
    /// </summary>
    public static class Constants
    {
        public const string REWARDS = "REWARDS";

        // The loading screen's splash picture (LoadingHintSplash), under the hints' image folder.
        public const string ASSET_LOADING_ART_PRICE = "loadingHints/art_price.png";

        // Menus a quest redirects to (QuestBridge.MissionRedirection), by the menu's type name.
        public const string UIMENU_RECRUITMENT = "UserInterface.Menus.Gacha.Gacha";
        public const string UIMENU_GAMEMODE_SELECTION = "UserInterface.Menus.MOBA.MobaModeSelection";
        public const string UIMENU_GAMEMODEHUB = "UserInterface.Menus.MOBA.MobaModeSelection";
        public const string UIMENU_FRIENDS = "UserInterface.Menus.Social.Social";
        public const string UIMENU_SETTINGS = "UserInterface.Menus.Setting.Setting";
        public const string UIMENU_SKILLTASK = "UserInterface.Menus.Challenge.Challenge";
        public const string UIMENU_CHAMPION_SELECTION = "UserInterface.Menus.PowerUp.PowerUp";
        public const string UIMENU_CHAMPION_CHAMPIONTAB = "UserInterface.Menus.Inventory.CollectionBook";
        public const string UIMENU_COLLECTION = "UserInterface.Menus.Inventory.CollectionBook";
        public const string UIMENU_DAILY_QUEST = "UserInterface.Menus.ActivityJournal.JournalMenu";
        public const string UIMENU_PVP_BRAWL = "UserInterface.Menus.Arena.Arena";
        public const string UIMENU_COLOSSEUM = "UserInterface.Menus.Arena.Arena";
    }
}
