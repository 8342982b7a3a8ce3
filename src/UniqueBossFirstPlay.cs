/*
 * Plays a one-off boss intro animation on enable, choosing the "NoADS" or "ADS" state from the
 * player's isRemoveAds flag. Once that state has played through, it calls
 * UIManager.FirstPlayAfterStart and deactivates itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UniqueBossFirstPlay : MonoBehaviour
{
    Animator anim;

    // Use this for initialization
    void Awake()
    {
        anim = GetComponent<Animator>();
    }

    private void OnEnable()
    {
        StartCoroutine(AnimAutoInActive());

        if (PlayerInfo.Instance.myData.isRemoveAds)
        {

            anim.Play("NoADS");
        }
        else
        {

            anim.Play("ADS");
        }
      
        AudioManager.Instance.PlaySFX("boss_spawn");
       
    }
    IEnumerator AnimAutoInActive()
    {
        // Waits one frame so the state started by anim.Play is the one being read.
        yield return null;

        while (true)
        {
            AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
            // Deactivating the object also stops this coroutine.
            if (info.normalizedTime >= 1.0f)
            {
                UIManager.Instance.FirstPlayAfterStart();

                gameObject.SetActive(false);
            }
            yield return null;
        }
    }

    public void PlaySound()
    {
        AudioManager.Instance.PlaySFX("boss_laugh");
    }

    public void EyeOpenSound()
    {
        AudioManager.Instance.PlaySFX("boss_eye_open");
    }
}
