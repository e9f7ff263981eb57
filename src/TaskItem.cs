/*
 * Renders and drives one task row, reading the task at index id in tm.tasklist. Show(int) binds
 * the id and caches its texts, and Show() redraws progress and the button. Btn_down grants the
 * reward or, for ids 1 and 2, starts a rewarded video, and Choss counts one step of progress for
 * those two ids. Task entries are copied out, changed and written back to the list.
 */
using UnityEngine;
using UnityEngine.UI;

public class TaskItem : MonoBehaviour
{
    public Text tasknameTxt, taskbaseTxt, taskrewardTxt, btnTxt;
    public GameObject btn;
    public int id;
    string taskbase;
    string taskname;

    public TaskManager tm;
    public void Show(int _id)
    {
        id = _id;
        btn.GetComponent<Button>().interactable = true;
        taskname = tm.tasklist[id].taskname;
        taskbase = tm.tasklist[id].taskbase;
        if (id == 1)
        {
            // The reward scales with money: 20000 gives 4000, and anything under 5000 gives the
            // 1000 floor. Btn_down recomputes it at claim time, so it can differ from the text
            // shown here.
            taskrewardTxt.text = "奖励:" + Mathf.Max(GameManager._instance.money / 5, 1000) + "金币";
        }
        else
            taskrewardTxt.text = "奖励:" + tm.tasklist[id].taskreward;
        Show();
    }
    public void Show()
    {
        if(tm.tasklist[id].abmax==1)
            tasknameTxt.text = taskname;
        else
            tasknameTxt.text = taskname+"("+ tm.tasklist[id].ab+"/"+ tm.tasklist[id].abmax+")";
        taskbaseTxt.text = taskbase+ "(" + tm.tasklist[id].ob+"/"+ tm.tasklist[id].obmax+")";
        // The button appears once either counter reaches its maximum, and state 2 then disables
        // it. Below that, only ids 1 and 2 keep a button, which starts a video.
        if ( tm.tasklist[id].ob>= tm.tasklist[id].obmax|| tm.tasklist[id].ab >= tm.tasklist[id].abmax)
        {
            btn.SetActive(true);
            btnTxt.text = "领取";
            if (tm.tasklist[id].state == 2)
            {
                btn.GetComponent<Button>().interactable = false;
                btnTxt.text = "已完成";
            }
        }
        else
        {
            if (id == 1 || id == 2)
            {
                btn.SetActive(true);
                btnTxt.text = "观看";
            }
            else btn.SetActive(false);
        }
    }

    public void Btn_down()
    {
        if (tm.tasklist[id].ob >= tm.tasklist[id].obmax)
        {
            switch (id)
            {
                case 0:
                    GameManager._instance.Moneychange(500);
                    break;
                case 1:
                    GameManager._instance.Moneychange(Mathf.Max(GameManager._instance.money / 5, 1000));
                    break;
                case 2:
                    GameManager._instance.Starschange(8);
                    break;
                // Ids 3 to 14 each call Chenhaoadd with id minus one.
                case 3:
                    ChenhaoManager._in.Chenhaoadd(2);
                    break;
                case 4:
                    ChenhaoManager._in.Chenhaoadd(3);
                    break;
                case 5:
                    ChenhaoManager._in.Chenhaoadd(4);
                    break;
                case 6:
                    ChenhaoManager._in.Chenhaoadd(5);
                    break;
                case 7:
                    ChenhaoManager._in.Chenhaoadd(6);
                    break;
                case 8:
                    ChenhaoManager._in.Chenhaoadd(7);
                    break;
                case 9:
                    ChenhaoManager._in.Chenhaoadd(8);
                    break;
                case 10:
                    ChenhaoManager._in.Chenhaoadd(9);
                    break;
                case 11:
                    ChenhaoManager._in.Chenhaoadd(10);
                    break;
                case 12:
                    ChenhaoManager._in.Chenhaoadd(11);
                    break;
                case 13:
                    ChenhaoManager._in.Chenhaoadd(12);
                    break;
                case 14:
                    ChenhaoManager._in.Chenhaoadd(13);
                    break;
            }
            // The element is copied to a local and stored back at the end, which is what makes the
            // change stick if task is a value type.
            task _t = tm.tasklist[id];
            if (tm.tasklist[id].ob >= tm.tasklist[id].obmax)
            {
                // A claim consumes ob and adds one round: with abmax 3, the third claim sets state
                // 2, and earlier claims reset state to 0.
                _t.ab++;
                _t.ob = 0;
                if (tm.tasklist[id].ab >= tm.tasklist[id].abmax)
                {
                    _t.state = 2;
                }
                else
                {
                    _t.state = 0;
                }
            }
            tm.tasklist[id] = _t;
            Show();
        }
        else
        {
            if (id == 1 || id == 2)
            {
                UnityAdsHelper._instance.ShowRewardedVideo(1,this);
            }
            else
                btn.SetActive(false);
        }
    }
    /// <summary>
    /// For ids 1 and 2, advances ob by one and sets state 1 once ob reaches obmax; other ids only
    /// redraw.
    /// </summary>
    public void Choss()
    {
        switch (id)
        {
            case 1:
            case 2:
                {
                    task _t = tm.tasklist[id];
                    _t.ob++;
                    if (_t.ob >= _t.obmax)
                    {
                        _t.state = 1;
                    }
                    tm.tasklist[id] = _t;

                }
                break;
        }
        Show();
    }
}
