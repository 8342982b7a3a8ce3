/*
 * Shows a countdown to PlayerInfo's red hot-time end as HH:MM:SS, updated every 0.1 s by a
 * coroutine started on each enable until the time runs out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RedPackHotTimeIcon : MonoBehaviour
{
    [SerializeField]
    private Text endTime;

    [SerializeField]
    private Transform iconTrans;
    [SerializeField]
    private Transform iconOutTrans;

    private System.DateTime endDateTime;

    System.Text.StringBuilder sb = new System.Text.StringBuilder();

    void OnEnable()
    {
        endDateTime = PlayerInfo.Instance.redHotTimeEndTime;
        StartCoroutine(UpdateCoroutine());
    }

    IEnumerator UpdateCoroutine()
    {
        var wait = new WaitForSeconds(0.1f);
        yield return wait;
        while (true)
        {
            // The remaining time is measured against the local clock, so the stored end time is
            // read as local time.
            var time = endDateTime.Subtract(System.DateTime.Now);
            if (time.TotalSeconds > 0)
            {
                sb.Length = 0;
                // TimeSpan.Hours drops whole days, so 1 day 2 h 3 min 4 s remaining shows
                // "02:03:04".
                sb.Append(time.Hours.ToString("D2"));
                sb.Append(":");
                sb.Append(time.Minutes.ToString("D2"));
                sb.Append(":");
                sb.Append(time.Seconds.ToString("D2"));
                endTime.text = sb.ToString();
            }
            else
            {
                endTime.text = "00:00:00";
                break;
            }
            yield return wait;
        }
    }
}
