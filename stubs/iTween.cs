// Small working replacement of the iTween tweening plug-in, written from its callers: Hash, and MoveTo with position, time or speed, oncomplete and oncompletetarget (linear motion on scaled time).
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public Vector3 from, to;
    public float time, speed, elapsed;
    public bool bySpeed, running;
    public string oncomplete;
    public GameObject oncompletetarget;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        foreach (var old in target.GetComponents<iTween>()) Destroy(old);
        var tween = target.AddComponent<iTween>();
        var position = Get(args, "position");
        tween.to = position is Vector2 v2 ? (Vector3)v2 : position is Vector3 v3 ? v3 : target.transform.position;
        var time = Get(args, "time");
        var speed = Get(args, "speed");
        if (time == null && speed != null) { tween.bySpeed = true; tween.speed = Convert.ToSingle(speed); }
        else tween.time = time == null ? 1f : Convert.ToSingle(time);
        tween.oncomplete = Get(args, "oncomplete") as string;
        tween.oncompletetarget = Get(args, "oncompletetarget") as GameObject ?? target;
    }

    // Keys are read without regard to case ("onCompleteTarget" = "oncompletetarget").
    static object Get(Hashtable args, string key)
    {
        foreach (DictionaryEntry e in args)
            if (e.Key is string s && string.Equals(s, key, StringComparison.OrdinalIgnoreCase)) return e.Value;
        return null;
    }

    void Update()
    {
        if (!running)
        {
            // The start point (and, for "speed", the duration) is taken when the tween begins, as iTween does.
            running = true;
            from = transform.position;
            if (bySpeed)
            {
                float distance = Vector3.Distance(from, to);
                time = distance == 0 ? 0 : distance / speed;
            }
        }
        elapsed += Time.deltaTime;
        if (elapsed < time - 1e-5f)
        {
            transform.position = Vector3.Lerp(from, to, elapsed / time);
            return;
        }
        transform.position = to;
        Destroy(this);
        if (!string.IsNullOrEmpty(oncomplete) && oncompletetarget != null) oncompletetarget.SendMessage(oncomplete);
    }
}
