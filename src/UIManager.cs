/*
 * Drives the game's single-scene interface as a singleton MonoBehaviour. It covers the title menu,
 * mode select, the prepare/upgrade screen with its turret preview and store tabs, the in-game HUD,
 * the score screen, high scores and credits. Screens are switched by toggling GameObjects and
 * fading CanvasGroups with DOTween, while a full-screen touch block swallows input until the
 * incoming fade finishes. Each transition rewrites backAction, which Update runs on the Escape
 * key, so the back key follows the last transition. Game state lives in PlayerInfo, GameManager,
 * EnemySpawnManager and IapManager; this class reads it to fill labels and calls into them to
 * start, pause and end runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using Percent;
using TheNextFlow.UnityPlugins;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

using UnityEngine.UI;

/// <summary>
/// The static instance is set in Awake, and other components reach the UI through it, so it is only
/// valid after this object's Awake has run.
/// </summary>
public class UIManager : MonoBehaviour
{
    /// <summary>
    /// Read-only access to the instance stored by Awake; the setter body is empty, so assigning
    /// Instance has no effect.
    /// </summary>
    public static UIManager Instance { get { return sInstance; } private set { } }
    private static UIManager sInstance = null;

    /// <summary>
    /// Shared buffer for the mm:ss.hh time strings built by GameOver and CheckTimeobj; each use
    /// empties it by setting Length to 0 before appending.
    /// </summary>
    private StringBuilder sb = new StringBuilder();

    #region 상태변수
    /// <summary>
    /// Camera targets. The prepare screen moves the camera down to y -2 and zooms to orthographic
    /// size 3.8 around the planet, while the title and gameplay use y 0 and size 15.
    /// </summary>
    private const float cameraZoomPosY = -2.0f;
    private const float cameraNormalPosY = 0.0f;
    private const float cameraZoomSize = 3.8f;
    private const float cameraNormalSize = 15f;

    #endregion

    #region Back Action
    /// <summary>
    /// Handler that Update runs when Escape is pressed. Each screen transition overwrites it with
    /// the method that leads back from the new screen, and GameOver sets it to null so Escape does
    /// nothing on the score screen.
    /// </summary>
    private Action backAction;
    #endregion

    #region 비디오 광고로 얻을 코인
    /// <summary>
    /// Reward offered on the score screen. GameOver sets it to the round's coins times a random
    /// multiplier, and ShowAdsSuccessGetCoinCorou grants it.
    /// </summary>
    private decimal getAdsCoin;
    #endregion

    //---- Main 관련 -----//
    [SerializeField]
    [Header("Main")]
    private UnityEngine.GameObject mainObj;
    [SerializeField]
    private UnityEngine.CanvasGroup mainGroup;
    [SerializeField]
    private UnityEngine.GameObject mainTimeObject;
    [SerializeField]
    private Text mainTimeText;
    [SerializeField]
    private GameObject firstClearPopupObj;
    [SerializeField]
    private GameObject firstClearPopup;
    [SerializeField]
    private GameObject firstClearPopup2;
    [SerializeField]
    private GameObject noADSButtonObj;
    //---- Main depth 관련 -----//
    [Header("MainDepth")]
    [SerializeField]
    private UnityEngine.GameObject selectModeObj;
    [SerializeField]
    private UnityEngine.CanvasGroup selectModeGroup;

    [SerializeField]
    private Button infinityModeBtn;

    [SerializeField]
    private BlinkColorText infinityModeBlinkText;

    [SerializeField]
    private GameObject infinityModeImageObj;

    [SerializeField]
    private Text infinityModeText;
    [SerializeField]
    private Text normalModeText;

    [SerializeField]
    private RectTransform cantInfinityPopupTrans;

    [SerializeField]
    private GameObject infinityModeBtnObj;
    [SerializeField]
    private GameObject infinityModePopBtnObj;



    //---- 게임 관련 -----//
    [Header("MainGame")]
    [SerializeField]
    private UnityEngine.GameObject mainGameObj;
    [SerializeField]
    private Planet planet;
    [SerializeField]
    private UnityEngine.UI.Image bloodScreen;
    /// <summary>
    /// Public as well as serialized because the drag input is released from several transitions
    /// through its cached eventDataTemp.
    /// </summary>
    [SerializeField]
    public ScrollTouch scrollTouch;
    [SerializeField]
    private Text coinText;
    [SerializeField]
    private Text scoreText;
    [SerializeField]
    private Text waveText;
    [SerializeField]
    private GameObject waveTextTextObj;


    [SerializeField]
    private GameObject pausePopupObj;

    [SerializeField]
    private Text waveKillCountText;

    [SerializeField]
    private GameObject facebookObj;
    [SerializeField]
    private GameObject rateObj;
    
    [SerializeField]
    private GameObject ratePopupObj;

    [SerializeField]
    private GameObject scrollTouchObj;

    /// <summary>
    /// Anchored position is rewritten by GameStart depending on whether ads are removed.
    /// </summary>
    [SerializeField]
    private RectTransform bossFollowTrans;

    [SerializeField]
    private GameObject bossWarning;

    //First Play Variables
    [SerializeField]
    private GameObject firstPlayBoss;

    [SerializeField]
    private Transform bossMark;

    [SerializeField]
    private UnityEngine.GameObject firstClearVictory;
    [SerializeField]
    private Transform firstClearImageTrans;
    [SerializeField]
    private UnityEngine.GameObject firstClearText;
    [SerializeField]
    private Text firstClearMessage;
    //----- Wave Depth Text ----
    [SerializeField]
    private Text mainGameTimeText;
    [SerializeField]
    private Text waveText2;
    [SerializeField]
    private Text waveCountText2;
    [SerializeField]
    private GameObject Wave2Obj;
    [SerializeField]
    private GameObject scoreTextObj;
    [SerializeField]
    private GameObject ScoreObj;
    [SerializeField]
    private GameObject ScoreSceneHowToKillBossPopup;
    //---- Prepare Scene 관련 -----//
    [SerializeField]
    [Header("PrepareScene")]
    private UnityEngine.UI.ScrollRect upgradeScrollRect;
    [SerializeField]
    private GameObject tutorialFirst;
    [SerializeField]
    private GameObject tutorialSecond;
    [SerializeField]
    private GameObject tutorialThird;
    [SerializeField]
    private UnityEngine.CanvasGroup prepareCanvasGroup;
    [SerializeField]
    private UnityEngine.GameObject prepareSceneObj;
    [SerializeField]
    private PlanetInfoUI planetInfo;
    [SerializeField]
    private PlanetInfoUI moonInfo;
    /// <summary>
    /// Replaced in Awake by every ScrollObject found under scrollGridTrans, so the inspector value
    /// is not what AllScrollObjectCheckCanBuy iterates.
    /// </summary>
    [SerializeField]
    private ScrollObject[] scrollobjects;
    [SerializeField]
    private UnityEngine.Transform scrollGridTrans;
    [SerializeField]
    private UnityEngine.CanvasGroup upgradeCanvas;
    [SerializeField]
    private UnityEngine.CanvasGroup skinCanvas;
    [SerializeField]
    private UnityEngine.CanvasGroup inappCanvas;
    [SerializeField]
    private UnityEngine.GameObject btnGoMarket;
    [SerializeField]
    private UnityEngine.GameObject btnGoUpgrade;
    [SerializeField]
    private UnityEngine.RectTransform inappGridTrans;
    [SerializeField]
    private UnityEngine.RectTransform upgradeGridTrans;
    [SerializeField]
    private UnityEngine.RectTransform skinGridTrans;
    [SerializeField]
    private UnityEngine.GameObject backButton;
    [SerializeField]
    private Image playButtonImage;
    [SerializeField]
    private Button playButton;
    [SerializeField]
    private UnityEngine.Transform watchedAdsRemoveAdPopup;

    [SerializeField]
    private UnityEngine.GameObject popupObj;
    [SerializeField]
    private UnityEngine.GameObject firstPopup;
    [SerializeField]
    private UnityEngine.GameObject secondPopup;
    /// <summary>
    /// True while the turret preview is shown. PreviewTurretOff returns early when it is false, and
    /// AllScrollObjectCheckCanBuy hides the moon panel while it is true.
    /// </summary>
    public bool IsPreviewOn;
    
    [SerializeField]
    private GameObject turretInfoObj;

    public PreviewManager previewManager;

    [SerializeField]
    private GameObject redPackHotTimeButton;

    //---- Score 화면 -----//
    [Header("ScoreScene")]
    [SerializeField]
    private GameObject getcoinEffectADSSuccess;
    [SerializeField]
    private CanvasGroup scoreSceneCanvasGroup;
    [SerializeField]
    private UnityEngine.GameObject scoreSceneObj;
    [SerializeField]
    private Text[] highScoreTexts;
    [SerializeField]
    private UnityEngine.UI.Text myScoreText;
    [SerializeField]
    private UnityEngine.UI.Text myScoreTextText;
    [SerializeField]
    private Text myCoinText;
    [SerializeField]
    private UnityEngine.UI.Text getCoinText;
    [SerializeField]
    private UnityEngine.UI.Text getCoinbtnText;
    [SerializeField]
    private UnityEngine.UI.Text getX3X4Text;
    [SerializeField]
    private UnityEngine.GameObject coinGetBtnObj;
    [SerializeField]
    private UnityEngine.GameObject coinGotBtnObj;
    [SerializeField]
    private UnityEngine.GameObject doubleCoinObj;
    [SerializeField]
    private UnityEngine.GameObject notDoubleCoinObj;
    [SerializeField]
    private UnityEngine.GameObject scoreTimeObj;
    [SerializeField]
    private UnityEngine.UI.Text scoreTimeText;
    [SerializeField]
    private GridLayoutGroup ScoreWaveGrid;
    [SerializeField]
    private UnityEngine.UI.Text ScoreWaveText;

    //---- Front Ui 관련 -----//
    [Header("Front")]
    [SerializeField]
    private UnityEngine.GameObject touchBlock;
    /// <summary>
    /// Parallel arrays indexed by high-score rank. GameOver enables only the entry matching the
    /// rank PlayerInfo returns, so scoresText needs at least as many elements as ranksText.
    /// </summary>
    [SerializeField]
    private BlinkColorText[] ranksText;
    [SerializeField]
    private BlinkColorText[] scoresText;
    [SerializeField]
    private UnityEngine.UI.Image blackScreen;

    [SerializeField]
    private Transform redPackHotTimeBuyPopupTrans;

    //---- HIGH SCORES -----//
    [Header("HIGH SCORES")]
    [SerializeField]
    private CanvasGroup highScoresCanvas;
    [SerializeField]
    private UnityEngine.GameObject highScoresObj;
    [SerializeField]
    private Text[] highScoreTexts2;

    //---- Credit ---//
    [SerializeField]
    private UnityEngine.GameObject creditObj;
    [SerializeField]
    private UnityEngine.CanvasGroup creditObjCanvas;

    [SerializeField]
    [Header("Common")]
    private GameObject backgroundStar;

    [SerializeField]
    private UnityEngine.GameObject loadingBlockObj;

    [SerializeField]
    private GameObject soundOn;

    [SerializeField]
    private GameObject soundOff;

    [SerializeField]
    private GameObject musicOn;

    [SerializeField]
    private GameObject musicOff;

    /// <summary>
    /// Lets the SoundOn call made from Awake skip the button click sound; it is cleared after the
    /// first SoundOn.
    /// </summary>
    private bool soundFirst = true;

    //---- 스킨 업그레이드 버튼 -----//
    [Header("skin upgrade buttons")]
    [SerializeField]
    private GameObject blackUpgradeObj;
    [SerializeField]
    private GameObject blackSkinObj;

    [SerializeField]
    private RectTransform upgradeButtonTrans;
    [SerializeField]
    private RectTransform skinButtonTrans;

    [SerializeField]
    [Header("InApp 관련")]
    private GameObject buyCoinObj;
    [SerializeField]
    private GameObject boughtCoinObj;


    [SerializeField]
    [Header("Turret Get")]
    private UnityEngine.GameObject getGuidedSingle;
    [SerializeField]
    private UnityEngine.GameObject getGuidedMulti;
    [SerializeField]
    private UnityEngine.GameObject getSlow;
    [SerializeField]
    private UnityEngine.GameObject getDrill;
    [SerializeField]
    private UnityEngine.GameObject getFlyTrap;
    [SerializeField]
    private UnityEngine.GameObject getAirExplosion;
    [SerializeField]
    private UnityEngine.GameObject getAirDot;
    [SerializeField]
    private UnityEngine.GameObject getCrowdControl;
    [SerializeField]
    private UnityEngine.GameObject getGravity;
    [SerializeField]
    private UnityEngine.GameObject getGhost;
    [SerializeField]
    private UnityEngine.GameObject getSmite;
    [SerializeField]
    private UnityEngine.GameObject getAirBomb;
    [SerializeField]
    private UnityEngine.GameObject getMine;
    [SerializeField]
    private UnityEngine.GameObject getFlame;
    [SerializeField]
    private UnityEngine.GameObject getPodlaser;
    [SerializeField]
    private UnityEngine.GameObject getPendulum;
    [SerializeField]
    private UnityEngine.GameObject getBuff;
    [SerializeField]
    private UnityEngine.GameObject getFirework;

    [SerializeField]
    [Header("Turret Upgrade")]
    private UnityEngine.GameObject upgradeGuidedSingle;
    [SerializeField]
    private UnityEngine.GameObject upgradeGuidedMulti;
    [SerializeField]
    private UnityEngine.GameObject upgradeSlow;
    [SerializeField]
    private UnityEngine.GameObject upgradeDrill;
    [SerializeField]
    private UnityEngine.GameObject upgradeFlyTrap;
    [SerializeField]
    private UnityEngine.GameObject upgradeAirExplosion;
    [SerializeField]
    private UnityEngine.GameObject upgradeAirDot;
    [SerializeField]
    private UnityEngine.GameObject upgradeCrowdControl;
    [SerializeField]
    private UnityEngine.GameObject upgradeGravity;
    [SerializeField]
    private UnityEngine.GameObject upgradeGhost;
    [SerializeField]
    private UnityEngine.GameObject upgradeSmite;
    [SerializeField]
    private UnityEngine.GameObject upgradeAirBomb;
    [SerializeField]
    private UnityEngine.GameObject upgradeMine;
    [SerializeField]
    private UnityEngine.GameObject upgradeFlame;
    [SerializeField]
    private UnityEngine.GameObject upgradePodlaser;
    [SerializeField]
    private UnityEngine.GameObject upgradePendulum;
    [SerializeField]
    private UnityEngine.GameObject upgradeBuff;
    [SerializeField]
    private UnityEngine.GameObject upgradeFirework;

    [SerializeField]
    [Header("inappHelper")]
    InAppBuyHelper[] inappBuyHelper;
    public GameObject unverifiedObj;

    /// <summary>
    /// The singleton is assigned first so code run from the calls below can already reach Instance.
    /// The saved sound and music flags are replayed through the same methods the toggle buttons
    /// use, which also sets the on/off button visuals.
    /// </summary>
    private void Awake()
    {
        sInstance = this;

       

        scrollobjects = scrollGridTrans.GetComponentsInChildren<ScrollObject>();
        backAction = QuitASK;
        // IapManager shows and hides the purchase loading overlay through these delegates, so they
        // are only hooked up once this Awake has run.
        IapManager.Instance.loadingBlockOn = InappLoadingBlockOn;
        IapManager.Instance.loadingBlockOff = InappLoadingBlockOff;

        if(PlayerInfo.Instance.myData.isSoundOn)
        {
            SoundOn();
        }
        else
        {
            SoundOff();
        }

        if(PlayerInfo.Instance.myData.isMusicOn)
        {
            MusicOn();
        }
        else
        {
            MusicOff();
        }

        ScoreSceneHowToKillBossPopup.SetActive(false);

        // Fills the best-clear-time label on the title screen, or hides it when killUniqueBoss is
        // false.
        CheckTimeobj();
    }

    /// <summary>
    /// Deletes every ObscuredPrefs key and builds a fresh MySaveData: eight turret slots, five
    /// high-score entries, the listed turrets unowned and at level 1, 7000 coins, sound and music
    /// on, isRemoveAds true, killUniqueBoss true and a clear time of 0. Tutorials are re-enabled,
    /// then scene 0 is reloaded and Application.Quit is called.
    /// </summary>
    public void 초기화()
    {
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteAll();
        PlayerInfo.Instance.myData = new MySaveData();
        PlayerInfo.Instance.myData.turrets = new ETURRET[8];
        PlayerInfo.Instance.myData.highScore = new int[5];
        PlayerInfo.Instance.myData.normalSingle_IsHave = false;
        PlayerInfo.Instance.myData.normalMultiple_IsHave = false;
        PlayerInfo.Instance.myData.shove_IsHave = false;
        PlayerInfo.Instance.myData.shoveAttack_IsHave = false;
        PlayerInfo.Instance.myData.drill_IsHave = false;
        PlayerInfo.Instance.myData.guideSingle_IsHave = false;
        PlayerInfo.Instance.myData.guideMultiple_IsHave = false;
        PlayerInfo.Instance.myData.smite_IsHave = false;
        PlayerInfo.Instance.myData.splash_IsHave = false;
        PlayerInfo.Instance.myData.melee_IsHave = false;
        PlayerInfo.Instance.myData.crowdControl_IsHave = false;
        PlayerInfo.Instance.myData.laser_IsHave = false;
        PlayerInfo.Instance.myData.mine_IsHave = false;
        PlayerInfo.Instance.myData.airbomb_IsHave = false;
        PlayerInfo.Instance.myData.rotateLaser_IsHave = false;
        PlayerInfo.Instance.myData.flame_IsHave = false;
        PlayerInfo.Instance.myData.normalSingle_Level = 1;
        PlayerInfo.Instance.myData.normalMultiple_Level = 1;
        PlayerInfo.Instance.myData.shove_Level = 1;
        PlayerInfo.Instance.myData.shoveAttack_Level = 1;
        PlayerInfo.Instance.myData.drill_Level = 1;
        PlayerInfo.Instance.myData.guideSingle_Level = 1;
        PlayerInfo.Instance.myData.guideMultiple_Level = 1;
        PlayerInfo.Instance.myData.smite_Level = 1;
        PlayerInfo.Instance.myData.splash_Level = 1;
        PlayerInfo.Instance.myData.melee_Level = 1;
        PlayerInfo.Instance.myData.crowdControl_Level = 1;
        PlayerInfo.Instance.myData.laser_Level = 1;
        PlayerInfo.Instance.myData.iceSlow_Level = 1;
        PlayerInfo.Instance.myData.gravity_Level = 1;
        PlayerInfo.Instance.myData.pass_Level = 1;
        PlayerInfo.Instance.myData.y_Level = 1;
        PlayerInfo.Instance.myData.percent_Level = 1;
        PlayerInfo.Instance.myData.airExplo_Level = 1;
        PlayerInfo.Instance.myData.airDot_Level = 1;
        PlayerInfo.Instance.myData.flyTrap_Level = 1;
        PlayerInfo.Instance.myData.allKill_Level = 1;
        PlayerInfo.Instance.myData.airbomb_Level = 1;
        PlayerInfo.Instance.myData.mine_Level = 1;
        PlayerInfo.Instance.myData.rotateLaser_Level = 1;
        PlayerInfo.Instance.myData.flame_Level = 1;
        PlayerInfo.Instance.myData.planet_Level = 1;
        PlayerInfo.Instance.myData.moon_Level = 1;

        PlayerInfo.Instance.myData.coin = 7000;
        // targetCoin is set equal to the saved coin value so both start from the reset total.
        PlayerInfo.Instance.targetCoin = (decimal)PlayerInfo.Instance.myData.coin;
        PlayerInfo.Instance.myData.isSoundOn = true;
        PlayerInfo.Instance.myData.isMusicOn = true;
        PlayerInfo.Instance.myData.isRemoveAds = true;
        PlayerInfo.Instance.myData.isBuyCoin2Multi = false;

        PlayerInfo.Instance.myData.myClearTime = 0f;
        PlayerInfo.Instance.myData.killUniqueBoss = true;

        PlayerInfo.Instance.isFirstPlay = false;
        PlayerInfo.Instance.showTutorials = true;

        SceneManager.LoadScene(0);
        Application.Quit();
    }

    /// <summary>
    /// Adds coins through PlayerInfo.AddCoin with its second argument true, the same call the ad
    /// reward uses.
    /// </summary>
    public void TempAddMoney(int money)
    {
        PlayerInfo.Instance.AddCoin(money, true);
    }

    #region Back 눌렀을 시에 출력될 물어보는창
    /// <summary>
    /// 뒤로가기(게임 종료버튼) AND 게임 종료 용으로 쓰일 창과 AND 버튼 작동시킬 함수
    /// </summary>
    //Android 뒤로가기 버튼 눌렀을 경우 호출되는 함수
    private void QuitASK()
    {
        // Escape handler on the title screen. The dialog's first callback, bound to "Yes", is
        // empty and only closes the dialog; the second, bound to "No", quits the application.
        AudioManager.PlayButtonClick();
        MobileNativePopups.OpenAlertDialog("", "Please Kill Eye Monster !!",
        "Yes", "No",
        () => { //Code Can Be Executed In UI Thread
        },
        () => { //Code Can Be Executed In UI Thread
            Application.Quit();
        });

    }
    #endregion

    //---- Main Functions -----//
    #region 초기 세팅
    private void OnEnable()
    {
        // On enable the UI is forced back to the title screen. mainObj stays active, and the game,
        // prepare, score, mode-select, credit, high-score and popup layers are hidden. Optional
        // references are null-checked before use.
        mainObj.SetActive(true);
        prepareSceneObj.SetActive(false);
        mainGameObj.SetActive(false);
        scoreSceneObj.SetActive(false);
        firstClearPopupObj.SetActive(false);
        // The purchase loading overlay and the touch block are cleared so that a leftover overlay
        // cannot cover the title screen.
        InappLoadingBlockOff();
        if(firstPlayBoss)
        {
            firstPlayBoss.SetActive(false);
        }

        firstClearPopup.SetActive(false);

        TouchBlockOff();

        selectModeObj.SetActive(false);

        creditObj.SetActive(false);
        highScoresObj.SetActive(false);

        bloodScreen.gameObject.SetActive(false);

        if(turretInfoObj)
        {
            turretInfoObj.SetActive(false);
        }

        if(unverifiedObj != null)
        {
            unverifiedObj.SetActive(false);
        }
    }
    //하나의 UI매니저에서 사용하는 Ui의 초기화는 MonoBehaviour의 특징을 이용해
    //MonoBehaviour의 함수에서 실행하는것을 원칙으로 함.
    private void Start()
    {
        // Start runs after every Awake, so GameManager and its planet exist by now. The planet
        // model, moon tail and weapons are hidden here, and MainToUpgradeScene turns them back on.
        previewManager.gameObject.SetActive(false);
        GameManager.Instance.myPlanet.modelObj.SetActive(false);

        // The moon object is hidden only when it is owned; its tail is hidden either way.
        if(PlayerInfo.Instance.myData.moon_IsHave)
        {
            GameManager.Instance.myPlanet.myMoon.gameObject.SetActive(false);
        }
        

        GameManager.Instance.myPlanet.myMoon.TailObj.SetActive(false);
        GameManager.Instance.myPlanet.weaponTrans.gameObject.SetActive(false);
        GameManager.Instance.myPlanet.CustomizeModeOff();

        facebookObj.SetActive(false);
        rateObj.SetActive(false);

        InappLoadingBlockOff();
        
        if(backButton != null)
        {
            backButton.SetActive(false);
        }

        // Sets the double-coin purchase buttons and the no-ads button from the saved purchase
        // flags.
        InAppBuyCoinSuccess();
        NoADSActive();

        //크로스 프로모션
        if(!PlayerInfo.Instance.myData.isRemoveAds)
        {
            // Cross promotion ads start only when ads have not been removed; the privacy window
            // call below runs in both cases.
            StartCoroutine(CrossMarketingShow());
        }
        // OpenPrivacy passes false to the same call for the on-demand button.
        CrossPromotion.showPrivacyWindow(true);
    }

    public void OpenPrivacy()
    {
        CrossPromotion.showPrivacyWindow(false);
    }

    /// <summary>
    /// Waits two frames before showing the cross promotion ad, so the title screen has already
    /// rendered.
    /// </summary>
    IEnumerator CrossMarketingShow()
    {
        yield return null;
        yield return null;
        CrossPromotion.showAds();
    }
    #endregion

    #region 터렛 미리보기

    /// <summary>
    /// Slides the camera 5 units right over 0.5s, hides the planet and moon info panels, shows the
    /// turret info and back button, and routes Escape to PreviewTurretOff.
    /// </summary>
    public void PreviewTurretOn()
    {
        AudioManager.Instance.PlaySFX("ui_preview_on");
        Camera.main.transform.DOMoveX(5f, 0.5f);
        previewManager.gameObject.SetActive(true);

        if(moonInfo)
        {
            moonInfo.gameObject.SetActive(false);
        }

        if(planetInfo)
        {
            planetInfo.gameObject.SetActive(false);
        }
        

        if(turretInfoObj)
        {
            turretInfoObj.SetActive(true);
        }
        if(backButton != null)
        {
            backButton.SetActive(true);
        }
        IsPreviewOn = true;
        backAction = PreviewTurretOff;
    }



    /// <summary>
    /// Leaves preview mode. The IsPreviewOn guard makes repeat calls harmless, for example a second
    /// Escape during the 0.5s camera slide. The preview object and info panels come back only when
    /// the camera reaches x 0, in PreviewTurretOffOver. The back action reverts to the prepare
    /// screen's, and the shop cards are refreshed straight away.
    /// </summary>
    public void PreviewTurretOff()
    {
        if(!IsPreviewOn)
        {
            return;
        }

        AudioManager.Instance.PlaySFX("ui_preview_off");
        Camera.main.transform.DOMoveX(0f, 0.5f).OnComplete(() => 
        {
            PreviewTurretOffOver();
        });
        if(turretInfoObj)
        {
            turretInfoObj.SetActive(false);
        }
        
        IsPreviewOn = false;
        backAction = UpgradeSceneToMain;
        if(backButton != null)
        {
            backButton.SetActive(false);
        }
        // Refreshes affordability and drag state of every shop card. Because IsPreviewOn is
        // already false, this also re-shows the moon panel when a moon is owned.
        AllScrollObjectCheckCanBuy();
    }

    /// <summary>
    /// Completion callback of the camera slide back. Moon info returns only if the moon is owned;
    /// planet info always returns.
    /// </summary>
    private void PreviewTurretOffOver()
    {
        previewManager.gameObject.SetActive(false);
        if(PlayerInfo.Instance.myData.moon_IsHave && moonInfo)
        {
            moonInfo.gameObject.SetActive(true);
        }

        if(planetInfo)
        {
            planetInfo.gameObject.SetActive(true);
        }
    }

    #endregion

    /// <summary>
    /// Escape, which is also Unity's mapping of the Android back key, runs whatever backAction the
    /// last transition set. A null action, as set by GameOver, ignores the key.
    /// </summary>
    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape))
        {
            if(backAction != null)
            {
                backAction();
            }
        }
    }
    //---- 씬 넘어가는 Method 관련 -----//
    #region API OR 다른 씬에서 넘어가는 함수
    /// <summary>
    /// 메인 화면에서 일반모드를 선택
    /// </summary>
    public void SelectMode(int gameMode)
    {
        // The int comes from a UI button and is cast straight to EGAMEMODE, so button arguments
        // must match the enum's numeric values. GameStart later branches on this mode.
        GameManager.Instance.gameMode = (EGAMEMODE)gameMode;

        MainToUpgradeScene();
    }
    #endregion

    #region MainDepth
    /// <summary>
    /// Title to mode-select transition. The title fades out over 0.2s while mode select fades in
    /// after a 0.5s delay. The touch block stays on until that fade-in completes, so no button can
    /// be pressed mid-transition. SetUpdate(true) keeps these tweens running regardless of
    /// Time.timeScale.
    /// </summary>
    public void MainToOnceDepth()
    {
        AudioManager.PlayButtonClick();
        TouchBlockOn();

        mainGroup.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() => 
        {
            mainObj.SetActive(false);
        });

        selectModeObj.SetActive(true);
        selectModeGroup.alpha = 0f;

        selectModeGroup.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.5f).OnComplete(() => 
        {
            TouchBlockOff();
        });

        // Players who have killed the unique boss get the real infinity-mode button and the
        // TIMEATTACK label. Others get a button that opens the locked-mode popup and see ORIGINAL.
        if(PlayerInfo.Instance.myData.killUniqueBoss)
        {
            infinityModeBtnObj.SetActive(true);
            infinityModePopBtnObj.SetActive(false);
            normalModeText.text = "TIMEATTACK";
        }
        else
        {
            infinityModeBtnObj.SetActive(false);
            infinityModePopBtnObj.SetActive(true);
            normalModeText.text = "ORIGINAL";
        }

        // The locked-mode popup starts hidden each time this screen opens.
        cantInfinityPopupTrans.gameObject.SetActive(false);

        backAction = MainDepthToMain;
    }

    /// <summary>
    /// Pops the locked-mode notice from 60% to full scale over 0.2s. CantEnterInfinityPopupOff
    /// shrinks it back to 60% before deactivating it, so the next open starts from the same scale.
    /// </summary>
    public void CantEnterInfinityPopupOn()
    {
        cantInfinityPopupTrans.gameObject.SetActive(true);
        cantInfinityPopupTrans.localScale = new Vector3(0.6f, 0.6f, 0.6f);
        AudioManager.Instance.PlaySFX("ui_popup_open");
        cantInfinityPopupTrans.DOScale(1f,0.2f);
    }

    public void CantEnterInfinityPopupOff()
    {
        cantInfinityPopupTrans.DOScale(0.6f,0.15f).SetEase(Ease.Linear).OnComplete(() => 
        {
            cantInfinityPopupTrans.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Reverse of MainToOnceDepth, with the same 0.2s fade-out and 0.5s delayed fade-in, restoring
    /// QuitASK as the Escape handler.
    /// </summary>
    public void MainDepthToMain()
    {
        AudioManager.PlayButtonClick();
        TouchBlockOn();

        selectModeGroup.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            selectModeObj.SetActive(false);
        });

        mainObj.SetActive(true);
        mainGroup.alpha = 0f;
        mainGroup.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.5f).OnComplete(() => 
        {
            TouchBlockOff();
        });

        backAction = QuitASK;
    }

    #endregion
    //-----  Main Concept Area --------//
    #region 준비 화면으로 전환 
    /// <summary>
    /// 메인 화면에서 준비화면으로 전환
    /// </summary>
    public void MainToUpgradeScene()
    {
        // Enters the prepare/upgrade screen from mode select. The camera's running tweens are
        // killed before the zoom so that an unfinished preview slide cannot fight it. The zoom and
        // the canvas fade both run delayed, so they start after the mode-select fade-out.
        AudioManager.PlayButtonClick();
        backAction = UpgradeSceneToMain;

        TouchBlockOn();
        selectModeGroup.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            selectModeObj.SetActive(false);
        });

        // Kills every tween targeting the camera transform, such as a DOMoveX left over from the
        // preview.
        DOTween.Kill(Camera.main.transform);
        Camera.main.transform.DOMoveY(cameraZoomPosY, 0.3f).SetUpdate(true).SetDelay(0.3f);
        Camera.main.DOOrthoSize(cameraZoomSize, 0.3f).SetUpdate(true).SetDelay(0.3f);

        prepareSceneObj.SetActive(true);
        prepareCanvasGroup.alpha = 0f;

        prepareCanvasGroup.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.5f).OnComplete(() => 
        {
            TouchBlockOff();
        });

        if (backButton != null)
        {
            backButton.SetActive(false);
        }

        // The upgrade tab is forced to be the visible one: the upgrade canvas is on at full alpha,
        // the skin and store canvases are off, and the tab buttons are reset further down.
        btnGoMarket.SetActive(true);
        btnGoUpgrade.SetActive(false);

        if (!upgradeCanvas.gameObject.activeSelf)
        {
            upgradeCanvas.gameObject.SetActive(true);
            upgradeCanvas.alpha = 1f;
        }

        if (skinCanvas.gameObject.activeSelf)
        {
            skinCanvas.gameObject.SetActive(false);
        }

        if (inappCanvas.gameObject.activeSelf)
        {
            inappCanvas.gameObject.SetActive(false);
        }

        // Shows the planet model and, when owned, the moon in customize mode, with the weapons
        // visible for turret placement.
        planetInfo.gameObject.SetActive(true);
        GameManager.Instance.myPlanet.modelObj.SetActive(true);

        if (PlayerInfo.Instance.myData.moon_IsHave)
        {
           moonInfo.gameObject.SetActive(true);
           GameManager.Instance.myPlanet.myMoon.gameObject.SetActive(true); 
        }
        else
        {
            moonInfo.gameObject.SetActive(false);
        }

        turretInfoObj.SetActive(false);

        GameManager.Instance.myPlanet.myMoon.TailObj.SetActive(false);

        GameManager.Instance.myPlanet.weaponTrans.gameObject.SetActive(true);
        GameManager.Instance.myPlanet.CustomizeModeOn();

        GameManager.Instance.myPlanet.MoonStop();   //이거 안하면, 달이 원운동하다가 이상한 곳에서 멈춰버림.

        // RefreshPlanet must run before SetSubText reads planetMaxHp, and RefreshMoon before the
        // moon's damage is read, so both panels show values for the current levels. The moon
        // damage is read only when a moon with an attack component exists.
        planetInfo.SetLevel((int)PlayerInfo.Instance.myData.planet_Level);
        moonInfo.SetLevel((int)PlayerInfo.Instance.myData.moon_Level);
        planet.RefreshPlanet();

        planetInfo.SetLevel((int)PlayerInfo.Instance.myData.planet_Level);
        planetInfo.SetSubText((int)planet.planetMaxHp);

        planet.RefreshMoon();
        moonInfo.SetLevel((int)PlayerInfo.Instance.myData.moon_Level);
        if(planet.myMoon && planet.myMoon.attack)
        {
            moonInfo.SetSubText((int)planet.myMoon.attack.damage);
        }

        // Refreshes every shop card and sets the moon panel's visibility from ownership and
        // preview state.
        AllScrollObjectCheckCanBuy();

        // With tutorials pending, only the first step is shown, and the upgrade list cannot scroll
        // until TutorialOff re-enables it. WatchedTutorials is reported to PlayerInfo on entry,
        // not when the last step closes.
        if (PlayerInfo.Instance.showTutorials)
        {
            tutorialFirst.SetActive(true);
            tutorialSecond.SetActive(false);
            tutorialThird.SetActive(false);

            PlayerInfo.Instance.WatchedTutorials();

            if(upgradeScrollRect)
            {
                upgradeScrollRect.enabled = false;
            }
        }
        else
        {
            tutorialFirst.SetActive(false);
            tutorialSecond.SetActive(false);
            tutorialThird.SetActive(false);

            if(upgradeScrollRect)
            {
                upgradeScrollRect.enabled = true;
            }
        }

        // When PlayerInfo.prepareSceneShow is set, the first of two info popups grows from zero to
        // scale 2.5 after 0.2s, and PrepareScenePopupFirstClose steps to the second.
        if(PlayerInfo.Instance.prepareSceneShow)
        {
            popupObj.SetActive(true);
            firstPopup.SetActive(true);
            firstPopup.transform.localScale = Vector3.zero;
            firstPopup.transform.DOScale(2.5f,0.2f).SetDelay(0.2f).OnComplete(() =>
            {
                AudioManager.Instance.PlaySFX("ui_popup_open");
            });
            secondPopup.SetActive(false);

            
        }
        else
        {
            popupObj.SetActive(false);
        }

        // Tab layout rule shared with ShowUpgradeList and ShowSkinList. The selected tab button
        // sits at y 0 and is moved last among its siblings so it draws on top, the other sits at y
        // -18, and the dark overlay follows the selected tab.
        upgradeButtonTrans.SetAsLastSibling();
        blackSkinObj.SetActive(false);
        blackUpgradeObj.SetActive(true);
        Vector3 pos = upgradeButtonTrans.anchoredPosition3D;
        pos.y = -0;
        upgradeButtonTrans.anchoredPosition = pos;
        
        pos = skinButtonTrans.anchoredPosition3D;
        pos.y = -18;
        skinButtonTrans.anchoredPosition = pos;

        btnGoMarket.SetActive(true);
        btnGoUpgrade.SetActive(false);

        // Decides whether the limited-time pack button is visible on this screen.
        CheckRedPackHotTimeButtonOnOff();
    }

    /// <summary>
    /// The button is hidden once the pack is bought; otherwise it is shown only while
    /// PlayerInfo.LoadRedPackCanBuyTime reports the purchase window open.
    /// </summary>
    private void CheckRedPackHotTimeButtonOnOff()
    {
        if (PlayerInfo.Instance.redPackBought)
        {
            redPackHotTimeButton.SetActive(false);
        }
        else if (PlayerInfo.Instance.LoadRedPackCanBuyTime())
        {
            redPackHotTimeButton.SetActive(true);
        }
        else
        {
            redPackHotTimeButton.SetActive(false);
        }
    }

    /// <summary>
    /// Shrinks the first popup to zero and grows the second after a 0.4s delay, so the two do not
    /// overlap. PlayerInfo is then told the prepare-screen popups were watched.
    /// </summary>
    public void PrepareScenePopupFirstClose()
    {   
        AudioManager.PlayButtonClick();
        firstPopup.transform.DOScale(Vector3.zero,0.2f).OnComplete(() => 
        {
            firstPopup.SetActive(false);
        });

        secondPopup.SetActive(true);
        secondPopup.transform.localScale = Vector3.zero;
        secondPopup.transform.DOScale(2.5f,0.2f).SetDelay(0.4f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySFX("ui_popup_open");
        });

        PlayerInfo.Instance.ShowWatchedPrePareScenePopup();
    }
    
    //첫번재 튜토리얼 팝업에서 선택하고 넘어가니, 두번째로 넘어간다.
    public void TutorialChangeFirstToSecond()
    {
        // Each tutorial step advances only from the step currently shown, so a click meant for a
        // hidden step does nothing.
        if(tutorialFirst.activeSelf)
        {
            tutorialFirst.SetActive(false);
            tutorialSecond.SetActive(true);
        }
    }

    //두번째 튜토리얼 팝업에서 선택하면, 3번째 튜토리얼로 넘어간다.
    public void TutorialChangeSecondToThird()
    {
        if(tutorialSecond.activeSelf)
        {
            tutorialSecond.SetActive(false);
            tutorialThird.SetActive(true);
        }
    }

    //3번째 팝업에서 선택하면, 전부 끈다.
    public void TutorialOff()
    {
        // All steps hide only when the third is showing, but scrolling is re-enabled either way.
        if(tutorialThird.activeSelf)
        {
            tutorialFirst.SetActive(false);
            tutorialSecond.SetActive(false);
            tutorialThird.SetActive(false);
        }

        if(upgradeScrollRect)
        {
            upgradeScrollRect.enabled = true;
        }
        
    }
    #endregion
    #region 준비 화면에서 Main으로
    /// <summary>
    /// 준비 화면에서 Main으로 전환
    /// </summary>
    public void UpgradeSceneToMain()
    {
        // Leaves the prepare screen for the title. The camera returns to y 0, z -10 and size 15
        // after 0.3s. The planet, moon, tail and weapons are hidden, the HP bar is closed, and
        // pooled and temporary objects are cleared. The touch block is released, and customize
        // mode ended, only after the title fade-in finishes, in UpgradeSceneToMainOver.
        CheckTimeobj();
        backAction = QuitASK;
        AudioManager.PlayButtonClick();
        CheckTimeobj();
        TouchBlockOn();
        prepareCanvasGroup.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() => 
        {
            prepareSceneObj.SetActive(false);
        });
        previewManager.gameObject.SetActive(false);
        Camera.main.transform.DOMove(new Vector3(0, cameraNormalPosY, -10), 0.3f).SetUpdate(true).SetDelay(0.3f);
        Camera.main.DOOrthoSize(cameraNormalSize, 0.3f).SetUpdate(true).SetDelay(0.3f);
        mainObj.SetActive(true);
        mainGroup.alpha = 0f;
        mainGroup.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.5f).OnComplete(() => 
        {
            UpgradeSceneToMainOver();
        });

        // Resets preview mode in case the player leaves straight from the preview.
        IsPreviewOn = false;
        GameManager.Instance.myPlanet.modelObj.SetActive(false);

        if (PlayerInfo.Instance.myData.moon_IsHave)
        {
            GameManager.Instance.myPlanet.myMoon.gameObject.SetActive(false);
        }

        GameManager.Instance.myPlanet.myMoon.TailObj.SetActive(false);
        GameManager.Instance.myPlanet.weaponTrans.gameObject.SetActive(false);

        GameManager.Instance.myPlanet.HpBarClose();

        ObjectPoolManager.Instance.AllDisable();
        GameManager.Instance.DestroyObjDestroy();
    }

    private void UpgradeSceneToMainOver()
    {
        TouchBlockOff();
        GameManager.Instance.myPlanet.CustomizeModeOff();
    }

    /// <summary>
    /// Reloads the first scene in the build.
    /// </summary>
    public void Reset()
    {
        SceneManager.LoadScene(0);
    }
    #endregion

    #region Game Start
    /// <summary>
    /// 행성 터치 시 게임 시작
    /// </summary>
    public void GameStart()
    {
        // Starts a run from the prepare screen. The mode set by SelectMode picks which GameManager
        // start runs and which HUD set shows. Normal mode shows score and wave kill count, plus
        // the run timer once killUniqueBoss is set; infinity mode shows the second wave counter
        // instead.
        if (!PlayerInfo.Instance.myData.isRemoveAds)
        {
            MoPubAdManager.Instance.ShowBanner();
        }

        if(PlayerInfo.Instance.myData.isMusicOn)
        {
            BGMManager.Instance.PlayBGM("bgm2");
        }
        // Music master volume goes to 0.6 for play; GameOver lowers it to 0.1.
        BGMManager.Instance.masterVolume = 0.6f;
        AudioManager.Instance.PlaySFX("ui_btn_play");
        TouchBlockOn();
        
        switch(GameManager.Instance.gameMode)
        {
            case EGAMEMODE.NORMALMODE:
                GameManager.Instance.GameStart();
                if(PlayerInfo.Instance.myData.killUniqueBoss)
                {
                    mainGameTimeText.gameObject.SetActive(true);
                }
                else
                {
                    mainGameTimeText.gameObject.SetActive(false);
                }
                
                scoreTextObj.gameObject.SetActive(true);
                ScoreObj.gameObject.SetActive(true);
                waveText2.gameObject.SetActive(false);
                waveCountText2.gameObject.SetActive(false);
                Wave2Obj.SetActive(false);
                waveText.gameObject.SetActive(true);
                waveKillCountText.gameObject.SetActive(true);
                waveTextTextObj.SetActive(true);
                break;
            case EGAMEMODE.INFINITYMODE:
                GameManager.Instance.GameStartInfinity();
                mainGameTimeText.gameObject.SetActive(false);
                 scoreTextObj.gameObject.SetActive(false);
                 ScoreObj.gameObject.SetActive(false);
                waveText2.gameObject.SetActive(true);
                waveCountText2.gameObject.SetActive(true);
                Wave2Obj.SetActive(true);
                waveText.gameObject.SetActive(false);
                waveKillCountText.gameObject.SetActive(false);
                waveTextTextObj.SetActive(false);
                break;
        }
        

        // The prepare canvas fades out here but stays active until GameStartOver deactivates it.
        prepareCanvasGroup.DOFade(0f, 0.2f).SetUpdate(true);
        

        mainGameObj.SetActive(true);

        // The boss marker's anchored y is 75 with ads removed and 230 otherwise.
        if (PlayerInfo.Instance.myData.isRemoveAds)
        {
            bossFollowTrans.anchoredPosition3D = new Vector3(-7, 75f, 0);
        }
        else
        {
            bossFollowTrans.anchoredPosition3D = new Vector3(-7, 230f, 0);
        }

        previewManager.gameObject.SetActive(false);
        Camera.main.transform.DOMove(new Vector3(0, cameraNormalPosY, -10), 0.3f).SetUpdate(true).SetDelay(0.3f);
        // GameStartOver runs when the camera zoom-out finishes, 0.6s after the call, and releases
        // the touch block raised at the start.
        Camera.main.DOOrthoSize(cameraNormalSize, 0.3f).SetUpdate(true).SetDelay(0.3f).OnComplete(() => 
        {
            GameStartOver();
        });

        if(backgroundStar)
        {
            backgroundStar.SetActive(false);
        }
        
        // From here Escape pauses the run instead of navigating.
        backAction = GamePause;

        // Pooled objects and tracked temporary objects are cleared before any enemies spawn.
        ObjectPoolManager.Instance.AllDisable();
        GameManager.Instance.DestroyObjDestroy();

        PlayerInfo.Instance.GameStartRatePopupCheck();

        // On the first play the drag input stays off until FirstPlayAfterStart turns it on.
        if(PlayerInfo.Instance.isFirstPlay && scrollTouchObj)
        {
            scrollTouchObj.SetActive(false);
        }
    }

    /// <summary>
    /// Receives already formatted text; the live run time is not formatted here.
    /// </summary>
    public void SetMainGameTextTime(string content)
    {
        mainGameTimeText.text = content;
    }

    /// <summary>
    /// Finishes GameStart once the camera settles and caps the frame rate at 45. On the first play,
    /// PlayerInfo is told the first play is over and the first-play boss is shown, with spawning
    /// and the planet start deferred to FirstPlayAfterStart. Otherwise enemies start spawning and
    /// the planet begins immediately, and the first-play boss is hidden.
    /// </summary>
    private void GameStartOver()
    {
        prepareSceneObj.SetActive(false);
        TouchBlockOff();
        IsPreviewOn = false;
        GameManager.Instance.myPlanet.CustomizeModeOff();
        Application.targetFrameRate = 45;

        if(PlayerInfo.Instance.isFirstPlay)
        {   
            PlayerInfo.Instance.FirstPlayOver();

            if(firstPlayBoss)
            {
                firstPlayBoss.SetActive(true);
            }
            
        }
        else
        {
            scrollTouchObj.SetActive(true);
            EnemySpawnManager.Instance.SpawnStart();
            if(firstPlayBoss)
            {
                firstPlayBoss.SetActive(false);
            }
            GameManager.Instance.myPlanet.GameStart();
        }
    }
    
    /// <summary>
    /// Deferred second half of the first-play start. It makes the same three calls GameStartOver
    /// makes on a normal start, plus a punch on the boss mark: 0.3 scale, 0.3s, 2 vibrations,
    /// elasticity 1.
    /// </summary>
    public void FirstPlayAfterStart() //첫 플레이 보스 액션 이후에 나올 행동
    {       
        EnemySpawnManager.Instance.SpawnStart();
        scrollTouchObj.SetActive(true);
        GameManager.Instance.myPlanet.GameStart();
        bossMark.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.3f, 2, 1);
    }

    #region FirstClear
    /// <summary>
    /// Null-checked toggles for the first-clear victory overlay.
    /// </summary>
    public void FirstClearVictoryOn()
    {
        if(firstClearVictory)
        {
            firstClearVictory.SetActive(true);
        }
    }

    public void FirstClearVictoryOff()
    {
        if(firstClearVictory)
        {
            firstClearVictory.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the dialogue panel and starts its scripted sequence.
    /// </summary>
    public void FirstClearTextOn()
    {
        if(firstClearText)
        {
            firstClearText.SetActive(true);
        }

        StartCoroutine(ClearTextTween());
    }

    /// <summary>
    /// Scripted two-line dialogue. The image and text are reset, and one frame passes before
    /// tweening. Each line types in over 1.5s after a 0.3s delay with a ticking sound; the first
    /// stays 2.5s and the second 3.5s, with a 0.8s gap between. 5s after the second line closes,
    /// the black screen fades in over 0.3s and FirstClearSceneChange runs under it. From the first
    /// typing to that fade is about 11.8s.
    /// </summary>
    private IEnumerator ClearTextTween()
    {
        firstClearImageTrans.localScale = Vector3.zero;
        firstClearMessage.text = string.Empty;

        yield return null;
        
        firstClearImageTrans.DOScale(1f, 0.2f);
        // DOText with rich text enabled and no scrambling reveals the string letter by letter; the
        // text was emptied first so it grows from nothing.
        firstClearMessage.DOText("IT'S NOT OVER YET.", 1.5f, true,ScrambleMode.None)
                               .SetEase(Ease.Linear).SetDelay(0.3f);
        // 18 ticks over 1.5 seconds, one about every 0.083s, alongside the typing.
        StartCoroutine(TextSoundStart(1.5f, 18));

        yield return new WaitForSeconds(2.5f);
        //유비트 : IT'S NOT OVER YET !!
        firstClearImageTrans.DOScale(0, 0.2f).OnComplete(() =>
        {
            firstClearText.SetActive(false);
        });

        yield return new WaitForSeconds(0.8f);
        firstClearImageTrans.DOScale(1f, 0.2f);
        firstClearMessage.text = string.Empty;

        if(firstClearText)
        {
            firstClearText.SetActive(true);
        }
        firstClearMessage.DOText("HOW FAST CAN YOU DEFEAT ME?", 1.5f, true,ScrambleMode.None)
                                .SetEase(Ease.Linear).SetDelay(0.3f);
        StartCoroutine(TextSoundStart(1.5f, 26));

        yield return new WaitForSeconds(3.5f);
        firstClearImageTrans.DOScale(0, 0.2f).OnComplete(() =>
        {
            FirstClearTextOff();
        });

        yield return new WaitForSeconds(5f);
        blackScreen.gameObject.SetActive(true);
        blackScreen.color = new Color(0, 0, 0, 0);

        blackScreen.DOColor(new Color(0, 0, 0, 1), 0.3f).OnComplete(() => 
        {
            FirstClearSceneChange();
        });
    }

    /// <summary>
    /// Plays the text tick count times, spaced duration/count apart, starting 0.1s after the call.
    /// The accumulator subtracts the interval instead of resetting to zero, so a slow frame carries
    /// its remainder into the next tick. With duration 1.5 and count 26, ticks come about every
    /// 0.058s, and the loop ends after the 26th.
    /// </summary>
    private IEnumerator TextSoundStart(float duration, float count)
    {
        yield return new WaitForSeconds(0.1f);
        float intervalTotaltime = 0f;
        float intervalTime = duration/count;
        int playedCount = 0;
        while(true)
        {
            intervalTotaltime += Time.deltaTime;
            
            if(intervalTotaltime >= intervalTime)
            {
                intervalTotaltime -= intervalTime;
                AudioManager.Instance.PlaySFX("ui_text");
                playedCount++;
                if(playedCount >= count)
                {
                    break;
                }
            }

            yield return null;
        }
    }
    /// <summary>
    /// Runs while the screen is fully black. The game is torn down and the title rebuilt, then the
    /// black fades out after 0.3s and is deactivated.
    /// </summary>
    private void FirstClearSceneChange()
    {
        FirstPlayClearToGoHome();

        blackScreen.DOColor(new Color(0, 0, 0, 0), 0.3f).SetUpdate(true).SetDelay(0.3f).OnComplete(() =>
        {
            blackScreen.gameObject.SetActive(false);
        });
    }

    /// <summary>
    /// Ends the first-clear run and returns to the title. The teardown matches PauseToGoHome: hide
    /// the game, remove enemies, clear pools, stop and reset the planet, hide its model, weapons
    /// and moon. Then the first-clear popup grows to 2.5 after 0.5s, the rate popup may appear, and
    /// PlayerInfo is asked to reserve the prepare-screen popup.
    /// </summary>
    public void FirstPlayClearToGoHome()
    {
        if (!PlayerInfo.Instance.myData.isRemoveAds)
        {
            MoPubAdManager.Instance.HideBanner();
        }

        CheckTimeobj();
        if(PlayerInfo.Instance.myData.isMusicOn)
        {
            BGMManager.Instance.masterVolume = 0.6f;
            BGMManager.Instance.PlayBGM("bgm2");
        }
        
        mainGameObj.SetActive(false);
        // AllEnemyDisppear(true) removes the remaining enemies before the pools are cleared.
        EnemySpawnManager.Instance.AllEnemyDisppear(true);
        ObjectPoolManager.Instance.AllDisable();
        GameManager.Instance.DestroyObjDestroy();
        mainObj.SetActive(true);
        mainGroup.alpha = 0f;
        mainGroup.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.5f).OnComplete(() => 
        {
            pausePopupObj.SetActive(false);
        });

        IsPreviewOn = false;
        backAction = QuitASK;

        // Auto-rotation is switched off and isGameStart cleared before the planet's GameOver and
        // Reset, so the planet is back in its idle title state.
        GameManager.Instance.AutoRotateOff();

        GameManager.Instance.isGameStart = false;
        GameManager.Instance.myPlanet.GameOver();
        GameManager.Instance.myPlanet.CustomizeModeOff();
        GameManager.Instance.myPlanet.Reset();
        GameManager.Instance.myPlanet.HpBarClose();
        GameManager.Instance.myPlanet.modelObj.SetActive(false);
        GameManager.Instance.myPlanet.weaponTrans.gameObject.SetActive(false);

        if (PlayerInfo.Instance.myData.moon_IsHave)
        {
            GameManager.Instance.myPlanet.myMoon.gameObject.SetActive(false);
        }

        GameManager.Instance.myPlanet.myMoon.TailObj.SetActive(false);

        
        firstClearPopupObj.SetActive(true);
        firstClearPopup2.SetActive(false);
        firstClearPopup.SetActive(true);
        firstClearPopup.transform.localScale = Vector3.zero;
        firstClearPopup.transform.DOScale(2.5f, 0.2f).SetDelay(0.5f).OnComplete(() => 
        {
            AudioManager.Instance.PlaySFX("ui_popup_open");
            
        });

        if(backgroundStar)
        {
            backgroundStar.SetActive(true);
        }
        
        RequestRateUS();
        PlayerInfo.Instance.ShowReservePrePareScenePopup();
    }

    /// <summary>
    /// Same swap as PrepareScenePopupFirstClose, for the first-clear popups: the first shrinks out,
    /// and the second grows to 2.5 after 0.4s.
    /// </summary>
    public void FirstClearPopupClose()
    {
        AudioManager.PlayButtonClick();
        firstClearPopup.transform.DOScale(Vector3.zero,0.2f).OnComplete(() => 
        {
            firstClearPopup.SetActive(false);
        });

        firstClearPopup2.SetActive(true);
        firstClearPopup2.transform.localScale = Vector3.zero;
        firstClearPopup2.transform.DOScale(2.5f,0.2f).SetDelay(0.4f).OnComplete(() =>
        {
            AudioManager.Instance.PlaySFX("ui_popup_open");
        });

        
    }

    public void FirstClearTextOff()
    {
        if(firstClearText)
        {
            firstClearText.SetActive(false);
        }
    }
    #endregion

    /// <summary>
    /// Plays the boss warning sound and shows the banner for 2 seconds. WaitForSeconds follows
    /// Time.timeScale, so the banner lasts longer when time is slowed.
    /// </summary>
    public void WARNINGOn()
    {
        AudioManager.Instance.PlaySFX("boss_warning");
        bossWarning.SetActive(true);
        StartCoroutine(WARNINGCorou());
    }

    private IEnumerator WARNINGCorou()
    {
        yield return new WaitForSeconds(2.0f);
        bossWarning.SetActive(false);
    }
    #endregion

    #region 점수 화면
    /// <summary>
    /// 점수화면에서 준비화면으로 전환
    /// </summary>
    /// 

    public void ScoreSceneToGoPrepareScene()
    {
        // Score screen to prepare screen, with no touch block. The prepare canvas fades in after
        // 0.8s from the alpha GameStart left it at. The shop is reset to the upgrade tab, with
        // each canvas's alpha set to 1 so later tab switches start visible.
        backAction = UpgradeSceneToMain;
        AudioManager.PlayButtonClick();
        prepareSceneObj.SetActive(true);
        prepareCanvasGroup.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.8f);
        // Restores the music source volume to 0.6.
        AudioManager.Instance.bgmSource.volume = 0.6f;

        if (!upgradeCanvas.gameObject.activeSelf)
        {
            upgradeCanvas.gameObject.SetActive(true);
            upgradeCanvas.alpha = 1f;
        }

        if(inappCanvas.gameObject.activeSelf)
        {
            inappCanvas.gameObject.SetActive(false);
            inappCanvas.alpha = 1f;
        }

        if(skinCanvas.gameObject.activeSelf)
        {
            skinCanvas.alpha = 1f;
            skinCanvas.gameObject.SetActive(false);
        }

        turretInfoObj.SetActive(false);

        btnGoMarket.SetActive(true);
        btnGoUpgrade.SetActive(false);

        if (backButton != null)
        {
            backButton.SetActive(false);
        }

        // Same zoom as MainToUpgradeScene, but without killing running camera tweens first.
        Camera.main.transform.DOMoveY(cameraZoomPosY, 0.3f).SetUpdate(true).SetDelay(0.3f);
        Camera.main.DOOrthoSize(cameraZoomSize, 0.3f).SetUpdate(true).SetDelay(0.3f);
        // Releases any drag still held by the in-game scroll input, using its cached event data.
        scrollTouch.OnPointerUp(scrollTouch.eventDataTemp);
        mainGameObj.SetActive(false);
        scoreSceneCanvasGroup.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() => 
        {
            scoreSceneObj.SetActive(false);
        });
        GameManager.Instance.myPlanet.modelObj.SetActive(true);
        if (PlayerInfo.Instance.myData.moon_IsHave)
        {
            GameManager.Instance.myPlanet.myMoon.gameObject.SetActive(true);
        }
        GameManager.Instance.myPlanet.myMoon.TailObj.SetActive(false);
        GameManager.Instance.myPlanet.weaponTrans.gameObject.SetActive(true);
        GameManager.Instance.myPlanet.CustomizeModeOn();
        GameManager.Instance.myPlanet.MoonStop();   //이거 안하면, 달이 원운동하다가 이상한 곳에서 멈춰버림.

        planetInfo.gameObject.SetActive(true);
        turretInfoObj.SetActive(false);
        GameManager.Instance.myPlanet.Reset();
        GameManager.Instance.myPlanet.CustomizeModeOn();
        
        if (PlayerInfo.Instance.myData.moon_IsHave)
        {
            moonInfo.gameObject.SetActive(true);
        }
        else
        {
            moonInfo.gameObject.SetActive(false);
        }

        if(backgroundStar)
        {
            backgroundStar.SetActive(true);
        }

        CheckRedPackHotTimeButtonOnOff();
    }
    
    /// <summary>
    /// Score screen to title, with no touch block. The score canvas fades out, the music volume
    /// returns to 0.6, the planet is reset and hidden, and the rate popup may appear.
    /// </summary>
    public void ScoreSceneToGoHome()
    {
        CheckTimeobj();
        AudioManager.PlayButtonClick();

        scoreSceneCanvasGroup.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() => 
        {
            scoreSceneObj.SetActive(false);
        });

        AudioManager.Instance.bgmSource.volume = 0.6f;
        backAction = QuitASK;

        mainObj.SetActive(true);
        mainGroup.alpha = 0f;
        mainGroup.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.5f);

        // The moon and its tail are hidden together only when a moon is owned.
        if (PlayerInfo.Instance.myData.moon_IsHave)
        {
            GameManager.Instance.myPlanet.myMoon.gameObject.SetActive(false);
            GameManager.Instance.myPlanet.myMoon.TailObj.SetActive(false);
            
        }

        GameManager.Instance.myPlanet.CustomizeModeOff();
        GameManager.Instance.myPlanet.Reset();
        GameManager.Instance.myPlanet.HpBarClose();
        GameManager.Instance.myPlanet.modelObj.SetActive(false);
        GameManager.Instance.myPlanet.weaponTrans.gameObject.SetActive(false);

        if(backgroundStar)
        {
            backgroundStar.SetActive(true);
        }

        RequestRateUS();
    }

    //점수화면에서 행성 위로 올리기(튜토리얼)
    public void SwipeUp()
    {
        // Releases the drag input using its cached event data.
        scrollTouch.OnPointerUp(scrollTouch.eventDataTemp);
    }
    #endregion

    #region 게임오버 & 게임일시정지
    /// <summary>
    /// Builds the score screen at the end of a run; isClear defaults to false. The drag input
    /// stops, music drops to 0.1, the frame rate is set to 45, pools are cleared, and an
    /// interstitial is shown unless ads are removed. Then the clear time, saved score or wave and
    /// leaderboard reports are handled, followed by the rank highlight, high-score table, coin
    /// reward and random ad multiplier.
    /// </summary>
    public void GameOver(bool isClear = false)
    {
        if (!PlayerInfo.Instance.myData.isRemoveAds)
        {
            MoPubAdManager.Instance.HideBanner();
        }
        // Null rather than a screen method: Escape is ignored until a score-screen button sets a
        // new action.
        backAction = null;

        scrollTouchObj.SetActive(false);
        BGMManager.Instance.masterVolume = 0.1f;
        
        Application.targetFrameRate = 45;

        ObjectPoolManager.Instance.AllDisable();
        GameManager.Instance.DestroyObjDestroy();
        

        if (!PlayerInfo.Instance.myData.isRemoveAds)
        {
            MoPubAdManager.Instance.ShowInterstitialAd();
        }

        #region 점수 화면 관련 시작
        if(GameManager.Instance.gameMode == EGAMEMODE.NORMALMODE)
        {
            // A clear time is kept only for a normal-mode clear after killUniqueBoss is set. A
            // stored 0 means no time yet, so the first clear always records. Later clears record
            // only if faster: 95.2s replaces 101.7s, but 120s does not. Each new record is
            // reported.
            if(PlayerInfo.Instance.myData.killUniqueBoss && isClear)
            {
                float myTime = GameManager.Instance.nowGameTime;
                if(PlayerInfo.Instance.myData.myClearTime == 0)
                {
                    PlayerInfo.Instance.myData.myClearTime = myTime;
                    SocialPlatformManager.Instance.ScoreTimeReport();
                }
                else
                {
                    if(myTime < PlayerInfo.Instance.myData.myClearTime)
                    {
                        PlayerInfo.Instance.myData.myClearTime = myTime;
                        SocialPlatformManager.Instance.ScoreTimeReport();
                    }
                }

                // The time row shows this run's time, not the stored best.
                scoreTimeObj.SetActive(true);

                sb.Length = 0;

                // Splits seconds into minutes, seconds and hundredths. For 125.5: min 2, remainder
                // 5.5, sec 5, fraction 0.5, hundredths 50, giving 02:05.50. Hundredths are
                // truncated, not rounded.
                int min = 0, sec = 0, hundredths;

                min = (int)(myTime / 60);
                myTime = myTime % 60;
                sec = (int)myTime;
                myTime -= (int)(myTime % 60);
                hundredths = (int)(myTime * 100);

                sb.Append(min.ToString("D2"));
                sb.Append(":");
                sb.Append(sec.ToString("D2"));
                sb.Append(".");
                sb.Append(hundredths.ToString("D2"));

                scoreTimeText.text = sb.ToString();
                
            }
            else
            {
                scoreTimeObj.SetActive(false);
            }


        }
        else if(GameManager.Instance.gameMode == EGAMEMODE.INFINITYMODE)
        {
            scoreTimeObj.SetActive(false);
        }
        

        // SaveScore and SaveWaveScore return the table index the run landed in, or -1 when it did
        // not place. Normal mode reports before saving, infinity mode after.
        int currentRank = -1;
        if(GameManager.Instance.gameMode == EGAMEMODE.NORMALMODE)
        {
            SocialPlatformManager.Instance.ScoreReport();
            currentRank = PlayerInfo.Instance.SaveScore();
        }
        else
        {
            currentRank = PlayerInfo.Instance.SaveWaveScore();
            SocialPlatformManager.Instance.ScoreWaveReport();
        }
        // Only the placed row's rank and score texts stay enabled; the others are disabled and
        // Reset. With -1, every row is turned off.
        if(currentRank != -1)
        {
            for(int i = 0; i< ranksText.Length; i++)
            {
                if(currentRank == i)
                {
                    ranksText[i].enabled = true;
                    scoresText[i].enabled = true;
                }
                else
                {
                    ranksText[i].enabled = false;
                    ranksText[i].Reset();
                    scoresText[i].enabled = false;
                    scoresText[i].Reset();
                }
            }
        }
        else
        {
            for(int i = 0; i< ranksText.Length; i++)
            {
                ranksText[i].enabled = false;
                ranksText[i].Reset();
                scoresText[i].enabled = false;
                scoresText[i].Reset();
            }
        }

        if(mainGameObj)
        {
            mainGameObj.SetActive(false);
        }

        if(scoreSceneObj)
        {
            scoreSceneObj.SetActive(true);
        }

        if(backgroundStar)
        {
            backgroundStar.SetActive(true);
        }
        

        //Double or Half
        if(PlayerInfo.Instance.myData.isBuyCoin2Multi)  //Double
        {   
            // Either badge may be unassigned, so each is null-checked before toggling.
            if(doubleCoinObj)
            {
                doubleCoinObj.SetActive(true);
            }

            if(notDoubleCoinObj)
            {
                notDoubleCoinObj.SetActive(false);
            }
        }
        else                                            //Half
        {
            if(doubleCoinObj)
            {
                doubleCoinObj.SetActive(false);
            }
            
            if(notDoubleCoinObj)
            {
                notDoubleCoinObj.SetActive(true);
            }
        }

        // The reward button is set back to its unclaimed state for each new score screen.
        if(coinGotBtnObj)
        {
            coinGotBtnObj.SetActive(false);
        }

        if(coinGetBtnObj)
        {
            coinGetBtnObj.SetActive(true);
        }

        // The score canvas starts transparent and fades in regardless of time scale.
        scoreSceneCanvasGroup.alpha = 0f;
        scoreSceneCanvasGroup.DOFade(1f, 0.2f).SetUpdate(true);

        // Normal mode fills the table with five-digit scores and counts the player's score up.
        // Infinity mode shows three-digit wave records and the reached wave at once, and may offer
        // the limited-time pack. Grid padding and labels switch per mode because both modes share
        // one grid.
        if(GameManager.Instance.gameMode == EGAMEMODE.NORMALMODE)
        {
            for(int i = 0; i< highScoreTexts.Length; i++)
            {
                // Indexes highScore by the position in highScoreTexts, so the saved array must be
                // at least as long as the text array; 초기화 creates five entries.
                highScoreTexts[i].text = PlayerInfo.Instance.myData.highScore[i].ToString("D5");
            }
            ScoreWaveGrid.padding.left = 105;
            ScoreWaveText.text = "SCORE";
            myScoreTextText.text = "SCORE:";
            myScoreText.text = "0";
            StartCoroutine(ScoreIncrease());

            // Dying on wave 20 without a clear can open the boss tutorial popup, shown only when
            // PlayerInfo.ShowHowToKillBoss returns true; it grows from 0.6 to full size.
            if((int)GameManager.Instance.WaveNum == 20 && !isClear)
            {
                if(PlayerInfo.Instance.ShowHowToKillBoss())
                {
                    ScoreSceneHowToKillBossPopup.SetActive(true);
                    ScoreSceneHowToKillBossPopup.transform.localScale = Vector3.one * 0.6f;
                    ScoreSceneHowToKillBossPopup.transform.DOScale(Vector3.one,0.2f).SetEase(Ease.Linear);
                }
            }
        }
        else if(GameManager.Instance.gameMode == EGAMEMODE.INFINITYMODE)
        {
            for(int i = 0; i< highScoreTexts.Length; i++)
            {
                highScoreTexts[i].text = PlayerInfo.Instance.myData.highWave[i].ToString("D3");
            }
            ScoreWaveGrid.padding.left = 65;
            ScoreWaveText.text = "WAVE";
            myScoreTextText.text = "WAVE:";
            myScoreText.text = GameManager.Instance.WaveNum.ToString("D3");

            OpenHotTimeInappPopup();
        }
        
        // Random.value, in 0..1, picks the ad multiplier. Up to 0.6 gives x2 (green), up to 0.85
        // gives x3 (blue), and above that x4 (purple), about 60, 25 and 15 percent. With 150 round
        // coins and x3, the button offers 450.
        int multiplier;
        float rand = UnityEngine.Random.value;
        if(rand <= 0.6f)
        {
            getX3X4Text.color = myColor.GetColor(75,152,57,255);
            multiplier = 2;
        }
        else if(rand <= 0.85f)
        {
            getX3X4Text.color = myColor.GetColor(64,104,159,255);
            multiplier = 3;
        }
        else
        {
            getX3X4Text.color = myColor.GetColor(104,42,140,255);
            multiplier = 4;
        }

        getCoinText.text = PlayerInfo.Instance.roundGetCoin.ToString("N0");

        getAdsCoin = PlayerInfo.Instance.roundGetCoin * multiplier;
        getCoinbtnText.text = getAdsCoin.ToString("N0");
        getX3X4Text.text = "x" + multiplier.ToString();

        if(getcoinEffectADSSuccess != null)
        {
            getcoinEffectADSSuccess.SetActive(false);
        }

        // The touch block is released once the score screen is built.
        TouchBlockOff();
        #endregion
    }

    /// <summary>
    /// Score-screen entry to the limited-time pack popup. When PlayerInfo.RedPackHotTimeCheck
    /// allows it, the popup is marked watched and grows from 0.3 to 1 over 0.2s. Otherwise it is
    /// closed and deactivated at once.
    /// </summary>
    public void OpenHotTimeInappPopup()
    {
        if(PlayerInfo.Instance.RedPackHotTimeCheck())
        {
            PlayerInfo.Instance.RedPackHotTimePopupWatched();

            redPackHotTimeBuyPopupTrans.gameObject.SetActive(true);
            redPackHotTimeBuyPopupTrans.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            redPackHotTimeBuyPopupTrans.DOScale(1f,0.2f);
            AudioManager.Instance.PlaySFX("ui_popup_open");
        }
        else
        {
            // CloseHotTimeInappPopup also refreshes the prepare-screen pack button. The direct
            // SetActive hides the popup without waiting for the shrink tween.
            CloseHotTimeInappPopup();
            
            redPackHotTimeBuyPopupTrans.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same popup opened from the prepare-screen icon. It is gated only by the purchase window and
    /// is not marked as watched.
    /// </summary>
    public void OpenHotTimeInappPopupIcon()
    {
        if(PlayerInfo.Instance.LoadRedPackCanBuyTime())
        {
            redPackHotTimeBuyPopupTrans.gameObject.SetActive(true);
            redPackHotTimeBuyPopupTrans.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            redPackHotTimeBuyPopupTrans.DOScale(1f,0.2f);
            AudioManager.Instance.PlaySFX("ui_popup_open");
        }
        else
        {
            CloseHotTimeInappPopup();
            redPackHotTimeBuyPopupTrans.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shrinks the popup to 0.3 before deactivating it, and re-evaluates whether the prepare-screen
    /// pack button should show.
    /// </summary>
    public void CloseHotTimeInappPopup()
    {
        redPackHotTimeBuyPopupTrans.DOScale(0.3f,0.2f).OnComplete(() => 
        {
            redPackHotTimeBuyPopupTrans.gameObject.SetActive(false);
        });

        CheckRedPackHotTimeButtonOnOff();
    }

    #region 광고
    /// <summary>
    /// With ads removed, the multiplied reward is granted directly. Otherwise a rewarded video
    /// plays with the grant as its success callback, and with no network nothing happens.
    /// </summary>
    public void ShowAdsAndGetCoin()
    {
        if (PlayerInfo.Instance.myData.isRemoveAds)
        {
            ShowAdsSuccessGetCoin();
        }
        else if(Application.internetReachability != NetworkReachability.NotReachable)
        {
            MoPubAdManager.Instance.ShowRewardedVideo(ShowAdsSuccessGetCoin);
        }
    }

    public void ShowAdsSuccessGetCoin()
    {
        StartCoroutine(ShowAdsSuccessGetCoinCorou());
    }
    /// <summary>
    /// Grants getAdsCoin if it is non-zero. The no-ads offer opens, input is blocked, one frame
    /// passes, coins are added, and the buttons swap to claimed. If the effect has an Animator, it
    /// waits a frame, then until layer 0's normalizedTime reaches 1, one full pass of the current
    /// state. Then the effect hides and input is released.
    /// </summary>
    private IEnumerator ShowAdsSuccessGetCoinCorou()
    {
        if(getAdsCoin != 0)
        {
            ShowRequestBuyNoAds();
            TouchBlockOn();

            yield return null;
            PlayerInfo.Instance.AddCoin(getAdsCoin, true);
            AudioManager.Instance.PlaySFX("ui_ads_getcoin");

            if(coinGotBtnObj)
            {
                coinGotBtnObj.SetActive(true);
            }
            if(coinGetBtnObj)
            {
                coinGetBtnObj.SetActive(false);
            }

            if(getcoinEffectADSSuccess != null)
            {
                getcoinEffectADSSuccess.SetActive(true);
            }

            Animator anim = getcoinEffectADSSuccess.GetComponent<Animator>();
            if(anim != null)
            {
                yield return null;

                while(true)
                {
                    AnimatorStateInfo animStateInfo = anim.GetCurrentAnimatorStateInfo(0);
                    if(animStateInfo.normalizedTime >= 1.0f)
                    {
                        break;
                    }
                    yield return null;
                }
            }

            if(getcoinEffectADSSuccess != null)
            {
                getcoinEffectADSSuccess.SetActive(false);
            }

            TouchBlockOff();
        }
    }


    /// <summary>
    /// Offers ad removal after a rewarded ad, only to players who still see ads; the popup grows
    /// from 0.6 to 1.
    /// </summary>
    public void ShowRequestBuyNoAds()
    {
        if (!PlayerInfo.Instance.myData.isRemoveAds)
        {
            watchedAdsRemoveAdPopup.gameObject.SetActive(true);
            watchedAdsRemoveAdPopup.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            AudioManager.Instance.PlaySFX("ui_popup_open");
            watchedAdsRemoveAdPopup.DOScale(1f,0.2f);
        }
    }

    //ok 빨간색
    public void DoYouWantRemoveAdsOK()
    {
        // Closes the offer, then goes to the title screen.
        DoYouWantRemoveAdsNo();
        ScoreSceneToGoHome();
    }
    //No 흰색
    public void DoYouWantRemoveAdsNo()
    {
        AudioManager.PlayButtonClick();
        watchedAdsRemoveAdPopup.DOScale(0.6f,0.2f).OnComplete(() => 
        {
            watchedAdsRemoveAdPopup.gameObject.SetActive(false);
        });
        
    }

    /// <summary>
    /// Counts the score label from 0 up to PlayerInfo.score over 1 second, after a 0.2s real-time
    /// pause, with a tick every 0.08s. Each frame the label shows Lerp(0, score, elapsed/1s): a
    /// score of 1234 reads 00617 at 0.5s. The loop exits on the frame the ratio reaches 1, after
    /// writing the final value. Time.deltaTime is scaled, so the count follows Time.timeScale.
    /// </summary>
    private IEnumerator ScoreIncrease()
    {
        yield return new WaitForSecondsRealtime(0.2f);
        float totalTime = 0f;
        float duration = 1.0f;

        float totalIntervalTime = 0f;
        float intervalTime = 0.08f;
        
        int myScore = (int)PlayerInfo.Instance.score;
        myScoreText.text = "0";
        

        while(true)
        {
            totalIntervalTime += Time.deltaTime;

            totalTime += Time.deltaTime;

            float ratio = Mathf.Clamp01(totalTime / duration);

            int nowScore = (int)Mathf.Lerp(0, myScore, ratio);
            myScoreText.text = nowScore.ToString("D5");

            if(ratio >= 1.0f)
            {
                break;
            }

            if(totalIntervalTime >= intervalTime)
            {
                totalIntervalTime -= intervalTime;
                AudioManager.Instance.PlaySFX("ui_score_increase");
            }
            

            yield return null;
        }
    }
    #endregion

    #region Pause 중
    /// <summary>
    /// public 함수임
    /// </summary>
    public void PauseToGoHome()
    {
        // Abandons a paused run for the title. GameManager.GamePause is called before enemies,
        // pools and temporary objects are cleared. The pause popup closes only when the title
        // fade-in ends, so it stays visible under the fade.
        AudioManager.PlayButtonClick();

        mainGameObj.SetActive(false);
        GameManager.Instance.GamePause();
        EnemySpawnManager.Instance.AllEnemyDisppear(true);
        ObjectPoolManager.Instance.AllDisable();
        GameManager.Instance.DestroyObjDestroy();
        mainObj.SetActive(true);
        mainGroup.alpha = 0f;

        mainGroup.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.5f).OnComplete(() => 
        {
            pausePopupObj.SetActive(false);
        });

        if (!PlayerInfo.Instance.myData.isRemoveAds)
        {
            MoPubAdManager.Instance.HideBanner();
        }
        IsPreviewOn = false;
        backAction = QuitASK;

        GameManager.Instance.AutoRotateOff();

        GameManager.Instance.isGameStart = false;
        GameManager.Instance.myPlanet.GameOver();
        GameManager.Instance.myPlanet.CustomizeModeOff();
        GameManager.Instance.myPlanet.Reset();
        GameManager.Instance.myPlanet.HpBarClose();
        GameManager.Instance.myPlanet.modelObj.SetActive(false);
        GameManager.Instance.myPlanet.weaponTrans.gameObject.SetActive(false);

        if (PlayerInfo.Instance.myData.moon_IsHave)
        {
            GameManager.Instance.myPlanet.myMoon.gameObject.SetActive(false);
        }

        GameManager.Instance.myPlanet.myMoon.TailObj.SetActive(false);

        if(backgroundStar)
        {
            backgroundStar.SetActive(true);
        }

        RequestRateUS();
    }
    #endregion

    #region 블러드 스크린
    /// <summary>
    /// 행성 체력 닳았을 때 붉은 화면 꺄악-
    /// </summary>
    public void BloodScreenOn()
    {
        // Flash on planet damage: 0.1s up to 80% red, 0.1s back to clear, then deactivate. DOKill
        // and the alpha reset make a new hit restart the flash instead of stacking a second one.
        if (!bloodScreen.gameObject.activeSelf)
        {
            bloodScreen.gameObject.SetActive(true);
        }

        bloodScreen.DOKill();
        bloodScreen.color = new Color(1, 0, 0, 0);

        bloodScreen.DOColor(new Color(1, 0, 0, 0.8f), 0.1f).OnComplete(() =>
        {
            bloodScreen.DOColor(new Color(1, 0, 0, 0.0f), 0.1f).OnComplete(() =>
            {
                bloodScreen.gameObject.SetActive(false);
            });
        });
    }
    #endregion

    #region Touch Block
    /// <summary>
    /// Full-screen blocker raised at the start of animated transitions and lowered in the
    /// completion callback of the incoming fade. Both methods can be called repeatedly and skip an
    /// unassigned block.
    /// </summary>
    public void TouchBlockOn()
    {
        if(touchBlock != null)
        {
            if(!touchBlock.activeSelf)
            {
                touchBlock.SetActive(true);
            }
        }
    }
    public void TouchBlockOff()
    {
        if(touchBlock != null)
        {
            if(touchBlock.activeSelf)
            {
                touchBlock.SetActive(false);
            }
        }
    }
    #endregion
    //체크해야하는 행동
    private decimal prevCoin = -1;
    /// <summary>
    /// Last values written by LateUpdate. prevCoin and prevScore start at -1, so the first frame
    /// writes those labels unless the value itself is -1. prevWaveKillNum starts at 0, so the kill
    /// labels wait for the first change from 0.
    /// </summary>
    private int prevScore = -1;
    private int prevWaveKillNum;

    //----Unity Method-----//
    private void LateUpdate()
    {
        // A label is rewritten only when its source value differs from last frame's, so unchanged
        // values cost no string building. The cached values are then refreshed every frame. Coins
        // show with group separators, for example 12345 as 12,345 in an English culture.
        if(PlayerInfo.Instance.myData.coin != prevCoin)
        {
            if (coinText)
            {
                coinText.text = PlayerInfo.Instance.myData.coin.ToString("N0");
            }
            
            if(myCoinText)
            {
                myCoinText.text = PlayerInfo.Instance.myData.coin.ToString("N0");
            }
        }

        if(PlayerInfo.Instance.score != prevScore)
        {
            scoreText.text = PlayerInfo.Instance.score.ToString();
        }

        if(EnemySpawnManager.Instance.dieEnemyCount != prevWaveKillNum)
        {
            // Both kill labels show dieEnemyCount against a fixed 70, for example 42/70.
            waveKillCountText.text = EnemySpawnManager.Instance.dieEnemyCount + "/70";
            waveCountText2.text = EnemySpawnManager.Instance.dieEnemyCount + "/70";          
        }

        prevScore = (int)PlayerInfo.Instance.score;
        prevCoin = (decimal)PlayerInfo.Instance.myData.coin;
        prevWaveKillNum = EnemySpawnManager.Instance.dieEnemyCount;
    }

    #region 스크롤뷰컨텐츠 리프레시
    /// <summary>
    /// Refreshes every shop card's affordability colour and drag state, then sets moon panel
    /// visibility. The panel is hidden when no moon is owned or while previewing, and shown
    /// otherwise. RefreshMoon runs last so the planet's moon matches current ownership.
    /// </summary>
    public void AllScrollObjectCheckCanBuy()
    {
        foreach(ScrollObject scroll in scrollobjects)
        {
            scroll.CheckCanBuyColor(false);
            scroll.RefreshCanDragDrop();
        }

        if(!PlayerInfo.Instance.myData.moon_IsHave)
        {
            moonInfo.gameObject.SetActive(false);
        }
        else
        {
            if(IsPreviewOn == false)
                moonInfo.gameObject.SetActive(true);
            else
                moonInfo.gameObject.SetActive(false);
        }

        planet.RefreshMoon();
    }
    #endregion

    #region UpgradePlanet
    /// <summary>
    /// Levels the planet through PlayerInfo, then refreshes it so planetMaxHp reflects the new
    /// level before the panel reads it.
    /// </summary>
    public void UpgradePlanet()
    {
        PlayerInfo.Instance.LevelUpPlanet();
        planet.RefreshPlanet();

        planetInfo.SetLevel((int)PlayerInfo.Instance.myData.planet_Level);
        planetInfo.SetSubText((int)planet.planetMaxHp);
    }

    /// <summary>
    /// Same order for the moon: level up, refresh, then read level and damage into the panel.
    /// </summary>
    public void UpgradeMoon()
    {
        PlayerInfo.Instance.LevelUpMoon();
        planet.RefreshMoon();
        
        moonInfo.SetLevel((int)PlayerInfo.Instance.myData.moon_Level);
        moonInfo.SetSubText((int)planet.myMoon.attack.damage);
    }
    #endregion
    #region 게임 일시정지/지속
    /// <summary>
    /// Pauses or resumes through GameManager and releases any held drag. The pause popup is shown
    /// exactly when GameManager.isPaused is set after the call. This is also the Escape handler
    /// during a run.
    /// </summary>
    public void GamePause()
    {
        AudioManager.PlayButtonClick();
        GameManager.Instance.GamePause();
        scrollTouch.OnPointerUp(scrollTouch.eventDataTemp);
        if(GameManager.Instance.isPaused)
        {
            pausePopupObj.SetActive(true);
        }
        else
        {
            pausePopupObj.SetActive(false);
        }
        
    }
    #endregion

    #region 웨이브 텍스트 업데이트
    /// <summary>
    /// Writes the wave number to both HUD variants; GameStart decides which one is visible.
    /// </summary>
    public void SetWaveText(int waveNum)
    {
        waveText.text = waveNum.ToString();
        waveText2.text = waveNum.ToString();
    }
    #endregion

    #region 인앱 리스트
    /// <summary>
    /// Store tab. Turret buy/upgrade buttons are refreshed first, and any other visible canvas
    /// fades out over 0.3s and deactivates. The store canvas slides up from y -300 to 0 over 0.4s
    /// before input is released. Both tab buttons drop to y -18 with no overlay, and the
    /// go-to-market button is swapped for go-to-upgrade.
    /// </summary>
    public void ShowInappList()
    {
        AudioManager.PlayButtonClick();
        TouchBlockOn();
        TurretBuyUpgradeCheck();

        if(upgradeCanvas.gameObject.activeSelf)
        {
            upgradeCanvas.DOFade(0,0.3f).SetUpdate(true).OnComplete(() => 
            {
                upgradeCanvas.gameObject.SetActive(false);
            });
        }
        

        if(skinCanvas.gameObject.activeSelf)
        {
            skinCanvas.DOFade(0,0.3f).SetUpdate(true).OnComplete(() => 
            {
                skinCanvas.gameObject.SetActive(false);
            });
        }

        if(!inappCanvas.gameObject.activeSelf)
        {
            inappCanvas.gameObject.SetActive(true);
        }
        inappCanvas.alpha = 1f;
        RectTransform trans = inappCanvas.transform as RectTransform;

        trans.anchoredPosition3D = new Vector3(0, -300f, 0);
        trans.DOAnchorPosY(0f, 0.4f, false).OnComplete(() => 
        {
            TouchBlockOff();
        });

        Vector3 pos = upgradeButtonTrans.anchoredPosition3D;
        pos.y = -18;
        upgradeButtonTrans.anchoredPosition = pos;

        pos = skinButtonTrans.anchoredPosition3D;
        pos.y = -18;
        skinButtonTrans.anchoredPosition = pos;


        blackSkinObj.SetActive(false);
        blackUpgradeObj.SetActive(false);

        btnGoMarket.SetActive(false);
        btnGoUpgrade.SetActive(true);
    }

    /// <summary>
    /// Upgrade tab, using the same slide-in pattern, with the upgrade tab button raised to y 0 and
    /// drawn on top.
    /// </summary>
    public void ShowUpgradeList()
    {
        AudioManager.PlayButtonClick();
        TouchBlockOn();
        

        if(inappCanvas.gameObject.activeSelf)
        {
            inappCanvas.DOFade(0,0.3f).SetUpdate(true).OnComplete(() => 
            {
                inappCanvas.gameObject.SetActive(false);
            });
        }

        if(skinCanvas.gameObject.activeSelf)
        {
            skinCanvas.DOFade(0,0.3f).SetUpdate(true).OnComplete(() => 
            {
                skinCanvas.gameObject.SetActive(false);
            });
        }

        if(!upgradeCanvas.gameObject.activeSelf)
        {
            upgradeCanvas.gameObject.SetActive(true);
        }
        upgradeCanvas.alpha = 1f;
        RectTransform trans = upgradeCanvas.transform as RectTransform;

        trans.anchoredPosition3D = new Vector3(0, -300f, 0);
        trans.DOAnchorPosY(0f, 0.4f, false).OnComplete(() => 
        {
            TouchBlockOff();
        });

        upgradeButtonTrans.SetAsLastSibling();
        blackSkinObj.SetActive(false);
        blackUpgradeObj.SetActive(true);
        Vector3 pos = upgradeButtonTrans.anchoredPosition3D;
        pos.y = 0f;
        upgradeButtonTrans.anchoredPosition = pos;

        pos = skinButtonTrans.anchoredPosition3D;
        pos.y = -18f;
        skinButtonTrans.anchoredPosition = pos;


        btnGoMarket.SetActive(true);
        btnGoUpgrade.SetActive(false);
    }

    /// <summary>
    /// Skin tab, using the same pattern, with the skin tab button raised and the dark overlay on
    /// the skin side.
    /// </summary>
    public void ShowSkinList()
    {
        AudioManager.PlayButtonClick();
        TouchBlockOn();



        if(inappCanvas.gameObject.activeSelf)
        {
            inappCanvas.DOFade(0,0.3f).SetUpdate(true).OnComplete(() => 
            {
                inappCanvas.gameObject.SetActive(false);
            });
        }

        if(upgradeCanvas.gameObject.activeSelf)
        {
            upgradeCanvas.DOFade(0,0.3f).SetUpdate(true).OnComplete(() => 
            {
                upgradeCanvas.gameObject.SetActive(false);
            });
        }

        if(!skinCanvas.gameObject.activeSelf)
        {
            skinCanvas.gameObject.SetActive(true);
        }
        skinCanvas.alpha = 1f;
        RectTransform trans = skinCanvas.transform as RectTransform;

        trans.anchoredPosition3D = new Vector3(0, -300f, 0);
        trans.DOAnchorPosY(0f, 0.4f, false).OnComplete(() => 
        {
            TouchBlockOff();
        });

        skinButtonTrans.SetAsLastSibling();
        blackSkinObj.SetActive(true);
        blackUpgradeObj.SetActive(false);
        Vector3 pos = upgradeButtonTrans.anchoredPosition3D;
        pos.y = -18f;
        upgradeButtonTrans.anchoredPosition = pos;

        pos = skinButtonTrans.anchoredPosition3D;
        pos.y = 0f;
        skinButtonTrans.anchoredPosition = pos;

        btnGoMarket.SetActive(true);
        btnGoUpgrade.SetActive(false);
    }
    #endregion

    #region double Coin
    /// <summary>
    /// Forwards the double-coin purchase to PlayerInfo.BuyCoin2Multi.
    /// </summary>
    public void BuyCoin2Multi()
    {
        PlayerInfo.Instance.BuyCoin2Multi();
    }
    #endregion
    #region HighScores

    /// <summary>
    /// Title to high scores. The title fades out and the high-score canvas fades in after 0.3s. The
    /// five-digit table is filled from highScore, so it lists normal-mode scores only.
    /// </summary>
    public void MainToHighScores()
    {
        AudioManager.PlayButtonClick();
        backAction = HighScoresToMain;
        TouchBlockOn();

        mainGroup.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() => 
        {
            mainObj.SetActive(false);
        });

        highScoresObj.SetActive(true);
        highScoresCanvas.alpha = 0f;

        highScoresCanvas.DOFade(1f, 0.2f).SetDelay(0.3f).SetUpdate(true).OnComplete(() => 
        {
            TouchBlockOff();
        });

        for (int i = 0; i < highScoreTexts2.Length; i++)
        {
            highScoreTexts2[i].text = PlayerInfo.Instance.myData.highScore[i].ToString("D5");
        }
    }

    /// <summary>
    /// High scores back to the title; the best-time label is refreshed first.
    /// </summary>
    public void HighScoresToMain()
    {
        CheckTimeobj();
        AudioManager.PlayButtonClick();
        backAction = QuitASK;
        TouchBlockOn();

        highScoresCanvas.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() => 
        {
            highScoresObj.SetActive(false);
        });

        mainObj.SetActive(true);
        mainGroup.alpha = 0f;
        mainGroup.DOFade(1f, 0.2f).SetDelay(0.3f).SetUpdate(true).OnComplete(() => 
        {
            TouchBlockOff();
        });
    }

    /// <summary>
    /// High scores to credits with a 0.4s delayed fade-in; Escape then returns to high scores.
    /// </summary>
    public void HighScoresToCredit()
    {
        AudioManager.PlayButtonClick();
        backAction = CreditToHighScores;
        TouchBlockOn();

        highScoresCanvas.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() => 
        {
            highScoresObj.SetActive(false);
        });

        creditObj.SetActive(true);
        creditObjCanvas.alpha = 0f;

        creditObjCanvas.DOFade(1f, 0.2f).SetDelay(0.4f).SetUpdate(true).OnComplete(() =>
        {
            TouchBlockOff();
        });
    }

    /// <summary>
    /// Jumps from high scores straight into the prepare screen. It repeats MainToUpgradeScene's
    /// camera zoom, planet setup and panel refresh, but does not touch the tutorial, the intro
    /// popup, the tab buttons or the pack button.
    /// </summary>
    public void HighScoresToUpgrade()
    {
        AudioManager.PlayButtonClick();
        backAction = UpgradeSceneToMain;

        TouchBlockOn();

        highScoresCanvas.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            highScoresObj.SetActive(false);
        });

        DOTween.Kill(Camera.main.transform);
        Camera.main.transform.DOMoveY(cameraZoomPosY, 0.3f).SetUpdate(true).SetDelay(0.3f);
        Camera.main.DOOrthoSize(cameraZoomSize, 0.3f).SetUpdate(true).SetDelay(0.3f);

        prepareSceneObj.SetActive(true);
        prepareCanvasGroup.alpha = 0f;

        prepareCanvasGroup.DOFade(1f, 0.2f).SetUpdate(true).SetDelay(0.5f).OnComplete(() =>
        {
            TouchBlockOff();
        });

        if (backButton != null)
        {
            backButton.SetActive(false);
        }

        btnGoMarket.SetActive(true);
        btnGoUpgrade.SetActive(false);

        if (!upgradeCanvas.gameObject.activeSelf)
        {
            upgradeCanvas.gameObject.SetActive(true);
        }

        if(inappCanvas.gameObject.activeSelf)
        {
            inappCanvas.gameObject.SetActive(false);
        }

        GameManager.Instance.myPlanet.modelObj.SetActive(true);
        GameManager.Instance.myPlanet.weaponTrans.gameObject.SetActive(true);
        GameManager.Instance.myPlanet.CustomizeModeOn();
        GameManager.Instance.myPlanet.MoonStop();   //이거 안하면, 달이 원운동하다가 이상한 곳에서 멈춰버림.
        
        if(PlayerInfo.Instance.myData.moon_IsHave)
        {
            GameManager.Instance.myPlanet.myMoon.gameObject.SetActive(true); 
        }
        GameManager.Instance.myPlanet.myMoon.TailObj.SetActive(false);
        
        planetInfo.SetLevel((int)PlayerInfo.Instance.myData.planet_Level);
        moonInfo.SetLevel((int)PlayerInfo.Instance.myData.moon_Level);
        planet.RefreshPlanet();

        planetInfo.SetLevel((int)PlayerInfo.Instance.myData.planet_Level);
        planetInfo.SetSubText((int)planet.planetMaxHp);

        planet.RefreshMoon();
        moonInfo.SetLevel((int)PlayerInfo.Instance.myData.moon_Level);
        if(planet.myMoon && planet.myMoon.attack)
        {
            moonInfo.SetSubText((int)planet.myMoon.attack.damage);
        }

        AllScrollObjectCheckCanBuy();
    }

    /// <summary>
    /// Credits back to high scores; Escape then returns to the title.
    /// </summary>
    public void CreditToHighScores()
    {
        AudioManager.PlayButtonClick();
        backAction = HighScoresToMain;
        TouchBlockOn();

        creditObjCanvas.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() => 
        {
            creditObj.SetActive(false);
        });

        highScoresObj.SetActive(true);
        highScoresCanvas.alpha = 0f;

        highScoresCanvas.DOFade(1f, 0.2f).SetDelay(0.4f).SetUpdate(true).OnComplete(() => 
        {
            TouchBlockOff();
        });
    }

    /// <summary>
    /// Credits straight to the title, refreshing the best-time label first.
    /// </summary>
    public void CreditToMain()
    {
        CheckTimeobj();
        AudioManager.PlayButtonClick();
        backAction = QuitASK;
        TouchBlockOn();

        creditObjCanvas.DOFade(0f, 0.2f).SetUpdate(true).OnComplete(() => 
        {
            creditObj.SetActive(false);
        });

        mainObj.SetActive(true);
        mainGroup.alpha = 0f;
        mainGroup.DOFade(1f, 0.2f).SetDelay(0.4f).SetUpdate(true).OnComplete(() => 
        {
            TouchBlockOff();
        });
    }
    #endregion

    #region Rate Us
    /// <summary>
    /// Shows the rate popup only while PlayerInfo.canWatchRatePopup is set, then reports it as
    /// watched to PlayerInfo.
    /// </summary>
    private void RequestRateUS()
    {
        if(PlayerInfo.Instance.canWatchRatePopup)
        {
            if(ratePopupObj)
            {
                ratePopupObj.SetActive(true);
            }
            PlayerInfo.Instance.WatchedRatePopup();
        }
    }

    #endregion

    #region OpenRate
    /// <summary>
    /// Hands a fixed store address to Application.OpenURL.
    /// </summary>
    public void OpenRate()
    {
        Application.OpenURL("market://details?id=com.example.planetdefense");
    }
    #endregion

    #region Url 관련
    /// <summary>
    /// Opens whatever address a UI event passes in.
    /// </summary>
    public void OpenURL(string url)
    {
        Application.OpenURL(url);
    }

    public void RateNo()
    {
        AudioManager.PlayButtonClick();
        if(ratePopupObj)
        {
            ratePopupObj.SetActive(false);
        }
    }

    public void OpenHowToKill()
    {
        Application.OpenURL("https://videos.example/watch/how-to-kill-boss");
    }

    /// <summary>
    /// Shrinks the boss tutorial popup to 0.3 over 0.15s before deactivating it; GameOver sets its
    /// scale back to 0.6 on the next show.
    /// </summary>
    public void CloseHowToKillPopup()
    {
        ScoreSceneHowToKillBossPopup.transform.DOScale(0.3f,0.15f).SetEase(Ease.Linear).OnComplete(() => 
        {
            ScoreSceneHowToKillBossPopup.SetActive(false);
        });
    }

    public void OpenFacebook()
    {
        Application.OpenURL("https://social.example/studio/videos");
    }

    public void OpenYouTube()
    {
        Application.OpenURL("https://videos.example/channel/studio");
    }

    public void OpenMoreGames()
    {
        Application.OpenURL("https://store.example/apps/dev/studio");
    }

    #endregion



    #endregion

    #region LoadingBlock
    /// <summary>
    /// Overlay that IapManager toggles around purchases through the delegates hooked up in Awake.
    /// </summary>
    public void InappLoadingBlockOn()
    {
        if(loadingBlockObj)
        {
            loadingBlockObj.SetActive(true);
        }
    }

    public void InappLoadingBlockOff()
    {
        if(loadingBlockObj)
        {
            loadingBlockObj.SetActive(false);
        }
    }

    #region InApp
    public void InAppBuyCoinX2()
    {
        IapManager.Instance.BuyCoinx2();
    }

    /// <summary>
    /// Shows the bought badge instead of the buy button once isBuyCoin2Multi is set, and the
    /// reverse otherwise.
    /// </summary>
    public void InAppBuyCoinSuccess()
    {
        if(PlayerInfo.Instance.myData.isBuyCoin2Multi)
        {
            if(buyCoinObj)
            {
                buyCoinObj.SetActive(false);
            }

            if(boughtCoinObj)
            {
                boughtCoinObj.SetActive(true);
            }
        }
        else
        {
            if(buyCoinObj)
            {
                buyCoinObj.SetActive(true);
            }

            if(boughtCoinObj)
            {
                boughtCoinObj.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Forwards the turret type from the button to IapManager's upgrade purchase; InAppBuyTurret
    /// does the same for buying.
    /// </summary>
    public void InAppUpgradeTurret(ETURRET turrType)
    {
        IapManager.Instance.BuyUpgradeTurret(turrType);
    }

    public void InAppBuyTurret(ETURRET turrType)
    {
        IapManager.Instance.BuyGetTurret(turrType);
    }

    public void InAppBuyPackageLevel2()
    {
        IapManager.Instance.BuyPackageLevel2();
    }

    public void InAppBuyPackageLevel3()
    {
        IapManager.Instance.BuyPackageLevel3();
    }

    public void InAppBuyPackageLevel2_5()
    {
        IapManager.Instance.BuyPackageLevel2_5();
    }

    public void InAppBuyPackageRedBeta()
    {
        IapManager.Instance.BuyPackageRedBeta();
    }

    public void InAppBuyPackageLevel2_5HotTime()
    {
        IapManager.Instance.BuyPackageLevel2_5HotTime();
    }

    /// <summary>
    /// Refreshes the turret get/upgrade buttons, then every InAppBuyHelper.
    /// </summary>
    public void InAppHelperRefresh()
    {
        TurretBuyUpgradeCheck();

        foreach(InAppBuyHelper helper in inappBuyHelper)
        {
            helper.Refresh();
        }
    }
    #endregion

    #endregion
    //---- Turret 관련 Function ----//

    //---- 플레이버튼 누를 수 있게 ----//
    public void CheckPlayButtonCanPress()
    {
        // Play is allowed only with at least one turret on the planet; with none, the button is
        // disabled and greyed.
        if(GameManager.Instance.myPlanet.GetTurretObjectCount() > 0)
        {
            PlayButtonOn();
        }
        else
        {
            PlayButtonOff();
        }
    }

    public void PlayButtonOff()
    {
        // Disabling the Button component stops clicks, and the image is recoloured dark;
        // PlayButtonOn restores the red colour.
        playButton.enabled = false;
        playButtonImage.color = myColor.GetColor(64,57,56,255);
    }

    public void PlayButtonOn()
    {
        playButton.enabled = true;
        playButtonImage.color = myColor.GetColor(136,42,35,255);
    }

    //---- 인앱 API -----//
    #region In App Function Place
    public void Restore()
    {
        // Asks IapManager to restore earlier purchases.
        AudioManager.PlayButtonClick();
        IapManager.Instance.RestoreCheck();
    }

    //noAd를 구매하는 인앱
    public void BuyNOADS()
    {
        IapManager.Instance.BuyNoADS();
    }

    /// <summary>
    /// Hides the no-ads button once ads are removed; nothing here shows it again.
    /// </summary>
    public void NoADSActive()
    {
        if(PlayerInfo.Instance.myData.isRemoveAds)
        {
            noADSButtonObj.SetActive(false);
        }
    }

    /// <summary>
    /// For each turret, owning it shows the upgrade button and hides the get button, and not owning
    /// it does the reverse. Each reference is null-checked, so an unassigned button is skipped.
    /// Some flags drive differently named buttons: iceSlow drives Slow, airExplo drives
    /// AirExplosion, pass drives Ghost and rotateLaser drives Podlaser.
    /// </summary>
    public void TurretBuyUpgradeCheck()
    {
        if(PlayerInfo.Instance.myData.guideSingle_IsHave)
        {
            if(getGuidedSingle)
                getGuidedSingle.SetActive(false);
            if(upgradeGuidedSingle)
                upgradeGuidedSingle.SetActive(true);
        }
        else
        {
            if(getGuidedSingle)
                getGuidedSingle.SetActive(true);
            if(upgradeGuidedSingle)
                upgradeGuidedSingle.SetActive(false);
        }

        if(PlayerInfo.Instance.myData.guideMultiple_IsHave)
        {
            if(getGuidedMulti)
                getGuidedMulti.SetActive(false);
            if(upgradeGuidedMulti)
                upgradeGuidedMulti.SetActive(true);
        }
        else
        {
            if(getGuidedMulti)
                getGuidedMulti.SetActive(true);
            if(upgradeGuidedMulti)
                upgradeGuidedMulti.SetActive(false);
        }

        if(PlayerInfo.Instance.myData.iceSlow_IsHave)
        {
            if(getSlow)
                getSlow.SetActive(false);
            if(upgradeSlow)
                upgradeSlow.SetActive(true);
        }
        else
        {
            if(getSlow)
                getSlow.SetActive(true);
            if(upgradeSlow)
                upgradeSlow.SetActive(false);
        }

        if(PlayerInfo.Instance.myData.drill_IsHave)
        {
            if(getDrill)
                getDrill.SetActive(false);
            if(upgradeDrill)
                upgradeDrill.SetActive(true);
        }
        else
        {
            if(getDrill)
                getDrill.SetActive(true);
            if(upgradeDrill)
                upgradeDrill.SetActive(false);
        }

        if(PlayerInfo.Instance.myData.flyTrap_IsHave)
        {
            if(getFlyTrap)
                getFlyTrap.SetActive(false);
            if(upgradeFlyTrap)
                upgradeFlyTrap.SetActive(true);
        }
        else
        {
            if(getFlyTrap)
                getFlyTrap.SetActive(true);
            if(upgradeFlyTrap)
                upgradeFlyTrap.SetActive(false);
        }

        if(PlayerInfo.Instance.myData.airExplo_IsHave)
        {
            if(getAirExplosion)
                getAirExplosion.SetActive(false);
            if(upgradeAirExplosion)
                upgradeAirExplosion.SetActive(true);
        }
        else
        {

            if(getAirExplosion)
                getAirExplosion.SetActive(true);
            if(upgradeAirExplosion)
                upgradeAirExplosion.SetActive(false);
        }

        if(PlayerInfo.Instance.myData.airDot_IsHave)
        {
            if(getAirDot)
                getAirDot.SetActive(false);
            if(upgradeAirDot)
                upgradeAirDot.SetActive(true);
            
        }
        else
        {
            if(getAirDot)
                getAirDot.SetActive(true);
            if(upgradeAirDot)
                upgradeAirDot.SetActive(false);
        }

        if(PlayerInfo.Instance.myData.crowdControl_IsHave)
        {
            if(getCrowdControl)
                getCrowdControl.SetActive(false);
            if(upgradeCrowdControl)
                upgradeCrowdControl.SetActive(true);
        }
        else
        {
            if(getCrowdControl)
                getCrowdControl.SetActive(true);
            if(upgradeCrowdControl)
                upgradeCrowdControl.SetActive(false);
        }

        if(PlayerInfo.Instance.myData.gravity_IsHave)
        {
            if(getGravity)
                getGravity.SetActive(false);
            if(upgradeGravity)
                upgradeGravity.SetActive(true);
        }
        else
        {
            if(getGravity)
                getGravity.SetActive(true);
            if(upgradeGravity)
                upgradeGravity.SetActive(false);
        }

        // pass_IsHave drives the Ghost buttons.
        if(PlayerInfo.Instance.myData.pass_IsHave)
        {
            if(getGhost)
                getGhost.SetActive(false);
            if(upgradeGhost)
                upgradeGhost.SetActive(true);
        }
        else
        {
            if(getGhost)
                getGhost.SetActive(true);
            if(upgradeGhost)
                upgradeGhost.SetActive(false);
        }

        if(PlayerInfo.Instance.myData.smite_IsHave)
        {
            if(getSmite)
                getSmite.SetActive(false);
            if(upgradeSmite)
                upgradeSmite.SetActive(true);
        }
        else
        {
            if(getSmite)
                getSmite.SetActive(true);
            if(upgradeSmite)
                upgradeSmite.SetActive(false);
        }

        if(PlayerInfo.Instance.myData.airbomb_IsHave)
        {
            if(getAirBomb)
                getAirBomb.SetActive(false);
            if(upgradeAirBomb)
                upgradeAirBomb.SetActive(true);
        }
        else
        {
            if(getAirBomb)
                getAirBomb.SetActive(true);
            if(upgradeAirBomb)
                upgradeAirBomb.SetActive(false);
        }

        if(PlayerInfo.Instance.myData.mine_IsHave)
        {
            if(getMine)
                getMine.SetActive(false);
            if(upgradeMine)
                upgradeMine.SetActive(true);
        }
        else
        {
            if(getMine)
                getMine.SetActive(true);
            if(upgradeMine)
                upgradeMine.SetActive(false);
        }

        if(PlayerInfo.Instance.myData.flame_IsHave)
        {
            if(getFlame)
                getFlame.SetActive(false);
            if(upgradeFlame)
            upgradeFlame.SetActive(true);
        }
        else
        {
            if(getFlame)
                getFlame.SetActive(true);
            if(upgradeFlame)
                upgradeFlame.SetActive(false);
        }

        // rotateLaser_IsHave drives the Podlaser buttons.
        if(PlayerInfo.Instance.myData.rotateLaser_IsHave)
        {
            if(getPodlaser)
                getPodlaser.SetActive(false);
            if(upgradePodlaser)
                upgradePodlaser.SetActive(true);
        }
        else
        {
            if(getPodlaser)
                getPodlaser.SetActive(true);
            if(upgradePodlaser)
                upgradePodlaser.SetActive(false);
        }

        if(PlayerInfo.Instance.myData.pendulum_IsHave)
        {
            if(getPendulum)
                getPendulum.SetActive(false);
            if(upgradePendulum)
                upgradePendulum.SetActive(true);
        }
        else
        {
            if(getPendulum)
                getPendulum.SetActive(true);
            if(upgradePendulum)
                upgradePendulum.SetActive(false);
        }

        if(PlayerInfo.Instance.myData.buff_IsHave)
        {
            if(getBuff)
                getBuff.SetActive(false);
            if(upgradeBuff)
                upgradeBuff.SetActive(true);
        }
        else
        {
            if(getBuff)
                getBuff.SetActive(true);
            if(upgradeBuff)
                upgradeBuff.SetActive(false);
        }

        if(PlayerInfo.Instance.myData.firework_IsHave)
        {
            if(getFirework)
                getFirework.SetActive(false);
            if(upgradeFirework)
                upgradeFirework.SetActive(true);
        }
        else
        {
            if(getFirework)
                getFirework.SetActive(true);
            if(upgradeFirework)
                upgradeFirework.SetActive(false);
        }


    }

    //---- 리더보드 API -----//
    public void ShowLeaderBoard()
    {
        // Opens the leaderboard through SocialPlatformManager.
        SocialPlatformManager.Instance.ShowLeaderBoard();
    }

    #endregion
    #region 사운드 & 뮤직 버튼 ON/OFF
    /// <summary>
    /// Saves the setting, hides soundOn and shows soundOff, and restarts effects. A click plays
    /// unless this is the first call, made from Awake.
    /// </summary>
    public void SoundOn()
    {
        PlayerInfo.Instance.SoundOn();
        if(soundOn)
            soundOn.SetActive(false);
        if(soundOff)
            soundOff.SetActive(true);
        AudioManager.Instance.SFXStart();
        if(!soundFirst)
            AudioManager.PlayButtonClick();

        soundFirst = false;
    }

    /// <summary>
    /// Saves the setting, swaps the buttons back and stops effects; no click plays because effects
    /// are now off.
    /// </summary>
    public void SoundOff()
    {
        PlayerInfo.Instance.SoundOff();
        if(soundOn)
            soundOn.SetActive(true);
        if(soundOff)
            soundOff.SetActive(false);
        AudioManager.Instance.SFXStop();
    }

    /// <summary>
    /// Resumes paused music if BGMManager.UnPauseBGM reports success, otherwise starts bgm2; the
    /// volume is set to 0.6 in both cases.
    /// </summary>
    public void MusicOn()
    {
        PlayerInfo.Instance.MusicOn();
        if(musicOn)
            musicOn.SetActive(false);
        if(musicOff)
            musicOff.SetActive(true);
        if(BGMManager.Instance.UnPauseBGM())
        {

        }
        else
        {
            BGMManager.Instance.PlayBGM("bgm2");
        }
        
        BGMManager.Instance.masterVolume = 0.6f;
    }

    /// <summary>
    /// Pauses rather than stops, so MusicOn can resume the same track.
    /// </summary>
    public void MusicOff()
    {
        PlayerInfo.Instance.MusicOff();
        if(musicOn)
            musicOn.SetActive(true);
        if(musicOff)
            musicOff.SetActive(false);
        BGMManager.Instance.PauseBGM();
    }

    /// <summary>
    /// Title best-time label, shown only once the unique boss has been killed. It uses the same
    /// mm:ss.hh split as GameOver: 61.25s reads 01:01.25, and a stored 0 reads 00:00.00.
    /// </summary>
    private void CheckTimeobj()
    {
        if(PlayerInfo.Instance.myData.killUniqueBoss)
        {
            sb.Length = 0;

            mainTimeObject.SetActive(true);

            float myTime = PlayerInfo.Instance.myData.myClearTime;

            int min = 0, sec = 0, hundredths;

            min = (int)(myTime / 60);
            myTime = myTime % 60;
            sec = (int)myTime;
            myTime -= (int)(myTime % 60);
            hundredths = (int)(myTime * 100);

            sb.Append(min.ToString("D2"));
            sb.Append(":");
            sb.Append(sec.ToString("D2"));
            sb.Append(".");
            sb.Append(hundredths.ToString("D2"));

            mainTimeText.text = sb.ToString();
        }
        else
        {
            mainTimeObject.SetActive(false);
        }
    }

    #endregion

    /// <summary>
    /// Shows the unverified-order notice when it is assigned; OnEnable hides it again.
    /// </summary>
    public void InAppUnverifiedOrderOn()
    {
        if(unverifiedObj != null)
        {
            unverifiedObj.SetActive(true);
        }
        
    }
}
