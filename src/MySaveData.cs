/*
 * Holds one player's saved progress and settings as a serializable struct: coin balance, a level
 * and an ownership flag per turret, score and wave records, sound switches, ad and purchase
 * counters, the chosen turret array and planet skin. Progress and purchase fields use the
 * anti-cheat library's Obscured types, which keep values encoded in memory, while settings and
 * statistics use plain types. Assigning the struct copies its fields, but the three arrays are
 * references and stay shared between copies.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public struct MySaveData
{
    public ObscuredBool isRemoveAds;

    /// <summary>
    /// Coin balance is a decimal, so whole amounts stay exact instead of picking up float rounding.
    /// </summary>
    public ObscuredDecimal coin;

    /// <summary>
    /// Each _Level field is 0 in a default-constructed struct; nothing here enforces a minimum or
    /// maximum.
    /// </summary>
    public ObscuredInt normalSingle_Level;

    public ObscuredInt normalMultiple_Level;

    public ObscuredInt shove_Level;

    public ObscuredInt shoveAttack_Level;

    public ObscuredInt drill_Level;

    public ObscuredInt guideSingle_Level;

    public ObscuredInt guideMultiple_Level;

    public ObscuredInt smite_Level;

    public ObscuredInt splash_Level;

    public ObscuredInt melee_Level;

    public ObscuredInt crowdControl_Level;

    public ObscuredInt laser_Level;

    public ObscuredInt iceSlow_Level;

    public ObscuredInt gravity_Level;

    public ObscuredInt pass_Level;

    public ObscuredInt y_Level;

    public ObscuredInt percent_Level;

    public ObscuredInt airExplo_Level;

    public ObscuredInt airDot_Level;

    public ObscuredInt flyTrap_Level;

    public ObscuredInt allKill_Level;

    public ObscuredInt airbomb_Level;

    public ObscuredInt mine_Level;

    public ObscuredInt flame_Level;

    public ObscuredInt rotateLaser_Level;

    public ObscuredInt pendulum_Level;

    public ObscuredInt buff_Level;

    public ObscuredInt firework_Level;

    public ObscuredInt planet_Level;

    public ObscuredInt moon_Level;

    /// <summary>
    /// highScore, highWave and turrets are null until assigned, so a fresh struct needs them
    /// allocated before use.
    /// </summary>
    public int[] highScore;

    public int[] highWave;

    /// <summary>
    /// Every _Level field except planet_Level has a matching ownership flag; moon_IsHave sits after
    /// isBuyCoin2Multi.
    /// </summary>
    public ObscuredBool normalSingle_IsHave;

    public ObscuredBool normalMultiple_IsHave;

    public ObscuredBool shove_IsHave;

    public ObscuredBool shoveAttack_IsHave;

    public ObscuredBool drill_IsHave;

    public ObscuredBool guideSingle_IsHave;

    public ObscuredBool guideMultiple_IsHave;

    public ObscuredBool smite_IsHave;

    public ObscuredBool splash_IsHave;

    public ObscuredBool melee_IsHave;

    public ObscuredBool crowdControl_IsHave;

    public ObscuredBool laser_IsHave;

    public ObscuredBool iceSlow_IsHave;

    public ObscuredBool gravity_IsHave;

    public ObscuredBool pass_IsHave;

    public ObscuredBool y_IsHave;

    public ObscuredBool percent_IsHave;

    public ObscuredBool airExplo_IsHave;

    public ObscuredBool airDot_IsHave;

    public ObscuredBool flyTrap_IsHave;

    public ObscuredBool allKill_IsHave;

    public ObscuredBool airbomb_IsHave;

    public ObscuredBool mine_IsHave;

    public ObscuredBool flame_IsHave;

    public ObscuredBool rotateLaser_IsHave;

    public ObscuredBool pendulum_IsHave;

    public ObscuredBool buff_IsHave;

    public ObscuredBool firework_IsHave;

    public ObscuredBool isBuyCoin2Multi;

    public ObscuredBool moon_IsHave;

    public bool isSoundOn;

    public bool isMusicOn;

    public bool killUniqueBoss;

    public float myClearTime;

    public int bestWaveInNormalMode;

    public int showInterstitialCount;

    public int showRewardVideoCount;

    public bool isHaveDoneInapp;

    public bool isHaveDoneRewardAds;

    /// <summary>
    /// Kept as a float, so summing fractional prices can accumulate rounding error.
    /// </summary>
    public float inappPurchasePriceTotal;

    public ETURRET[] turrets;

    /// <summary>
    /// A default struct holds the EPlanetSkin member with value 0.
    /// </summary>
    public EPlanetSkin mySkin;

    /// <summary>
    /// Builds a newline-separated debug listing of coin, twelve turret levels from normalSingle to
    /// laser, the planet and moon levels and normalSingle_IsHave; every other field is left out.
    /// </summary>
    public override string ToString()
    {
        return "coin: " + coin.ToString()
            + "\nnormalSingle_Level: " + normalSingle_Level.ToString()
            + "\nnormalMultiple_Level: " + normalMultiple_Level.ToString()
            + "\nshove_Level: " + shove_Level.ToString()
            + "\nshoveAttack_Level: " + shoveAttack_Level.ToString()
            + "\ndrill_Level: " + drill_Level.ToString()
            + "\nguideSingle_Level: " + guideSingle_Level.ToString()
            + "\nguideMultiple_Level: " + guideMultiple_Level.ToString()
            + "\nsmite_Level: " + smite_Level.ToString()
            + "\nsplash_Level: " + splash_Level.ToString()
            + "\nmelee_Level: " + melee_Level.ToString()
            + "\ncrowdControl_Level: " + crowdControl_Level.ToString()
            + "\nlaser_Level: " + laser_Level.ToString()
            + "\nplanet_Level: " + planet_Level.ToString()
            + "\nmoon_Level: " + moon_Level.ToString()
            + "\nnormalSingle_IsHave: " + normalSingle_IsHave.ToString()
            + "\n";
    }
}
