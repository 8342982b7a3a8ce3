/*
 * Shows the player's turret ownership and levels on purchase and upgrade panels, and forwards
 * button presses to the UI manager singleton. Refresh runs each time the object is enabled and
 * reads PlayerInfo.Instance. With isUpgrade set it writes the level of myTurretType, and each
 * package flag fills its own group of turret rows. Each row shows its Upgrade object with current
 * and next level when the turret is owned, or its Get object when it is not. The buy and upgrade
 * methods only pass myTurretType or a package request on to UIManager.Instance and change no
 * labels here.
 */
using UnityEngine;
using UnityEngine.UI;

public class InAppBuyHelper : MonoBehaviour
{
    #region【01_Layout項目】

    /// <summary>
    /// Written only when isUpgrade is set; holds the level of myTurretType, or "Lv. Max" when that
    /// level is exactly 99.
    /// </summary>
    [SerializeField]
    private Text levelText;

    /// <summary>
    /// Each turret row below uses four fields: a current-level Text, a next-level Text, an Upgrade
    /// object shown when owned and a Get object shown when not. Rows under this header are filled
    /// only when isLevel2Package is set, and Refresh then uses every one of them without null
    /// checks, so they must be assigned whenever that flag is on.
    /// </summary>
    [SerializeField]
    [Header("Level2 Package")]
    private Text missileLevelText;
    [SerializeField]
    private Text missileNextText;
    [SerializeField]
    private GameObject missileUpgrade;
    [SerializeField]
    private GameObject missileGet;

    //サブ誘導砲
    [SerializeField]
    private Text multiMissileLevelText;
    [SerializeField]
    private Text multiMissileNextText;
    [SerializeField]
    private GameObject multiMissileUpgrade;
    [SerializeField]
    private GameObject multiMissileGet;

    //フリーザ
    [SerializeField]
    private Text freezerLevelText;
    [SerializeField]
    private Text freezerNextText;
    [SerializeField]
    private GameObject freezerUpgrade;
    [SerializeField]
    private GameObject freezerGet;

    //ドリル
    [SerializeField]
    private Text drillLevelText;
    [SerializeField]
    private Text drillNextText;
    [SerializeField]
    private GameObject drillUpgrade;
    [SerializeField]
    private GameObject drillGet;

    //ハエ取り
    [SerializeField]
    private Text venusLevelText;
    [SerializeField]
    private Text venusNextText;
    [SerializeField]
    private GameObject venusUpgrade;
    [SerializeField]
    private GameObject venusGet;

    //爆弾
    [SerializeField]
    private Text explosionLevelText;
    [SerializeField]
    private Text explosionNextText;
    [SerializeField]
    private GameObject explosionUpgrade;
    [SerializeField]
    private GameObject explosionGet;

    //毒霧
    [SerializeField]
    private Text damagingLevelText;
    [SerializeField]
    private Text damagingNextText;
    [SerializeField]
    private GameObject damagingUpgrade;
    [SerializeField]
    private GameObject damagingGet;

    //EMP
    [SerializeField]
    private Text EMPLevelText;
    [SerializeField]
    private Text EMPNextText;
    [SerializeField]
    private GameObject EMPUpgrade;
    [SerializeField]
    private GameObject EMPGet;

    //ブラックホール
    [SerializeField]
    private Text gravityLevelText;
    [SerializeField]
    private Text gravityNextText;
    [SerializeField]
    private GameObject gravityUpgrade;
    [SerializeField]
    private GameObject gravityGet;

    /// <summary>
    /// Rows under this header are filled only when isLevel3Package is set.
    /// </summary>
    [SerializeField]
    [Header("Level3 Package")]
    private Text ghostwaveLevelText;
    [SerializeField]
    private Text ghostwaveNextText;
    [SerializeField]
    private GameObject ghostwaveUpgrade;
    [SerializeField]
    private GameObject ghostwaveGet;

