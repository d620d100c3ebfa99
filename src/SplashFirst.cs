using UnityEngine;

public class SplashFirst : MonoBehaviour
{
    public static bool CheckForInternetConnection()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
