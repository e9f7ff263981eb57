/*
 * Keeps a list of task records, builds one TaskItem row per task under a container, and tracks
 * progress on each task. taskxiechen raises ob on fixed list slots for a given item type and sets
 * state to 1 once ob reaches obmax. StateShow then refills the existing rows so state-1 tasks come
 * first, then state 0, then state 2. Chongzhi zeroes the tasks listed in taskczlist when
 * GameManager's time_str parses lower than the value passed in. A coroutine started in Start
 * checks every second whether tishi should be shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TaskManager : MonoBehaviour
{
    /// <summary>
    /// Addressed by position: taskxiechen uses slots 3 to 14 directly, so the order of this list
    /// decides which tasks each item type advances.
    /// </summary>
    public List<task> tasklist;
    public GameObject taskitem;
    public Transform taskcos;
    /// <summary>
    /// Positions in tasklist, not task ids, that Chongzhi resets; a duplicate entry just resets the
    /// same task twice.
    /// </summary>
    public List<int> taskczlist;

    /// <summary>
    /// Toggled by the Show coroutine; it stays active while any task has ob at or above obmax and a
    /// state other than 2.
    /// </summary>
    public GameObject tishi;
    // Start is called before the first frame update
    void Start()
    {
        // One row per task, in list order; StateShow later reuses these rows by child index and
        // creates none.
        for (int i = 0; i < tasklist.Count; i++)
        {
            TaskItem t = Instantiate(taskitem).GetComponent<TaskItem>();
            // Passing false keeps the prefab's local layout, so the container can arrange the row.
            t.transform.SetParent(taskcos, false);
            // Instantiate keeps the template's active flag, so each clone is switched on here.
            t.gameObject.SetActive(true);
            t.Show(tasklist[i].id);
        }
        // Starts the private Show coroutine by name; it loops until the object is destroyed.
        StartCoroutine("Show");
    }
    /// <summary>
    /// 根据状态显示
    /// </summary>
    public void StateShow()
    {
        // a, b and c count the tasks placed from states 1, 0 and 2, and give the next child index
        // within each group.
        int a = 0;
        int b = 0;
        int c = 0;
        // With one row or none, nothing is reordered.
        if(taskcos.childCount > 1)
        {
            for (int i = 0; i < tasklist.Count; i++)
            {
                if(tasklist[i].state == 1)
                {
                    // State-1 tasks fill rows 0 to a-1.
                    taskcos.GetChild(a).GetComponent<TaskItem>().Show(tasklist[i].id);
                    a++;
                }
            }

            for (int i = 0; i < tasklist.Count; i++)
            {
                if (tasklist[i].state == 0)
                {
                    // State-0 tasks follow, starting at row a.
                    taskcos.GetChild(a+b).GetComponent<TaskItem>().Show(tasklist[i].id);
                    b++;
                }
            }

            // b becomes the row where state-2 tasks begin; e.g. 2 state-1 tasks and 5 state-0
            // tasks put the first state-2 task at row 7.
            b = a + b;
            for (int i = 0; i < tasklist.Count; i++)
            {
                if (tasklist[i].state == 2)
                {
                    taskcos.GetChild(b + c).GetComponent<TaskItem>().Show(tasklist[i].id);
                    c++;
                }
            }
        }

    }
    /// <summary>
    /// 隔天更新
    /// </summary>
    /// <param name="_time"></param>
    public void Chongzhi(string _time)
    {
        // An empty or null argument becomes "0", so the reset then runs only if time_str parses
        // below zero.
        if (_time == "" || _time == null)
        {
            _time = "0";
        }
        // Both strings are parsed as integers; the reset runs when the stored value is smaller,
        // e.g. stored 5 and passed 6.
        if (int.Parse(GameManager._instance.time_str )< int.Parse(_time))
        {
            task t = tasklist[0];
            for (int i = 0; i < taskczlist.Count; i++)
            {
                // Each listed task gets ob, ab and state set back to 0.
                t = tasklist[taskczlist[i]];
                t.ob = 0;
                t.ab = 0;
                t.state = 0;
                tasklist[taskczlist[i]] = t;
            }
        }
    }
    private IEnumerator Show()
    {
        while (true)
        {
            // The wait comes first, so the first check happens one second after Start and then
            // once a second.
            yield return new WaitForSeconds(1f);
            // Hidden first and shown again if any task qualifies, so it stays on only while at
            // least one does.
            tishi.SetActive(false);
            for (int i = 0; i < tasklist.Count; i++)
            {
                if (tasklist[i].ob >= tasklist[i].obmax && tasklist[i].state != 2)
                {
                    tishi.SetActive(true);
                }
            }
        }
    }

    
   
    /// <summary>
    /// Advances three fixed tasks per item type: 1 uses slots 3 to 5, 5 uses 6 to 8, 6 uses 9 to 11
    /// and 3 uses 12 to 14; 2, 4 and any other value change nothing. Only tasks still in state 0
    /// count, e.g. a task with obmax 3 reaches state 1 on the third call and is skipped after that.
    /// </summary>
    public void taskxiechen(int _type)
    {
        task t = tasklist[0];
        switch (_type)
        {
            case 1://喜饼
                if (tasklist[3].state == 0)
                {
                    t = tasklist[3];
                    t.ob++;
                    // State 1 is set once here; later calls skip this task because its state is no
                    // longer 0.
                    if(t.ob >= t.obmax)
                    {
                        t.state = 1;
                    }
                    tasklist[3] = t;
                }
                if (tasklist[4].state == 0)
                {
                    t = tasklist[4];
                    t.ob++;
                    if (t.ob >= t.obmax)
                    {
                        t.state = 1;
                    }
                    tasklist[4] = t;
                }
                if (tasklist[5].state == 0)
                {
                    t = tasklist[5];
                    t.ob++;
                    if (t.ob >= t.obmax)
                    {
                        t.state = 1;
                    }
                    tasklist[5] = t;
                }
                break;
            case 5://蛋糕
                if (tasklist[6].state == 0)
                {
                    t = tasklist[6];
                    t.ob++;
                    if (t.ob >= t.obmax)
                    {
                        t.state = 1;
                    }
                    tasklist[6] = t;
                }
                if (tasklist[7].state == 0)
                {
                    t = tasklist[7];
                    t.ob++;
                    if (t.ob >= t.obmax)
                    {
                        t.state = 1;
                    }
                    tasklist[7] = t;
                }
                if (tasklist[8].state == 0)
                {
                    t = tasklist[8];
                    t.ob++;
                    if (t.ob >= t.obmax)
                    {
                        t.state = 1;
                    }
                    tasklist[8] = t;
                }
                break;
            case 6://面包
                if (tasklist[9].state == 0)
                {
                    t = tasklist[9];
                    t.ob++;
                    if (t.ob >= t.obmax)
                    {
                        t.state = 1;
                    }
                    tasklist[9] = t;
                }
                if (tasklist[10].state == 0)
                {
                    t = tasklist[10];
                    t.ob++;
                    if (t.ob >= t.obmax)
                    {
                        t.state = 1;
                    }
                    tasklist[10] = t;
                }
                if (tasklist[11].state == 0)
                {
                    t = tasklist[11];
                    t.ob++;
                    if (t.ob >= t.obmax)
                    {
                        t.state = 1;
                    }
                    tasklist[11] = t;
                }
                break;
            case 3://果盒
                if (tasklist[12].state == 0)
                {
                    t = tasklist[12];
                    t.ob++;
                    if (t.ob >= t.obmax)
                    {
                        t.state = 1;
                    }
                    tasklist[12] = t;
                }
                if (tasklist[13].state == 0)
                {
                    t = tasklist[13];
                    t.ob++;
                    if (t.ob >= t.obmax)
                    {
                        t.state = 1;
                    }
                    tasklist[13] = t;
                }
                if (tasklist[14].state == 0)
                {
                    t = tasklist[14];
                    t.ob++;
                    if (t.ob >= t.obmax)
                    {
                        t.state = 1;
                    }
                    tasklist[14] = t;
                }
                break;
            case 2:
            case 4:
                break;
        }
    }
}

/// <summary>
/// Serializable, so tasklist can be edited in the inspector. In the code above, ob counts toward
/// obmax, ab is only reset, and state takes 0, 1 and 2 in the order StateShow uses.
/// </summary>
[System.Serializable]
public class task
{
    public int id;//id
    public string taskname;//名字
    public string taskbase;//信息
    public string taskreward;//奖励
    public int ob;//值
    public int obmax;//值
    public int ab;//值
    public int abmax;//值
    public int state;//状态
}
