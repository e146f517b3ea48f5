using System;
using System.Linq;
using FuseMisc;

namespace FuseMisc
{
    /// <summary>
    /// A Fuse Friend, with all of their info
    /// </summary>
    public struct Friend
    {
        public string FuseId;
        public string AccountId;
        public string Alias;

        public bool Pending;

        public override string ToString()
        {
            // The result is joined with '|', so a field that contains '|' cannot be split back
            // unambiguously.
            return string.Join("|", new string[] { FuseId, AccountId, Alias, Pending ? "Pending" : "Friend" });
        }
    }

    /// <summary>
    /// A product information
    /// </summary>
    public struct Product
    {
        public string ProductId;
        public float Price;
        public string PriceLocale;

        public override string ToString()
        {
            // Price.ToString follows the current culture, so the decimal separator can vary by
            // device.
            return string.Join("|", new string[] { ProductId, Price.ToString(), PriceLocale });
        }
    }

    /// <summary>
    /// A information of in app purchase offer
    /// </summary>
    public struct IAPOfferInfo
    {
        public string ProductId;
        public float ProductPrice;
        public string ItemName;
        public int ItemAmount;

        public override string ToString()
        {
            return string.Join("|", new string[] { ProductId, ProductPrice.ToString(), ItemName, ItemAmount.ToString() });
        }
    }

    /// <summary>
    /// These strings serve both as config keys and as ad zone ids.
    /// </summary>
    public static class Constants
    {
        public static readonly string RewardedAdOptionKey_ShowPreRoll = "SHOW_PRE_ROLL";
        public static readonly string RewardedAdOptionKey_ShowPostRoll = "SHOW_POST_ROLL";

        public static readonly string RewardedOptionKey_PreRollYesButtonText = "PRE_ROLL_YES_BTN_TEXT";
        public static readonly string RewardedOptionKey_PreRollNoButtonText = "PRE_ROLL_NO_BTN_TEXT";

        public static readonly string RewardedOptionKey_PostRollContinueButtonText = "POST_ROLL_CONTINUE_BTN_TEXT";       

        // The game's own constants, used by PlayerProfile, SendGiftDialog and ZoomBehaviour.

        /// <summary>Text sections for Language.Get.</summary>
        public static readonly string NamespaceMain = "Main";
        public static readonly string NamespaceDialog = "Dialog";
        public static readonly string NamespaceNetwork = "Network";

        /// <summary>Placeholders that texts carry for a number or name and for a tribe name.</summary>
        public static readonly string Level = "{0}";
        public static readonly string TribeName = "{1}";

        public static readonly string Leader_Level = "LEADER_LEVEL";
        public static readonly string Leader_Unknown = "LEADER_UNKNOWN";

        /// <summary>Leader portrait sprites of the player profile.</summary>
        public static readonly string Leader_CaptainJackBarrel_ForPlayerProfile = "Button_leader_captain_jack_barrel";
        public static readonly string Leader_BrewmasterBob_ForPlayerProfile = "Button_leader_brewmaster_bob";
        public static readonly string Leader_MadameJuju_ForPlayerProfile = "Button_leader_madame_juju";
        public static readonly string Leader_Maxwell_ForPlayerProfile = "Button_leader_maxwell";
        public static readonly string Leader_WalkerLePlanc_ForPlayerProfile = "Button_leader_walker_le_planc";

        /// <summary>The scene a visited player's stronghold loads into.</summary>
        public static readonly string GetStrongholdScene = "Stronghold_Var_01";

        /// <summary>Input axis names.</summary>
        public static class Input
        {
            public static readonly string MOUSE_SCROLLWHEEL = "Mouse ScrollWheel";
        }

        /// <summary>Field names of the gift replies.</summary>
        public static class eJSON
        {
            public static readonly string skull = "skull";
            public static readonly string name = "name";
            public static readonly string default_pirate_pirate_name = "default_pirate_pirate_name";
        }
    }

    public static class FuseExtensions
    {
        /// <summary>
        /// Converts a <see cref="DateTime"/> into a unix timestamp
        /// </summary>
        /// <param name="target">The date to convert</param>
        /// <returns>A long containing the resulting timestamp</returns>
        public static long ToUnixTimestamp(this DateTime target)
        {
            // DateTime subtraction ignores Kind, so a local time is counted as if it were UTC.
            // Fractional seconds are truncated toward zero.
            System.DateTime d0 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            return (long)(target - d0).TotalSeconds;
        }

        /// <summary>
        /// Converts a unix timestamp into a DateTime
        /// </summary>
        /// <param name="target">The timestamp (in seconds) to convert</param>
        /// <returns>The resulting DateTime</returns>
        public static System.DateTime ToDateTime(this long target)
        {
            System.DateTime d0 = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc);
            // The result has Kind Utc. For example, 86400 gives 2 January 1970 at midnight.
            return d0.AddSeconds(target);
        }
    }
}
