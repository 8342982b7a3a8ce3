/*
 * Keeps one persistent player record for the whole app: currency, score lists, turret ownership
 * and levels, options, and the counters behind the rate, ad, skin and red-pack popups. Awake reads
 * the small flags from ObscuredPrefs, then LoadData deserializes the MySaveData blob or builds
 * first-run defaults and saves them. Nearly every mutator changes myData and then calls SaveData,
 * so storage follows each change. Coins take a two-step path: AddCoin raises targetCoin, and the
 * CoinAutoSync coroutine moves myData.coin toward it over half a second before rounding and
 * saving.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using System;


//플레이어 정보, 인게임에서 변경되는 정보는 따로 매니저 만들어서 GameManager가 관리하도록 함.
//-> 게임 실행하면 로컬에서 불러와서 사용하고, 나갈 때 로컬에 저장
//-> 데이터 조작 방지하기 위해 CrossPlatform AntiCheat Plugin 적용
public class PlayerInfo : MonoBehaviour
{
    /// <summary>
    /// Backing field for Instance; it is set only by the first Awake to run and stays null until
    /// then.
    /// </summary>
    static PlayerInfo sInstance = null;

    /// <summary>
    /// ObscuredPrefs key for the whole serialized MySaveData, stored as one Base64 string by
    /// SaveData and read back by LoadData.
    /// </summary>
    const string MYDATA = "newMyData";  //SaveData Key값
    /// <summary>
    /// Durable state; it is replaced wholesale when LoadData finds a stored blob, so references to
    /// the old object taken before Awake do not follow it.
    /// </summary>
    public MySaveData myData = new MySaveData();    //실제 사용되는 데이터

    //실시간 적용되는 코인과 목표로 해야하는 코인 분리, 서서히 코인이 올라가는 모양 구현
    public decimal targetCoin = new decimal();       //목표로 해야하는 값 -> 런타임으로만 쓰이니 ObscuredType 사용 X
    /// <summary>
    /// Score of the current round, built up by AddScore and ranked into highScore by SaveScore; it
    /// is never written to storage here.
    /// </summary>
    public ObscuredInt score = new ObscuredInt();
    /// <summary>
    /// Coins earned while GameManager reports a game in progress, summed from the same doubled
    /// amount that goes into targetCoin.
    /// </summary>
    public decimal roundGetCoin = new decimal();

    // 별점과 에드 Watch 를 위한 변수
    const string RATEPOPUPCOUNT = "ratePopupCount"; //Key: PlayCount
    /// <summary>
    /// Set once the rate popup has been handled; from then on the start counter stops growing and
    /// the popup is never offered again.
    /// </summary>
    const string RATEPOPUPWATCHED = "ratePopupWatched"; //Key: PlayStarPopupWatched

    /// <summary>
    /// Number of recorded game starts needed before the rate popup is offered; the check is
    /// "&gt;=", so the sixth start is the first that qualifies.
    /// </summary>
    const int RatePopupCount = 6;

    //게임에 처음 들어갔을 때, 6번 재도전을 눌렀을 때에 생기는 팝업 처리
    const string PREPARESCENEWARNINGPOPUP = "preparesceneWarningPopup";

    /// <summary>
    /// Persisted game-start count used only for the rate popup, loaded in Awake and raised by
    /// GameStartRatePopupCheck.
    /// </summary>
    int myGameStartCount = 0;

    bool watchedRatePopup = false;
    /// <summary>
    /// Derived from watchedRatePopup and myGameStartCount and not saved itself; Awake and
    /// GameStartRatePopupCheck recompute it, and WatchedRatePopup clears it.
    /// </summary>
    public bool canWatchRatePopup = false;

    /// <summary>
    /// Persisted flag: ShowReservePrePareScenePopup turns it on and ShowWatchedPrePareScenePopup
    /// turns it off, each writing it straight to storage.
    /// </summary>
    public bool prepareSceneShow = false;

    /// <summary>
    /// Loaded with a default of true, so tutorials show until WatchedTutorials stores false.
    /// </summary>
    public bool showTutorials = false;
    const string TUTORIALWATCH = "tutorialwatch";

    const string FIRSTPLAY = "firstPlay";
    /// <summary>
    /// Default true on a fresh install; FirstPlayOver writes false once and never sets it back.
    /// </summary>
    public bool isFirstPlay = true;

    /// <summary>
    /// Starts at 3 and can be replaced by LoadExtraData; negative remote values fall back to 3.
    /// </summary>
    public int InterstitialInterval = 3;

    //레드 팩 핫 타임 변수
    const string REDPACKHOTTIME = "HotTimeRedPack";
    /// <summary>
    /// True once RedPackHotTimePopupWatched has run; until then RedPackHotTimeCheck treats every
    /// call as the start of a new hot time.
    /// </summary>
    public bool redPackHotTimeWatched = false;
    /// <summary>
    /// Only LoadRedPackCanBuyTime sets this, and only when the stored end time is still in the
    /// future.
    /// </summary>
    public bool redPackCanBuy = false;
    /// <summary>
    /// Stored under the key "Bought"; once true, LoadRedPackCanBuyTime always returns false.
    /// </summary>
    public bool redPackBought = false;

    //스킨 강화 관련
    const string SKINLEFTCOUNT = "SKINLEFTCOUNT_{0}";

    #region Singleton CallBack
    /// <summary>
    /// Singleton accessor; it stays null until an Awake has run.
    /// </summary>
    public static PlayerInfo Instance
    {
        get
        {
            return sInstance;
        }
        // Empty setter, so any assignment to Instance has no effect; only Awake writes sInstance.
        private set
        {

        }
    }
    #endregion

    /// <summary>
    /// Order matters: the singleton guard runs first so duplicates stop before touching storage,
    /// then the flags are read, then LoadData, then fixes to missing or zero values, and last the
    /// ultimate-turret check on the loaded data.
    /// </summary>
    void Awake()
    {
        // Runs before the singleton check, so a duplicate that is about to be destroyed still
        // applies these same global settings.
        Application.targetFrameRate = 45;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // The first instance survives scene loads; a later copy, for example one placed in another
        // scene, destroys itself and returns before any loading.
        if (sInstance == null)
        {
            sInstance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }

        //별점을 먼저 로딩하고
        myGameStartCount = ObscuredPrefs.GetInt(RATEPOPUPCOUNT, 0);
        // These flags are read before LoadData, so if the reset below calls DeleteAll they keep
        // their loaded values in memory while their stored copies are wiped.
        watchedRatePopup = ObscuredPrefs.GetBool(RATEPOPUPWATCHED, false);
        prepareSceneShow = ObscuredPrefs.GetBool(PREPARESCENEWARNINGPOPUP, false);

        //핫타임 정보 먼저 로딩
        redPackHotTimeWatched = ObscuredPrefs.GetBool(REDPACKHOTTIME, false);

        //레드팩 구매 여부
        redPackBought = ObscuredPrefs.GetBool("Bought", false);

        // -1 marks "no stored end time"; an empty "redpackEnd" string leaves redHotTimeEndTime at
        // its default.
        long tempEndTime = -1;

        string key = ObscuredPrefs.GetString("redpackEnd", string.Empty);

        // The stored string is the decimal text of DateTime.ToBinary, written by
        // SaveRedPackCanBuyTime.
        if (key != string.Empty)
        {
            tempEndTime = Convert.ToInt64(key);
        }

        // Restoring the end time here gives redHotTimeEndTime a value before any red-pack check
        // runs in this session.
        if (tempEndTime != -1)
        {
            redHotTimeEndTime = DateTime.FromBinary(tempEndTime);
        }

        // Recomputes the popup flag from stored values. For example, 6 stored starts and not yet
        // watched gives true; once watched it is always false, whatever the count.
        if (!watchedRatePopup)
        {
            if (myGameStartCount >= RatePopupCount)
            {
                canWatchRatePopup = true;
            }
        }
        else
        {
            canWatchRatePopup = false;
        }

        // Defaults to true, so a missing key means the tutorials are shown.
        showTutorials = ObscuredPrefs.GetBool(TUTORIALWATCH, true);

        isFirstPlay = ObscuredPrefs.GetBool(FIRSTPLAY, true);

        // After this call myData is never null: it holds either the deserialized save or fresh
        // defaults that have already been saved.
        LoadData();

        // A planet level of 0 means the blob carries no valid planet level, since new defaults
        // start at 1. In that case all prefs are wiped and LoadData runs again, taking its default
        // branch.
        if (myData.planet_Level == 0)
        {
            // Deletes every ObscuredPrefs key, not just MYDATA, so counters such as the skin,
            // interstitial and hot-time values are cleared from storage too.
            ObscuredPrefs.DeleteAll();
            LoadData();
        }


        // Rounds the stored coins to a whole number by formatting with "0" and parsing back, so
        // 1234.6 becomes 1235.
        myData.coin = decimal.Parse(myData.coin.ToString("0"));
        // Setting the target equal to the current value means CoinAutoSync has nothing to animate
        // until the first AddCoin.
        targetCoin = myData.coin;


        //DeleteAll 한 경우 레벨 초기화
        if (myData.mine_Level == 0)
        {
            // A deserialized save can hold 0 for these turret fields; each one is raised to level
            // 1 and marked as not owned, matching the defaults for other turrets.
            myData.mine_Level = 1;
            myData.mine_IsHave = false;
        }
        if (myData.flame_Level == 0)
        {
            myData.flame_Level = 1;
            myData.flame_IsHave = false;
        }
        if (myData.rotateLaser_Level == 0)
        {
            myData.rotateLaser_Level = 1;
            myData.rotateLaser_IsHave = false;
        }
        if (myData.pendulum_Level == 0)
        {
            myData.pendulum_Level = 1;
            myData.pendulum_IsHave = false;
        }
        if (myData.buff_Level == 0)
        {
            myData.buff_Level = 1;
            myData.buff_IsHave = false;
        }
        if (myData.firework_Level == 0)
        {
            myData.firework_Level = 1;
            myData.firework_IsHave = false;
        }
        // A deserialized save may have no highWave array; SaveWaveScore reads index 4 and needs
        // five slots.
        if (myData.highWave == null)
        {
            myData.highWave = new int[5];
        }

        //필살기 터렛 상시 체크
        CheckHaveUltimateTurret();
    }

    /// <summary>
    /// Only ever turns tutorials off; nothing in this class turns them back on.
    /// </summary>
    public void WatchedTutorials()
    {
        showTutorials = false;
        ObscuredPrefs.SetBool(TUTORIALWATCH, showTutorials);
    }

    /// <summary>
    /// The early return skips the write when the flag is already false, so repeated calls cost
    /// nothing.
    /// </summary>
    public void FirstPlayOver()
    {
        if(!isFirstPlay)
        {
            return;
        }

        isFirstPlay = false;
        ObscuredPrefs.SetBool(FIRSTPLAY, isFirstPlay);
    }

    //유튜브 버튼 보여주기 체크
    public bool ShowHowToKillBoss()
    {
        // Cycles a stored counter so the result is true on the 1st, 4th, 7th and later calls. For
        // example, stored 0 is reset to 3, show is true and 2 is saved; the next calls save 1 and
        // then 0 and return false; the call after that shows again.
        bool show = false;
        int count = ObscuredPrefs.GetInt("HOWTOKILLBOSSYOUTUBE", 0);
        // Both 0 (a missing key) and any negative value restart the cycle.
        if (count <= 0)
        {
            count = 3;
            show = true;
        }

        // The decrement runs on every call, including the call that reset the counter to 3.
        count--;

        ObscuredPrefs.SetInt("HOWTOKILLBOSSYOUTUBE", count);

        return show;
    }

    /// <summary>
    /// Call once per game start. The count is saved at once, so it carries over sessions; once the
    /// popup is watched it no longer grows.
    /// </summary>
    public void GameStartRatePopupCheck()
    {
        //아직 별점을 줘서 보상을 받은 경우가 없으면
        if (!watchedRatePopup)
        {
            myGameStartCount++;
            ObscuredPrefs.SetInt(RATEPOPUPCOUNT, myGameStartCount);

            // For example, a stored 5 becomes 6 on this call, and 6 >= RatePopupCount turns the
            // popup on.
            if (myGameStartCount >= RatePopupCount)
            {
                canWatchRatePopup = true;
            }
        }
    }


    /// <summary>
    /// Persists that the prepare-scene warning should appear next time; the watched method clears
    /// it again.
    /// </summary>
    public void ShowReservePrePareScenePopup()
    {
        prepareSceneShow = true;
        ObscuredPrefs.SetBool(PREPARESCENEWARNINGPOPUP, prepareSceneShow);
    }

    public void ShowWatchedPrePareScenePopup()
    {
        prepareSceneShow = false;
        ObscuredPrefs.SetBool(PREPARESCENEWARNINGPOPUP, prepareSceneShow);
    }

    /// <summary>
    /// The stored flag is written first, then both in-memory flags change together, so the popup is
    /// blocked now and on every later launch.
    /// </summary>
    public void WatchedRatePopup()
    {
        ObscuredPrefs.SetBool(RATEPOPUPWATCHED, true);
        watchedRatePopup = true;
        canWatchRatePopup = false;
    }

    /// <summary>
    /// Grants the ALLKILL turret once SMITE, PASS and AIRBOMB are all owned; it never removes the
    /// grant. Only myData changes here, so a new grant is stored with the next SaveData.
    /// </summary>
    public void CheckHaveUltimateTurret()
    {
        //필살기가 전부 활성화 되지 않은 경우에 체크하도록 설정
        if (myData.allKill_IsHave)
        {
            return;
        }

        // For example, owning SMITE and PASS but not AIRBOMB leaves the flag false; buying AIRBOMB
        // then makes it true on the next check.
        myData.allKill_IsHave = (myData.smite_IsHave && myData.pass_IsHave && myData.airbomb_IsHave);
    }

    /// <summary>
    /// Serializes the whole of myData every time. Callers change fields first and then call this,
    /// so the blob always reflects the latest state.
    /// </summary>
    public void SaveData()
    {
        BinaryFormatter bf = new BinaryFormatter();
        MemoryStream ms = new MemoryStream();

        // MySaveData must be serializable by BinaryFormatter; any field type it cannot serialize
        // makes this call throw.
        bf.Serialize(ms, myData);
        // Base64 turns the binary stream into text that ObscuredPrefs can store under MYDATA.
        ObscuredPrefs.SetString(MYDATA, Convert.ToBase64String(ms.GetBuffer()));
        // Flushes the prefs right away, so the save survives even if OnApplicationQuit never runs.
        ObscuredPrefs.Save();
    }

    /// <summary>
    /// Either restores myData from the MYDATA blob or, when the key is missing or empty, fills in
    /// first-run defaults and saves them at once.
    /// </summary>
    void LoadData()
    {
        // A missing key gives null or an empty string, and both take the default branch.
        string stringData = ObscuredPrefs.GetString(MYDATA);

        if (!string.IsNullOrEmpty(stringData))
        {
            BinaryFormatter bf = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(Convert.FromBase64String(stringData));

            // Replaces myData with a new object, so the defaults branch below never runs on loaded
            // data.
            myData = (MySaveData)bf.Deserialize(ms);
        }
        else
        {
            // Array sizes here define the ranges other methods rely on: SaveScore and
            // SaveWaveScore use indices 0 to 4.
            myData.turrets = new ETURRET[8];
            myData.highScore = new int[5];
            myData.highWave = new int[5];

            //해금 안한 터렛 글로벌로 설정
            myData.normalSingle_IsHave = false;
            myData.normalMultiple_IsHave = false;
            myData.shove_IsHave = false;
            myData.shoveAttack_IsHave = false;
            myData.drill_IsHave = false;
            myData.guideSingle_IsHave = false;
            myData.guideMultiple_IsHave = false;
            myData.smite_IsHave = false;
            myData.splash_IsHave = false;
            myData.melee_IsHave = false;
            myData.crowdControl_IsHave = false;
            myData.laser_IsHave = false;
            myData.mine_IsHave = false;


            //default 레벨 글로벌로 설정
            myData.normalSingle_Level = 1;
            myData.normalMultiple_Level = 1;
            myData.shove_Level = 1;
            myData.shoveAttack_Level = 1;
            myData.drill_Level = 1;
            myData.guideSingle_Level = 1;
            myData.guideMultiple_Level = 1;
            myData.smite_Level = 1;
            myData.splash_Level = 1;
            myData.melee_Level = 1;
            myData.crowdControl_Level = 1;
            myData.laser_Level = 1;
            myData.iceSlow_Level = 1;
            myData.gravity_Level = 1;
            myData.pass_Level = 1;
            myData.y_Level = 1;
            myData.percent_Level = 1;
            myData.airExplo_Level = 1;
            myData.airDot_Level = 1;
            myData.flyTrap_Level = 1;
            myData.allKill_Level = 1;
            myData.airbomb_Level = 1;
            myData.mine_Level = 1;
            myData.flame_Level = 1;
            myData.rotateLaser_Level = 1;
            myData.pendulum_Level = 1;
            myData.buff_Level = 1;
            myData.firework_Level = 1;

            //행성
            myData.planet_Level = 1;
            // Planet level 1 is what lets Awake tell a fresh default save from a blob whose planet
            // level is 0.
            myData.moon_Level = 1;

            //기본 코인 7천
            myData.coin = 7000;

            //기본 옵션 켜짐
            myData.isSoundOn = true;
            myData.isMusicOn = true;

            //광고 제거 
            myData.isRemoveAds = false;

            //코인 2배
            myData.isBuyCoin2Multi = false;

            myData.killUniqueBoss = false;

            myData.myClearTime = 0;

            // Saving the defaults at once means the next LoadData finds a blob instead of
            // rebuilding the defaults.
            SaveData();
        }
    }

    /// <summary>
    /// Final save on exit; most changes have already been saved when they happened.
    /// </summary>
    void OnApplicationQuit()
    {
        SaveData();
    }

    /// <summary>
    /// Only raises the target; the shown myData.coin follows through CoinAutoSync. Negative amounts
    /// spend coins and are never doubled. For example, with doubling bought, 50 adds 100, while -30
    /// stays -30. Pass ignoreCoin2Multi to skip doubling.
    /// </summary>
    public void AddCoin(decimal addCoin, bool ignoreCoin2Multi = false)
    {
        if (!ignoreCoin2Multi)
        {
            //이미 코인 2배 구매를 했으면 addCoin * 2
            if (myData.isBuyCoin2Multi && addCoin > 0)
            {
                // The addCoin > 0 check keeps spending from being doubled; the doubled value is
                // also what roundGetCoin receives below.
                addCoin *= 2;
            }
        }
        targetCoin += addCoin;

        //진행중일 경우 해당 라운드 코인 획득량 증가
        if (GameManager.Instance.isGameStart)
        {
            // Reads GameManager.Instance, so a GameManager instance must exist whenever coins are
            // added.
            roundGetCoin += addCoin;
        }

        // Restarts the animation from the current displayed value toward the new target. Unity's
        // string form of StopCoroutine only stops coroutines started with the same string, so both
        // calls must keep using the name.
        StopCoroutine("CoinAutoSync");
        StartCoroutine("CoinAutoSync");
    }

    public void BuyCoin2Multi()
    {
        myData.isBuyCoin2Multi = true;
        SaveData();
    }

    /// <summary>
    /// Moves myData.coin from its value at start to targetCoin over 0.5 seconds of frame time, then
    /// rounds both to whole coins and saves. An AddCoin call while it runs restarts it from the
    /// partly moved value.
    /// </summary>
    IEnumerator CoinAutoSync()
    {
        // Captured once, so each frame interpolates from a fixed start; if targetCoin changes
        // during the run, later frames use the new target.
        decimal startCoin = myData.coin;

        float totalTime = 0;
        //옮겨지는 시간
        float intervalTime = 0.5f;

        while (true)
        {
            totalTime += Time.deltaTime;

            // For example, 0.25 seconds in gives ratio 0.5; Clamp01 keeps the ratio at 1 even when
            // a long frame pushes totalTime past 0.5.
            float ratio = Mathf.Clamp01(totalTime / intervalTime);
            // Once the ratio reaches 1, the block below overwrites the coins with the rounded
            // target, so the final value does not depend on this Lerp call.
            myData.coin = BSMathf.Lerp(startCoin, targetCoin, (decimal)ratio);

            if (ratio >= 1.0f)
            {
                // Rounding by formatting with "0" makes the final balance whole, so a target of
                // 1234.6 ends as 1235 for both fields.
                targetCoin = myData.coin = decimal.Parse(targetCoin.ToString("0"));
                SaveData();
                break;
            }

            // Waits one frame between steps, so the change is spread over about 0.5 seconds of
            // frames.
            yield return null;
        }
    }

    /// <summary>
    /// Inserts score into the five-entry highScore list, kept in descending order, and returns its
    /// rank from 0 to 4, or -1 when it does not place. The list is saved either way.
    /// </summary>
    public int SaveScore()
    {
        // Stays -1 when score is below the fifth entry, telling the caller the score did not make
        // the list.
        int dataOrder = -1;

        //제일 낮은 점수 보다 많은 경우에만 값 변경
        if (score >= myData.highScore[4])
        {
            // Finds the first slot whose entry is less than or equal to score. A tie goes above
            // the existing entry, which moves down.
            for (int i = 0; i < 5; i++)
            {
                if (score >= myData.highScore[i])
                {
                    // Shifts entries from slot i downward, which drops the old fifth entry. For
                    // example, {100,80,60,40,20} with score 70 stops at i = 2 and becomes
                    // {100,80,70,60,40}, returning 2.
                    for (int j = 4; j > i; j--)
                    {
                        myData.highScore[j] = myData.highScore[j - 1];
                    }
                    // ObscuredInt converts to int here, so the plain value is stored in the list.
                    myData.highScore[i] = score;
                    dataOrder = i;
                    break;
                }
            }
        }
        // Runs even when nothing was inserted, so each call ends with a full save.
        SaveData();

        return dataOrder;
    }

    /// <summary>
    /// Same insertion as SaveScore, applied to highWave using the wave number read from
    /// GameManager. For example, {12,9,7,5,3} with wave 8 becomes {12,9,8,7,5} and returns 2.
    /// </summary>
    public int SaveWaveScore()
    {
        int dataOrder = -1;
        // The wave is read from GameManager.Instance when this runs, so call it before the wave
        // number changes.
        int wave = GameManager.Instance.WaveNum;

        //제일 낮은 점수 보다 많은 경우에만 값 변경
        if (wave >= myData.highWave[4])
        {
            for (int i = 0;i<5;i++)
            {
                if(wave >= myData.highWave[i])
                {
                    for(int j = 4; j>i ;j--)
                    {
                        myData.highWave[j] = myData.highWave[j - 1];
                    }
                    myData.highWave[i] = wave;
                    dataOrder = i;
                    break;
                }
            }
        }
        SaveData();

        return dataOrder;
    }

    /// <summary>
    /// Adds to the current round score only; nothing is saved until SaveScore runs.
    /// </summary>
    public void AddScore(int addScore)
    {
        score += addScore;
    }

    /// <summary>
    /// Reads "InterstitialInterval" from Percent.CrossPromotion.ExtraData when it is available;
    /// otherwise the current interval stays as it is.
    /// </summary>
    public void LoadExtraData(bool isSuccess)
    {
        if(Percent.CrossPromotion.ExtraData != null)
        {
            // GetNumber's result is cast to int, which drops any fractional part, for example 4.7
            // becomes 4; a negative result is replaced by 3 below.
            InterstitialInterval = (int)Percent.CrossPromotion.ExtraData.GetNumber("InterstitialInterval");

            //엑스트라 데이터 로드 실패시에는 InterstitialInterval을 기본값 3회로 맞춤
            if(InterstitialInterval < 0)
            {
                InterstitialInterval = 3;
            }

            Debug.Log("Extradata interstitialinterval: " + InterstitialInterval);
        }
    }

    /// <summary>
    /// Stored counter of game starts for interstitial ads, kept under its own key and separate from
    /// the rate-popup count; it persists until InterstitialGameStartCountReset.
    /// </summary>
    public void InterstitialGameStartCountUp()
    {
        int interstitialCount = ObscuredPrefs.GetInt("PlayCountInterstital", 0);
        ObscuredPrefs.SetInt("PlayCountInterstital", ++interstitialCount);
        Debug.Log("PlayCountInterstital up");
    }

    /// <summary>
    /// Returns 0 when the counter has never been written or has just been reset.
    /// </summary>
    public int GetInterstitialGameStartCount()
    {
        return ObscuredPrefs.GetInt("PlayCountInterstital", 0);
    }

    /// <summary>
    /// Sets the counter back to 0; the next InterstitialGameStartCountUp then stores 1.
    /// </summary>
    public void InterstitialGameStartCountReset()
    {
        Debug.Log("PlayCountInterstital reset");
        ObscuredPrefs.SetInt("PlayCountInterstital", 0);
    }

    /// <summary>
    /// Returns true when the red-pack hot time should be shown now. Before the popup has been
    /// marked watched, every call starts a new three-hour window and returns true. After that, it
    /// returns true only on every third call while the window is open and nothing has been bought.
    /// </summary>
    public bool RedPackHotTimeCheck()
    {
        //아직 핫 타임을 본 적이 없으면
        if(!redPackHotTimeWatched)
        {
            //핫타임 시작 -> 보상은 3시간 주기
            //현재시간 + 3시간 + 레드팩 구매 가능
            SaveRedPackCanBuyTime();
            // This branch does not mark the popup as watched; RedPackHotTimePopupWatched must be
            // called, or each later call here restarts the window.
            return true;
        }
        //이전 핫타임 시간을 계산해서 -> 3시간이 지나면 계산 중지하고 레드팩 구매 버튼 없애기
        else
        {
            // Refreshes redHotTimeEndTime and redPackCanBuy as a side effect.
            if(LoadRedPackCanBuyTime())
            {
                bool show = false;
                // A missing key counts as 3. For example, calls store 2 and then 1 and return
                // false, and the third call reaches 0, stores 3 and returns true.
                int countTime = ObscuredPrefs.GetInt("3TIMEREDPACKAGE", 3);
                countTime--;
                if (countTime <= 0)
                {
                    countTime = 3;
                    show = true;
                }

                ObscuredPrefs.SetInt("3TIMEREDPACKAGE", countTime);

                // The counter is only used while the window is open; once it closes, the stored
                // value stays until a later window.
                return show;
            }
            else
            {
                // Reached when the pack was bought, no end time is stored, or the window has
                // passed.
                return false;
            }
        }
    }

    /// <summary>
    /// Persists that the hot-time popup was seen, which moves RedPackHotTimeCheck to its counting
    /// branch on this and later launches.
    /// </summary>
    public void RedPackHotTimePopupWatched()
    {
        redPackHotTimeWatched = true;
        ObscuredPrefs.SetBool(REDPACKHOTTIME, redPackHotTimeWatched);
    }

    /// <summary>
    /// Opens a three-hour window from the current local time and saves its end so Awake and
    /// LoadRedPackCanBuyTime can restore it.
    /// </summary>
    void SaveRedPackCanBuyTime()
    {
        redHotTimeEndTime = DateTime.Now.AddHours(3);

        // ToBinary keeps the DateTime's kind together with its ticks, and FromBinary in Awake and
        // LoadRedPackCanBuyTime reverses this.
        ObscuredPrefs.SetString("redpackEnd", redHotTimeEndTime.ToBinary().ToString());
        Debug.Log("SaveRedPackCanBuyTime : " + redHotTimeEndTime.ToString());
    }

    /// <summary>
    /// Once stored, this blocks the hot time for good, since LoadRedPackCanBuyTime checks it first.
    /// </summary>
    public void BuyRedPackHotTime()
    {
        redPackBought = true;
        ObscuredPrefs.SetBool("Bought", redPackBought);
    }

    /// <summary>
    /// Hot-time end in local time; it keeps its default value until Awake, SaveRedPackCanBuyTime or
    /// LoadRedPackCanBuyTime sets it.
    /// </summary>
    public DateTime redHotTimeEndTime { get; private set; }
    //레드팩의 핫타임 계산
    public bool LoadRedPackCanBuyTime()
    {
        //한번 레드팩을 구매한 경우 핫타임을 볼 수 없도록 처리 해주기
        if (redPackBought)
        {
            // Returns before redPackCanBuy is reset, so after a purchase that flag keeps whatever
            // value it last had.
            return false;
        }

        bool show = false;

        // -1 again stands for "nothing stored"; the stored text is parsed the same way as in
        // Awake.
        long tempEndTime = -1;

        string key = ObscuredPrefs.GetString("redpackEnd", string.Empty);

        if (key != string.Empty)
        {
            tempEndTime = Convert.ToInt64(key);
        }

        //저장해둔 시간 정보가 없는 경우 처리 종료
        redPackCanBuy = false;
        // redPackCanBuy was already set to false above, so every exit from here on leaves it
        // matching the return value.
        if (tempEndTime == -1)
        {
            return false;
        }

        //종료해야할 시간
        redHotTimeEndTime = DateTime.FromBinary(tempEndTime);

        //계산 해야하는 현재시간
        DateTime time = DateTime.Now;

        //시간 계산
        TimeSpan subTime = redHotTimeEndTime.Subtract(time);

        //계산하는 시간이 남아있는 경우
        if (subTime.TotalSeconds > 0)
        {
            // Compares the end time with DateTime.Now. For example, an end time 30 minutes ahead
            // gives 1800 positive seconds, so the pack can be bought; one minute past the end
            // gives a negative value and false.
            redPackCanBuy = show = true;
        }

        // Logged on every call.
        Debug.Log("RedPack Buy Can: " + show);

        return show;
    }

    //레벨업 함수
    public void LevelUpPlanet()
    {
        myData.planet_Level++;
        SaveData();
    }

    public void LevelUpMoon()
    {
        myData.moon_Level++;
        SaveData();
    }

    //구매하기
    public bool BuyMoon()
    {
        // Always returns true, since the flag is set just before it is returned.
        myData.moon_IsHave = true;
        SaveData();

        return myData.moon_IsHave;
    }

    //소리 옵션 조절
    public void SoundOn()
    {
        // Each option toggle stores the whole save at once, so options persist even without a
        // clean exit.
        myData.isSoundOn = true;
        SaveData();
    }

    public void SoundOff()
    {
        myData.isSoundOn = false;
        SaveData();
    }

    //음악 옵션 조절
    public void MusicOn()
    {
        myData.isMusicOn = true;
        SaveData();
    }

    public void MusicOff()
    {
        myData.isMusicOn = false;
        SaveData();
    }


    /// <summary>
    /// Raises the stored level of the given turret by one and saves. No maximum is checked here,
    /// and ETURRET values without a case change nothing but still trigger a save.
    /// </summary>
    public void LevelUp(ETURRET turretType)
    {
        // BOOMERANG maps to the pendulum fields and ICEROAD to the iceSlow fields;
        // GetMyTurretLevel, GetMyTurretHave and BuyTurret use the same mapping.
        switch (turretType)
        {
            case ETURRET.NORMAL_SINGLE:
                {
                    myData.normalSingle_Level++;

                    break;
                }
            case ETURRET.NORMAL_MULTIPLE:
                {
                    myData.normalMultiple_Level++;

                    break;
                }
            case ETURRET.DRILL:
                {
                    myData.drill_Level++;

                    break;
                }
            case ETURRET.LASER:
                {
                    myData.laser_Level++;

                    break;
                }
            case ETURRET.SHOVE:
                {
                    myData.shove_Level++;

                    break;
                }
            case ETURRET.SPLASH:
                {
                    myData.splash_Level++;

                    break;
                }
            case ETURRET.GUIDED_SINGLE:
                {
                    myData.guideSingle_Level++;

                    break;
                }
            case ETURRET.GUIDED_MULTIPLE:
                {
                    myData.guideMultiple_Level++;

                    break;
                }
            case ETURRET.SMITE:
                {
                    myData.smite_Level++;

                    break;
                }
            case ETURRET.SHOVEATTACK:
                {
                    myData.shoveAttack_Level++;

                    break;
                }
            case ETURRET.MELEE:
                {
                    myData.melee_Level++;

                    break;
                }
            case ETURRET.CROWDCONTROL:
                {
                    myData.crowdControl_Level++;

                    break;
                }
            case ETURRET.ICEROAD:
                {
                    myData.iceSlow_Level++;

                    break;
                }
            case ETURRET.GRAVITY:
                {
                    myData.gravity_Level++;

                    break;
                }
            case ETURRET.PASS:
                {
                    myData.pass_Level++;

                    break;
                }
            case ETURRET.Y:
                {
                    myData.y_Level++;

                    break;
                }
            case ETURRET.PERCENT:
                {
                    myData.percent_Level++;

                    break;
                }
            case ETURRET.AIREXPLOSION:
                {
                    myData.airExplo_Level++;

                    break;
                }
            case ETURRET.AIRDOT:
                {
                    myData.airDot_Level++;

                    break;
                }
            case ETURRET.FLYTRAP:
                {
                    myData.flyTrap_Level++;

                    break;
                }
            case ETURRET.ALLKILL:
                {
                    myData.allKill_Level++;

                    break;
                }
            case ETURRET.AIRBOMB:
                {
                    myData.airbomb_Level++;

                    break;
                }
            case ETURRET.MINE:
                {
                    myData.mine_Level++;

                    break;
                }
            case ETURRET.FLAMETHROWER:
                {
                    myData.flame_Level++;

                    break;
                }
            case ETURRET.ROTATELASER:
                {
                    myData.rotateLaser_Level++;

                    break;
                }
            case ETURRET.BOOMERANG:
                {
                    myData.pendulum_Level++;

                    break;
                }
            case ETURRET.BUFF:
                {
                    myData.buff_Level++;

                    break;
                }
            case ETURRET.FIREWORK:
                {
                    myData.firework_Level++;

                    break;
                }
        }

        // Saves once after the switch, including when no case matched.
        SaveData();
    }

    /// <summary>
    /// Maps a turret type to its stored level. A few types report 99 once the stored level reaches
    /// a set threshold. Any unmatched type returns 0, which callers can tell apart from real levels
    /// because those start at 1.
    /// </summary>
    public int GetMyTurretLevel(ETURRET turretType)
    {
        switch (turretType)
        {
            case ETURRET.NORMAL_SINGLE:
                {
                    return myData.normalSingle_Level;
                }
            case ETURRET.NORMAL_MULTIPLE:
                {
                    return myData.normalMultiple_Level;
                }
            case ETURRET.DRILL:
                {
                    return myData.drill_Level;
                }
            case ETURRET.LASER:
                {
                    return myData.laser_Level;
                }
            case ETURRET.SHOVE:
                {
                    return myData.shove_Level;
                }
            case ETURRET.SPLASH:
                {
                    return myData.splash_Level;
                }
            case ETURRET.GUIDED_SINGLE:
                {
                    return myData.guideSingle_Level;
                }
            case ETURRET.GUIDED_MULTIPLE:
                {
                    return myData.guideMultiple_Level;
                }
            case ETURRET.SMITE:
                {
                    return myData.smite_Level;
                }
            case ETURRET.SHOVEATTACK:
                {
                    return myData.shoveAttack_Level;
                }
            case ETURRET.MELEE:
                {
                    return myData.melee_Level;
                }
            case ETURRET.CROWDCONTROL:
                {
                    // Only the returned value changes; the stored level keeps growing. For
                    // example, a stored 28 returns 28, while 29 or 30 return 99. ICEROAD, GRAVITY,
                    // AIRDOT, FLYTRAP and AIRBOMB do the same with their own thresholds.
                    return myData.crowdControl_Level >= 29 ? 99 : myData.crowdControl_Level;
                }
            case ETURRET.ICEROAD:
                {
                    return myData.iceSlow_Level >= 19 ? 99 : myData.iceSlow_Level;
                }
            case ETURRET.GRAVITY:
                {
                    return myData.gravity_Level >= 25 ? 99 : myData.gravity_Level;
                }
            case ETURRET.PASS:
                {
                    return myData.pass_Level;
                }
            case ETURRET.Y:
                {
                    return myData.y_Level;
                }
            case ETURRET.PERCENT:
                {
                    return myData.percent_Level;
                }
            case ETURRET.AIREXPLOSION:
                {
                    return myData.airExplo_Level;
                }
            case ETURRET.AIRDOT:
                {
                    return myData.airDot_Level >= 16 ? 99 : myData.airDot_Level;
                }
            case ETURRET.FLYTRAP:
                {
                    return myData.flyTrap_Level >= 17 ? 99 : myData.flyTrap_Level;
                }
            case ETURRET.ALLKILL:
                {
                    return myData.allKill_Level;
                }
            case ETURRET.AIRBOMB:
                {
                    return myData.airbomb_Level >= 15 ? 99 : myData.airbomb_Level;
                }
            case ETURRET.MINE:
                {
                    return myData.mine_Level;
                }
            case ETURRET.FLAMETHROWER:
                {
                    return myData.flame_Level;
                }
            case ETURRET.ROTATELASER:
                {
                    return myData.rotateLaser_Level;
                }
            case ETURRET.BOOMERANG:
                {
                    return myData.pendulum_Level;
                }
            case ETURRET.BUFF:
                {
                    return myData.buff_Level;
                }
            case ETURRET.FIREWORK:
                {
                    return myData.firework_Level;
                }
            // Reached for ETURRET values without a case.
            default:
                {
                    return 0;
                }
        }
    }

    /// <summary>
    /// Fixed English display names for each turret type; an unmatched type gives string.Empty.
    /// </summary>
    public string GetMyTurretName(ETURRET turretType)
    {
        switch (turretType)
        {
            case ETURRET.NORMAL_SINGLE:
                {
                    return "Basic Turret";
                }
            case ETURRET.NORMAL_MULTIPLE:
                {
                    return "Multi Turret";
                }
            case ETURRET.DRILL:
                {
                    return "Drill";
                }
            case ETURRET.LASER:
                {
                    return "Laser";
                }
            case ETURRET.SHOVE:
                {
                    return "Push";
                }
            case ETURRET.SPLASH:
                {
                    return "Splash Turret";
                }
            case ETURRET.GUIDED_SINGLE:
                {
                    return "Missile";
                }
            case ETURRET.GUIDED_MULTIPLE:
                {
                    return "Multi Missile";
                }
            case ETURRET.SMITE:
                {
                    return "Energy Laser";
                }
            case ETURRET.SHOVEATTACK:
                {
                    return "Shove Attack";
                }
            case ETURRET.MELEE:
                {
                    return "Melee";
                }
            case ETURRET.CROWDCONTROL:
                {
                    return "EMP";
                }
            case ETURRET.ICEROAD:
                {
                    return "Freezer";
                }
            case ETURRET.GRAVITY:
                {
                    return "Gravity";
                }
            case ETURRET.PASS:
                {
                    return "Ghostwave";
                }
            case ETURRET.Y:
                {
                    return "Y Turret";
                }
            case ETURRET.PERCENT:
                {
                    return "Rapid Laser";
                }
            case ETURRET.AIREXPLOSION:
                {
                    return "Explosion";
                }
            case ETURRET.AIRDOT:
                {
                    return "Damaging";
                }
            case ETURRET.FLYTRAP:
                {
                    return "Venus";
                }
            case ETURRET.ALLKILL:
                {
                    return "The Destroyer";
                }
            case ETURRET.AIRBOMB:
                {
                    return "Shockwave";
                }
            case ETURRET.MINE:
                {
                    return "Mine";
                }
            case ETURRET.FLAMETHROWER:
                {
                    return "FlameThrower";
                }
            case ETURRET.ROTATELASER:
                {
                    return "Pod Laser";
                }
            case ETURRET.BOOMERANG:
                {
                    return "Spinner";
                }
            case ETURRET.BUFF:
                {
                    return "Power +";
                }
            case ETURRET.FIREWORK:
                {
                    return "Fireworks";
                }
        }
        // Only reached when no case matched, because every case returns.
        return string.Empty;
    }

    /// <summary>
    /// Reports ownership of a turret type, first refreshing the ALLKILL grant so that asking about
    /// ALLKILL reflects current SMITE, PASS and AIRBOMB ownership.
    /// </summary>
    public bool GetMyTurretHave(ETURRET turretType)
    {
        //터렛 정보를 가져오기 전에 궁극기 터렛 체크를 하고 가져오도록 함
        CheckHaveUltimateTurret();
        // Unmatched types return false, the same as a turret that is not owned.
        switch (turretType)
        {
            case ETURRET.NORMAL_SINGLE:
                {
                    return myData.normalSingle_IsHave;
                }
            case ETURRET.NORMAL_MULTIPLE:
                {
                    return myData.normalMultiple_IsHave;
                }
            case ETURRET.DRILL:
                {
                    return myData.drill_IsHave;
                }
            case ETURRET.LASER:
                {
                    return myData.laser_IsHave;
                }
            case ETURRET.SHOVE:
                {
                    return myData.shove_IsHave;
                }
            case ETURRET.SPLASH:
                {
                    return myData.splash_IsHave;
                }
            case ETURRET.GUIDED_SINGLE:
                {
                    return myData.guideSingle_IsHave;
                }
            case ETURRET.GUIDED_MULTIPLE:
                {
                    return myData.guideMultiple_IsHave;
                }
            case ETURRET.SMITE:
                {
                    return myData.smite_IsHave;
                }
            case ETURRET.SHOVEATTACK:
                {
                    return myData.shoveAttack_IsHave;
                }
            case ETURRET.MELEE:
                {
                    return myData.melee_IsHave;
                }
            case ETURRET.CROWDCONTROL:
                {
                    return myData.crowdControl_IsHave;
                }
            case ETURRET.ICEROAD:
                {
                    return myData.iceSlow_IsHave;
                }
            case ETURRET.GRAVITY:
                {
                    return myData.gravity_IsHave;
                }
            case ETURRET.PASS:
                {
                    return myData.pass_IsHave;
                }
            case ETURRET.Y:
                {
                    return myData.y_IsHave;
                }
            case ETURRET.PERCENT:
                {
                    return myData.percent_IsHave;
                }
            case ETURRET.AIREXPLOSION:
                {
                    return myData.airExplo_IsHave;
                }
            case ETURRET.AIRDOT:
                {
                    return myData.airDot_IsHave;
                }
            case ETURRET.FLYTRAP:
                {
                    return myData.flyTrap_IsHave;
                }
            case ETURRET.ALLKILL:
                {
                    return myData.allKill_IsHave;
                }
            case ETURRET.AIRBOMB:
                {
                    return myData.airbomb_IsHave;
                }
            case ETURRET.MINE:
                {
                    return myData.mine_IsHave;
                }
            case ETURRET.FLAMETHROWER:
                {
                    return myData.flame_IsHave;
                }
            case ETURRET.ROTATELASER:
                {
                    return myData.rotateLaser_IsHave;
                }
            case ETURRET.BOOMERANG:
                {
                    return myData.pendulum_IsHave;
                }
            case ETURRET.BUFF:
                {
                    return myData.buff_IsHave;
                }
            case ETURRET.FIREWORK:
                {
                    return myData.firework_IsHave;
                }
            default:
                {
                    return false;
                }
        }
    }

    /// <summary>
    /// Marks the turret as owned and saves. The method checks no cost and takes no coins, and it
    /// returns true for every matched type even if the turret was already owned.
    /// </summary>
    public bool BuyTurret(ETURRET turretType)
    {
        switch (turretType)
        {
            case ETURRET.NORMAL_SINGLE:
                {
                    myData.normalSingle_IsHave = true;
                    break;
                }
            case ETURRET.NORMAL_MULTIPLE:
                {
                    myData.normalMultiple_IsHave = true;
                    break;
                }
            case ETURRET.DRILL:
                {
                    myData.drill_IsHave = true;
                    break;
                }
            case ETURRET.LASER:
                {
                    myData.laser_IsHave = true;
                    break;
                }
            case ETURRET.SHOVE:
                {
                    myData.shove_IsHave = true;
                    break;
                }
            case ETURRET.SPLASH:
                {
                    myData.splash_IsHave = true;
                    break;
                }
            case ETURRET.GUIDED_SINGLE:
                {
                    myData.guideSingle_IsHave = true;
                    break;
                }
            case ETURRET.GUIDED_MULTIPLE:
                {
                    myData.guideMultiple_IsHave = true;
                    break;
                }
            case ETURRET.SMITE:
                {
                    myData.smite_IsHave = true;
                    break;
                }
            case ETURRET.SHOVEATTACK:
                {
                    myData.shoveAttack_IsHave = true;
                    break;
                }
            case ETURRET.MELEE:
                {
                    myData.melee_IsHave = true;
                    break;
                }
            case ETURRET.CROWDCONTROL:
                {
                    myData.crowdControl_IsHave = true;
                    break;
                }
            case ETURRET.ICEROAD:
                {
                    myData.iceSlow_IsHave = true;
                    break;
                }
            case ETURRET.GRAVITY:
                {
                    myData.gravity_IsHave = true;
                    break;
                }
            case ETURRET.PASS:
                {
                    myData.pass_IsHave = true;
                    break;
                }
            case ETURRET.Y:
                {
                    myData.y_IsHave = true;
                    break;
                }
            case ETURRET.PERCENT:
                {
                    myData.percent_IsHave = true;
                    break;
                }
            case ETURRET.AIREXPLOSION:
                {
                    myData.airExplo_IsHave = true;
                    break;
                }
            case ETURRET.AIRDOT:
                {
                    myData.airDot_IsHave = true;
                    break;
                }
            case ETURRET.FLYTRAP:
                {
                    myData.flyTrap_IsHave = true;
                    break;
                }
            case ETURRET.ALLKILL:
                {
                    myData.allKill_IsHave = true;
                    break;
                }
            case ETURRET.AIRBOMB:
                {
                    myData.airbomb_IsHave = true;
                    break;
                }
            case ETURRET.MINE:
                {
                    myData.mine_IsHave = true;
                    break;
                }
            case ETURRET.FLAMETHROWER:
                {
                    myData.flame_IsHave = true;
                    break;
                }
            case ETURRET.ROTATELASER:
                {
                    myData.rotateLaser_IsHave = true;
                    break;
                }
            case ETURRET.BOOMERANG:
                {
                    myData.pendulum_IsHave = true;
                    break;
                }
            case ETURRET.BUFF:
                {
                    myData.buff_IsHave = true;
                    break;
                }
            case ETURRET.FIREWORK:
                {
                    myData.firework_IsHave = true;
                    break;
                }
            // Returns before SaveData, so an unmatched type changes nothing in storage.
            default:
                {
                    return false;
                }
        }

        // The ultimate check runs after this save, so an ALLKILL grant it produces here is stored
        // only with the next SaveData.
        SaveData();
        //터렛 가져오기 전에 궁극기 체크 하도록
        CheckHaveUltimateTurret();

        // A true result only means the type was recognized.
        return true;
    }

    /// <summary>
    /// The per-skin key puts the numeric id into SKINLEFTCOUNT, for example id 2 gives
    /// "SKINLEFTCOUNT_2". This method sets that counter to 99 outright, replacing any earlier
    /// count.
    /// </summary>
    public void GivePlanetSkinShowCount(EPlanetSkin id)
    {
        // The count is stored straight in ObscuredPrefs rather than in myData, so SaveData does
        // not include it and the Awake reset with DeleteAll clears it.
        ObscuredPrefs.SetInt(string.Format(SKINLEFTCOUNT,(int)id), 99);
    }

    /// <summary>
    /// Returns 0 for a skin whose counter was never written.
    /// </summary>
    public int GetPlanetSkinShowCount(EPlanetSkin id)
    {
        int count = ObscuredPrefs.GetInt(string.Format(SKINLEFTCOUNT, (int)id), 0);

        return count;
    }

    /// <summary>
    /// Adds one to the skin's counter with no upper limit, so a counter already set to 99 becomes
    /// 100.
    /// </summary>
    public void WatchPlanetSkinADS(EPlanetSkin id)
    {
        int count = ObscuredPrefs.GetInt(string.Format(SKINLEFTCOUNT, (int)id), 0);
        // Read, increment and write are three separate steps on the same key, so the stored value
        // rises by exactly one per call.
        count++;

        ObscuredPrefs.SetInt(string.Format(SKINLEFTCOUNT, (int)id), count);
    }
}
