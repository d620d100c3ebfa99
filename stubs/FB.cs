// Stand-in for the Facebook SDK's FB class, a sign-in service that is not rebuilt here: a login
// always succeeds and calls back; an app request is kept in Requests and calls back. Nothing is
// sent to any host.
using System;
using System.Collections.Generic;

public class FBResult
{
    public string Text;
}

public static class FB
{
    public static readonly List<string> Requests = new List<string>();

    public static bool IsLoggedIn { get; private set; }

    public static void Login(string permissions, Action<FBResult> callback)
    {
        IsLoggedIn = true;
        callback(new FBResult { Text = permissions });
    }

    public static void LogOut()
    {
        IsLoggedIn = false;
    }

    public static void AppRequest(string message, string title, Action<FBResult> callback)
    {
        Requests.Add(message);
        callback(new FBResult { Text = title });
    }
}
