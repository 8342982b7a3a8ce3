/*
 * Runs one round of the game: GameStart or GameStartInfinity picks the mode and resets wave,
 * score, timer and boss bar, BossEnd moves on through WaveStart while a round runs, and GameOver
 * stops spawning, rotation and the planet. Each frame LateUpdate shows the unique boss's HP on the
 * follow bar while one is up and, while a round runs unpaused, advances and prints the elapsed
 * time. Objects registered with AddDestroyObj are destroyed together by DestroyObjDestroy.
 * Mode-tagged analytics events are logged at wave start, wave end, the first reach of a new best
 * wave and failure.
 */
using DG.Tweening;
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set only in Awake; the property's setter does nothing, so the last GameManager to wake is
    /// the one other code reaches.
    /// </summary>
    private static GameManager sInstance = null;
    public static GameManager Instance { 
        get { return sInstance; }
        private set { }
    }

    public GameObject damageTextSrc;
    public GameObject coinEffectSrc;
    public Planet myPlanet;
    public bool isGameStart;
    /// <summary>
    /// Set to 1 on enable and at each round start, and raised by one in each WaveStart.
    /// </summary>
    public ObscuredInt WaveNum { get; private set; }
    public bool isPaused;

    [SerializeField]
    private Transform mainCameraTrans;
    [SerializeField]
    private Transform planetWeaponTrans;
    public WallBoxPosition wallBox;

    [HideInInspector]
    public float nowGameTime = 0;
    public EGAMEMODE gameMode { get; set; }

    public BossFollowBar bossFollowBar;

    public Text waveText;
    public Text waveNumText;


    //Planet가 등록. 
    //게임이 끝나면 Clear.
    private List<GameObject> destroyObjList = new List<GameObject>();
    /// <summary>
    /// Destroys each registered object still alive, skipping ones Unity already destroyed (they
    /// compare equal to null), then empties the list for the next round.
    /// </summary>
    public void DestroyObjDestroy()
    {
        for(int i=0;i< destroyObjList.Count;i++)
        {
            if(destroyObjList[i] != null)
            {
                Destroy(destroyObjList[i]);
            }
        }
        
        destroyObjList.Clear();
    }

    /// <summary>
    /// Null is ignored; the same object can be added more than once, and RemoveDestroyObj then
    /// takes out only one copy.
    /// </summary>
    public void AddDestroyObj(GameObject obj)
    {
        if(obj != null)
            destroyObjList.Add(obj);
    }

    public void RemoveDestroyObj(GameObject obj)
    {
        if (obj != null && destroyObjList.Contains(obj))
            destroyObjList.Remove(obj);
    }
    

    private void Awake()
    {
        sInstance = this;
    }

    /// <summary>
    /// Dereferences UIManager.Instance, so the UI manager must already be set up when this
    /// component is enabled.
    /// </summary>
    private void OnEnable()
    {
        WaveNum = 1;
        UIManager.Instance.SetWaveText(WaveNum);
    }

    // Use this for initialization
    void Start()
    {
        wallBox.Off();        
    }
        
    /// <summary>
    /// Create Damage Text for the caster
    /// </summary>
    /// <param name="pos">center position</param>
    /// <param name="rot">text rotation</param>
    /// <param name="damage">the damage</param>
    public void AddDamageText(Vector3 pos, Quaternion rot, float damage)
    {
        GameObject damageText = null;
        // The text appears up to 0.25 left or right and up to 0.25 above pos, so several hits at
        // one point spread out; if no free object or no "DamageText" pool exists, nothing is
        // shown.
        if(ObjectPoolManager.TryGetNextObject("DamageText", pos + new Vector3(Random.Range(-0.25f, 0.25f), Random.Range(0f, 0.25f),0), rot, out damageText))
        {
            // Pooled objects are reused, so scale is reset before the text is set.
            damageText.transform.localScale = Vector3.one;
            
            damageText.GetComponent<DamageText>().SetText(damage);
        }
    }    

    public void AddCoinEffect(Vector3 pos)
    {
    }
    

    /// <summary>
    /// Tweens the main camera back to y = 0 over 0.8 seconds and, only while a round is running,
    /// moves on to the next wave.
    /// </summary>
    public void BossEnd()
    {
        Camera.main.transform.DOMoveY(0, 0.8f);

        if (isGameStart)
            WaveStart();
    }

    public void WaveEnd()
    {
    }

    /// <summary>
    /// Logs the end of the current wave first, then increments WaveNum; everything after that works
    /// with the new number.
    /// </summary>
    public void WaveStart()
    {
        if (gameMode == EGAMEMODE.NORMALMODE)
        {
            GoogleAnalyticsV3.instance.LogEvent("노말모드",
                 "웨이브끝",
                WaveNum + "웨이브",
                1);
        }
        else
        {
            GoogleAnalyticsV3.instance.LogEvent("무한모드",
               "웨이브끝",
               WaveNum + "웨이브",
               1);
        }


        WaveNum++;
        UIManager.Instance.SetWaveText(WaveNum);


        // Entered only the first time a wave beyond the saved best is reached; the check does not
        // look at gameMode.
        if(PlayerInfo.Instance.myData.bestWaveInNormalMode < GameManager.Instance.WaveNum)
        {
            PlayerInfo.Instance.myData.bestWaveInNormalMode = GameManager.Instance.WaveNum;

            // Weighted sum sent with the event: for example a purchase total of 0, 10
            // interstitials and 5 reward videos give 10 * 0.005 + 5 * 0.02 = 0.15.
            float adjustWave = 0;
            adjustWave += PlayerInfo.Instance.myData.inappPurchasePriceTotal;
            adjustWave += PlayerInfo.Instance.myData.showInterstitialCount * 0.005f;
            adjustWave += PlayerInfo.Instance.myData.showRewardVideoCount * 0.02f;

            Startup.Instance.SendEvent("Wave" + WaveNum.ToString(), adjustWave.ToString());
            FaceBookManager.Instance.LogEvent("Wave" + WaveNum.ToString(), adjustWave);

            if (gameMode == EGAMEMODE.NORMALMODE)
            {
                GoogleAnalyticsV3.instance.LogEvent("노말모드",
              "웨이브첫경험",
             WaveNum + "웨이브",
             1);
            }
            else
            {
                GoogleAnalyticsV3.instance.LogEvent("무한모드",
             "웨이브첫경험",
            WaveNum + "웨이브",
            1);
            }    
        }


        if (gameMode == EGAMEMODE.NORMALMODE)
        {
            GoogleAnalyticsV3.instance.LogEvent("노말모드",
           "웨이브시작",
           WaveNum + "웨이브",
           1);
        }
        else
        {
            GoogleAnalyticsV3.instance.LogEvent("무한모드",
               "웨이브시작",
              WaveNum + "웨이브",
              1);
        }


        // While a unique boss is up, LateUpdate drives the bar and labels, so they are left alone
        // here.
        if (!EnemySpawnManager.Instance.isSpawnUniqueBoss)
        {
            // Bar shows progress toward the next unique boss: with an interval of 5, wave 3 fills
            // 3 / 5 = 0.6 and wave 5 fills it completely instead of wrapping to 0.
            if (WaveNum % EnemySpawnManager.Instance.UniqueBossIntervalCount == 0 && WaveNum != 0)
                bossFollowBar.SetFillAmount(1);
            else
                bossFollowBar.SetFillAmount((float)(WaveNum % EnemySpawnManager.Instance.UniqueBossIntervalCount) / EnemySpawnManager.Instance.UniqueBossIntervalCount);

            waveText.text = "Wave";
            waveNumText.text = WaveNum.ToString();
        }
    }

    /// <summary>
    /// Lets LateUpdate turn the label red only once per round; GameStartBeforeReset sets it back to
    /// true and restores green.
    /// </summary>
    bool firstHpColor = true;

    private void LateUpdate()
    {
        if (EnemySpawnManager.Instance.isSpawnUniqueBoss && isGameStart)
        {
            EnemyHealth bossHealth = EnemySpawnManager.Instance.uniqueBossEnemyHealth;

            if (bossHealth != null)
            {
                bossFollowBar.HpBottomOn();

                if (bossFollowBar)
                {
                    // Fill becomes the boss's remaining HP fraction, and the labels switch from
                    // the wave count to HP.
                    bossFollowBar.SetFillAmount(bossHealth.hp / bossHealth.maxHp);


                    waveText.text = "HP";
                    waveNumText.text = bossHealth.hp.ToString();
                }

                if (firstHpColor)
                {
                    firstHpColor = false;
                    waveText.color = myColor.GetColor(136, 42, 35, 255);
                }
            }
        }


        if (isGameStart && !isPaused)
        {
            // Time.deltaTime is scaled, so the clock also stands still while timeScale is 0.
            nowGameTime += Time.deltaTime;

            // One StringBuilder is reused each frame; the steps below split the time, e.g. 75.437
            // s gives minutes 1, remainder 15.437, seconds 15, fraction 0.437 and hundredths 43,
            // shown as 01:15.43.
            sb.Length = 0;
            float valueSeconds = nowGameTime;
            int minutes = (int)(valueSeconds / 60);
            valueSeconds %= 60;
            int seconds = (int)valueSeconds;
            // The remainder is already below 60, so this removes the whole seconds and leaves only
            // the fraction for hundredths.
            valueSeconds -= (int)(valueSeconds % 60);
            int hundredths = (int)(valueSeconds * 100);

            sb.Append(minutes.ToString("D2"));
            sb.Append(":");
            sb.Append(seconds.ToString("D2"));
            sb.Append(".");
            sb.Append(hundredths.ToString("D2"));

            UIManager.Instance.SetMainGameTextTime(sb.ToString());
        }
    }

    StringBuilder sb = new StringBuilder();

    public void GameStart()
    {
        gameMode = EGAMEMODE.NORMALMODE;
        GameStartBeforeReset();
    }

    public void GameStartInfinity()
    {
        gameMode = EGAMEMODE.INFINITYMODE;
        GameStartBeforeReset();
    }

    /// <summary>
    /// Waits one frame before setting the bar to WaveNum / interval, e.g. 1 / 5 = 0.2 at wave 1
    /// with an interval of 5; the float cast makes it a fractional rather than integer division.
    /// </summary>
    private IEnumerator GameStartNextFrame()
    {
        yield return null;

        if(!EnemySpawnManager.Instance.isSpawnUniqueBoss && bossFollowBar != null)
        {
            bossFollowBar.SetFillAmount((float)(int)WaveNum / EnemySpawnManager.Instance.UniqueBossIntervalCount);
        }
    }

    /// <summary>
    /// Shared reset for both start methods, which set gameMode first so the start event below is
    /// logged under the right mode. Setting isGameStart lets LateUpdate run the timer, and clearing
    /// isSpawnUniqueBoss and firstHpColor returns the bar and labels to wave display.
    /// </summary>
    void GameStartBeforeReset()
    {
        AutoRotateOn();
        WaveNum = 1;
        PlayerInfo.Instance.score = 0;
        UIManager.Instance.SetWaveText(WaveNum);
        isGameStart = true;
        PlayerInfo.Instance.roundGetCoin = 0;

        firstHpColor = true;

        StartCoroutine(GameStartNextFrame());

        nowGameTime = 0;

        EnemySpawnManager.Instance.isSpawnUniqueBoss = false;

        waveText.text = "Wave";
        waveText.color = myColor.GetColor(75, 152, 57, 255);
        waveNumText.text = WaveNum.ToString();
        bossFollowBar.HpBottomOff();


        //광고 쿨타임 감소
        PlayerInfo.Instance.InterstitialGameStartCountUp();

        Debug.Log("StartGame Mode: " + gameMode);
        if (gameMode == EGAMEMODE.NORMALMODE)
        {
            GoogleAnalyticsV3.instance.LogEvent("노말모드",
             "웨이브시작",
             WaveNum + "웨이브",
             1);
        }
        else
        {
            GoogleAnalyticsV3.instance.LogEvent("무한모드",
              "웨이브시작",
              WaveNum + "웨이브",
              1);
        }
    }

    /// <summary>
    /// Clearing isGameStart stops the timer and boss-bar updates in LateUpdate and keeps BossEnd
    /// from starting another wave.
    /// </summary>
    public void GameOver()
    {
        AutoRotateOff();
        UIManager.Instance.TouchBlockOn();
        UIManager.Instance.SwipeUp();

        isGameStart = false;
        EnemySpawnManager.Instance.SpawnStop();
        if (myPlanet)
            myPlanet.GameOver();        

        if (gameMode == EGAMEMODE.NORMALMODE)
        {
            GoogleAnalyticsV3.instance.LogEvent("노말모드",
           "웨이브실패",
          WaveNum + "웨이브",
          1);
        }
        else
        {
            GoogleAnalyticsV3.instance.LogEvent("무한모드",
             "웨이브실패",
            WaveNum + "웨이브",
            1);
        }

        // If the round ended during a boss fight, the bar is emptied and HP shown as 0.
        if (EnemySpawnManager.Instance.isSpawnUniqueBoss)
        {
            bossFollowBar.SetFillAmount(0);
            waveText.text = "HP";
            waveNumText.text = "0";
        }
    }

    /// <summary>
    /// Toggles between frozen (timeScale 0) and normal speed (1); isPaused also stops the timer in
    /// LateUpdate.
    /// </summary>
    public void GamePause()
    {
        if (!isPaused)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1;
        }

        isPaused = !isPaused;
    }
    
    /// <summary>
    /// Degrees per second about the z axis used by AutoRotateCoroutine.
    /// </summary>
    public float autoRotatePerSec = -60;

    /// <summary>
    /// DOKill stops any running camera tween first so shakes do not stack, and the completion
    /// callback puts rotation back to identity; this is the short 0.3 s, strength 0.6 shake.
    /// </summary>
    public void ShakeHitCamera()
    {
        if (mainCameraTrans)
        {
            mainCameraTrans.DOKill();

            mainCameraTrans.DOShakeRotation(0.3f, 0.6f,100,90,true).OnComplete(() =>
            {
                mainCameraTrans.rotation = Quaternion.identity;
            });
        }
    }

    /// <summary>
    /// Same pattern as ShakeHitCamera but longer and stronger: 1.6 s at strength 1.5.
    /// </summary>
    public void ShakeCamera()
    {
        if (mainCameraTrans)
        {
            mainCameraTrans.DOKill();

            mainCameraTrans.DOShakeRotation(1.6f, 1.5f, 100, 90, false).OnComplete(() =>
            {
                mainCameraTrans.rotation = Quaternion.identity;
            });
        }
    }

    /// <summary>
    /// Started by name so AutoRotateOff can stop it with StopCoroutine by the same name.
    /// </summary>
    public void AutoRotateOn()
    {
        StartCoroutine("AutoRotateCoroutine");
    }
    public void AutoRotateOff()
    {
        StopCoroutine("AutoRotateCoroutine");
    }

    /// <summary>
    /// Turns the weapon by autoRotatePerSec * deltaTime each frame until stopped; if
    /// planetWeaponTrans is unset, the coroutine ends at once.
    /// </summary>
    IEnumerator AutoRotateCoroutine()
    {
        if (planetWeaponTrans)
        {
            while (true)
            {
                planetWeaponTrans.Rotate(0, 0, autoRotatePerSec * Time.deltaTime);

                yield return null;
            }
        }
    }
}
