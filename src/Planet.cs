/*
 * Runs the player's planet: it builds turret slots from the saved turret list, places the turrets
 * on the planet's surface, takes damage from enemies and bosses, plays a staged death sequence and
 * keeps the planet inside a margin from the screen edges. Awake instantiates turret prefabs into
 * planetList. OnEnable then raycasts eight surface points into rayPoints and moves each turret
 * onto its point, so the two must run in that order. planetList, rayPoints and the saved turrets
 * array share slot indices: InsertTurret and RemovePlanetObject change one slot in place and
 * notify adjacent BuffTurret neighbors, and InsertTurret writes the list back to the saved data.
 * HP lives in planetHp and is redrawn by SetHp after each change; reaching zero calls Die, and
 * Reset or RefreshPlanet refill it.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class Planet : MonoBehaviour {    

    //터렛 소속
    public GameObject normalSingleSrc;
    /// <summary>
    /// Prefab references, one per turret type. Awake and InsertTurret instantiate the matching one
    /// under weaponTrans, and a type whose prefab is left unassigned produces no turret.
    /// </summary>
    public GameObject normalMultipleSrc;
    public GameObject drillSrc;
    public GameObject laserSrc;
    public GameObject shoveSrc;
    public GameObject splashSrc;
    public GameObject guideSingleSrc;
    public GameObject guideMultipleSrc;
    public GameObject smiteSrc;
    public GameObject crowdControlSrc;
    public GameObject iceRoadSrc;
    public GameObject gravitySrc;
    public GameObject passSrc;
    public GameObject YSrc;
    public GameObject percentSrc;
    public GameObject airExploSrc;
    public GameObject airDotSrc;
    public GameObject flyTrapSrc;
    public GameObject allKillSrc;
    public GameObject airBombSrc;
    public GameObject mineSrc;
    public GameObject flameThrowerSrc;
    public GameObject rotateLaserSrc;

    /// <summary>
    /// These three prefabs back the BOOMERANG, BUFF and FIREWORK turret types respectively, as
    /// mapped in the switches of Awake and InsertTurret.
    /// </summary>
    public GameObject newTurret01Src;
    public GameObject newTurret02Src;
    public GameObject newTurret03Src;

    public CircleCollider2D circleCollider2D;

    /// <summary>
    /// Slot list of placed turrets, where a null entry is an empty slot. Index i is tied to
    /// rayPoints[i] for placement and to PlayerInfo.Instance.myData.turrets[i] for saving, so slots
    /// are replaced in place rather than removed.
    /// </summary>
    public List<PlanetObject> planetList = new List<PlanetObject>();
    /// <summary>
    /// Screen-edge margin in pixels at a reference width of 1242; OnEnable scales it to the actual
    /// camera width.
    /// </summary>
    float interval = 50f;
    
    private PlanetObject[] myObjects;
    public Transform weaponTrans;


    /// <summary>
    /// Surface points sampled in OnEnable, one per slot, running clockwise from the top in 45
    /// degree steps.
    /// </summary>
    private Vector3[] rayPoints = new Vector3[8];
    [SerializeField] SpriteRenderer myPlaentSpriteRenderer;

    //Hp Bar 관련
    [Header("HpBar")]
    public GameObject hpBarObj;
    /// <summary>
    /// Orange shows the current HP fraction, and red trails 0.04 below it (see SetHp).
    /// </summary>
    public UnityEngine.UI.Image hpBarOrange;
    public UnityEngine.UI.Image hpBarRed;
    public UnityEngine.UI.Text myHpText;

    /// <summary>
    /// Current HP, kept at or above 0 by the Mathf.Max in Hit and BossHit.
    /// </summary>
    float planetHp;
    public float planetMaxHp { get; private set; }
    /// <summary>
    /// Set by Die and cleared by Reset; while it is set, OnTriggerEnter2D ignores all contacts.
    /// </summary>
    bool isDie;

    public GameObject modelObj;
    public GameObject exploParticle;
    public Moon myMoon;

    public void SetPlanetSkin(Sprite sprite) {
        myPlaentSpriteRenderer.sprite = sprite;
    }void Awake() {
        myObjects = GetComponentsInChildren<PlanetObject>();
        weaponTrans = transform.FindChild("Weapons");

        // The i-th saved entry becomes slot i, which later maps to rayPoints[i].
        foreach (var type in PlayerInfo.Instance.myData.turrets) {
            switch (type) {
                // Adding null instead of skipping keeps the slot indices equal to the saved
                // array's.
                case ETURRET.NONE:                     
                    planetList.Add(null); 
                    break;
                case ETURRET.DRILL:
                    if(drillSrc != null) {
                        GameObject drillObj = Instantiate(drillSrc, weaponTrans);
                        PlanetObject drillPlObj = drillObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(drillPlObj)) {
                            planetList.Add(drillPlObj);
                        }
                    }
                    break;
                case ETURRET.NORMAL_SINGLE:
                    if (normalSingleSrc != null) {
                        GameObject normalSingle = Instantiate(normalSingleSrc, weaponTrans);
                        PlanetObject normalSinglePlObj = normalSingle.GetComponent<PlanetObject>();
                        if (!planetList.Contains(normalSinglePlObj)) {
                            planetList.Add(normalSinglePlObj);
                        }
                    }
                    break;
                case ETURRET.LASER:
                    if (laserSrc != null) {
                        GameObject laserObj = Instantiate(laserSrc, weaponTrans);
                        PlanetObject laserPlObj = laserObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(laserPlObj)) {
                            planetList.Add(laserPlObj);
                        }
                    }
                    break;
                case ETURRET.NORMAL_MULTIPLE:
                    if(normalMultipleSrc != null) {
                        GameObject normalMultiple = Instantiate(normalMultipleSrc, weaponTrans);
                        PlanetObject normalMultiplePlObj = normalMultiple.GetComponent<PlanetObject>();
                        if (!planetList.Contains(normalMultiplePlObj)) {
                            planetList.Add(normalMultiplePlObj);
                        }
                    }
                    break;
                case ETURRET.SHOVE:
                    if(shoveSrc != null) {
                        GameObject shoveObj = Instantiate(shoveSrc, weaponTrans);
                        PlanetObject shovePlObj = shoveObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(shovePlObj)) {
                            planetList.Add(shovePlObj);
                        }
                    }
                    break;
                case ETURRET.SPLASH:
                    if(splashSrc != null) {
                        GameObject splashObj = Instantiate(splashSrc, weaponTrans);
                        PlanetObject splashPlObj = splashObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(splashPlObj)) {
                            planetList.Add(splashPlObj);
                        }
                    }
                    break;
                case ETURRET.GUIDED_SINGLE:
                    if (guideSingleSrc != null) {
                        GameObject guideSingleObj = Instantiate(guideSingleSrc, weaponTrans);
                        PlanetObject guideSinglePlObj = guideSingleObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(guideSinglePlObj)) {
                            planetList.Add(guideSinglePlObj);
                        }
                    }
                    break;
                case ETURRET.SMITE:
                    if(smiteSrc != null) {
                        GameObject smiteObj = Instantiate(smiteSrc, weaponTrans);
                        PlanetObject smitePlObj = smiteObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(smitePlObj)) {
                            planetList.Add(smitePlObj);
                        }
                    }
                    break;
                case ETURRET.GUIDED_MULTIPLE:
                    if(guideMultipleSrc != null) {
                        GameObject guideMultipleObj = Instantiate(guideMultipleSrc, weaponTrans);
                        PlanetObject guideMultiplePlObj = guideMultipleObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(guideMultiplePlObj)) {
                            planetList.Add(guideMultiplePlObj);
                        }
                    }
                    break;
                case ETURRET.CROWDCONTROL:
                    if(crowdControlSrc != null) {
                        GameObject crowdControlObj = Instantiate(crowdControlSrc, weaponTrans);
                        PlanetObject crowdControlplObj = crowdControlObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(crowdControlplObj)) {
                            planetList.Add(crowdControlplObj);
                        }
                    }
                    break;
                case ETURRET.ICEROAD:
                    if(iceRoadSrc != null) {
                        GameObject iceRoadObj = Instantiate(iceRoadSrc, weaponTrans);
                        PlanetObject iceRoadplObj = iceRoadObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(iceRoadplObj)) {
                            planetList.Add(iceRoadplObj);
                        }
                    }
                    break;
                case ETURRET.GRAVITY:
                    if(gravitySrc != null) {
                        GameObject gravityObj = Instantiate(gravitySrc, weaponTrans);
                        PlanetObject gravityplObj = gravityObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(gravityplObj)) {
                            planetList.Add(gravityplObj);
                        }
                    }
                    break;
                case ETURRET.PASS:
                    if(passSrc != null) {
                        GameObject passObj = Instantiate(passSrc, weaponTrans);
                        PlanetObject passplObj = passObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(passplObj)) {
                            planetList.Add(passplObj);
                        }
                    }
                    break;
                case ETURRET.Y:
                    if(YSrc != null) {
                        GameObject yObj = Instantiate(YSrc, weaponTrans);
                        PlanetObject yplObj = yObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(yplObj)) {
                            planetList.Add(yplObj);
                        }
                    }
                    break;
                case ETURRET.PERCENT:
                    if(percentSrc != null) {
                        GameObject percentObj = Instantiate(percentSrc, weaponTrans);
                        PlanetObject percentplObj = percentObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(percentplObj)) {
                            planetList.Add(percentplObj);
                        }
                    }
                    break;
                case ETURRET.AIREXPLOSION:
                    if(airExploSrc != null) {
                        GameObject airExploObj = Instantiate(airExploSrc, weaponTrans);
                        PlanetObject airExploplObj = airExploObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(airExploplObj)) {
                            planetList.Add(airExploplObj);
                        }
                    }
                    break;
                case ETURRET.AIRDOT:
                    if(airDotSrc != null) {
                        GameObject airDotObj = Instantiate(airDotSrc, weaponTrans);
                        PlanetObject airDotplObj = airDotObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(airDotplObj)) {
                            planetList.Add(airDotplObj);
                        }
                    }
                    break;
                case ETURRET.FLYTRAP:
                    if(flyTrapSrc != null) {
                        GameObject flyTrapObj = Instantiate(flyTrapSrc, weaponTrans);
                        PlanetObject flyTrapplObj = flyTrapObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(flyTrapplObj)) {
                            planetList.Add(flyTrapplObj);
                        }
                    }
                    break;
                case ETURRET.ALLKILL:
                    if (allKillSrc != null) {
                        GameObject allKillObj = Instantiate(allKillSrc, weaponTrans);
                        PlanetObject allKillplObj = allKillObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(allKillplObj)) {
                            planetList.Add(allKillplObj);
                        }
                    }
                    break;
                case ETURRET.AIRBOMB:
                    if (airBombSrc != null) {
                        GameObject airBombObj = Instantiate(airBombSrc, weaponTrans);
                        PlanetObject airBombplObj = airBombObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(airBombplObj)) {
                            planetList.Add(airBombplObj);
                        }
                    }
                    break;
                case ETURRET.MINE:
                    if (mineSrc != null) {
                        GameObject mineObj = Instantiate(mineSrc, weaponTrans);
                        PlanetObject minePlObj = mineObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(minePlObj)) {
                            planetList.Add(minePlObj);
                        }
                    }
                    break;
                case ETURRET.FLAMETHROWER:
                    if (flameThrowerSrc != null) {
                        GameObject flamethrowerObj = Instantiate(flameThrowerSrc, weaponTrans);
                        PlanetObject flamethrowerPlObj = flamethrowerObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(flamethrowerPlObj)) {
                            planetList.Add(flamethrowerPlObj);
                        }
                    }
                    break;
                case ETURRET.ROTATELASER:
                    if (rotateLaserSrc != null) {
                        GameObject rotateLaserObj = Instantiate(rotateLaserSrc, weaponTrans);
                        PlanetObject rotateLaserPlObj = rotateLaserObj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(rotateLaserPlObj)) {
                            planetList.Add(rotateLaserPlObj);
                        }
                    }
                    break;
                case ETURRET.BOOMERANG:
                    if (newTurret01Src != null) {
                        GameObject newTurret01Obj = Instantiate(newTurret01Src, weaponTrans);
                        PlanetObject newTurret01PlObj = newTurret01Obj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(newTurret01PlObj)) {
                            planetList.Add(newTurret01PlObj);
                        }
                    }
                    break;
                case ETURRET.BUFF:
                    if (newTurret02Src != null) {
                        GameObject newTurret02Obj = Instantiate(newTurret02Src, weaponTrans);
                        PlanetObject newTurret02PlObj = newTurret02Obj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(newTurret02PlObj)) {
                            planetList.Add(newTurret02PlObj);
                        }
                    }
                    break;
                case ETURRET.FIREWORK:
                    if (newTurret03Src != null) {
                        GameObject newTurret03Obj = Instantiate(newTurret03Src, weaponTrans);
                        PlanetObject newTurret03PlObj = newTurret03Obj.GetComponent<PlanetObject>();
                        if (!planetList.Contains(newTurret03PlObj)) {
                            planetList.Add(newTurret03PlObj);
                        }
                    }
                    break;
            }
        }
    }
    /// <summary>
    /// Both values are computed in OnEnable and read by LateUpdate.
    /// </summary>
    float ratio;
    float realInterval;
    private void OnEnable() {
        // Scales the 50-pixel margin by screen width. On a 1242-pixel-wide camera realInterval is
        // 50; at 621 pixels it is 25.
        ratio = interval / 1242f;
        realInterval = Camera.main.pixelWidth * ratio;

        HpBarClose();
        // Shows the moon only when the saved data says the player has one.
        if (!PlayerInfo.Instance.myData.moon_IsHave) {
            if (myMoon) myMoon.gameObject.SetActive(false);
        }
        else {
            if (myMoon) myMoon.gameObject.SetActive(true);
        }

        // The angle for slot i is (360 - 45) * i + 90 degrees, that is 315i + 90. i=0 gives 90
        // (top), i=1 gives 405 = 45, i=2 gives 720 = 0 (right) and i=4 gives 1350 = 270 (bottom),
        // so the slots run clockwise from the top.
        float angle = 45f;
        LayerMask layer_PlanetObj = LayerMask.GetMask("Planet");
        for(int i = 0; i < 8; i++) {
            Vector3 direction = new Vector3(Mathf.Cos(((360f - angle) * i + 90) * Mathf.Deg2Rad), Mathf.Sin(((360f - angle) * i + 90) * Mathf.Deg2Rad));
            // Each ray starts on the unit circle around the world origin and points back toward it
            // for up to 10 units, hitting only the "Planet" layer. The hit point becomes that
            // slot's surface position. These are world coordinates, so they assume the planet sits
            // at the origin, where Reset returns it.
            var hit = Physics2D.Raycast(direction, -direction, 10, layer_PlanetObj);
            rayPoints[i] = hit.point;
        }

        // This must follow the raycasts because placement reads rayPoints. RefreshPlanet then
        // recomputes max HP from the planet level and refills HP.
        RePositionPlanetObjects();
        RefreshPlanet();
        UIManager.Instance.CheckPlayButtonCanPress();
    }

    void Start() {
        
        // Fixed trigger radius, set at start and overriding any inspector value.
        circleCollider2D.radius = 0.22f;
        
    }

    /// <summary>
    /// Counts occupied slots. The implicit bool on a Unity object is false both for null and for
    /// destroyed objects, so both count as empty.
    /// </summary>
    public int GetTurretObjectCount() {
        int count = 0;
        foreach(var planet in planetList) {
            if (planet) {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// Starts the death sequence. isDie blocks further trigger damage, and clearing isTriggerStay
    /// stops Update's boss ticks. The shake lasts 2 seconds and then snaps the planet back to the
    /// origin, the explosion stage runs at 1.5 seconds, and the game-over UI follows at 3 seconds.
    /// </summary>
    void Die() {
        isDie = true;
        transform.DOShakePosition(2f, 0.3f, 100, 360, false, true).OnComplete(()=> {
            transform.position = Vector3.zero;
        });
        // The stages are invoked by string name, so renaming Die연출 or Die연출2 stops the sequence
        // without any compile error.
        Invoke("Die연출", 1.5f);
        if (myMoon) myMoon.GameOver();
        GameManager.Instance.GameOver();
        isTriggerStay = false;
    }

    /// <summary>
    /// Second stage: hides the model and the turrets, shows the explosion and kills the moon, then
    /// schedules the UI game over 1.5 seconds later.
    /// </summary>
    void Die연출() {
        AudioManager.Instance.PlaySFX("planet_explosion");
        modelObj.SetActive(false);
        weaponTrans.gameObject.SetActive(false);
        exploParticle.SetActive(true);
        HpBarClose();
        if (myMoon) myMoon.Die();
        Invoke("Die연출2", 1.5f);
    }
    /// <summary>
    /// Final stage, which passes false to UIManager.GameOver.
    /// </summary>
    void Die연출2() {
        UIManager.Instance.GameOver(false);
    }

    /// <summary>
    /// Empties po's slot without shifting the others: the entry is replaced by null at the same
    /// index, so slot i still maps to rayPoints[i]. Returns false and changes nothing when po is
    /// not in the list. It neither destroys po's GameObject nor updates the saved turret array.
    /// </summary>
    public bool RemovePlanetObject(PlanetObject po) {
        if (planetList.Contains(po)) {
            int index = planetList.IndexOf(po);
            planetList.Remove(po);
            planetList.Insert(index, null);

            // Neighbors wrap around the ring. For index 0 in an eight-slot list the left is 7 and
            // the right is 1; for index 7 the right is 0. The count and the neighbors are read
            // from GameManager.Instance.myPlanet's list.
            int leftIndex = index - 1;
            if(leftIndex < 0) {
                leftIndex = GameManager.Instance.myPlanet.planetList.Count - 1;
            }
            int rightIndex = index + 1;
            if (rightIndex >= GameManager.Instance.myPlanet.planetList.Count) {
                rightIndex = 0;
            }

            var rightPo = GameManager.Instance.myPlanet.planetList[rightIndex];
            var leftPo = GameManager.Instance.myPlanet.planetList[leftIndex];
            // A BuffTurret on the right has the emptied slot on its left side, so it rechecks
            // left. A BuffTurret on the left rechecks right.
            if (rightPo != null) {
                if (rightPo is BuffTurret) {
                    BuffTurret bt = rightPo as BuffTurret;
                    bt.LeftCheck();
                }
            }
            if (leftPo != null) {
                if (leftPo is BuffTurret) {
                    BuffTurret bt = leftPo as BuffTurret;
                    bt.RightCheck();
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Puts a new turret of turretType into the given slot and destroys the old occupant. It then
    /// repositions all turrets and writes the whole list back into
    /// PlayerInfo.Instance.myData.turrets. Returns true only if a turret was instantiated.
    /// </summary>
    public bool InsertTurret(ETURRET turretType, int index) {
        // Out-of-range slots are clamped, so 9 becomes 7 and -2 becomes 0.
        index = Mathf.Clamp(index, 0, 7);

        GameObject InstantiateObj = null;        
        // With NONE nothing is removed or inserted, so the list stays as it was and the method
        // returns false.
        if (turretType != ETURRET.NONE) {
            if (planetList[index] != null) {
                   // Destroy completes later in the frame, but the reference leaves the list right
                   // away, so no later step here sees it.
                   Destroy(planetList[index].gameObject);
            }
            // RemoveAt followed by Insert at the same index keeps every other slot at its index.
            planetList.RemoveAt(index);                       
        }

        switch (turretType) {
            case ETURRET.NONE:                           
                break;
            case ETURRET.NORMAL_SINGLE:
                if (normalSingleSrc != null) {
                    InstantiateObj = Instantiate(normalSingleSrc, weaponTrans);
                    PlanetObject normalSingle = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, normalSingle);
                }
                break;
            case ETURRET.DRILL:
                if(drillSrc != null) {
                    InstantiateObj = Instantiate(drillSrc, weaponTrans);
                    PlanetObject drillPlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, drillPlObj);
                }
                break;
            case ETURRET.LASER:
                if(laserSrc != null) {
                    InstantiateObj = Instantiate(laserSrc, weaponTrans);
                    PlanetObject laserPlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, laserPlObj);
                }
                break;
            case ETURRET.NORMAL_MULTIPLE:
                if(normalMultipleSrc != null) {
                    InstantiateObj = Instantiate(normalMultipleSrc, weaponTrans);
                    PlanetObject normalMultiplePlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, normalMultiplePlObj);
                }
                break;
            case ETURRET.SHOVE:
                if(shoveSrc != null) {
                    InstantiateObj = Instantiate(shoveSrc, weaponTrans);
                    PlanetObject shovePlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, shovePlObj);
                }
                break;
            case ETURRET.SPLASH:
                if(splashSrc != null) {
                    InstantiateObj = Instantiate(splashSrc, weaponTrans);
                    PlanetObject splashPlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, splashPlObj);
                }
                break;
            case ETURRET.GUIDED_SINGLE:
                if(guideSingleSrc != null) {
                    InstantiateObj = Instantiate(guideSingleSrc, weaponTrans);
                    PlanetObject guideSinglePlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, guideSinglePlObj);
                }
                break;
            case ETURRET.SMITE:
                if (smiteSrc != null) {
                    InstantiateObj = Instantiate(smiteSrc, weaponTrans);
                    PlanetObject smitePlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, smitePlObj);
                }
                break;
            case ETURRET.GUIDED_MULTIPLE:
                if (guideMultipleSrc != null) {
                    InstantiateObj = Instantiate(guideMultipleSrc, weaponTrans);
                    PlanetObject guideMultiplePlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, guideMultiplePlObj);
                }
                break;
            case ETURRET.CROWDCONTROL:
                if (crowdControlSrc != null) {
                    InstantiateObj = Instantiate(crowdControlSrc, weaponTrans);
                    PlanetObject crowdControlPlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, crowdControlPlObj);
                }
                break;
            case ETURRET.ICEROAD:
                if (iceRoadSrc != null) {
                    InstantiateObj = Instantiate(iceRoadSrc, weaponTrans);
                    PlanetObject iceRoadPlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, iceRoadPlObj);
                }
                break;
            case ETURRET.GRAVITY:
                if (gravitySrc != null) {
                    InstantiateObj = Instantiate(gravitySrc, weaponTrans);
                    PlanetObject gravityPlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, gravityPlObj);
                }
                break;
            case ETURRET.PASS:
                if (passSrc != null) {
                    InstantiateObj = Instantiate(passSrc, weaponTrans);
                    PlanetObject passPlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, passPlObj);
                }
                break;
            case ETURRET.Y:
                if (YSrc != null) {
                    InstantiateObj = Instantiate(YSrc, weaponTrans);
                    PlanetObject yPlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, yPlObj);
                }
                break;
            case ETURRET.PERCENT:
                if (percentSrc != null) {
                    InstantiateObj = Instantiate(percentSrc, weaponTrans);
                    PlanetObject percentPlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, percentPlObj);
                }
                break;
            case ETURRET.AIREXPLOSION:
                if (airExploSrc != null) {
                    InstantiateObj = Instantiate(airExploSrc, weaponTrans);
                    PlanetObject airExploPlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, airExploPlObj);
                }
                break;
            case ETURRET.AIRDOT:
                if (airDotSrc != null) {
                    InstantiateObj = Instantiate(airDotSrc, weaponTrans);
                    PlanetObject airDotPlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, airDotPlObj);
                }
                break;
            case ETURRET.FLYTRAP:
                if (flyTrapSrc != null) {
                    InstantiateObj = Instantiate(flyTrapSrc, weaponTrans);
                    PlanetObject flyTrapPlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, flyTrapPlObj);
                }
                break;
            case ETURRET.ALLKILL:
                if (allKillSrc != null) {
                    InstantiateObj = Instantiate(allKillSrc, weaponTrans);
                    PlanetObject allKillPlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, allKillPlObj);
                }
                break;
            case ETURRET.AIRBOMB:
                if (airBombSrc != null) {
                    InstantiateObj = Instantiate(airBombSrc, weaponTrans);
                    PlanetObject airBombPlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, airBombPlObj);
                }
                break;
            case ETURRET.MINE:
                if (mineSrc != null) {
                    InstantiateObj = Instantiate(mineSrc, weaponTrans);
                    PlanetObject minePlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, minePlObj);
                }
                break;
            case ETURRET.FLAMETHROWER:
                if(flameThrowerSrc != null) {
                    InstantiateObj = Instantiate(flameThrowerSrc, weaponTrans);
                    PlanetObject flameThrowerPlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, flameThrowerPlObj);
                }
                break;
            case ETURRET.ROTATELASER:
                if(rotateLaserSrc != null) {
                    InstantiateObj = Instantiate(rotateLaserSrc, weaponTrans);
                    PlanetObject rotateLaserPlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, rotateLaserPlObj);
                }
                break;
            case ETURRET.BOOMERANG:
                if (newTurret01Src != null) {
                    InstantiateObj = Instantiate(newTurret01Src, weaponTrans);
                    PlanetObject newTurret01PlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, newTurret01PlObj);
                }
                break;
            case ETURRET.BUFF:
                if (newTurret02Src != null) {
                    InstantiateObj = Instantiate(newTurret02Src, weaponTrans);
                    PlanetObject newTurret02PlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, newTurret02PlObj);
                }
                break;
            case ETURRET.FIREWORK:
                if (newTurret03Src != null) {
                    InstantiateObj = Instantiate(newTurret03Src, weaponTrans);
                    PlanetObject newTurret03PlObj = InstantiateObj.GetComponent<PlanetObject>();
                    planetList.Insert(index, newTurret03PlObj);
                }
                break;
        }

        // The same wrap-around neighbor check as RemovePlanetObject, so an adjacent BuffTurret
        // re-evaluates the slot that just changed.
        int leftIndex = index - 1;
        if (leftIndex < 0) {
            leftIndex = GameManager.Instance.myPlanet.planetList.Count - 1;
        }
        int rightIndex = index + 1;
        if (rightIndex >= GameManager.Instance.myPlanet.planetList.Count) {
            rightIndex = 0;
        }
        var rightPo = GameManager.Instance.myPlanet.planetList[rightIndex];
        var leftPo = GameManager.Instance.myPlanet.planetList[leftIndex];
        if (rightPo != null) {
            if (rightPo is BuffTurret) {
                BuffTurret bt = rightPo as BuffTurret;
                bt.LeftCheck();
            }
        }
        if (leftPo != null) {
            if (leftPo is BuffTurret) {
                BuffTurret bt = leftPo as BuffTurret;
                bt.RightCheck();
            }
        }

        // Repositioning runs only after the list is final, so the new turret lands on
        // rayPoints[index].
        RePositionPlanetObjects();
        // Every slot is written back, with null saved as NONE, so after this call the saved array
        // mirrors the list.
        for (int i = 0; i < planetList.Count; i++) {
            if (planetList[i] != null) {
                PlayerInfo.Instance.myData.turrets[i] = planetList[i].myTurretType;
            }else {
                PlayerInfo.Instance.myData.turrets[i] = ETURRET.NONE;
            }
        }

        if (InstantiateObj == null) return false;

        return true;
    }

    /// <summary>
    /// Places each of the first eight slots on its sampled surface point. It turns the turret so
    /// its up axis points away from the world origin through that point, and the list must hold at
    /// least eight entries. Clearing the y Euler angle keeps the turret's rotation in the 2D plane.
    /// </summary>
    private void RePositionPlanetObjects() {
        for(int i = 0; i < 8; i++) {
            if (planetList[i] != null) {
                planetList[i].transform.position = rayPoints[i];
                planetList[i].transform.up = rayPoints[i];
                Vector3 t = planetList[i].transform.rotation.eulerAngles;
                t.y = 0;
                planetList[i].transform.rotation = Quaternion.Euler(t);
            }
        }
    }

    /// <summary>
    /// Restores the planet after a death or a round. It refills HP, shows the bar, model and
    /// turrets, tweens the position back to the origin over 0.2 seconds and clears boss contact
    /// state.
    /// </summary>
    public void Reset() {        
        isDie = false;
        planetHp = planetMaxHp;
        SetHp();
        if (myMoon) myMoon.Reset();
        transform.DOMove(Vector3.zero, 0.2f);
        hpBarObj.SetActive(true);
        modelObj.SetActive(true);
        weaponTrans.gameObject.SetActive(true);
        bossHitTotaltime = 0;
        isTriggerStay = false;
    }

    public void RefreshPlanet() {
        // Max HP grows by 10 per planet level, so level 1 gives 100 and level 5 gives 140.
        planetMaxHp = 100 + ((int)PlayerInfo.Instance.myData.planet_Level - 1) * 10;
        planetHp = planetMaxHp;
        SetHp();
        if (myMoon) myMoon.Reset();
    }

    /// <summary>
    /// Applies the same moon visibility rule as OnEnable, then runs the moon's own refresh.
    /// </summary>
    public void RefreshMoon() {
        if (!PlayerInfo.Instance.myData.moon_IsHave) {
            if (myMoon) myMoon.gameObject.SetActive(false);
        }
        else {
            if (myMoon) myMoon.gameObject.SetActive(true);
        }
        myMoon.RefreshMoon();
    }

    /// <summary>
    /// Example: 50 of 100 HP gives orange 0.5, red 0.46 and the text "50/100". At 2 HP orange is
    /// 0.02 and red clamps to 0. The text truncates both values to whole numbers.
    /// </summary>
    private void SetHp() {
        hpBarOrange.fillAmount = planetHp / planetMaxHp;
        hpBarRed.fillAmount = Mathf.Clamp01(hpBarOrange.fillAmount - 0.04f);
        myHpText.text = ((int)planetHp).ToString() + "/" + ((int)planetMaxHp).ToString();
    }

    public void MoonStop() {
        myMoon.Stop();
    }

    /// <summary>
    /// Clearing the boss timer and flag keeps a contact left over from an earlier round from
    /// dealing ticks.
    /// </summary>
    public void GameStart() {
        FireStart();
        if (myMoon) myMoon.GameStart();
        HpBarOpen();
        bossHitTotaltime = 0;
        isTriggerStay = false;
    }

    public void HpBarOpen() {
        if (hpBarObj) {
            hpBarObj.SetActive(true);
        }
    }

    public void HpBarClose() {
        if (hpBarObj) {
            hpBarObj.SetActive(false);
        }
    }

    public void FireStart() {
        foreach(var planet in planetList) {
            if (planet) {
                planet.FireStart();
            }
        }
    }

    public void GameOver() {
        // Eases the weapon ring back to zero local rotation over 0.5 seconds with an overshoot,
        // then stops every turret firing.
        weaponTrans.DOLocalRotateQuaternion(Quaternion.identity, 0.5f).SetEase(Ease.OutBack);
        FireStop();
    }
    private void FireStop() {
        foreach (var planet in planetList) {
            if (planet) {
                planet.FireStop();
            }
        }
    }

    /// <summary>
    /// Ordinary enemies and enemy projectiles deal one Hit per contact. A boss deals one BossHit on
    /// entry and starts the timed ticks that Update applies while isTriggerStay remains set.
    /// </summary>
    void OnTriggerEnter2D(Collider2D col) {
        if (isDie) return;
        if (col.CompareTag("Enemy") || col.CompareTag("EnemyProjectile")) {
            Hit();
            if (planetHp <= 0)
                Die();
            return;
        }
        else if (col.CompareTag("EnemyBoss")) {
            isTriggerStay = true;
            // Resetting the timer makes the first tick come a full 0.5 seconds after the entry
            // hit.
            bossHitTotaltime = 0;
            BossHit();
            AudioManager.Instance.PlaySFX("planet_hit");
            SetHp();
            if (planetHp <= 0)
                Die();            
        }
    }
    /// <summary>
    /// Leaving boss contact stops the ticks. The timer is not cleared here; it is reset on the next
    /// boss entry.
    /// </summary>
    void OnTriggerExit2D(Collider2D col) {
        if (col.CompareTag("EnemyBoss")) {
            isTriggerStay = false;
            return;
        }
    }

    public bool isTriggerStay;
    float bossHitTotaltime;
    float bossHitIntervalTime = 0.5f;
    /// <summary>
    /// While a boss stays in contact, one BossHit fires every 0.5 seconds. Subtracting the interval
    /// keeps the remainder, so an accumulated 0.53 seconds triggers a hit and leaves 0.03. At most
    /// one hit lands per frame, even after a long frame. Update does not check isDie; Die stops the
    /// ticks by clearing isTriggerStay.
    /// </summary>
    void Update() {
        if (isTriggerStay) {
            bossHitTotaltime += Time.deltaTime;
            if(bossHitTotaltime >= bossHitIntervalTime) {
                bossHitTotaltime -= bossHitIntervalTime;
                BossHit();
                AudioManager.Instance.PlaySFX("planet_hit");
                SetHp();
                if (planetHp <= 0)
                    Die();
            }
        }
    }

    /// <summary>
    /// Damage scales with wave number and mode. Normal mode deals 10 + 5 * (wave - 1), so wave 1
    /// deals 10 and wave 4 deals 25. Infinity mode deals 10 + 5 * (wave + 19), so wave 1 deals 110,
    /// matching normal wave 21. In any other mode HP is unchanged, but the sound, the blood screen
    /// and the camera shake still play. The caller checks for death.
    /// </summary>
    public void Hit() {
        AudioManager.Instance.PlaySFX("planet_hit");
        switch (GameManager.Instance.gameMode) {
            case EGAMEMODE.NORMALMODE:
                planetHp = Mathf.Max(0, planetHp - (10 + 5 * ((int)GameManager.Instance.WaveNum - 1)));
                break;
            case EGAMEMODE.INFINITYMODE:
                planetHp = Mathf.Max(0, planetHp - (10 + 5 * ((int)GameManager.Instance.WaveNum + 19)));
                break;
        }

        SetHp();
        UIManager.Instance.BloodScreenOn();
        GameManager.Instance.ShakeHitCamera();
    }

    public void BossHit() {
        AudioManager.Instance.PlaySFX("planet_hit");
        // Deals three times the normal-mode amount in every mode, so wave 1 deals 30 and wave 4
        // deals 75.
        planetHp = Mathf.Max(0, planetHp - (10 + 5 * ((int)GameManager.Instance.WaveNum - 1)) * 3);

        SetHp();
        UIManager.Instance.BloodScreenOn();
        GameManager.Instance.ShakeHitCamera();
    }

    /// <summary>
    /// Leaves customize mode on every turret and lets LateUpdate resume clamping the planet to the
    /// screen.
    /// </summary>
    public void CustomizeModeOff() {
        foreach(var po in planetList) {
            if(po != null) {
                po.CustomizeModeOff();
            }
        }
        isCustomizeMode = false;
    }

    /// <summary>
    /// Enters customize mode on every turret; while the flag is set, LateUpdate leaves the planet's
    /// position alone.
    /// </summary>
    public void CustomizeModeOn() {
        foreach (var po in planetList) {
            if (po != null) {
                po.CustomizeModeOn();
            }
        }
        isCustomizeMode = true;
    }
    bool isCustomizeMode;
    /// <summary>
    /// Keeps the planet at least realInterval pixels from each screen edge by converting the
    /// clamped screen coordinate back to world x or y. The top and bottom use the same width-based
    /// margin. Example: on a 1242-pixel-wide camera, a planet at screen x 20 moves to the world x
    /// of screen x 50.
    /// </summary>
    void LateUpdate() {
        if (isCustomizeMode) return;
        Vector2 screenPos = Camera.main.WorldToScreenPoint(transform.position);

        Vector3 p = transform.position;
        if (screenPos.x  < realInterval) {
            p.x = Camera.main.ScreenToWorldPoint(new Vector3(realInterval, 0, 0)).x;

        }else if (screenPos.x > Camera.main.pixelWidth - realInterval) {
            p.x = Camera.main.ScreenToWorldPoint(new Vector3(Camera.main.pixelWidth - realInterval, 0, 0)).x;
        }

        if (screenPos.y < realInterval) {
            p.y = Camera.main.ScreenToWorldPoint(new Vector3(0, realInterval, 0)).y;
        }
        else if (screenPos.y > Camera.main.pixelHeight - realInterval) {
            p.y = Camera.main.ScreenToWorldPoint(new Vector3(0, Camera.main.pixelHeight - realInterval, 0)).y;
        }
        transform.position = p;
    }
}
