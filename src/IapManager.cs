/*
 * Registers the game's in-app products with Unity IAP, starts purchases and restores, and applies
 * each completed transaction to the player's saved data, running as one scene-persistent instance.
 * InitializePurchasing hands every product ID to Unity IAP; the OnInitialized callback fills two
 * static fields that IsInitialized checks before any buy or restore. A Buy method resolves an ID,
 * sets isBuy, raises loadingBlockOn and starts the purchase. Unity IAP then calls ProcessPurchase,
 * which grants through handlePurchaseSuccess, either directly or after the sendPostReceipt server
 * check. That method grants content, counts price and analytics only when isBuy is set, then
 * clears isBuy and raises loadingBlockOff.
 */
using System.Collections;
using System.Text;
using Boomlagoon.JSON;
using Percent;

using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Percent.Event;

/// <summary>
/// Implements IStoreListener so Unity IAP can report initialization results, completed transactions
/// and purchase failures back to this component. Those callbacks are the only way the static
/// controller fields get filled and the only route into handlePurchaseSuccess.
/// </summary>
public class IapManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Chooses the route in ProcessPurchase. When true, granting is deferred to the sendPostReceipt
    /// coroutine and depends on the server's reply. When false, handlePurchaseSuccess runs at once.
    /// RestorePurchases sets it to false so that restored transactions are granted directly.
    /// </summary>
    private bool checkReceipt = false; //for iOS
    /// <summary>
    /// Taken from the same GameObject in Awake, and only by the instance that becomes the
    /// singleton. It may still be null if that component is absent, so every tracking call in
    /// handlePurchaseSuccess checks it first.
    /// </summary>
    private PercentTracker percentTracker;   

    #region VARIABLE
    /// <summary>
    /// Each string below is a store product ID set in the inspector. The same string serves as the
    /// Unity IAP product ID and as the Google Play store ID, and handlePurchaseSuccess matches
    /// purchases against it with an ordinal, case-sensitive comparison. Every field therefore needs
    /// a distinct, exact value. Two equal IDs would make the first matching branch in
    /// handlePurchaseSuccess win.
    /// </summary>
    [Header("etc")]
    public string inapp_coinx2;     //Coinx2
    /// <summary>
    /// Registered as NonConsumable. Granting sets myData.isRemoveAds and calls
    /// UIManager.NoADSActive. The flag itself is saved before the analytics step runs.
    /// </summary>
    public string inapp_no_ads;     //No Ads
    /// <summary>
    /// These IDs are reached through BuyGetTurret by ETURRET value. The first fifteen are
    /// registered as NonConsumable. The last three (pendulum, buff, firework) are registered as
    /// Consumable.
    /// </summary>
    [Header("get turret")]
    public string inapp_get_guided_single;  //Get Guided_single
    public string inapp_get_guided_multi;   //Get Guided_Multi
    public string inapp_get_slow;           //Get Ice_road
    public string inapp_get_drill;          //Get Drill
    public string inapp_get_flytrap;        //Get Flytrap
    public string inapp_get_airexplosion;   //Get Airexplosion
    public string inapp_get_airdot;         //Get Airdot
    public string inapp_get_crowdcontrol;   //Get Crowdcontrol
    public string inapp_get_gravity;        //Get Gravity
    /// <summary>
    /// This field is mapped to ETURRET.PASS in BuyGetTurret and in handlePurchaseSuccess, so the
    /// field name and the enum name differ.
    /// </summary>
    public string inapp_get_ghost;          //Get Pass
    public string inapp_get_smite;          //Get Smite
    public string inapp_get_airbomb;        //Get Airbomb
    public string inapp_get_flamethrower;   //Get Flamethrower
    public string inapp_get_mine;           //Get Mine
    /// <summary>
    /// This field is mapped to ETURRET.ROTATELASER in both the buy switch and the grant chain.
    /// </summary>
    public string inapp_get_podlaser;       //Get Lasertrap
    /// <summary>
    /// This field is mapped to ETURRET.BOOMERANG. Unlike most earlier turret unlocks, its product
    /// is registered as Consumable.
    /// </summary>
    public string inapp_get_pendulum;           //Get Boomerang
    public string inapp_get_buff;           //Get Buff
    public string inapp_get_firework;       //Get Firework
    /// <summary>
    /// Every upgrade product is registered as Consumable, so it can be bought repeatedly. Each
    /// grant calls PlayerInfo.LevelUp five times for the matching ETURRET.
    /// </summary>
    [Header("upgrade turret")]
    public string inapp_upgrade_guided_single;  //Upgrade Guided_Single
    public string inapp_upgrade_guided_multi;   //Upgrade Guided_Multi
    public string inapp_upgrade_slow;           //Upgrade Ice_Road
    public string inapp_upgrade_drill;          //Upgrade Drill
    public string inapp_upgrade_flytrap;        //Upgrade Flytrap
    public string inapp_upgrade_airexplosion;   //Upgrade Airexplsion
    public string inapp_upgrade_airdot;         //Upgrade Airdot
    public string inapp_upgrade_crowdcontrol;   //Upgrade Crowdcontrol
    public string inapp_upgrade_gravity;        //Upgrade Gravity
    public string inapp_upgrade_ghost;          //Upgrade Pass
    public string inapp_upgrade_smite;          //Upgrade Smite
    public string inapp_upgrade_airbomb;        //Upgrade Airbomb
    public string inapp_upgrade_flamethrower;   //Upgrade Flamethrower
    public string inapp_upgrade_mine;           //Upgrade Mine
    public string inapp_upgrade_podlaser;       //Upgrade Lasertrap
    public string inapp_upgrade_pendulum;           //Upgrade Boomerang
    public string inapp_upgrade_buff;           //Upgrade Buff
    public string inapp_upgrade_firework;       //Upgrade Firework
    /// <summary>
    /// Package products are all Consumable. Each grant either unlocks a group of turrets or raises
    /// the level of the ones already owned by five, by writing myData fields directly.
    /// </summary>
    [Header("package")]
    public string inapp_package_level2; //Package Level 2
    public string inapp_package_level3; //Package Level 3
    /// <summary>
    /// Grants the same three turrets as inapp_package_red_hottime. The two differ only in price, in
    /// the extra BuyRedPackHotTime call and in closing the hot-time popup.
    /// </summary>
    public string inapp_package_level2_5;    //Package Level 2.5
    public string inapp_package_red_hottime;        //Package HOT TIME RED
    public string inapp_package_red_beta;        //Package RED BETA

    /// <summary>
    /// Both fields are static, so they belong to the class rather than to the surviving instance.
    /// OnInitialized is the only place that sets them, and OnApplicationQuit is the only place that
    /// clears them. IsInitialized requires both to be non-null.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
    #endregion
    #region INSTANCE
    /// <summary>
    /// Set only in Awake, by the first instance to wake. Later copies see it already filled and
    /// destroy themselves.
    /// </summary>
    private static IapManager sInstance;
    public static IapManager Instance
    {
        get
        {
            return sInstance;
        }
        // The private setter discards its value, so assigning Instance does nothing. Only Awake
        // writes sInstance.
        private set { }
    }
    #endregion
    /// <summary>
    /// Keeps a single manager across scenes. The first instance caches its PercentTracker, records
    /// itself and is exempted from scene unloads. Any later copy, for example one in a scene that
    /// is reloaded, destroys its whole GameObject, so it never becomes the listener.
    /// </summary>
    private void Awake()
    {
        if (sInstance == null)
        {
            percentTracker = GetComponent<PercentTracker>();
            sInstance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Starts store setup only while the static controller is still null. Scene changes after a
    /// successful initialization therefore do not register the products again. Because Start runs
    /// after Awake, sInstance is already set by the time the purchase system may call back.
    /// </summary>
    private void Start()
    {
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
    }

    /// <summary>
    /// Hooks that the UI assigns to show a blocking overlay (On) and remove it (Off) around
    /// asynchronous store work. Every invocation is null-checked, so leaving either hook unset is
    /// allowed. Off is raised on every failure path and at the end of each grant.
    /// </summary>
    public System.Action loadingBlockOn;
    public System.Action loadingBlockOff;
    #region FUNC_INIT
    /// <summary>
    /// Builds the product catalogue and hands it to UnityPurchasing.Initialize with this object as
    /// listener. The result arrives later through OnInitialized or OnInitializeFailed, not as a
    /// return value. The call returns early when both static fields are already set, so repeated
    /// calls after success are harmless.
    /// </summary>
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            Debug.Log("init return");
            return;
        }

        // StandardPurchasingModule picks the store that fits the running platform. The builder
        // collects every product before initialization.
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        // Each IDs entry maps the product to the same string under the Google Play store name. A
        // NonConsumable type tells the store that ownership is permanent, which makes these
        // products restorable.
        builder.AddProduct(inapp_coinx2, ProductType.NonConsumable, new IDs(){
            {inapp_coinx2, GooglePlay.Name}
        });
        builder.AddProduct(inapp_no_ads, ProductType.NonConsumable, new IDs(){
            {inapp_no_ads, GooglePlay.Name}
        });
        builder.AddProduct(inapp_get_guided_single, ProductType.NonConsumable, new IDs(){
            {inapp_get_guided_single, GooglePlay.Name}
        });
        builder.AddProduct(inapp_get_guided_multi, ProductType.NonConsumable, new IDs(){
            {inapp_get_guided_multi, GooglePlay.Name}
        });
        builder.AddProduct(inapp_get_slow, ProductType.NonConsumable, new IDs(){
            {inapp_get_slow, GooglePlay.Name}
        });
        builder.AddProduct(inapp_get_drill, ProductType.NonConsumable, new IDs(){
            {inapp_get_drill, GooglePlay.Name}
        });
        builder.AddProduct(inapp_get_flytrap, ProductType.NonConsumable, new IDs(){
            {inapp_get_flytrap, GooglePlay.Name}
        });
        builder.AddProduct(inapp_get_airexplosion, ProductType.NonConsumable, new IDs(){
            {inapp_get_airexplosion, GooglePlay.Name}
        });
        builder.AddProduct(inapp_get_airdot, ProductType.NonConsumable, new IDs(){
            {inapp_get_airdot, GooglePlay.Name}
        });
        builder.AddProduct(inapp_get_crowdcontrol, ProductType.NonConsumable, new IDs(){
            {inapp_get_crowdcontrol, GooglePlay.Name}
        });
        builder.AddProduct(inapp_get_gravity, ProductType.NonConsumable, new IDs(){
            {inapp_get_gravity, GooglePlay.Name}
        });
        builder.AddProduct(inapp_get_ghost, ProductType.NonConsumable, new IDs(){
            {inapp_get_ghost, GooglePlay.Name}
        });
        builder.AddProduct(inapp_get_smite, ProductType.NonConsumable, new IDs(){
            {inapp_get_smite, GooglePlay.Name}
        });
        builder.AddProduct(inapp_get_airbomb, ProductType.NonConsumable, new IDs(){
            {inapp_get_airbomb, GooglePlay.Name}
        });
        builder.AddProduct(inapp_get_mine, ProductType.NonConsumable, new IDs(){
            {inapp_get_mine, GooglePlay.Name}
        });
        builder.AddProduct(inapp_get_flamethrower, ProductType.NonConsumable, new IDs(){
            {inapp_get_flamethrower, GooglePlay.Name}
        });
        builder.AddProduct(inapp_get_podlaser, ProductType.NonConsumable, new IDs(){
            {inapp_get_podlaser, GooglePlay.Name}
        });
        // From here on every product is Consumable, starting with the last three turret unlocks.
        // The store does not keep ownership of consumables, so restoring does not replay them.
        builder.AddProduct(inapp_get_pendulum, ProductType.Consumable, new IDs(){
            {inapp_get_pendulum, GooglePlay.Name}
        });
        builder.AddProduct(inapp_get_buff, ProductType.Consumable, new IDs(){
            {inapp_get_buff, GooglePlay.Name}
        });
        builder.AddProduct(inapp_get_firework, ProductType.Consumable, new IDs(){
            {inapp_get_firework, GooglePlay.Name}
        });
        // Upgrade products are consumable because the same upgrade may be bought again. Each
        // purchase adds another five LevelUp calls in handlePurchaseSuccess.
        builder.AddProduct(inapp_upgrade_guided_single, ProductType.Consumable, new IDs(){
            {inapp_upgrade_guided_single, GooglePlay.Name}
        });
        builder.AddProduct(inapp_upgrade_guided_multi, ProductType.Consumable, new IDs(){
            {inapp_upgrade_guided_multi, GooglePlay.Name}
        });
        builder.AddProduct(inapp_upgrade_slow, ProductType.Consumable, new IDs(){
            {inapp_upgrade_slow, GooglePlay.Name}
        });
        builder.AddProduct(inapp_upgrade_drill, ProductType.Consumable, new IDs(){
            {inapp_upgrade_drill, GooglePlay.Name}
        });
        builder.AddProduct(inapp_upgrade_flytrap, ProductType.Consumable, new IDs(){
            {inapp_upgrade_flytrap, GooglePlay.Name}
        });
        builder.AddProduct(inapp_upgrade_airexplosion, ProductType.Consumable, new IDs(){
            {inapp_upgrade_airexplosion, GooglePlay.Name}
        });
        builder.AddProduct(inapp_upgrade_airdot, ProductType.Consumable, new IDs(){
            {inapp_upgrade_airdot, GooglePlay.Name}
        });
        builder.AddProduct(inapp_upgrade_crowdcontrol, ProductType.Consumable, new IDs(){
            {inapp_upgrade_crowdcontrol, GooglePlay.Name}
        });
        builder.AddProduct(inapp_upgrade_gravity, ProductType.Consumable, new IDs(){
            {inapp_upgrade_gravity, GooglePlay.Name}
        });
        builder.AddProduct(inapp_upgrade_ghost, ProductType.Consumable, new IDs(){
            {inapp_upgrade_ghost, GooglePlay.Name}
        });
        builder.AddProduct(inapp_upgrade_smite, ProductType.Consumable, new IDs(){
            {inapp_upgrade_smite, GooglePlay.Name}
        });
        builder.AddProduct(inapp_upgrade_airbomb, ProductType.Consumable, new IDs(){
            {inapp_upgrade_airbomb, GooglePlay.Name}
        });
        builder.AddProduct(inapp_upgrade_mine, ProductType.Consumable, new IDs(){
            {inapp_upgrade_mine, GooglePlay.Name}
        });
        builder.AddProduct(inapp_upgrade_flamethrower, ProductType.Consumable, new IDs(){
            {inapp_upgrade_flamethrower, GooglePlay.Name}
        });
        builder.AddProduct(inapp_upgrade_podlaser, ProductType.Consumable, new IDs(){
            {inapp_upgrade_podlaser, GooglePlay.Name}
        });
        builder.AddProduct(inapp_upgrade_pendulum, ProductType.Consumable, new IDs(){
            {inapp_upgrade_pendulum, GooglePlay.Name}
        });
        builder.AddProduct(inapp_upgrade_buff, ProductType.Consumable, new IDs(){
            {inapp_upgrade_buff, GooglePlay.Name}
        });
        builder.AddProduct(inapp_upgrade_firework, ProductType.Consumable, new IDs(){
            {inapp_upgrade_firework, GooglePlay.Name}
        });
        // The five package products follow, also consumable. Their grants are implemented field by
        // field in handlePurchaseSuccess.
        builder.AddProduct(inapp_package_level2, ProductType.Consumable, new IDs(){
            {inapp_package_level2, GooglePlay.Name}
        });
        builder.AddProduct(inapp_package_level3, ProductType.Consumable, new IDs(){
            {inapp_package_level3, GooglePlay.Name}
        });
        builder.AddProduct(inapp_package_level2_5, ProductType.Consumable, new IDs(){
            {inapp_package_level2_5, GooglePlay.Name}
        });
        builder.AddProduct(inapp_package_red_hottime, ProductType.Consumable, new IDs(){
            {inapp_package_red_hottime, GooglePlay.Name}
        });
        builder.AddProduct(inapp_package_red_beta, ProductType.Consumable, new IDs(){
            {inapp_package_red_beta, GooglePlay.Name}
        });

        // Store-specific configuration is applied to the builder before the builder is passed to
        // Initialize, so the Google Play extension receives the key string given here.
        builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

        // Starts asynchronous initialization. Until OnInitialized runs, IsInitialized stays false,
        // and BuyProductID and RestorePurchases only log and raise loadingBlockOff.
        UnityPurchasing.Initialize(this, builder);
    }
    /// <summary>
    /// Reports ready only when both the controller and the extension provider have been stored by
    /// OnInitialized. It logs each null check on every call, and both log lines use the same label
    /// text.
    /// </summary>
    bool IsInitialized()
    {
        Debug.Log("m_StoreExtensionProvider : " + (m_StoreController != null));
        Debug.Log("m_StoreExtensionProvider : " + (m_StoreExtensionProvider != null));
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
    #endregion
    #region FUNC_CALLBACK
    /// <summary>
    /// Parameterless wrappers such as this one expose a single product ID to callers like UI button
    /// events. Every one of them funnels into BuyProductID.
    /// </summary>
    public void BuyCoinx2() {
        BuyProductID(inapp_coinx2);
    }
    public void BuyNoADS() {
        BuyProductID(inapp_no_ads);
    }
    public void BuyPackageLevel2() {
        BuyProductID(inapp_package_level2);
    }
    public void BuyPackageLevel3() {
        BuyProductID(inapp_package_level3);
    }
    public void BuyPackageLevel2_5() {
        BuyProductID(inapp_package_level2_5);
    }
    /// <summary>
    /// This method buys the red hot-time package ID, not inapp_package_level2_5, despite its name.
    /// </summary>
    public void BuyPackageLevel2_5HotTime() {
        BuyProductID(inapp_package_red_hottime);
    }
    public void BuyPackageRedBeta() {
        BuyProductID(inapp_package_red_beta);
    }
    /// <summary>
    /// Translates a turret type into its unlock product ID. An ETURRET value with no case falls
    /// through the switch silently: no purchase starts, nothing is logged and neither loading hook
    /// fires.
    /// </summary>
    public void BuyGetTurret(ETURRET turretType) {
        switch(turretType) {
            case ETURRET.GUIDED_SINGLE:
                BuyProductID(inapp_get_guided_single); break;
            case ETURRET.GUIDED_MULTIPLE:
                BuyProductID(inapp_get_guided_multi); break;
            case ETURRET.ICEROAD:
                BuyProductID(inapp_get_slow); break;
            case ETURRET.DRILL:
                BuyProductID(inapp_get_drill); break;
            case ETURRET.FLYTRAP:
                BuyProductID(inapp_get_flytrap); break;
            case ETURRET.AIREXPLOSION:
                BuyProductID(inapp_get_airexplosion); break;
            case ETURRET.AIRDOT:
                BuyProductID(inapp_get_airdot); break;
            case ETURRET.CROWDCONTROL:
                BuyProductID(inapp_get_crowdcontrol); break;
            case ETURRET.GRAVITY:
                BuyProductID(inapp_get_gravity); break;
            case ETURRET.PASS:
                BuyProductID(inapp_get_ghost); break;
            case ETURRET.SMITE:
                BuyProductID(inapp_get_smite); break;
            case ETURRET.AIRBOMB:
                BuyProductID(inapp_get_airbomb); break;
            case ETURRET.MINE:
                BuyProductID(inapp_get_mine); break;
            case ETURRET.FLAMETHROWER:
                BuyProductID(inapp_get_flamethrower); break;
            case ETURRET.ROTATELASER:
                BuyProductID(inapp_get_podlaser); break;
            case ETURRET.BOOMERANG:
                BuyProductID(inapp_get_pendulum); break;
            case ETURRET.BUFF:
                BuyProductID(inapp_get_buff); break;
            case ETURRET.FIREWORK:
                BuyProductID(inapp_get_firework); break;
        }
    }
    /// <summary>
    /// Works the same way as BuyGetTurret but selects the upgrade product IDs. Unhandled enum
    /// values likewise do nothing.
    /// </summary>
    public void BuyUpgradeTurret(ETURRET turretType) {
        switch(turretType) {
            case ETURRET.GUIDED_SINGLE:
                BuyProductID(inapp_upgrade_guided_single); break;
            case ETURRET.GUIDED_MULTIPLE:
                BuyProductID(inapp_upgrade_guided_multi); break;
            case ETURRET.ICEROAD:
                BuyProductID(inapp_upgrade_slow); break;
            case ETURRET.DRILL:
                BuyProductID(inapp_upgrade_drill); break;
            case ETURRET.FLYTRAP:
                BuyProductID(inapp_upgrade_flytrap); break;
            case ETURRET.AIREXPLOSION:
                BuyProductID(inapp_upgrade_airexplosion); break;
            case ETURRET.AIRDOT:
                BuyProductID(inapp_upgrade_airdot); break;
            case ETURRET.CROWDCONTROL:
                BuyProductID(inapp_upgrade_crowdcontrol); break;
            case ETURRET.GRAVITY:
                BuyProductID(inapp_upgrade_gravity); break;
            case ETURRET.PASS:
                BuyProductID(inapp_upgrade_ghost); break;
            case ETURRET.SMITE:
                BuyProductID(inapp_upgrade_smite); break;
            case ETURRET.AIRBOMB:
                BuyProductID(inapp_upgrade_airbomb); break;
            case ETURRET.MINE:
                BuyProductID(inapp_upgrade_mine); break;
            case ETURRET.FLAMETHROWER:
                BuyProductID(inapp_upgrade_flamethrower); break;
            case ETURRET.ROTATELASER:
                BuyProductID(inapp_upgrade_podlaser); break;
            case ETURRET.BOOMERANG:
                BuyProductID(inapp_upgrade_pendulum); break;
            case ETURRET.BUFF:
                BuyProductID(inapp_upgrade_buff); break;
            case ETURRET.FIREWORK:
                BuyProductID(inapp_upgrade_firework); break;
        }
    }

    /// <summary>
    /// Marks a purchase the player started through BuyProductID, as opposed to a transaction Unity
    /// IAP replays, such as a restore or a pending purchase delivered at startup.
    /// handlePurchaseSuccess counts price and analytics only while it is true and clears it at the
    /// end. For example, buying no-ads adds 0.99 to inappPurchasePriceTotal, while restoring no-ads
    /// adds nothing.
    /// </summary>
    bool isBuy = false;
    /// <summary>
    /// Has three outcomes. If the store is not ready, or the product is unknown or not purchasable,
    /// it logs and raises loadingBlockOff. Otherwise it flags isBuy, raises loadingBlockOn and asks
    /// the store to purchase, and the result comes back through ProcessPurchase or
    /// OnPurchaseFailed.
    /// </summary>
    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            // WithID returns null for an ID missing from the configured catalogue, for example an
            // inspector field left empty or mistyped. The null check below handles that case.
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log("Purchasing product : " + product.definition.id);
                // Set before InitiatePurchase so that the flag is already true when Unity IAP
                // calls ProcessPurchase for this transaction.
                isBuy = true;
                if(loadingBlockOn != null)
                    loadingBlockOn();
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Product not found or not available : " + productId);
                if(loadingBlockOff != null)
                    loadingBlockOff();
            }
        }
        else
        {
            Debug.Log("BuyProductID FAIL. Not initialized.");
            if(loadingBlockOff != null)
                loadingBlockOff();
        }
    }

    /// <summary>
    /// Restores purchases on Apple platforms only. It shows the overlay first, then hides it on
    /// every exit: not initialized, unsupported platform, or the restore callback returning either
    /// result. checkReceipt is cleared so that replayed transactions skip the server check.
    /// </summary>
    public void RestorePurchases()
    {
        checkReceipt = false;
        if(loadingBlockOn != null)
            loadingBlockOn();

        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            if(loadingBlockOff != null)
                loadingBlockOff();
            return;
        }

        // Only iOS and macOS players request a restore. On every other platform this method only
        // hides the overlay and logs the platform.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback only reports whether the restore request finished. Items that are
            // actually restored reach ProcessPurchase separately and are granted with isBuy false,
            // so they add no price or analytics.
            apple.RestoreTransactions((result) => {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                if(result) {
                    // The purchase sound and the helper UI refresh run whenever the request
                    // succeeds, even if no transaction was restored.
                    AudioManager.Instance.PlaySFX("ui_inapp_buy");

                    Debug.Log("****************\t\t\tRestore Successsss\t\t\t****************");

                    if(UIManager.Instance)
                        UIManager.Instance.InAppHelperRefresh();

                    if(loadingBlockOff != null)
                        loadingBlockOff();
                } else {
                    Debug.Log("****************\t\t\tRestore Failedddddd\t\t\t****************");

                    if(loadingBlockOff != null)
                        loadingBlockOff();
                }
            });
        } else {
            if(loadingBlockOff != null)
                loadingBlockOff();
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    /// <summary>
    /// Shows the overlay and starts the one-second coroutine before clearing the transaction log.
    /// Because the coroutine starts first, the overlay is still removed even when
    /// ClearTransactionLog throws. The exception is caught, logged and swallowed.
    /// </summary>
    public void RestoreCheck() {
        if(loadingBlockOn != null)
            loadingBlockOn();
        StartCoroutine(RestoreCheckDirection());
        try
        {
            UnityPurchasing.ClearTransactionLog();
        }
        catch(Exception e)
        {
            Debug.Log(e);
        }
    }
    /// <summary>
    /// Keeps the overlay up for one second and then raises loadingBlockOff. WaitForSeconds runs on
    /// scaled time, so with Time.timeScale at 0 the overlay stays until time resumes.
    /// </summary>
    IEnumerator RestoreCheckDirection()
    {
        yield return new WaitForSeconds(1f);
        if(loadingBlockOff != null)
            loadingBlockOff();
    }
    #endregion
    #region INTERFACE_MEMBER
    /// <summary>
    /// Stores both handles in the static fields, after which IsInitialized returns true and buys
    /// and restores are allowed. No loading hook is raised here.
    /// </summary>
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }
    /// <summary>
    /// Hides any overlay and logs the reason. The static fields stay null, so later buys and
    /// restores take their "not initialized" branches.
    /// </summary>
    public void OnInitializeFailed(InitializationFailureReason error)
    {
        if(loadingBlockOff != null)
            loadingBlockOff();
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }
    /// <summary>
    /// Called by Unity IAP for every transaction the store delivers, including restored and pending
    /// ones. It returns Complete in both branches, so the transaction is finalized at once. In the
    /// receipt branch, granting happens later inside the coroutine.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (checkReceipt)
        {
            StartCoroutine(sendPostReceipt(args));
        } else {
            handlePurchaseSuccess(args);
        }

        return PurchaseProcessingResult.Complete;
    }
    /// <summary>
    /// Hides the overlay and logs. The product and the failure reason are not used beyond that.
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("OnPurchaseFailed");
        if(loadingBlockOff != null)
            loadingBlockOff();
    }
    #endregion
    #region FUNC_DISCARD
    /// <summary>
    /// Clears the static store handles when the application quits, so IsInitialized reports false
    /// if the class is used again in the same process.
    /// </summary>
    private void OnApplicationQuit()
    {
        m_StoreController = null;
        m_StoreExtensionProvider = null;
    }
    #endregion 

    #region FUNC_RECEIPT_CHECK
    /// <summary>
    /// There are two endpoints. sendPostReceipt uses the first and switches to the second when
    /// Debug.isDebugBuild is true.
    /// </summary>
    private string receiptUrl = "https://api.receipts.example/v3/receipt/validation";
    private string receiptDevUrl = "https://dev.receipts.example/v3/receipt/validation";
    /// <summary>
    /// Filled from Percent.Config.GAME_ID each time a receipt is sent. It is sent as the gameId
    /// form field.
    /// </summary>
    private string gameID = string.Empty;
    /// <summary>
    /// Sent as the uuid form field. It is replaced with UUIDLoader's value only when
    /// UUIDLoader.hasUUID() reports one.
    /// </summary>
    private string uuid = "0000";

    /// <summary>
    /// Posts the purchase to the validation server as a form and grants according to the reply. A
    /// body of exactly "false" denies the grant and only hides the overlay. A body of "true", any
    /// other body, or a wait longer than about ten seconds all grant through handlePurchaseSuccess.
    /// The os field is always "android" and the payload uses the Google Play receipt layout.
    /// </summary>
    IEnumerator sendPostReceipt(PurchaseEventArgs args)
    {
        Debug.Log("Start receipt validation");
        string os = "android";
        // Built before any network work. If the receipt lacks the fields that buildAndroidPayload
        // cuts out, the exception ends this coroutine before any grant runs.
        string payload = buildAndroidPayload(args);
        Debug.Log("receipt payload built");

        //서버로 보낼 파라미터 포스트.
        gameID = Percent.Config.GAME_ID.ToString();

        // Asks UUIDLoader first so that a missing identifier leaves the initial uuid value in
        // place.
        if (UUIDLoader.hasUUID())
        {
            uuid = UUIDLoader.tryGetUUID();
        }

        // A WWWForm given to WWW makes the request a POST with four form fields: os, gameId, uuid
        // and payload.
        WWWForm data = new WWWForm();
        data.AddField("os", os);
        data.AddField ("gameId", gameID);
        data.AddField ("uuid", uuid);
        data.AddField("payload", payload);

        string url = receiptUrl;
        Debug.Log("url : " + url);

        // Debug builds switch to the development endpoint. The log line above runs before this
        // switch.
        if (Debug.isDebugBuild)
        {
            url = receiptDevUrl;
        }

        //영수증 체크.
        WWW www = new WWW(url, data);
        // Polls the request once per frame, adding Time.deltaTime each time. After more than ten
        // accumulated seconds it grants, disposes the request and leaves the loop. Scaled time
        // means a timeScale of 0 never reaches the limit.
        float timer = 0;
        while (!www.isDone)
        {
            if (timer > 10f)
            {
                Debug.Log("Receipt request time expired");
                handlePurchaseSuccess(args);
                www.Dispose();
                break;
            }
            timer += Time.deltaTime;
            yield return null;
        }

        yield return www;

        // The comparison is exact and case-sensitive. Only the literal body false blocks the
        // grant, and in that case loadingBlockOff is raised here because handlePurchaseSuccess,
        // which normally raises it, is skipped.
        if (www.text.Equals("false"))
        {
            www.Dispose();
            if(loadingBlockOff != null)
                loadingBlockOff();
            yield break;
        }

        // A body of true grants. The else branch also grants, so an empty or unexpected reply, for
        // example an error page, still delivers the product.
        if (www.text.Equals("true"))
        {
            Debug.Log("Receipt validation SUCCESS. It's valid receipt.");
            handlePurchaseSuccess(args);
        }
        else
        {
            Debug.Log("Receipt validation No Response.");
            handlePurchaseSuccess(args);
        }

        www.Dispose();
        yield break;
    }

    /// <summary>
    /// Builds the JSON body {"packageName":…,"productId":…,"token":…} from the bundle identifier,
    /// the product ID and the Google Play purchase token. The values are appended as they are,
    /// without JSON escaping.
    /// </summary>
    private string buildAndroidPayload(PurchaseEventArgs args)
    {
        StringBuilder builder = new StringBuilder ();
        builder.Append ("{");
        builder.Append ("\"packageName\":\"");
        builder.Append (Application.bundleIdentifier);
        builder.Append ("\",");

        builder.Append ("\"productId\":\"");
        builder.Append (args.purchasedProduct.definition.id);
        builder.Append ("\",");

        builder.Append ("\"token\":\"");

        string receipt = args.purchasedProduct.receipt;

        // The Unity IAP receipt is JSON, and its Payload field holds the store's own data as an
        // escaped string.
        JSONObject receiptJSONObject = JSONObject.Parse (receipt);
        string payload = receiptJSONObject.GetString ("Payload");
        // Removing every backslash unescapes the nested quotes, so the payload reads like
        // {"json":"{…}","signature":"…"}, and the index cuts below can find its parts.
        payload = payload.Replace ("\\", string.Empty);

        int IAP_Payload_JSON = 7;
        int IAP_Payload_Signature = 3;

        // Starts 7 characters after the first occurrence of json, skipping the seven characters
        // json":" so that the text begins at the inner object's opening brace. Example: in
        // {"json":"{"orderId"… the cut begins at {"orderId".
        payload = payload.Substring (payload.IndexOf ("json") + IAP_Payload_JSON);
        // Cuts 3 characters before signature, dropping the "," separator and everything after it.
        // This leaves only the inner purchase object, which is parsed below.
        payload = payload.Remove (payload.IndexOf ("signature") - IAP_Payload_Signature);

        JSONObject jsonobject = JSONObject.Parse (payload);
        // The purchase token taken from the inner Google Play data becomes the value of the token
        // field.
        string purchaseToken = jsonobject.GetString ("purchaseToken");
        builder.Append (purchaseToken);
        builder.Append ("\"}");

        return builder.ToString ();
    }
    #endregion

    #region FUNC_SUCCESS
    /// <summary>
    /// Finds the purchased ID with ordinal comparisons in a single if/else chain, so only the first
    /// match runs. Each branch grants content, refreshes the UI, plays the sound and logs. When
    /// isBuy is set it also reports to PercentTracker and Startup and adds a fixed price to
    /// inappPurchasePriceTotal. An unmatched ID only logs, but the shared tail below still runs.
    /// </summary>
    private void handlePurchaseSuccess(PurchaseEventArgs args) {
        // These are repeat counts for LevelUp. Pendulum_UpgradeToLevel is used by the ghost, smite
        // and airbomb upgrades, and GuideSingle_UpgradeToLevel by the other upgrades. Both are 5.
        int GuideSingle_UpgradeToLevel = 5;
        int Pendulum_UpgradeToLevel = 5;

        // Each branch hard-codes its price twice: as the string passed to TrackRichEvent and as
        // the float added to the running total. The two must be changed together. This branch uses
        // 2.99 for both.
        if(string.Equals(args.purchasedProduct.definition.id, inapp_coinx2, StringComparison.Ordinal)) {
            PlayerInfo.Instance.BuyCoin2Multi();

            if(UIManager.Instance)
                UIManager.Instance.InAppBuyCoinSuccess();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            // Skipped for restored or replayed transactions. Only purchases started in this
            // session through BuyProductID are reported and added to the total.
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            // The arguments are the product ID, the price as text and a category string. The
	            // categories in this method are UnConsume, TurretBuy, TurretUpgrade and Package.
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "2.99","UnConsume");
                // This is a float running total, saved right after it changes. For example, a
                // turret unlock at 0.99 followed by a package at 6.99 adds 7.98.
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 2.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_no_ads, StringComparison.Ordinal)) {
            // Sets the flag and saves before touching the UI, so removal of ads is kept on disk
            // even if a later step fails.
            PlayerInfo.Instance.myData.isRemoveAds = true;
            PlayerInfo.Instance.SaveData();

            if(UIManager.Instance)
                UIManager.Instance.NoADSActive();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","UnConsume");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_get_guided_single, StringComparison.Ordinal)) { 
            // Unlock branches call BuyTurret and then refresh both the turret buy/upgrade check
            // and the in-app helper. Upgrade branches further down refresh only the helper.
            PlayerInfo.Instance.BuyTurret(ETURRET.GUIDED_SINGLE);

            if(UIManager.Instance)
                UIManager.Instance.TurretBuyUpgradeCheck();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","TurretBuy");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_get_guided_multi, StringComparison.Ordinal)) { 
            PlayerInfo.Instance.BuyTurret(ETURRET.GUIDED_MULTIPLE);

            if(UIManager.Instance)
                UIManager.Instance.TurretBuyUpgradeCheck();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","TurretBuy");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_get_slow, StringComparison.Ordinal)) { 
            PlayerInfo.Instance.BuyTurret(ETURRET.ICEROAD);

            if(UIManager.Instance)
                UIManager.Instance.TurretBuyUpgradeCheck();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","TurretBuy");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_get_drill, StringComparison.Ordinal)) { 
            PlayerInfo.Instance.BuyTurret(ETURRET.DRILL);

            if(UIManager.Instance)
                UIManager.Instance.TurretBuyUpgradeCheck();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();
            
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","TurretBuy");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_get_flytrap, StringComparison.Ordinal)) { 
            PlayerInfo.Instance.BuyTurret(ETURRET.FLYTRAP);

            if(UIManager.Instance)
                UIManager.Instance.TurretBuyUpgradeCheck();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","TurretBuy");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_get_airexplosion, StringComparison.Ordinal)) { 
            PlayerInfo.Instance.BuyTurret(ETURRET.AIREXPLOSION);

            if(UIManager.Instance)
                UIManager.Instance.TurretBuyUpgradeCheck();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","TurretBuy");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_get_airdot, StringComparison.Ordinal)) { 
            PlayerInfo.Instance.BuyTurret(ETURRET.AIRDOT);

            if(UIManager.Instance)
                UIManager.Instance.TurretBuyUpgradeCheck();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","TurretBuy");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_get_crowdcontrol, StringComparison.Ordinal)) { 
            PlayerInfo.Instance.BuyTurret(ETURRET.CROWDCONTROL);

            if(UIManager.Instance)
                UIManager.Instance.TurretBuyUpgradeCheck();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","TurretBuy");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_get_gravity, StringComparison.Ordinal)) { 
            PlayerInfo.Instance.BuyTurret(ETURRET.GRAVITY);

            if(UIManager.Instance)
                UIManager.Instance.TurretBuyUpgradeCheck();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();


            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","TurretBuy");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_get_ghost, StringComparison.Ordinal)) { 
            PlayerInfo.Instance.BuyTurret(ETURRET.PASS);

            if(UIManager.Instance)
                UIManager.Instance.TurretBuyUpgradeCheck();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            // Three unlocks here, ghost, smite and airbomb, are priced at 1.99, unlike the
	            // 0.99 of the unlocks before them.
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "1.99","TurretBuy");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 1.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_get_smite, StringComparison.Ordinal)) { 
            PlayerInfo.Instance.BuyTurret(ETURRET.SMITE);

            if(UIManager.Instance)
                UIManager.Instance.TurretBuyUpgradeCheck();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();
            
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "1.99","TurretBuy");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 1.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_get_airbomb, StringComparison.Ordinal)) { 
            PlayerInfo.Instance.BuyTurret(ETURRET.AIRBOMB);

            if(UIManager.Instance)
                UIManager.Instance.TurretBuyUpgradeCheck();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "1.99","TurretBuy");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 1.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_get_mine, StringComparison.Ordinal)) {
            // From mine onward, unlocks are priced at 2.99.
            PlayerInfo.Instance.BuyTurret(ETURRET.MINE);

            if(UIManager.Instance)
                UIManager.Instance.TurretBuyUpgradeCheck();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "2.99","TurretBuy");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 2.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_get_flamethrower, StringComparison.Ordinal)) { 
            PlayerInfo.Instance.BuyTurret(ETURRET.FLAMETHROWER);


            if(UIManager.Instance)
                UIManager.Instance.TurretBuyUpgradeCheck();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "2.99","TurretBuy");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 2.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_get_podlaser, StringComparison.Ordinal)) { 
            PlayerInfo.Instance.BuyTurret(ETURRET.ROTATELASER);

            if(UIManager.Instance)
                UIManager.Instance.TurretBuyUpgradeCheck();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "2.99","TurretBuy");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 2.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_get_pendulum, StringComparison.Ordinal)) { 
            PlayerInfo.Instance.BuyTurret(ETURRET.BOOMERANG);

            if(UIManager.Instance)
                UIManager.Instance.TurretBuyUpgradeCheck();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "2.99","TurretBuy");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 2.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_get_buff, StringComparison.Ordinal)) { 
            PlayerInfo.Instance.BuyTurret(ETURRET.BUFF);

            if(UIManager.Instance)
                UIManager.Instance.TurretBuyUpgradeCheck();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "2.99","TurretBuy");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 2.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_get_firework, StringComparison.Ordinal)) { 
            PlayerInfo.Instance.BuyTurret(ETURRET.FIREWORK);

            if(UIManager.Instance)
                UIManager.Instance.TurretBuyUpgradeCheck();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "2.99","TurretBuy");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 2.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_guided_single, StringComparison.Ordinal)) {
            // Applies the upgrade as five separate LevelUp calls for the turret. What each call
            // changes, and any cap on the level, is decided inside PlayerInfo.
            for(int i = 0; i < GuideSingle_UpgradeToLevel; i++) 
                PlayerInfo.Instance.LevelUp(ETURRET.GUIDED_SINGLE);

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","TurretUpgrade");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_guided_multi, StringComparison.Ordinal)) {
            for(int i = 0; i < GuideSingle_UpgradeToLevel; i++) 
                PlayerInfo.Instance.LevelUp(ETURRET.GUIDED_MULTIPLE);

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();
            
            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","TurretUpgrade");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_slow, StringComparison.Ordinal)) {
            for(int i = 0; i < GuideSingle_UpgradeToLevel; i++) 
                PlayerInfo.Instance.LevelUp(ETURRET.ICEROAD);

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","TurretUpgrade");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_drill, StringComparison.Ordinal)) {
            for(int i = 0; i < GuideSingle_UpgradeToLevel; i++) 
                PlayerInfo.Instance.LevelUp(ETURRET.DRILL);

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","TurretUpgrade");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_flytrap, StringComparison.Ordinal)) {
            for(int i = 0; i < GuideSingle_UpgradeToLevel; i++) 
                PlayerInfo.Instance.LevelUp(ETURRET.FLYTRAP);

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","TurretUpgrade");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_airexplosion, StringComparison.Ordinal)) {
            for(int i = 0; i < GuideSingle_UpgradeToLevel; i++) 
                PlayerInfo.Instance.LevelUp(ETURRET.AIREXPLOSION);

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","TurretUpgrade");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_airdot, StringComparison.Ordinal)) {
            for(int i = 0; i < GuideSingle_UpgradeToLevel; i++) 
                PlayerInfo.Instance.LevelUp(ETURRET.AIRDOT);

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","TurretUpgrade");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_crowdcontrol, StringComparison.Ordinal)) {
            for(int i = 0; i < GuideSingle_UpgradeToLevel; i++) 
                PlayerInfo.Instance.LevelUp(ETURRET.CROWDCONTROL);

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","TurretUpgrade");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_gravity, StringComparison.Ordinal)) {
            for(int i = 0; i < GuideSingle_UpgradeToLevel; i++) 
                PlayerInfo.Instance.LevelUp(ETURRET.GRAVITY);

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "0.99","TurretUpgrade");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 0.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_ghost, StringComparison.Ordinal)) {
            // This branch and the next two count with Pendulum_UpgradeToLevel and are priced at
            // 1.99. Their step count is still 5.
            for(int i = 0; i < Pendulum_UpgradeToLevel; i++) 
                PlayerInfo.Instance.LevelUp(ETURRET.PASS);

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "1.99","TurretUpgrade");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 1.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_smite, StringComparison.Ordinal)) {
            for(int i = 0; i < Pendulum_UpgradeToLevel; i++) 
                PlayerInfo.Instance.LevelUp(ETURRET.SMITE);

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "1.99","TurretUpgrade");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 1.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_airbomb, StringComparison.Ordinal)) {
            for(int i = 0; i < Pendulum_UpgradeToLevel; i++) 
                PlayerInfo.Instance.LevelUp(ETURRET.AIRBOMB);

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "1.99","TurretUpgrade");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 1.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_mine, StringComparison.Ordinal)) {
            // The remaining upgrade branches, mine through firework, are priced at 2.99.
            for(int i = 0; i < GuideSingle_UpgradeToLevel; i++) 
                PlayerInfo.Instance.LevelUp(ETURRET.MINE);

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "2.99","TurretUpgrade");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 2.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_flamethrower, StringComparison.Ordinal)) {
            for(int i = 0; i < GuideSingle_UpgradeToLevel; i++) 
                PlayerInfo.Instance.LevelUp(ETURRET.FLAMETHROWER);

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "2.99","TurretUpgrade");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 2.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_podlaser, StringComparison.Ordinal)) {
            for(int i = 0; i < GuideSingle_UpgradeToLevel; i++) 
                PlayerInfo.Instance.LevelUp(ETURRET.ROTATELASER);

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "2.99","TurretUpgrade");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 2.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_pendulum, StringComparison.Ordinal)) {
            for(int i = 0; i < GuideSingle_UpgradeToLevel; i++) 
                PlayerInfo.Instance.LevelUp(ETURRET.BOOMERANG);

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "2.99","TurretUpgrade");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 2.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_buff, StringComparison.Ordinal)) {
            for(int i = 0; i < GuideSingle_UpgradeToLevel; i++) 
                PlayerInfo.Instance.LevelUp(ETURRET.BUFF);

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "2.99","TurretUpgrade");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 2.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_upgrade_firework, StringComparison.Ordinal)) {
            for(int i = 0; i < GuideSingle_UpgradeToLevel; i++) 
                PlayerInfo.Instance.LevelUp(ETURRET.FIREWORK);

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "2.99","TurretUpgrade");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 2.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_package_level2, StringComparison.Ordinal)) { 
            // For each of nine turrets, an owned one gains 5 levels and an unowned one is only
            // unlocked, with its stored level left unchanged. Example: an owned gravity turret at
            // level 4 becomes 9, while an unowned drill just gets drill_IsHave set. The fields are
            // written directly instead of through BuyTurret or LevelUp.
            if(PlayerInfo.Instance.myData.guideMultiple_IsHave)
                PlayerInfo.Instance.myData.guideMultiple_Level += 5;
            else PlayerInfo.Instance.myData.guideMultiple_IsHave = true;

            if(PlayerInfo.Instance.myData.guideSingle_IsHave) 
                PlayerInfo.Instance.myData.guideSingle_Level += 5;
            else PlayerInfo.Instance.myData.guideSingle_IsHave = true;

            if(PlayerInfo.Instance.myData.iceSlow_IsHave)
                PlayerInfo.Instance.myData.iceSlow_Level += 5;
            else PlayerInfo.Instance.myData.iceSlow_IsHave = true;

            if(PlayerInfo.Instance.myData.drill_IsHave) 
                PlayerInfo.Instance.myData.drill_Level += 5;
            else PlayerInfo.Instance.myData.drill_IsHave = true;

            if(PlayerInfo.Instance.myData.flyTrap_IsHave) 
                PlayerInfo.Instance.myData.flyTrap_Level += 5;
            else PlayerInfo.Instance.myData.flyTrap_IsHave = true;

            if(PlayerInfo.Instance.myData.airExplo_IsHave) 
                PlayerInfo.Instance.myData.airExplo_Level += 5;
            else PlayerInfo.Instance.myData.airExplo_IsHave = true;

            if(PlayerInfo.Instance.myData.airDot_IsHave) 
                PlayerInfo.Instance.myData.airDot_Level += 5;
            else PlayerInfo.Instance.myData.airDot_IsHave = true;

            if(PlayerInfo.Instance.myData.crowdControl_IsHave) 
                PlayerInfo.Instance.myData.crowdControl_Level += 5;
            else PlayerInfo.Instance.myData.crowdControl_IsHave = true;

            if(PlayerInfo.Instance.myData.gravity_IsHave) 
                PlayerInfo.Instance.myData.gravity_Level += 5;
            else PlayerInfo.Instance.myData.gravity_IsHave = true;

            // Saved once, after all nine changes, and before the UI refresh and tracking.
            PlayerInfo.Instance.SaveData();

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "6.99","Package");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 6.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_package_level3, StringComparison.Ordinal)) { 
            // The level-3 package applies the same unlock-or-plus-five rule to pass, smite and
            // airbomb, priced at 4.99.
            if(PlayerInfo.Instance.myData.pass_IsHave)
                PlayerInfo.Instance.myData.pass_Level += 5;
            else PlayerInfo.Instance.myData.pass_IsHave = true;

            if(PlayerInfo.Instance.myData.smite_IsHave) 
                PlayerInfo.Instance.myData.smite_Level += 5;
            else PlayerInfo.Instance.myData.smite_IsHave = true;

            if(PlayerInfo.Instance.myData.airbomb_IsHave)
                PlayerInfo.Instance.myData.airbomb_Level += 5;
            else PlayerInfo.Instance.myData.airbomb_IsHave = true;

            PlayerInfo.Instance.SaveData();

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "4.99","Package");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 4.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_package_level2_5, StringComparison.Ordinal)) { 
            // Applies the unlock-or-plus-five rule to mine, flame and rotateLaser, priced at 6.99.
            if(PlayerInfo.Instance.myData.mine_IsHave)
                PlayerInfo.Instance.myData.mine_Level += 5;
            else PlayerInfo.Instance.myData.mine_IsHave = true;

            if(PlayerInfo.Instance.myData.flame_IsHave) 
                PlayerInfo.Instance.myData.flame_Level += 5;
            else PlayerInfo.Instance.myData.flame_IsHave = true;

            if(PlayerInfo.Instance.myData.rotateLaser_IsHave)
                PlayerInfo.Instance.myData.rotateLaser_Level += 5;
            else PlayerInfo.Instance.myData.rotateLaser_IsHave = true;

            PlayerInfo.Instance.SaveData();

            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "6.99","Package");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 6.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_package_red_hottime, StringComparison.Ordinal)) { 
            // Grants the same three turrets as the level 2.5 package. It then calls
            // BuyRedPackHotTime and closes the hot-time popup, priced at 4.99.
            if(PlayerInfo.Instance.myData.mine_IsHave)
                PlayerInfo.Instance.myData.mine_Level += 5;
            else PlayerInfo.Instance.myData.mine_IsHave = true;

            if(PlayerInfo.Instance.myData.flame_IsHave) 
                PlayerInfo.Instance.myData.flame_Level += 5;
            else PlayerInfo.Instance.myData.flame_IsHave = true;

            if(PlayerInfo.Instance.myData.rotateLaser_IsHave)
                PlayerInfo.Instance.myData.rotateLaser_Level += 5;
            else PlayerInfo.Instance.myData.rotateLaser_IsHave = true;

            // Called after the turret changes and before the save, so whatever state it changes
            // goes to disk in the same SaveData call.
            PlayerInfo.Instance.BuyRedPackHotTime();

            PlayerInfo.Instance.SaveData();

            if(UIManager.Instance)
                UIManager.Instance.CloseHotTimeInappPopup();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "4.99","Package");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 4.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else if(string.Equals(args.purchasedProduct.definition.id, inapp_package_red_beta, StringComparison.Ordinal)) { 
            // Applies the unlock-or-plus-five rule to pendulum, buff and firework. Like the
            // hot-time package, it also calls BuyRedPackHotTime and closes the hot-time popup. It
            // is priced at 6.99.
            if(PlayerInfo.Instance.myData.pendulum_IsHave)
                PlayerInfo.Instance.myData.pendulum_Level += 5;
            else PlayerInfo.Instance.myData.pendulum_IsHave = true;

            if(PlayerInfo.Instance.myData.buff_IsHave) 
                PlayerInfo.Instance.myData.buff_Level += 5;
            else PlayerInfo.Instance.myData.buff_IsHave = true;

            if(PlayerInfo.Instance.myData.firework_IsHave)
                PlayerInfo.Instance.myData.firework_Level += 5;
            else PlayerInfo.Instance.myData.firework_IsHave = true;

            PlayerInfo.Instance.BuyRedPackHotTime();

            PlayerInfo.Instance.SaveData();

            if(UIManager.Instance)
                UIManager.Instance.CloseHotTimeInappPopup();
            if(UIManager.Instance)
                UIManager.Instance.InAppHelperRefresh();

            AudioManager.Instance.PlaySFX("ui_inapp_buy");
            Debug.Log(args.purchasedProduct.definition.id + " Buy Success");
            if(isBuy) {
                if (percentTracker != null)
                    percentTracker.triggerInAppPurchase(args.purchasedProduct.definition.id);
	            if (Startup.Instance) Startup.Instance.TrackRichEvent (args.purchasedProduct.definition.id, "6.99","Package");
                PlayerInfo.Instance.myData.inappPurchasePriceTotal += 6.99f;
                PlayerInfo.Instance.SaveData();
            }
        }
        else {
            // Reached for an ID that matches no field, for example one with different casing.
            // Nothing is granted, but the tail below still hides the overlay and clears isBuy.
            Debug.Log("PURCHASE FAILED");
        }
    
        // Marks the first purchase the player started. It is saved whatever happens, and the IAPRV
        // event is sent to Startup and FaceBookManager only if the player had already watched a
        // rewarded ad. Later purchases skip this block because the flag stays true.
        if(isBuy && !PlayerInfo.Instance.myData.isHaveDoneInapp) {
            
            PlayerInfo.Instance.myData.isHaveDoneInapp = true;
            if(PlayerInfo.Instance.myData.isHaveDoneRewardAds) {
		        Startup.Instance.SendEvent ("IAPRV", "0");
                FaceBookManager.Instance.LogEvent("IAPRV", 0);
            }
            PlayerInfo.Instance.SaveData();
        } 
        // Cleared after every grant, so a restored or replayed transaction that arrives afterwards
        // is not counted as a new purchase.
        isBuy = false;

        // This is the normal point where the overlay raised by BuyProductID is removed. The only
        // exception is the "false" server reply, which raises loadingBlockOff itself.
        if(loadingBlockOff != null)
            loadingBlockOff();

        // Refreshes the helper UI once more after the state changes shared by all branches, such
        // as isHaveDoneInapp, so the UI shows the final saved state.
        if(UIManager.Instance)
            UIManager.Instance.InAppHelperRefresh();
    }
    #endregion
}
