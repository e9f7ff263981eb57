/*
 * Asks the Android PackageManager whether the com.taptap package is installed; getPackageInfo
 * throws when the package is absent, and the catch turns that into false.
 */
using System;
using UnityEngine;

public class TapTap : MonoBehaviour
{
    public bool Gengxin()
    {
        bool _bool = false;
        AndroidJavaObject up = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject pm = up.Call<AndroidJavaObject>("getPackageManager");
        try
        {
            if (pm.Call<AndroidJavaObject>("getPackageInfo", "com.taptap", 0) != null)
            {
                _bool = true;
            }
        }
        catch (Exception)
        {
            _bool = false;
        }
        return _bool;
    }
}
