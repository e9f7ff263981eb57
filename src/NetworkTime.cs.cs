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
	/// The date string has no zero padding, so 2024-1-11 and 2024-11-1 both give "2024111".
	/// </summary>
	public void Star ()
    {
        mothstr = System.DateTime.Now.Year.ToString() +
                System.DateTime.Now.Month.ToString() +
                System.DateTime.Now.Day.ToString();
        tm.Chongzhi(mothstr);

        GameManager._instance.time_str = mothstr;
    }

    IEnumerator GetTime()
    {
        WWW www = new WWW("http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1");
        // The request's response is not used. The date comes from the local clock once it
        // finishes.
        yield return new WaitUntil(() => www.isDone);
        mothstr = System.DateTime.Now.Year.ToString() +
                System.DateTime.Now.Month.ToString() +
                System.DateTime.Now.Day.ToString();
        tm.Chongzhi(mothstr);

        GameManager._instance.time_str = mothstr;

        StopCoroutine("GetTime");
    }
}
