/// <summary>
/// Shared numbered lists for units, buildings, upgrades, buff yields, colony difficulty, errors,
/// game states, tutorial highlight targets, HUD elements and guides, with no logic of their own.
/// Members given an explicit number keep it whatever their position. The others take 0, 1, 2 and so
/// on in declaration order, so inserting or moving such a member shifts every later value. Most
/// lists start with a zero member, NONE or ERROR_NONE, which is what an unassigned field of that
/// type holds.
/// </summary>
public enum UnitTypes
{
	/// <summary>
	/// Numbers run from 0 to 40 with no gaps, and changing one remaps any integer already held as
	/// this type.
	/// </summary>
	NONE = 0,
	SCALLYWAG = 1,
	SCOUNDRELL = 2,
	CLUBBER = 3,
	CRAZY_CANNONEER = 4,
	COLONIAL_MELEE = 5,
	COLONIAL_RANGED = 6,
	LEADER_WALKER_LE_PLANC = 7,
	LEADER_CAPTAIN_JACK_BARREL = 8,
	CANNON_UNIT = 9,
	CATAPULT_UNIT = 10,
	ZEPPELIN = 11,
	RAFT_SHIP = 12,
	HEDGEHOG_SHIP = 13,
	PISTOLIER = 14,
	MARKSMEN = 15,
	SHOTGUNNER = 16,
	ROCKETEER = 17,
	NEMOSIS_SHIP = 18,
	RINGMASTER_SHIP = 19,
	SABRE_SWINGERS = 20,
	DAGGER_THROWER = 21,
	SUMO_FIGHTER = 22,
	STINK_BOMBER = 23,
	EAGLE_SHIP = 24,
	SHARK_SHIP = 25,
	JOLIE_ROGERS = 26,
	SALADIN_BLACK = 27,
	LONGSHOT_JACK = 28,
	CAPTAIN_BIGSHOTT = 29,
	EVIL_SCALLYWAG = 30,
	EVIL_SCOUNDREL = 31,
	EVIL_CLUBBER = 32,
	EVIL_SEADOG = 33,
	EVIL_CANNON = 34,
	LEADER_BREWMASTER_BOB = 35,
	LEADER_MADAME_JUJU = 36,
	LEADER_MAXWELL = 37,
	SAPPER = 38,
	FIRST_MAID = 39,
	CALICO_KONG = 40
}
public enum UpgradeType
{
	/// <summary>
	/// Numbered implicitly, so Hitpoints is 0 and UnitDamage is 6.
	/// </summary>
	Hitpoints,
	Damage,
	MovementSpeed,
	SpecialPassive,
	SpecialActive,
	BuildingDamage,
	UnitDamage
}
public enum buffYieldType
{
	/// <summary>
	/// NONE is 0, the value a new field of this type starts with, and RUM_PRODUCTION_BOOST is 10.
	/// </summary>
	NONE,
	RESOURCE_HEALTH,
	WALLS_HEALTH,
	DEFENSIVE_TOWER_DAMAGE,
	UNIT_HEALTH,
	UNIT_DAMAGE,
	RAID_GOLD,
	RAID_RUM,
	RESOURCES_LOST,
	GOLD_PRODUCTION_BOOST,
	RUM_PRODUCTION_BOOST
}
public enum eBuildingType
{
	NONE = 0,
	MANSION = 1,
	DOCKS = 2,
	SHIPYARD = 3,
	BASIC_BARRACKS = 4,
	SHOOTING_RANGE = 5,
	TAVERN = 6,
	GOLD_STORAGE = 7,
	RUM_STORAGE = 8,
	CARPENTER = 9,
	ARCHER_TOWER = 10,
	CANNON_TOWER = 11,
	DISTILLERY = 12,
	BROKEN_LIGHTHOUSE = 13,
	LIVING_QUARTERS = 14,
	WALL = 15,
	SICK_HOUSE = 16,
	WELL = 17,
	FORTRESS = 18,
	VOLCANO = 19,
	LIGHTHOUSE = 20,
	WORKSHOP = 21,
	BLACKSMITH = 22,
	RIFLE_TOWER = 23,
	DUAL_PISTOL_TOWER = 24,
	ANTI_AIR_TOWER = 25,
	HARPOON_TOWER = 26,
	COCONUT_CANNON = 27,
	TRISKULLER_TOWER = 28,
	MORTAR_TOWER = 29,
	VOODOO_TOWER = 30,
	SLOWDOWN_TOWER = 31,
	HEALING_TOWER = 32,
	TORCH = 33,
	FLAG = 34,
	STATUE = 35,
	MAD_ALCHEMIST = 36,
	WALL_CORNER = 37,
	/// <summary>
	/// Members are declared out of numeric order, for example OUTPOST = 89 and BUFF_SHOP = 92.
	/// Across the whole list, every value from 0 to 92 is still used exactly once.
	/// </summary>
	OUTPOST = 89,
	BUFF_SHOP = 92,
	GALLOWS = 38,
	CRATE_BARREL_PILE = 39,
	MINIATURE_SHIP = 40,
	MINIATURE_SHIP2 = 90,
	MINIATURE_SHIP3 = 91,
	CROWS_NEST = 41,
	BIG_RED_X = 42,
	HOLE_WITH_CHEST = 43,
	TREE_CAGES = 44,
	BIG_ANCHOR = 45,
	FIGUREHEAD = 46,
	COLONY_WOODEN_WALL = 47,
	COLONY_STONE_WALL = 48,
	COLONY_UBER_WALL = 49,
	COLONY_HOUSE = 50,
	COLONY_BANK = 51,
	COLONY_BARRACKS = 52,
	COLONY_TOWNHALL = 53,
	COLONY_TAVERN = 54,
	COLONY_TOWER = 55,
	LEADERS_LOUNGE = 56,
	MINE = 57,
	PIRATE_TRAP = 58,
	DEFENSIVE_UNIT_SCALLYWAG = 59,
	DEFENSIVE_UNIT_SCOUNDREL = 60,
	DEFENSIVE_UNIT_CLUBBER = 61,
	DEFENSIVE_UNIT_SEADOG = 62,
	BUFF_TOTEM = 63,
	BOMB_O_CLOCK = 64,
	RAID_CAMP = 65,
	GIFT_SIGN = 66,
	GIFT_BARREL = 67,
	OPEN_TREASURE_CHEST = 68,
	PREMIUM_SPHINX = 69,
	PREMIUM_STATUE_OF_LIBERTY = 70,
	PREMIUM_MOAI = 71,
	PREMIUM_THINKER_OF_RODIN = 72,
	PREMIUM_BUDDHA = 73,
	PREMIUM_FLAG = 83,
	PREMIUM_PARROT = 84,
	PREMIUM_PLANT = 85,
	PREMIUM_KRAKEN = 86,
	PREMIUM_UMBRELLA = 87,
	BRAWL_MERMAID = 74,
	DECOY_ARCHER_TOWER = 75,
	DECOY_CANNON_TOWER = 76,
	DECOY_ANTI_AIR_TOWER = 77,
	DECOY_VOODOO_TOWER = 78,
	SPECIAL_GIFT = 79,
	SPECIAL_SHOP = 80,
	VALENTINE_POND = 81,
	LEPRECHAUN_STATUE = 82,
	EASTER_DECORATIVE = 88,
	/// <summary>
	/// MAX is 93, one above the highest member value, BUFF_SHOP = 92.
	/// </summary>
	MAX = 93
}
public enum eColonyDifficulty
{
	/// <summary>
	/// Declaration order gives EASY 0, MEDIUM 1 and HARD 2.
	/// </summary>
	EASY,
	MEDIUM,
	HARD
}
public enum eGameError
{
	/// <summary>
	/// ERROR_NONE is 0, so the default value of eGameError means no error, and ERROR_QUEUE_FULL is
	/// 7.
	/// </summary>
	ERROR_NONE,
	ERROR_OUT_OF_TROOPS,
	ERROR_OUT_OF_RUM,
	ERROR_OUT_OF_GOLD,
	ERROR_OUT_OF_SKULLS,
	ERROR_POPULATION_CAP_UNITS,
	ERROR_POPULATION_CAP_SHIPS,
	ERROR_QUEUE_FULL
}
public enum eGameState
{
	/// <summary>
	/// NONE is 0 and TOWN is 5, and no transitions between states are defined here.
	/// </summary>
	NONE,
	MAIN_MENU,
	STRONGHOLD_OWN,
	WORLD_MAP,
	STRONGHOLD_ENEMY,
	TOWN
}
public enum eHLElement
{
	/// <summary>
	/// Values run implicitly from NONE = 0 to UNLOCK_BUTTON = 56. Names shared with eHUDElement
	/// carry different numbers: CARPENTERS is 44 here and 1 there, so casting between the two enums
	/// does not match names.
	/// </summary>
	NONE,
	BUILD_MENU_BUTTON,
	BUILDING_CATEGORY_BUTTON,
	BUILD_BUILDING_BUTTON,
	PLACE_BUILDING_BUTTON,
	CANCEL_PLACING_BUTTON,
	BUILDING,
	INSTANT_FINISH,
	YES_NO_YES_BUTTON,
	GUIDE_DISMISSED_BUTTON,
	FIRST_FOREST,
	HIRE_UNIT_BUTTON,
	QUICK_HIRE_UNIT_BUTTON,
	RADIAL_INFO_BUTTON,
	FIRST_EVIL_PIRATE_CAMP,
	MAP_BUTTON,
	SELECT_UNIT_TO_SQUAD,
	SPAWN_ZONE,
	MOVE_BUILDING_BUTTON,
	UPGRADE_BUILDING_BUTTON,
	SECOND_EVIL_PIRATE_CAMP,
	THIRD_EVIL_PIRATE_CAMP,
	STORE_BUTTON,
	MAP_MENU_ATTACK_BUTTON,
	CURRENCY_SKULLS,
	CURRENCY_GOLD,
	CURRENCY_RUM,
	POPULATION,
	MOVE_UNITS_HERE,
	RETREAT_BUTTON,
	NAME_STRONGHOLD_BUTTON,
	STORE_CATEGORY_BUTTON,
	STORE_ITEM_BUTTON,
	COLLECT_GOLD,
	COLLECT_RUM,
	CLOSE_WINDOW_BUTTON,
	DEFENSIVE_POINTS,
	REMOVE_BUILDING_BUTTON,
	UNITS_ENTERED,
	IMMUNITY,
	MISSION_COLLECT_BUTTON,
	SETTINGS_BUTTON,
	DAILYCARD,
	MISSION_INDICATOR,
	CARPENTERS,
	DEFENSIVE_MENU,
	BATTLE_MENU_BUTTON,
	SWITCH_BUTTON,
	ATTACK_PLAYER,
	CONSUMABLE_INDICATOR,
	CONSUMABLE_CATEGORY_BUTTON,
	BREW_CONSUMABLE_BUTTON,
	GIFT,
	BATTLE_LOG_BUTTON,
	SHOW_ME_HOW,
	TAB_INFO_BUTTON,
	UNLOCK_BUTTON
}
public enum eHUDElement
{
	NONE,
	CARPENTERS,
	CHAT,
	CONSTRUCTION,
	GOLD,
	LEADER_XP,
	MAP,
	POPULATION,
	RUM,
	SKULLS,
	XP,
	LEADER_INFO,
	CONSUMABLES,
	GRADIENT_BG,
	LOOT,
	PROGRESS,
	SKULLS_RAID,
	SQUAD_BUILDER,
	UNIT_LEADER,
	UNIT_SCALLYWAG,
	UNIT_SCOUNDRELL,
	UNIT_CLUBBER,
	UNIT_SEADOG,
	UNIT_ZEPPELIN,
	UNIT_CANNON,
	SWITCH,
	BUILDING_MOVE,
	BUILDING_PLACE,
	BUILDING_CANCEL,
	IMMUNITY,
	SETTINGS,
	BLACK_MARKET,
	BATTLE_LOG,
	BATTLE_MENU,
	FRIENDS,
	TOPLIST,
	RETREAT_LABEL,
	DEFENSIVE_POINTS,
	NOTORIETY,
	SHOW_ME_HOW,
	UNIT_SAPPER,
	UNIT_MAID,
	UNIT_KONG,
	SOCIAL_HUB,
	PEARL_SHOP,
	PLAYER_NAME,
	GANG,
	/// <summary>
	/// ALL is the last member and is 47 implicitly, so a member inserted above it raises that
	/// number.
	/// </summary>
	ALL
}
public enum eTutorialGuide
{
	/// <summary>
	/// NONE is 0, the default for a field of this type.
	/// </summary>
	NONE,
	CREEPY_GUY,
	EVIL_PIRATE,
	CARPENTER_JENNY
}
