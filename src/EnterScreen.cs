/*
 * Goes straight to the Menu scene when offline, or when online and already logged in to Facebook;
 * otherwise the scene stays.
 */
using UnityEngine;

public class EnterScreen : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        if((SplashFirst.CheckForInternetConnection() && FB.IsLoggedIn) || (!SplashFirst.CheckForInternetConnection()))
        {
            Application.LoadLevel("Menu");
        }
    }
}
