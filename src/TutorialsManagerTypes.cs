public partial class TutorialsManager
{
    public enum Mode
    {
        NONE,
        WAITING,
        STARTING_TUTORIAL,
        IN_TUTORIAL,
        ALL_COMPLETED
    }

    /// <summary>
    /// The loops in LoadTutorialProgress and Reset walk raw values 0..32, so order and count
    /// matter: append new entries before LAST_ITEM and raise those bounds. Names must match the
    /// Tutorial* classes and the saved progress keys.
    /// </summary>
    public enum Tutorial
    {
        NONE,
        TheGreatEscape,
        TheGreatDefense,
        UpgradingDistillery,
        ConstructingGoldStorage,
        HiringFirstBatchOfScallywags,
        FirstEvilPirateCampRaid,
        ConstructingTavern,
        Missions,
        RepairingLighthouse,
        TipImmunity,
        TipBlacksmith,
        TipDefencesBuildingWalls,
        TipLeader,
        TipLeaderDied,
        TipFacebook,
        TipBadAttacker,
        TipWorseAttacker,
        TipWorstAttacker,
        TipBadDefender,
        TipWorseDefender,
        TipWorstDefender,
        TipClubbersInCombat,
        TipScoundrelsInCombat,
        TipLighthouseFirstTime,
        TipMadAlchemistFirstTime,
        StPatrick,
        Sea4Consumable,
        BombardmentConsumable,
        MadAlchemist,
        Easter,
        ShowMeHow,
        RifleTower,
        LAST_ITEM,
        /// <summary>
        /// Not a tutorial: the last stage of the progress bar, which the mission-limit tutorial
        /// fills. It lies past LAST_ITEM so the loops over tutorials never reach it.
        /// </summary>
        MissionLimit
    }

    /// <summary>
    /// The loops cover 0..4; new hints need a HintManager* class and a raised bound.
    /// </summary>
    public enum Hint
    {
        NONE,
        CollectGold,
        CollectRum,
        DragMe,
        DailyCardGame,
        LAST_ITEM
    }

    public enum HintStyle
    {
        NONE,
        TAP,
        DRAG
    }
}
