/*
 * Exposes the same static AlviRo and pay entry points with empty bodies: the order methods only
 * log their message through Unity's Debug.Log, the queries return false or string.Empty, and the
 * rest do nothing.
 */
using UnityEngine;

public class XCocosPlayPlugin : MonoBehaviour {

    public static void ShowAliPayOrder(string message)
    {
        Debug.Log("message :" + message);
    }

    public static void ShowUnionPayOrder(string message)
    {
        Debug.Log("message :" + message);
    }

    public static void InitAlviRo()
    {

    }

    public static void OpenAlviRoLogin()
    {

    }

    public static void OpenAlviRoLogout()
    {

    }

    public static bool IsAlviRoLogin()
    {
        return false;
    }

    public static string GetAlviRoLoginToken()
    {
        return string.Empty;
    }

    public static string GetAlviRoMID()
    {
        return string.Empty;
    }

    public static void OpenAlviRoPay(float Money, string ProductInfo, string CPInfo)
    {

    }

    public static bool IsAlviRoCancel()
    {
        return false;
    }
}
