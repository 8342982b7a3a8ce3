using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;

public class FaceBookManager : MonoBehaviour
{

    public static FaceBookManager Instance;

    // Awake function from Unity's MonoBehavior
    void Awake()
    {
      
        if (!FB.IsInitialized)
        {
            // OnHideUnity pauses the game while the SDK shows its own UI over it.
            FB.Init(InitCallback, OnHideUnity);
        }
        else
        {
            // Already initialized, signal an app activation App Event
            FB.ActivateApp();
        }

        // Kept across scene loads so Instance stays valid.
        DontDestroyOnLoad(gameObject);

        Instance = this;
    }

    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            // Signal an app activation App Event
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // Pause the game - we will need to hide
            Time.timeScale = 0;
        }
        else
        {
            // Resume the game - we're getting focus again
            Time.timeScale = 1;
        }
    }

    public void LogEvent(string eventName , double revenue )
    {
        var purchaseParams = new Dictionary<string, object>();
        // Revenue is always reported in USD, whatever currency the purchase used.
        purchaseParams[AppEventParameterName.Currency] = "USD";
        // Revenue is narrowed to float, which the SDK call takes for the value sum.
        FB.LogAppEvent(eventName, (float)revenue, purchaseParams);
    }
}
