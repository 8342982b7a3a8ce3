/*
 * Fills the red-pack popup: on each enable it sets the mine, flameThrower and podLaser rows from
 * PlayerInfo's saved ownership and levels. It then starts the same 0.1 s countdown to
 * redHotTimeEndTime that RedPackHotTimeIcon uses. The rows follow the InAppBuyHelper pattern:
 * owned shows Upgrade with the current level and that level plus five, and unowned shows Get.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RedPackHotTimePopup : MonoBehaviour
{
    [SerializeField]
    private Text endTime;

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
    /// Copied from PlayerInfo once per enable, so a change to the end time while the popup is open
    /// is not seen until it is reopened.
    /// </summary>
    private System.DateTime endDateTime;

    System.Text.StringBuilder sb = new System.Text.StringBuilder();

    void OnEnable()
    {
        // Rows are filled once per enable and do not update while the popup stays open.
        TextRefresh();
        endDateTime = PlayerInfo.Instance.redHotTimeEndTime;
        StartCoroutine(UpdateCoroutine());
    }

    void TextRefresh()
    {
        int tempLevel = 1;

        //-------------------地雷
        if (PlayerInfo.Instance.myData.mine_IsHave)
        {
            mineUpgrade.SetActive(true);
            mineGet.SetActive(false);

            tempLevel = PlayerInfo.Instance.myData.mine_Level;
            mineLevelText.text = "Lv. " + tempLevel;

            // Raw levels with no 99 rule: mine level 8 shows "Lv. 8" and next "Lv. 13".
            tempLevel += 5;
            mineNextText.text = "Lv. " + tempLevel;
        }
        else
        {
            // Unowned rows show only Get and leave their level labels as they were.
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

    /// <summary>
    /// Waits 0.1 s before the first update, so the label keeps its inspector text briefly after the
    /// popup is enabled.
    /// </summary>
    IEnumerator UpdateCoroutine()
    {
        var wait = new WaitForSeconds(0.1f);
        yield return wait;
        while (true)
        {
            var time = endDateTime.Subtract(System.DateTime.Now);
            if (time.TotalSeconds > 0)
            {
                sb.Length = 0;
                sb.Append(time.Hours.ToString("D2"));
                sb.Append(":");
                sb.Append(time.Minutes.ToString("D2"));
                sb.Append(":");
                sb.Append(time.Seconds.ToString("D2"));
                endTime.text = sb.ToString();
            }
            else
            {
                // At or past the end time the label is pinned to zeros and the loop exits, so the
                // countdown does not restart until the object is enabled again.
                endTime.text = "00:00:00";
                break;
            }
            yield return wait;
        }
    }
}
