/*
 * Deactivates itself once the child animator's current state has played almost twice through,
 * checked every frame after enabling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WarningEnemyPattern : MonoBehaviour

{
    Animator anim;
    // Use this for initialization
    void Awake()
    {
        anim = GetComponentInChildren<Animator>();
    }
    private void OnEnable()
    {
        StartCoroutine(AutoInActive());
    }
    IEnumerator AutoInActive()
    {
        // Skips one frame so the animator reports the state entered on enable.
        yield return null;

        while (true)
        {
            AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
            if (info.normalizedTime >= 1.95f)
            {
                break;
            }
            yield return null;
        }

        gameObject.SetActive(false);
    }
}
