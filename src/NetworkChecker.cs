/*
 * True whenever Unity reports carrier or local-area reachability; no connection is actually
 * tested.
 */
using UnityEngine;

public static class NetworkChecker
{
    public static bool InternetIsReachable()
    {
        return Application.internetReachability != NetworkReachability.NotReachable;
    }
}