    //エネルギー
    [SerializeField]
    private Text energyLaserLevelText;
    [SerializeField]
    private Text energyLaserNextText;
    [SerializeField]
    private GameObject energyLaserUpgrade;
    [SerializeField]
    private GameObject energyLaserGet;

    //ショック
    [SerializeField]
    private Text shockwaveLevelText;
    [SerializeField]
    private Text shockwaveNextText;
    [SerializeField]
    private GameObject shockwaveUpgrade;
    [SerializeField]
    private GameObject shockwaveGet;

    /// <summary>
    /// Rows under this header are filled only when isLevel2_5Package is set; RedPackHotTimePopup
    /// fills a matching set of three rows in the same way.
    /// </summary>
    [SerializeField]
    [Header("Level2_5 Package")]
    private Text mineLevelText;
    [SerializeField]
    private Text mineNextText;
    [SerializeField]
    private GameObject mineUpgrade;
    [SerializeField]
    private GameObject mineGet;

    //火炎噴射
    [SerializeField]
    private Text flameThrowerLevelText;
    [SerializeField]
    private Text flameThrowerNextText;
    [SerializeField]
    private GameObject flameThrowerUpgrade;
    [SerializeField]
    private GameObject flameThrowerGet;

    //追尾レーザー
    [SerializeField]
    private Text podLaserLevelText;
    [SerializeField]
    private Text podLaserNextText;
    [SerializeField]
    private GameObject podLaserUpgrade;
    [SerializeField]
    private GameObject podLaserGet;

    /// <summary>
    /// The three rows under this header are driven by isRedBeta, not by a flag named after the
    /// header, and read the pendulum, buff and firework fields of the player data in that order.
    /// </summary>
    [SerializeField]
    [Header("yellow pack")]
    private Text newTurret01LevelText;
    [SerializeField]
    private Text newTurret01NextText;
    [SerializeField]
    private GameObject newTurret01Upgrade;
    [SerializeField]
    private GameObject newTurret01Get;

    [SerializeField]
    private Text newTurret02LevelText;
    [SerializeField]
    private Text newTurret02NextText;
    [SerializeField]
    private GameObject newTurret02Upgrade;
    [SerializeField]
    private GameObject newTurret02Get;

    [SerializeField]
    private Text newTurret03LevelText;
    [SerializeField]
    private Text newTurret03NextText;
    [SerializeField]
    private GameObject newTurret03Upgrade;
    [SerializeField]
    private GameObject newTurret03Get;

    #endregion

    /// <summary>
    /// Turret whose level Refresh shows when isUpgrade is set, and which GetTurret and
    /// UpgradeTurret pass to UIManager.
    /// </summary>
    public ETURRET myTurretType;
    /// <summary>
    /// The five flags are independent: Refresh checks each in turn, so any mix of them fills
    /// several sections in one call, and all false leaves every label untouched.
    /// </summary>
    public bool isUpgrade;
    public bool isLevel2Package;
    public bool isLevel2_5Package;
    public bool isLevel3Package;
    public bool isRedBeta;

    #region【02_OnEnable】
    /// <summary>
    /// Refreshing on every enable means that reopening the panel picks up changes made in
    /// PlayerInfo while it was hidden.
    /// </summary>
    void OnEnable()
    {
        Refresh();
    }
    #endregion

