using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The in-game bar at the top: the waves' progress toward the unique boss, then the boss's HP
/// over its HP bottom.
/// </summary>
public class BossFollowBar : MonoBehaviour
{
    [SerializeField]
    private Image fillImage;

    /// <summary>
    /// Background shown under the bar only while it shows the boss's HP.
    /// </summary>
    [SerializeField]
    private GameObject hpBottomObj;

    public void SetFillAmount(float amount)
    {
        fillImage.fillAmount = amount;
    }

    public void HpBottomOn()
    {
        // Called every frame while the boss lives.
        if (!hpBottomObj.activeSelf)
            hpBottomObj.SetActive(true);
    }

    public void HpBottomOff()
    {
        hpBottomObj.SetActive(false);
    }
}
