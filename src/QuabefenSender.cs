/*
 * Forwards game analytics to the Fuse SDK as an EventManager sender. Awake subscribes to level and
 * currency events through Init, and OnDestroy removes them. Generic events, gender and Samsung
 * store purchases are passed on through the overridden sender methods.
 */
using UnityEngine;
using FuseMisc;

public class QuabefenSender : EventSender
{
    #region fuse members
    public string apiKey = string.Empty;
    #endregion

    #region unity callbacks
    public override void Awake()
    {
        base.Awake();
        Init();
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        UnRegister();
    }
    #endregion

    #region registry
    private void Register()
    {
        EventManager.onReachedLevel += TrackLevel;
        EventManager.onRegisterCurrencies += TrackCurrencies;
    }

    private void UnRegister()
    {
        EventManager.onReachedLevel -= TrackLevel;
        EventManager.onRegisterCurrencies -= TrackCurrencies;
    }
    #endregion

    #region sender methods
    public void Init()
    {
        Register();
    }

    void TrackLevel(int currentLevel)
    {
        FuseSDK.RegisterLevel(currentLevel);
    }

    /// <summary>
    /// Fuse currency slots are fixed by position: rum 0, skulls 1, gold 2, and kingdom level 3.
    /// </summary>
    void TrackCurrencies(int skulls, int rum, int gold, int currentKingdomLevel)
    {
        FuseSDK.RegisterCurrency(1, skulls);
        FuseSDK.RegisterCurrency(0, rum);
        FuseSDK.RegisterCurrency(2, gold);
        FuseSDK.RegisterCurrency(3, currentKingdomLevel);
    }

    public override void Send(EMEvent emEvent)
    {
        // The parameter pair is sent only when both its name and value are non-empty; otherwise
        // both go as empty strings.
        if (emEvent.ParamName != string.Empty && emEvent.ParamValue != string.Empty)
        {
            FuseSDK.RegisterEvent(emEvent.Name, emEvent.ParamName, emEvent.ParamValue, emEvent.Data);
        }
        else
        {
            FuseSDK.RegisterEvent(emEvent.Name, string.Empty, string.Empty, emEvent.Data);
        }
    }

    public override void SetUser(string username, string accountType, string gender)
    {
        bool isFemale;
        // The gender text is parsed as a boolean: "true" means female, "false" male, and anything
        // else, including null or empty, unknown.
        if (!string.IsNullOrEmpty(gender) && bool.TryParse(gender, out isFemale))
        {
            FuseSDK.RegisterGender((isFemale) ? FuseMisc.Gender.FEMALE : FuseMisc.Gender.MALE);
        }
        else
        {
            FuseSDK.RegisterGender(FuseMisc.Gender.UNKNOWN);
        }
    }

    public override void SendIAP(EMEvent emEvent)
    {
        if (emEvent != null)
        {
            InAppPurchaseInfo inAppPurchaseInfo = null;

            int purchaseState;
            string currency;
            int amount = 0;
            string transaction_id;

            purchaseState = 0;

            currency = string.Empty;

            transaction_id = string.Empty;

            string receipt_signature = string.Empty;

            // The stored value must be a boxed int, or the cast throws.
            if (emEvent.Data.Contains("amount"))
            {
                amount = (int)emEvent.Data["amount"];
            }

            // Purchases are registered only for the Samsung store; other stores send nothing.
            if (PurchaseManager.GetActiveStore() == StoreType.Samsung_Store) //samsung
            {
                if (emEvent.Data.Contains("currency"))
                {
                    currency = (string)emEvent.Data["currency"]; //ISO 4217 format 'USD','EUR'... 
                }

                if (inAppPurchaseInfo != null)
                {
                    JSONObject rootobj = new JSONObject(inAppPurchaseInfo.json, -2, false, false);
                    JSONObject jsonObj = new JSONObject(rootobj.GetField("jsonInAppPurchaseData").ToString().Replace(@"\", string.Empty).Trim(new char[] { '"' }), -2, false, false);

                    FuseSDK.RegisterAndroidInAppPurchase((IAPState)purchaseState, inAppPurchaseInfo.productID, currency, receipt_signature, inAppPurchaseInfo.purchaseDate, transaction_id, inAppPurchaseInfo.productPrice, null);
                }
                else
                {
                    // An amount of exactly 1 maps to purchase state 0, and any other amount to 1,
                    // before the cast to IAPState.
                    purchaseState = (amount == 1) ? 0 : 1;
                    FuseSDK.RegisterAndroidInAppPurchase((IAPState)purchaseState, transaction_id, currency, receipt_signature, System.DateTime.Now, PurchaseManager.DEFAULT_PRODUCT_ID, 0, null);
                }
            }
        }
    }
    #endregion
}