    #region【03_Refresh】
    /// <summary>
    /// Reads ownership flags and levels from PlayerInfo.Instance.myData, or through
    /// GetMyTurretLevel for some turrets, and writes them straight into the serialized UI fields;
    /// it stores nothing itself, so repeated calls only rewrite the labels from current data.
    /// </summary>
    public void Refresh()
    {
        //レベルテキストの更新
        if (isUpgrade)
        {
            // A level of exactly 99 is treated as the top level and shown as "Lv. Max"; any other
            // value is printed as a number, e.g. 42 gives "Lv. 42".
            int tempLevel = PlayerInfo.Instance.GetMyTurretLevel(myTurretType);
            if (tempLevel != 99)
            {
                levelText.text = "Lv. " + tempLevel.ToString();
            }
            else
            {
                levelText.text = "Lv. Max";
            }
        }

        // Rows in this block take their level in one of two ways: missile, multiMissile, drill and
        // explosion read the raw saved level and print it unchecked, while freezer, venus,
        // damaging, EMP and gravity go through GetMyTurretLevel and switch to "Lv. Max" at 99.
        if (isLevel2Package)
        {
            int tempLevel = 1;

            //-------------------誘導砲
            if (PlayerInfo.Instance.myData.guideSingle_IsHave)
            {
                // Owned: the Upgrade object replaces the Get object, and both level labels are
                // rewritten below.
                missileUpgrade.SetActive(true);
                missileGet.SetActive(false);

                // The raw saved level is used with no 99 check, so this label shows a number in
                // every owned case.
                tempLevel = PlayerInfo.Instance.myData.guideSingle_Level;
                missileLevelText.text = "Lv. " + tempLevel;

                // The next label is the current level plus five, e.g. level 10 shows "Lv. 10" and
                // "Lv. 15".
                tempLevel += 5;
                missileNextText.text = "Lv. " + tempLevel;
            }
            else
            {
                // Not owned: only the Get object is shown, and the level labels keep whatever text
                // they last had.
                missileUpgrade.SetActive(false);
                missileGet.SetActive(true);
            }

            //-------------------サブ誘導砲
            if (PlayerInfo.Instance.myData.guideMultiple_IsHave)
            {
                multiMissileUpgrade.SetActive(true);
                multiMissileGet.SetActive(false);

                tempLevel = PlayerInfo.Instance.myData.guideMultiple_Level;
                multiMissileLevelText.text = "Lv. " + tempLevel;

                tempLevel += 5;
                multiMissileNextText.text = "Lv. " + tempLevel;
            }
            else
            {
                multiMissileUpgrade.SetActive(false);
                multiMissileGet.SetActive(true);
            }

            //-------------------氷冷地帯
            if (PlayerInfo.Instance.myData.iceSlow_IsHave)
            {
                freezerUpgrade.SetActive(true);
                freezerGet.SetActive(false);

                // This row reads its level through GetMyTurretLevel with ETURRET.ICEROAD instead
                // of a saved level field, and applies the 99 rule to both labels.
                tempLevel = PlayerInfo.Instance.GetMyTurretLevel(ETURRET.ICEROAD);

                // Unlike the isUpgrade label, this uses < 99, so any level of 99 or more shows
                // "Lv. Max".
                if (tempLevel < 99)
                {
                    freezerLevelText.text = "Lv. " + tempLevel.ToString();
                }
                else
                {
                    freezerLevelText.text = "Lv. Max";
                }

                // The next level is checked after adding five, so Max appears before the current
                // level reaches it: 93 gives "Lv. 98", 94 gives 99 and shows "Lv. Max", and 99
                // gives 104, also Max.
                tempLevel += 5;

                if (tempLevel < 99)
                {
                    freezerNextText.text = "Lv. " + tempLevel.ToString();
                }
                else
                {
                    freezerNextText.text = "Lv. Max";
                }
            }
            else
            {
                freezerUpgrade.SetActive(false);
                freezerGet.SetActive(true);
            }

            //-------------------ドリル
            if (PlayerInfo.Instance.myData.drill_IsHave)
            {
                drillUpgrade.SetActive(true);
                drillGet.SetActive(false);

                // Raw level field again: level 97 would show "Lv. 97" and "Lv. 102", since this
                // row has no 99 rule.
                tempLevel = PlayerInfo.Instance.myData.drill_Level;
                drillLevelText.text = "Lv. " + tempLevel;

                tempLevel += 5;
                drillNextText.text = "Lv. " + tempLevel;
            }
            else
            {
                drillUpgrade.SetActive(false);
                drillGet.SetActive(true);
            }

            //-------------------ハエ取り
            if (PlayerInfo.Instance.myData.flyTrap_IsHave)
            {
                venusUpgrade.SetActive(true);
                venusGet.SetActive(false);

                // Same pattern as the freezer row, using ETURRET.FLYTRAP: the level and the level
                // plus five each show "Lv. Max" once they reach 99.
                tempLevel = PlayerInfo.Instance.GetMyTurretLevel(ETURRET.FLYTRAP);

                if (tempLevel < 99)
                {
                    venusLevelText.text = "Lv. " + tempLevel.ToString();
                }
                else
                {
                    venusLevelText.text = "Lv. Max";
                }

                tempLevel += 5;

                if (tempLevel < 99)
                {
                    venusNextText.text = "Lv. " + tempLevel.ToString();
                }
                else
                {
                    venusNextText.text = "Lv. Max";
                }
            }
            else
            {
                venusUpgrade.SetActive(false);
                venusGet.SetActive(true);
            }

            //-------------------爆弾
            if (PlayerInfo.Instance.myData.airExplo_IsHave)
            {
                explosionUpgrade.SetActive(true);
                explosionGet.SetActive(false);

                // Uncapped row reading airExplo_Level directly.
                tempLevel = PlayerInfo.Instance.myData.airExplo_Level;
                explosionLevelText.text = "Lv. " + tempLevel;

                tempLevel += 5;
                explosionNextText.text = "Lv. " + tempLevel;
            }
            else
            {
                explosionUpgrade.SetActive(false);
                explosionGet.SetActive(true);
            }

            //-------------------毒霧
            if (PlayerInfo.Instance.myData.airDot_IsHave)
            {
                damagingUpgrade.SetActive(true);
                damagingGet.SetActive(false);

                // Same capped pattern with ETURRET.AIRDOT, e.g. level 50 shows "Lv. 50" and "Lv.
                // 55".
                tempLevel = PlayerInfo.Instance.GetMyTurretLevel(ETURRET.AIRDOT);

                if (tempLevel < 99)
                {
                    damagingLevelText.text = "Lv. " + tempLevel.ToString();
                }
                else
                {
                    damagingLevelText.text = "Lv. Max";
                }

                tempLevel += 5;

                if (tempLevel < 99)
                {
                    damagingNextText.text = "Lv. " + tempLevel.ToString();
                }
                else
                {
                    damagingNextText.text = "Lv. Max";
                }
            }
            else
            {
                damagingUpgrade.SetActive(false);
                damagingGet.SetActive(true);
            }

            //-------------------EMP
            if (PlayerInfo.Instance.myData.crowdControl_IsHave)
            {
                EMPUpgrade.SetActive(true);
                EMPGet.SetActive(false);

                // Capped pattern again, using ETURRET.CROWDCONTROL for the level.
                tempLevel = PlayerInfo.Instance.GetMyTurretLevel(ETURRET.CROWDCONTROL);

                if (tempLevel < 99)
                {
                    EMPLevelText.text = "Lv. " + tempLevel.ToString();
                }
                else
                {
                    EMPLevelText.text = "Lv. Max";
                }

                tempLevel += 5;

                if (tempLevel < 99)
                {
                    EMPNextText.text = "Lv. " + tempLevel.ToString();
                }
                else
                {
                    EMPNextText.text = "Lv. Max";
                }
            }
            else
            {
                EMPUpgrade.SetActive(false);
                EMPGet.SetActive(true);
            }

            //-------------------ブラックホール
            if (PlayerInfo.Instance.myData.gravity_IsHave)
            {
                gravityUpgrade.SetActive(true);
                gravityGet.SetActive(false);

                // Capped pattern using ETURRET.GRAVITY, the last row of this package.
                tempLevel = PlayerInfo.Instance.GetMyTurretLevel(ETURRET.GRAVITY);

                if (tempLevel < 99)
                {
                    gravityLevelText.text = "Lv. " + tempLevel.ToString();
                }
                else
                {
                    gravityLevelText.text = "Lv. Max";
                }

                tempLevel += 5;

                if (tempLevel < 99)
                {
                    gravityNextText.text = "Lv. " + tempLevel.ToString();
                }
                else
                {
                    gravityNextText.text = "Lv. Max";
                }
            }
            else
            {
                gravityUpgrade.SetActive(false);
                gravityGet.SetActive(true);
            }
        }

        // Two of these three rows, ghostwave and energyLaser, print the raw pass and smite levels;
        // shockwave goes through GetMyTurretLevel with the 99 rule.
        if (isLevel3Package)
        {
            int tempLevel = 1;

            //-------------------ゴーストウェーブ
            if (PlayerInfo.Instance.myData.pass_IsHave)
            {
                ghostwaveUpgrade.SetActive(true);
                ghostwaveGet.SetActive(false);

                // Raw pass_Level: level 20 shows "Lv. 20" and next "Lv. 25".
                tempLevel = PlayerInfo.Instance.myData.pass_Level;
                ghostwaveLevelText.text = "Lv. " + tempLevel;

                tempLevel += 5;
                ghostwaveNextText.text = "Lv. " + tempLevel;
            }
            else
            {
                ghostwaveUpgrade.SetActive(false);
                ghostwaveGet.SetActive(true);
            }

            //-------------------エナジーレーザー
            if (PlayerInfo.Instance.myData.smite_IsHave)
            {
                energyLaserUpgrade.SetActive(true);
                energyLaserGet.SetActive(false);

                tempLevel = PlayerInfo.Instance.myData.smite_Level;
                energyLaserLevelText.text = "Lv. " + tempLevel;

                tempLevel += 5;
                energyLaserNextText.text = "Lv. " + tempLevel;
            }
            else
            {
                energyLaserUpgrade.SetActive(false);
                energyLaserGet.SetActive(true);
            }

            //-------------------ショックウェーブ
            if (PlayerInfo.Instance.myData.airbomb_IsHave)
            {
                shockwaveUpgrade.SetActive(true);
                shockwaveGet.SetActive(false);

                // Capped path via ETURRET.AIRBOMB, so 96 shows "Lv. 96" and, since 101 is not
                // below 99, next "Lv. Max".
                tempLevel = PlayerInfo.Instance.GetMyTurretLevel(ETURRET.AIRBOMB);

                if (tempLevel < 99)
                {
                    shockwaveLevelText.text = "Lv. " + tempLevel.ToString();
                }
                else
                {
                    shockwaveLevelText.text = "Lv. Max";
                }

                tempLevel += 5;

                if (tempLevel < 99)
                {
                    shockwaveNextText.text = "Lv. " + tempLevel.ToString();
                }
                else
                {
                    shockwaveNextText.text = "Lv. Max";
                }
            }
            else
            {
                shockwaveUpgrade.SetActive(false);
                shockwaveGet.SetActive(true);
            }
        }

        // All three rows in this block print raw saved levels with no 99 rule; the same three rows
        // are filled again in RedPackHotTimePopup.TextRefresh, so the two panels stay consistent
        // only if both are edited together.
        if (isLevel2_5Package)
        {
            int tempLevel = 1;

            //-------------------地雷
            if (PlayerInfo.Instance.myData.mine_IsHave)
            {
                mineUpgrade.SetActive(true);
                mineGet.SetActive(false);

                // Mine level 1 shows "Lv. 1" and next "Lv. 6".
                tempLevel = PlayerInfo.Instance.myData.mine_Level;
                mineLevelText.text = "Lv. " + tempLevel;

                tempLevel += 5;
                mineNextText.text = "Lv. " + tempLevel;
            }
            else
            {
                mineUpgrade.SetActive(false);
                mineGet.SetActive(true);
            }

            //-------------------火炎噴射
            if (PlayerInfo.Instance.myData.flame_IsHave)
            {
                flameThrowerUpgrade.SetActive(true);
                flameThrowerGet.SetActive(false);

                tempLevel = PlayerInfo.Instance.myData.flame_Level;
                flameThrowerLevelText.text = "Lv. " + tempLevel;

                tempLevel += 5;
                flameThrowerNextText.text = "Lv. " + tempLevel;
            }
            else
            {
                flameThrowerUpgrade.SetActive(false);
                flameThrowerGet.SetActive(true);
            }


            //-------------------追尾レーザー
            if (PlayerInfo.Instance.myData.rotateLaser_IsHave)
            {
                podLaserUpgrade.SetActive(true);
                podLaserGet.SetActive(false);

                tempLevel = PlayerInfo.Instance.myData.rotateLaser_Level;
                podLaserLevelText.text = "Lv. " + tempLevel;

                tempLevel += 5;
                podLaserNextText.text = "Lv. " + tempLevel;
            }
            else
            {
                podLaserUpgrade.SetActive(false);
                podLaserGet.SetActive(true);
            }
        }

        // Fills the three rows under the "yellow pack" header; each prints its raw level and that
        // level plus five.
        if (isRedBeta)
        {
            int tempLevel = 1;

            //-------------------01
            if (PlayerInfo.Instance.myData.pendulum_IsHave)
            {
                newTurret01Upgrade.SetActive(true);
                newTurret01Get.SetActive(false);

                tempLevel = PlayerInfo.Instance.myData.pendulum_Level;
                newTurret01LevelText.text = "Lv. " + tempLevel;

                tempLevel += 5;
                newTurret01NextText.text = "Lv. " + tempLevel;
            }
            else
            {
                newTurret01Upgrade.SetActive(false);
                newTurret01Get.SetActive(true);
            }

            //-------------------02
            if (PlayerInfo.Instance.myData.buff_IsHave)
            {
                newTurret02Upgrade.SetActive(true);
                newTurret02Get.SetActive(false);

                tempLevel = PlayerInfo.Instance.myData.buff_Level;
                newTurret02LevelText.text = "Lv. " + tempLevel;

                tempLevel += 5;
                newTurret02NextText.text = "Lv. " + tempLevel;
            }
            else
            {
                newTurret02Upgrade.SetActive(false);
                newTurret02Get.SetActive(true);
            }

            //-------------------03
            if (PlayerInfo.Instance.myData.firework_IsHave)
            {
                newTurret03Upgrade.SetActive(true);
                newTurret03Get.SetActive(false);

                tempLevel = PlayerInfo.Instance.myData.firework_Level;
                newTurret03LevelText.text = "Lv. " + tempLevel;

                tempLevel += 5;
                newTurret03NextText.text = "Lv. " + tempLevel;
            }
            else
            {
                newTurret03Upgrade.SetActive(false);
                newTurret03Get.SetActive(true);
            }
        }
    }
    #endregion

