using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// While enabled, its Text swaps between its own colour and blinkColor every blinkInterval
/// seconds of real time. Reset puts the text's own colour back.
/// </summary>
public class BlinkColorText : MonoBehaviour
{
    [SerializeField]
    private Color blinkColor = Color.white;

    [SerializeField]
    private float blinkInterval = 0.3f;

    private Text text;
    private Color originColor;
    private float blinkTime;
    private bool isBlinkColor;

    /// <summary>
    /// Reset can come before this object was ever active, so the Text and its colour are taken on
    /// first use rather than in Awake.
    /// </summary>
    private void Init()
    {
        if (text == null)
        {
            text = GetComponent<Text>();
            originColor = text.color;
        }
    }

    private void Update()
    {
        Init();

        blinkTime += Time.unscaledDeltaTime;
        if (blinkTime >= blinkInterval)
        {
            blinkTime -= blinkInterval;
            isBlinkColor = !isBlinkColor;
            text.color = isBlinkColor ? blinkColor : originColor;
        }
    }

    public void Reset()
    {
        Init();

        blinkTime = 0f;
        isBlinkColor = false;
        text.color = originColor;
    }
}
