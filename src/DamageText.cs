using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pooled damage number ("DamageText" pool): shows the damage, rises a little, then deactivates,
/// which returns it to the pool.
/// </summary>
public class DamageText : MonoBehaviour
{
    private Text text;

    private void Awake()
    {
        text = GetComponentInChildren<Text>();
    }

    public void SetText(float damage)
    {
        // A reused text drops the tween of its last use, so that tween cannot hide it early.
        transform.DOKill();

        text.text = Mathf.RoundToInt(damage).ToString();

        transform.DOMoveY(0.5f, 0.5f).SetRelative(true).OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
    }
}
