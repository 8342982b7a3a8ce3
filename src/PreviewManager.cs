/*
 * Shows one turret at a time in an upgrade preview, with a target enemy. OnTurret finds the
 * requested turret in turretList, starts it firing, and plays a 0.3-second rotation of weaponTrans
 * while touch input is blocked; the tween's completion calls OverDirection, which hides the
 * previously shown turret, resets transforms and unblocks touch. Alongside, EnemyMoveType picks
 * the enemy's motion and TurretInfo writes the level and stat text. nowOpenTurret and
 * prevOpenTurret carry the selection between calls; RefreshAfterUpgrade dereferences nowOpenTurret
 * unchecked, so it needs a prior OnTurret, while OffTurret hides and clears it.
 */
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PreviewManager : MonoBehaviour
{
    /// <summary>
    /// Stays true until the first OnTurret ends; during that call the loop visits every list entry,
    /// calling CustomizeModeOff on each and hiding each one not selected.
    /// </summary>
    private bool isFirst = true;

    /// <summary>
    /// Turret currently shown; null before the first selection and after OffTurret.
    /// </summary>
    private PlanetObject nowOpenTurret;

    /// <summary>
    /// Turret being replaced, kept visible during the rotation and hidden by OverDirection when it
    /// completes.
    /// </summary>
    private PlanetObject prevOpenTurret;

    public List<PlanetObject> turretList;

    public Transform weaponTrans;

    public Enemy previewEnemy;

    public ETURRET selectedTurretType;

    public Text previewInfoBeforeText;

    public Text previewInfoText;

    public Text levelText;

    [SerializeField]
    private SpriteRenderer planetSpriteRenderer;

    public void SetPlanetSkin(Sprite sprite)
    {
        planetSpriteRenderer.sprite = sprite;
    }

    public void OnTurret(ETURRET turretType)
    {
        if (!base.gameObject.activeSelf)
        {
            base.gameObject.SetActive(true);
        }

        if (!previewEnemy.gameObject.activeSelf)
        {
            previewEnemy.gameObject.SetActive(true);
        }

        foreach (var turret in turretList)
        {
            if (isFirst)
            {
                turret.CustomizeModeOff();
            }

            if (turretType == turret.myTurretType)
            {
                // Choosing the turret already shown skips the tween: firing restarts so the effect
                // replays, the enemy motion and text refresh, and the method returns.
                if (nowOpenTurret == turret)
                {
                    EnemyMoveType(turretType);
                    nowOpenTurret.FireStop();
                    nowOpenTurret.FireStart();
                    TurretInfo(nowOpenTurret);
                    return;
                }

                // Switching from LASER to DRILL, for example, leaves prev as the laser turret and
                // now as the drill turret.
                prevOpenTurret = nowOpenTurret;
                nowOpenTurret = turret;
                selectedTurretType = turret.myTurretType;
                if (nowOpenTurret != null)
                {
                    AudioManager.Instance.PlaySFX("ui_preview_on");
                    // The new turret starts offset and turned 180 degrees while weaponTrans turns
                    // to -180, so at the tween's end its net rotation is 0, matching the identity
                    // state OverDirection then sets.
                    nowOpenTurret.transform.localPosition = new Vector3(0f, -1.12f, 0f);
                    nowOpenTurret.transform.localRotation = Quaternion.Euler(0f, 0f, 180f);
                    nowOpenTurret.gameObject.SetActive(true);
                    nowOpenTurret.FireStart();
                }

                // Touch stays blocked until OverDirection runs; DOKill stops any rotation still in
                // progress so a quick second selection starts a fresh tween from the current
                // angle.
                UIManager.Instance.TouchBlockOn();
                weaponTrans.DOKill();
                weaponTrans.DOLocalRotateQuaternion(Quaternion.Euler(0f, 0f, -180f), 0.3f).OnComplete(delegate
                {
                    OverDirection();
                });
                // After the first call the loop stops at the match; the first call continues so
                // the remaining turrets are still customized off and hidden.
                if (!isFirst)
                {
                    break;
                }

                continue;
            }

            // Only the first call hides unselected turrets; later, visibility changes go through
            // OverDirection and OffTurret.
            if (isFirst)
            {
                turret.gameObject.SetActive(false);
            }
        }

        EnemyMoveType(turretType);
        TurretInfo(nowOpenTurret);
        if (!isFirst && nowOpenTurret != null)
        {
            nowOpenTurret.gameObject.SetActive(true);
            nowOpenTurret.FireStart();
        }

        if (isFirst)
        {
            isFirst = false;
        }
    }

    /// <summary>
    /// Sets the level label and the stat name, colour and value. level becomes the level minus one,
    /// so level 1 shows each formula's base value. Level 99 is shown as "Lv. Max".
    /// </summary>
    private void TurretInfo(PlanetObject turrObj)
    {
        int level = 1;
        if (turrObj != null)
        {
            level = PlayerInfo.Instance.GetMyTurretLevel(turrObj.myTurretType);
            levelText.text = ((level != 99) ? ("Lv. " + level) : "Lv. Max");
            level--;
        }

        StringBuilder stringBuilder = new StringBuilder();
        // The first switch chooses the label and its colour; the second computes the value.
        switch (turrObj.myTurretType)
        {
            case ETURRET.CROWDCONTROL:
            case ETURRET.ICEROAD:
            case ETURRET.AIRBOMB:
            case ETURRET.ALLKILL:
                // Cooldown-type stats shrink as level rises, each clamped by Mathf.Max to a floor.
                previewInfoBeforeText.text = "COOLTIME";
                previewInfoBeforeText.color = myColor.GetColor(64, 104, 159, byte.MaxValue);
                break;
            case ETURRET.AIRDOT:
            case ETURRET.GRAVITY:
                previewInfoBeforeText.text = "DURATION";
                previewInfoBeforeText.color = myColor.GetColor(75, 152, 57, byte.MaxValue);
                break;
            case ETURRET.FLYTRAP:
                previewInfoBeforeText.text = "SPEED";
                previewInfoBeforeText.color = myColor.GetColor(75, 152, 57, byte.MaxValue);
                break;
            default:
                previewInfoBeforeText.text = "ATK";
                previewInfoBeforeText.color = myColor.GetColor(201, 170, 63, byte.MaxValue);
                break;
        }

        float statValue = 0f;
        // A turret type with no case here leaves statValue at 0 and the value text empty.
        switch (turrObj.myTurretType)
        {
            case ETURRET.AIRBOMB:
                // Level 5 gives index 4 and 15 - 2 = 13.0; the floor of 8 applies from level 15
                // on.
                statValue = Mathf.Max(15f - level * 0.5f, 8f);
                stringBuilder.Append(statValue.ToString("F1"));
                break;
            case ETURRET.AIRDOT:
                // Level 6 gives 3 + 1.0 = 4.0; the cap of 6 applies from level 16.
                statValue = Mathf.Min(3f + level * 0.2f, 6f);
                stringBuilder.Append(statValue.ToString("F1"));
                break;
            case ETURRET.AIREXPLOSION:
                // Integer formulas are computed in int and stored as float; the (int) cast appends
                // them without a decimal part, so level 3 shows 30.
                statValue = 10 + level * 10;
                stringBuilder.Append((int)statValue);
                break;
            case ETURRET.ALLKILL:
                // Fixed at 30 for every level.
                statValue = 30f;
                stringBuilder.Append((int)statValue);
                break;
            case ETURRET.CROWDCONTROL:
                // Level 3 gives 6 - 0.25, shown as 5.750; the 2.5 floor applies from level 29.
                statValue = Mathf.Max(6f - level * 0.125f, 2.5f);
                stringBuilder.Append(statValue.ToString("F3"));
                break;
            case ETURRET.DRILL:
                statValue = 10 + level * 10;
                stringBuilder.Append((int)statValue);
                break;
            case ETURRET.FLYTRAP:
                // Level 5 shows 1.500; the cap of 3 applies from level 17.
                statValue = Mathf.Min(1f + level * 0.125f, 3f);
                stringBuilder.Append(statValue.ToString("F3"));
                break;
            case ETURRET.GRAVITY:
                // Level 5 gives 4 + 1 = 5.0; the cap of 10 applies from level 25.
                statValue = Mathf.Min(4f + level * 0.25f, 10f);
                stringBuilder.Append(statValue.ToString("F1"));
                break;
            case ETURRET.GUIDED_MULTIPLE:
                // Evaluates as 2 + level / 2, so level 4 (index 3) shows 3.5.
                statValue = 2f + level * 1f / 2f;
                stringBuilder.Append(statValue.ToString("F1"));
                break;
            case ETURRET.GUIDED_SINGLE:
                statValue = 20 + level * 10;
                stringBuilder.Append((int)statValue);
                break;
            case ETURRET.ICEROAD:
                // Level 6 shows 2.5; the 1.2 floor applies from level 19.
                statValue = Mathf.Max(3f - level * 0.1f, 1.2f);
                stringBuilder.Append(statValue.ToString("F1"));
                break;
            case ETURRET.LASER:
                statValue = 10 + level * 2;
                stringBuilder.Append((int)statValue);
                break;
            case ETURRET.NORMAL_MULTIPLE:
                statValue = 3 + level;
                stringBuilder.Append((int)statValue);
                break;
            case ETURRET.NORMAL_SINGLE:
                statValue = 10 + level;
                stringBuilder.Append((int)statValue);
                break;
            case ETURRET.PASS:
                statValue = 70 + level * 70;
                stringBuilder.Append((int)statValue);
                break;
            case ETURRET.PERCENT:
                statValue = 5 + level;
                stringBuilder.Append((int)statValue);
                break;
            case ETURRET.SHOVE:
                statValue = 10 + level * 5;
                stringBuilder.Append((int)statValue);
                break;
            case ETURRET.SMITE:
                statValue = 100 + level * 100;
                stringBuilder.Append((int)statValue);
                break;
            case ETURRET.SPLASH:
                statValue = 10 + level * 2;
                stringBuilder.Append((int)statValue);
                break;
            case ETURRET.Y:
                // Level 3 gives 5 + 2.6 = 7.6.
                statValue = 5f + level * 1.3f;
                stringBuilder.Append(statValue.ToString("F1"));
                break;
            case ETURRET.FLAMETHROWER:
                statValue = 40f + level * 10f;
                stringBuilder.Append((int)statValue);
                break;
            case ETURRET.MINE:
                statValue = 120 + level * 80;
                stringBuilder.Append((int)statValue);
                break;
            case ETURRET.ROTATELASER:
                statValue = 80 + level * 75;
                stringBuilder.Append((int)statValue);
                break;
            case ETURRET.BOOMERANG:
                statValue = 60 + level * 45;
                stringBuilder.Append((int)statValue);
                break;
            case ETURRET.BUFF:
                // Level 2 shows "35% UP".
                statValue = 30 + level * 5;
                stringBuilder.Append((int)statValue);
                stringBuilder.Append("% UP");
                break;
            case ETURRET.FIREWORK:
                statValue = 90 + level * 60;
                stringBuilder.Append((int)statValue);
                break;
        }

        previewInfoText.text = stringBuilder.ToString();
    }

    /// <summary>
    /// Maps the turret type to a preview enemy motion; types not listed, such as NORMAL_SINGLE,
    /// SMITE and SPLASH, stop the enemy.
    /// </summary>
    private void EnemyMoveType(ETURRET turretType)
    {
        switch (turretType)
        {
            case ETURRET.GUIDED_SINGLE:
            case ETURRET.CROWDCONTROL:
            case ETURRET.LASER:
            case ETURRET.GUIDED_MULTIPLE:
            case ETURRET.ICEROAD:
            case ETURRET.GRAVITY:
            case ETURRET.Y:
            case ETURRET.AIRDOT:
            case ETURRET.FLYTRAP:
            case ETURRET.MINE:
            case ETURRET.FLAMETHROWER:
            case ETURRET.ROTATELASER:
                previewEnemy.StartPreviewMove();
                break;
            case ETURRET.DRILL:
            case ETURRET.SHOVE:
                previewEnemy.StartPreviewMoveVertical();
                break;
            default:
                previewEnemy.StopPreviewMove();
                break;
        }
    }

    /// <summary>
    /// Runs as the rotation tween's completion callback.
    /// </summary>
    private void OverDirection()
    {
        if (prevOpenTurret != null)
        {
            prevOpenTurret.gameObject.SetActive(false);
        }

        if (nowOpenTurret)
        {
            nowOpenTurret.transform.localPosition = Vector3.zero;
            nowOpenTurret.transform.localRotation = Quaternion.identity;
            // Resetting weaponTrans along with the turret returns both to their rest pose after
            // the -180 turn.
            weaponTrans.localRotation = Quaternion.identity;
        }

        UIManager.Instance.TouchBlockOff();
    }

    /// <summary>
    /// Restarts firing and rereads the level through TurretInfo, so the text reflects a
    /// just-applied upgrade.
    /// </summary>
    public void RefreshAfterUpgrade()
    {
        if (!nowOpenTurret.gameObject.activeSelf)
        {
            nowOpenTurret.gameObject.SetActive(true);
        }

        nowOpenTurret.FireStop();
        nowOpenTurret.FireStart();
        TurretInfo(nowOpenTurret);
    }

    /// <summary>
    /// Also releases the touch block, so closing the preview does not leave input blocked.
    /// </summary>
    public void OffTurret()
    {
        if (nowOpenTurret != null)
        {
            nowOpenTurret.gameObject.SetActive(false);
        }

        nowOpenTurret = null;
        UIManager.Instance.TouchBlockOff();
    }
}