    #region【04_Buy(外部連結用)】
    /// <summary>
    /// Public for external linking; passes myTurretType on unchanged and keeps no state, and since
    /// it does not call Refresh, the labels here change only when Refresh runs again.
    /// </summary>
    public void GetTurret()
    {
        UIManager.Instance.InAppBuyTurret(myTurretType);
    }
    #endregion

    #region【05_Upgrade(外部連結用)】
    /// <summary>
    /// Same forwarding as GetTurret, to the upgrade entry point; myTurretType must be set to the
    /// turret this panel represents.
    /// </summary>
    public void UpgradeTurret()
    {
        UIManager.Instance.InAppUpgradeTurret(myTurretType);
    }
    #endregion

    /// <summary>
    /// The package methods take no turret type and only call the matching UIManager entry point.
    /// </summary>
    public void BuyPackageLevel2()
    {
        UIManager.Instance.InAppBuyPackageLevel2();
    }

    public void BuyPackageLevel3()
    {
        UIManager.Instance.InAppBuyPackageLevel3();
    }

    public void BuyPackageLevel2_5()
    {
        UIManager.Instance.InAppBuyPackageLevel2_5();
    }

    /// <summary>
    /// Pairs with the rows that Refresh fills when isRedBeta is set.
    /// </summary>
    public void BuyPackageRedBata()
    {
        UIManager.Instance.InAppBuyPackageRedBeta();
    }
}
