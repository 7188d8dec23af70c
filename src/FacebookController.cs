/*
 * Makes sure the Facebook SDK is initialized and the app is activated, both at startup and each
 * time the app returns from pause.
 */
using Facebook.Unity;
using UnityEngine;

public class FacebookController : MonoBehaviour
{

    void Awake()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            // Activation waits for the init callback, since that callback runs only once
            // initialization completes.
            FB.Init(delegate
            {
                Debug.Log("FB initialized on awake");
                FB.ActivateApp();
            });
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // A pauseStatus of false means the app is resuming; pausing does nothing.
        if (!pauseStatus)
        {
            if (FB.IsInitialized)
            {
                Debug.Log("FB activated on resume");
                FB.ActivateApp();
            }
            else
            {
                FB.Init(delegate
                {
                    Debug.Log("FB initialized on resume");
                    FB.ActivateApp();
                });
            }
        }
    }
}
