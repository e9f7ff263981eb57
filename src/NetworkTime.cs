/*
 * Stamps today's device date as a yyyyMMdd string, passes it to TaskManager.Chongzhi and stores it
 * on GameManager. The static _instance set in Awake lets other scripts reach Star.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class NetworkTime : MonoBehaviour
{
    public static NetworkTime _instance;
    public string mothstr;
    public TaskManager tm;

    void Awake ()
    {
        _instance = this;
    }

	/// <summary>
	/// The date string is zero-padded (yyyyMMdd), so later dates always compare greater.
	/// </summary>
	public void Star ()
    {
        mothstr = System.DateTime.Now.ToString("yyyyMMdd");
        tm.Chongzhi(mothstr);

        GameManager._instance.time_str = mothstr;
    }

    IEnumerator GetTime()
    {
        WWW www = new WWW("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1");
        // Checks once per frame until the request completes; the date below is then taken from the
        // device clock.
        yield return new WaitUntil(() => www.isDone);
        mothstr = System.DateTime.Now.ToString("yyyyMMdd");
        tm.Chongzhi(mothstr);

        GameManager._instance.time_str = mothstr;

        StopCoroutine("GetTime");
    }
}
