/*
 * On each enable hides both objects, then shows exactly one: ytObj when Random.value is at most
 * 0.5, otherwise faceObj.
 */
using UnityEngine;

public class ScoreUI : MonoBehaviour
{
    [SerializeField]
    private GameObject ytObj;
    [SerializeField]
    private GameObject faceObj;

    void OnEnable()
    {
        ytObj.SetActive(false);
        faceObj.SetActive(false);
        if (Random.value <= 0.5f)
            ytObj.SetActive(true);
        else
            faceObj.SetActive(true);
    }

}
