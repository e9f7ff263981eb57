/*
 * Drives the main screen: a clock advanced each frame, day and weekday rollover with random
 * weather, the nightly settlement, the challenge and survival texts, and the sliding panels.
 * Update runs TimeShow and then Chuxing every frame. Chuxing waits for a VehicleItem in vi whose
 * move flag is set, grows the loading text, then adds the trip time to the clock and picks which
 * panels to open at the destination. Panels open and close through UIMove, which snaps or tweens
 * with iTween depending on a setting; closing calls usually deactivate the panel 0.5 s later
 * through ObjSetActive. Other scripts reach this component through the static _instance set in
 * Awake, and its GameManager comes from the same GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

public class UiManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no duplicate check, so the last instance to wake is the one used.
    /// </summary>
    public static UiManager _instance;
    public Transform Left_pos;//左边方框移动的位置
    public Transform Left1_pos;
    public Transform Right_pos;
    public Transform Right1_pos;
    public Transform Up_pos;
    public Transform Down_pos;
    public Transform Middle_pos;
    public Transform Down1_pos;
    public GameObject Booth;
    public GameObject BoothSc;
    public GameObject Bag;
    public GameObject Map;
    public GameObject Store;
    public GameObject Btn1;
    public GameObject Btn2;
    public GameObject Btn3;
    public GameObject Yinhangobj;
    public GameObject Mianban;
    public GameObject Jiesuan;
    public GameObject Renwulan;
    public GameObject kaishijiemian;
    public GameObject Shezhimianban;
    public GameObject RencaiSc;
    public GameObject DealXinxi;
    public GameObject RenwuSc;
    public GameObject RenwuXinxi;
    public GameObject Chenhao;
    public GameObject Gongchang;
    /// <summary>
    /// Needs at least seven entries: 0 to 3 are moved on the start screen, and 4 to 6 are the slot
    /// buttons handled by Difficulty_choose.
    /// </summary>
    public List<GameObject> difbtnlist;

    public Text timetxt;
    /// <summary>
    /// Kept as a float; TimeShow adds to it each frame and Chuxing adds trip time.
    /// </summary>
    public float minutes;
    public int hours;
    public int day;
    /// <summary>
    /// Survival day count used in the fee formula; it goes up with day at midnight.
    /// </summary>
    public int scday;
    public int month;
    public int years;
    /// <summary>
    /// Weekday from 1 to 7, wrapped at midnight; Star and TimeShow map it to xingqitx.
    /// </summary>
    public int xinqi = 1;
    public string xingqitx;
    public string tianqi;
    public Text tianqitxt;
    public Text chenhaotxt;
    public Image timeimg;

    /// <summary>
    /// Needs at least five entries, because Renliubiandong overwrites slots 0 to 4.
    /// </summary>
    public List<int> rlllist;

    public BoothManager bm;
    /// <summary>
    /// Fetched from this same GameObject in Awake, so a GameManager must sit beside this component.
    /// </summary>
    GameManager gm;


    public GameObject LoadObj;
    public string wenben;
    public Text WenbenTxt;
    /// <summary>
    /// Number of characters of the text shown during a trip; VehicleItem sets it to 3, and Chuxing
    /// grows it until arrival at 7.
    /// </summary>
    public float wenbenindex;
    public Text chepiaotxt;
    public Text tiaozhantxt;
    public Text tiaozhanBtntxt;
    public VehicleItem vi;
    public Toggle tl;
    /// <summary>
    /// Daily survival fee, computed with the same formula in TiaozhanShow and TimeShow.
    /// </summary>
    private int scmoney;
    private void Awake()
    {
        _instance = this;
        gm = GetComponent<GameManager>();
    }
    void Update()
    {
        // The clock ticks first and the trip is handled second, so trip time is added after this
        // frame's tick.
        TimeShow();
        Chuxing();
    }
    /// <summary>
    /// 挑战
    /// </summary>
    /// <returns></returns>
    public bool TiaozhanShow(bool bo = true)
    {
        // A negative tiaozhanstate means no challenge is active, and then no challenge text is shown.
        if (gm.tiaozhanstate >= 0)
        {
            // With bo true, the active challenge loses one unit of time. When that reaches 0, the
            // settlement panel opens with 1 if money meets the target and 2 otherwise, and false
            // tells the caller to skip the normal daily panel.
            if (bo)
            {
                Tiaozhan t = gm.tiaozhanlist[gm.tiaozhanstate];
                t.time--;
                gm.tiaozhanlist[gm.tiaozhanstate] = t;

                if (t.time <= 0)
                {
                    if (gm.money >= t.money)
                    {
                        Jiesuan.GetComponent<Meirijiesuan>().Show(1);
                    }
                    else
                    {
                        Jiesuan.GetComponent<Meirijiesuan>().Show(2);
                    }
                    return false;
                }
            }
        }
        // Difficulty 1 shows the challenge index, the target and the time left; difficulty 2 shows
        // the survival fee; anything else clears the text.
        if (gm.difficulty == 1 && gm.tiaozhanstate >= 0)
        {
            tiaozhantxt.text = "挑战" + gm.tiaozhanstate +":资金达到" + gm.tiaozhanlist[gm.tiaozhanstate].money+ "金币" + "\n" +"剩余时间:" + gm.tiaozhanlist[gm.tiaozhanstate].time;

        }
        else if(gm.difficulty == 2)
        {

            // Fee is (60 + scday × 10) times (scday + 2) / 2, e.g. scday 0 gives 60 × 1 = 60 and
            // scday 4 gives 100 × 3 = 300; a factor that truncates to 0, possible only for
            // negative scday, is replaced by 1.
            scmoney =(60+ scday * 10) * ((scday + 2) / 2 == 0 ? 1 : (scday + 2) / 2);
            tiaozhantxt.text = "生存天数:" + scday + "\n 每日需缴纳金币:"+ scmoney + "\n" + "摊位价格:" + gm. beishu +"倍";
        }
        else
        {
            tiaozhantxt.text = "";
        }
        return true;
    }
    /// <summary>
    /// 难度选择
    /// </summary>
    /// <param name="_bo"></param>
    public void Difficulty_choose(int _bo)
    {
        // _bo is stored as cundangstate. Modes 0 and 1 spread buttons 0 to 3 outward and slide
        // buttons 4 to 6 into a column; mode 1 shows only some of those three. Mode 2 pulls 0 to 3
        // back inward and hides 4 to 6.
        gm.cundangstate = _bo;
        if(_bo == 0) 
        {
            UIMove(difbtnlist[0], kaishijiemian. transform.TransformPoint(new Vector2(0, 200)), 1.5f);
            UIMove(difbtnlist[1], kaishijiemian.transform.TransformPoint(new Vector2(-600, -120)), 1.5f);
            UIMove(difbtnlist[2], kaishijiemian.transform.TransformPoint(new Vector2(600, -120)), 1.5f);
            UIMove(difbtnlist[3], kaishijiemian.transform.TransformPoint(new Vector2(0, -190)), 1.5f);
            for (int i = 4; i < 7; i++)
            {
                difbtnlist[i].SetActive(true);
                difbtnlist[i].transform.localPosition = new Vector2(0, 40);
                // Targets are in kaishijiemian's local space: i = 4, 5 and 6 land at y 120, 40 and
                // -40, starting from local (0, 40).
                UIMove(difbtnlist[i], kaishijiemian.transform.TransformPoint(new Vector2(0, 40 - (i - 5) * 80)), 1.5f); 
            }
        }
        else if (_bo == 1)
        {
            UIMove(difbtnlist[0], kaishijiemian.transform.TransformPoint(new Vector2(0, 200)), 1.5f);
            UIMove(difbtnlist[1], kaishijiemian.transform.TransformPoint(new Vector2(-600, -120)), 1.5f);
            UIMove(difbtnlist[2], kaishijiemian.transform.TransformPoint(new Vector2(600, -120)), 1.5f);
            UIMove(difbtnlist[3], kaishijiemian.transform.TransformPoint(new Vector2(0, -190)), 1.5f);
            for (int i = 4; i < 7; i++)
            {
                // A button is shown only when CundangNum(i-4) returns true for slot 0, 1 or 2.
                if (SaveGame._instance.CundangNum(i-4))
                {
                    difbtnlist[i].SetActive(true);
                    difbtnlist[i].transform.localPosition = new Vector2(0, 40);
                    UIMove(difbtnlist[i], kaishijiemian.transform.TransformPoint(new Vector2(0, 40 - (i - 5) * 80)), 1.5f);
                }
                else difbtnlist[i].SetActive(false);
            }
        }
        else if (_bo == 2)
        {
            UIMove(difbtnlist[0], kaishijiemian.transform.TransformPoint(new Vector2(0, 115)), 1.5f);
            UIMove(difbtnlist[1], kaishijiemian.transform.TransformPoint(new Vector2(-170, -120)), 1.5f);
            UIMove(difbtnlist[2], kaishijiemian.transform.TransformPoint(new Vector2(170, -120)), 1.5f);
            UIMove(difbtnlist[3], kaishijiemian.transform.TransformPoint(new Vector2(0, -350)), 1.5f);
            for (int i = 4; i < 7; i++)
            {
                difbtnlist[i].SetActive(false);
                // Removing the iTween component stops any tween still running on the hidden
                // button.
                Destroy(difbtnlist[i].GetComponent<iTween>());
            }
        }
    }
    //游戏开始按钮
    public void Star( bool star)
    {
        // star true also adds and shows a title, and when tl is on it activates Newbieguide with
        // state 0. Both paths refresh the money, weekday and weather labels, reset rlllist and set
        // timeScale to 1, which resumes time after TimeShow's nightly pause.
        kaishijiemian.SetActive(false);
        if (star)
        {
            ChenhaoManager._in.Chenhaoadd(1, 3, true);
            ChenhaoManager._in.ChenhaoShow(1, false);
            if (tl.isOn)
            {
                Newbieguide._instance.gameObject.SetActive(true);
                Newbieguide._instance.state = 0;
            }

        }
        GameManager._instance.moneytxt.text = GameManager._instance.money.ToString();
        // Same mapping as the midnight rollover; a value outside 1 to 7 leaves xingqitx unchanged.
        switch (xinqi)
        {
            case 1:
                xingqitx = "星期一";
                break;
            case 2:
                xingqitx = "星期二";
                break;
            case 3:
                xingqitx = "星期三";
                break;
            case 4:
                xingqitx = "星期四";
                break;
            case 5:
                xingqitx = "星期五";
                break;
            case 6:
                xingqitx = "星期六";
                break;
            case 7:
                xingqitx = "星期日";
                break;
        }
        tianqitxt.text = tianqi;
        Renliubiandong();
        Time.timeScale = 1;
    }
    /// <summary>
    /// 出行
    /// </summary>
    public void Chuxing()
    {
        // vi is assigned by VehicleItem.Choose1 and stays assigned; move decides whether a trip is
        // in progress.
        if (vi)
        {
            if (vi.move)
            {
                // Grows by 2 per second of scaled time from 3, clamped to 9, and sets how many
                // characters of the string are shown; arrival fires at 7, about 2 s after
                // VehicleItem resets it to 3.
                wenbenindex = Mathf.Clamp(wenbenindex + 2f * Time.deltaTime, 3, 9);
                WenbenTxt.text = "加载中......".Substring(0, (int)wenbenindex);
                if (wenbenindex >= 7)
                {

                    // Travel time is added to the clock; minutes past 59 carry into the hour.
                    minutes += vi.time;
                    // Example: 50 minutes plus a 25-minute trip gives 75, so hours goes up by 1
                    // and minutes becomes 15.
                    hours += (int)minutes / 60;
                    minutes %= 60;
                    // Arrival is capped at 21:59, so the next hour tick reaches TimeShow's 22:00
                    // end-of-day check.
                    if (hours >= 22)
                    {
                        hours = 21;
                        minutes = 59;
                    }

                    bm.BoothCreat(0, vi.type);
                    // Types 0 to 4 call Guoke(true); VehicleItem calls Guoke(false) when the trip
                    // starts.
                    if (vi.type == 0 || vi.type == 1 || vi.type == 2 || vi.type == 3 || vi.type == 4)
                    {
                        gm.Guoke(true);
                    }

                    // Skipped when no handler is attached.
                    gm.myAction?.Invoke();
                    YonrenScManager._in.GuyuanShow();
                    // Type 6, or type 5 at 20:00 or later, opens the store and bag; type 7 toggles
                    // Yinhangobj and closes both; otherwise the store closes. Either vi.type or
                    // bm.type can trigger each case.
                    if (vi.type == 6 || bm.type == 6 || ((vi.type == 5 || bm.type == 5) && hours >= 20) )
                    {
                        Storeshow(true);
                        BagShow(true);
                    }
                    else if (vi.type == 7 || bm.type == 7)
                    {
                        Yinhangobj.SetActive(!Yinhangobj.activeSelf);
                        Storeshow(false);
                        BagShow(false);
                    }
                    else
                    {
                        Storeshow(false);
                    }
                    Boothshow(false);
                    BothScShow(false);
                    // Storeshow above also sets the buttons, so this later call decides: they
                    // return for every type except 5, 6 and 7.
                    if(vi.type != 6 && vi.type != 7 && vi.type != 5)
                    {
                        BtnShow(true);
                    }
                    else
                    {
                        BtnShow(false);
                    }
                    // Cleared so the arrival steps run once per trip.
                    vi.move = false;
                    WenbenTxt.text = "";

                    MapShow();
                    LoadObj.SetActive(false);
                }
            }
        }
    }
    public void MapShow()
    {
        // Toggles the map, and deactivates the Newbieguide object when its state is -1.
        Map.SetActive(!Map.activeSelf);
        if(Newbieguide._instance.state == -1)
        {
            Newbieguide._instance.gameObject.SetActive(false);
        }
    }
    public void ChenhaoShow(bool _bo)
    {
        Chenhao.SetActive(_bo);
    }
    public void RenwuXinxiShow(bool bo)
    {
        if (bo)
        {
            UIMove(RenwuXinxi, Down1_pos.position, 1.5f);
        }
        else
        {
            UIMove(RenwuXinxi, Down_pos.position, 1.5f);
            // ObjSetActive deactivates the panel after 0.5 s, partway through the 1.5 s slide.
            StartCoroutine(ObjSetActive(RenwuXinxi));
        }
    }
    public void RenwulanShow()
    {
        Renwulan.SetActive(!Renwulan.activeSelf);
    }
    public void ShezhiShow(bool bo)
    {
        Shezhimianban.SetActive(bo);
    }
    public void Storeshow(bool bo)
    {

        if (bo)
        {
            UIMove(Store, Left1_pos.position, 1.5f);
            // Opening the store rebuilds its contents through StoreManager.BoothCreat and hides
            // the action buttons.
            Store.GetComponent<StoreManager>().BoothCreat();
            BtnShow(false);
        }
        else
        {
            // Only an active store slides out; either way, Bag and Store are both deactivated 0.5
            // s later.
            if (Store.activeSelf)
            {
                UIMove(Store, Left_pos.position, 1.5f);
            }
            BtnShow(true);
            StartCoroutine(ObjSetActive(Bag, Store));//物品
        }
    }
    public void MianBanShow()
    {
        Mianban.SetActive(!Mianban.activeSelf);
    }
   
    public void BtnShow(bool a)
    {
        if (a)
        {
            Btn1.SetActive(true);
            Btn2.SetActive(true);
            Btn3.SetActive(true);
        }
        else
        {
            Btn1.SetActive(false);
            Btn2.SetActive(false);
            Btn3.SetActive(false);
        }
    }
    public void Boothshow(bool bo)
    {
        if (bo)
        {
            UIMove(Booth, Left1_pos.position, 1.5f);
            bm.Shuaxin();
            // Opening the booth also schedules BoothSc to be deactivated after 0.5 s.
            StartCoroutine(ObjSetActive(BoothSc));
        }
        else
        {
            UIMove(Booth, Left_pos.position, 1.5f);
            StartCoroutine(ObjSetActive(Booth));
        }

    }
    public void DealXinxiShow(bool bo)
    {
        if (bo)
        {
            // With bo true this toggles: a visible panel slides out and the bag comes back; a
            // hidden panel slides in and the bag moves away.
            if (DealXinxi.activeInHierarchy)
            {
                UIMove(DealXinxi, Right_pos.position, 1.5f);
                BagShow(true);
                StartCoroutine(ObjSetActive(DealXinxi));
            }
            else
            {
                UIMove(DealXinxi, Right1_pos.position, 1.5f);
                BagShow(false);
            }
        }
        else
        {
            UIMove(DealXinxi, Right_pos.position, 1.5f);
            StartCoroutine(ObjSetActive(DealXinxi));
        }
    }
    public void BagShow(bool bo)
    {
        if (bo)
        {
            UIMove(Bag, Right1_pos.position, 1.5f);
        }
        else
        {
            UIMove(Bag, Right_pos.position, 1.5f);
            StartCoroutine(ObjSetActive(Bag));
        }
    }
    public void RencaiScShow(bool bo)
    {
        if (bo)
        {
            UIMove(RencaiSc, Middle_pos.position, 1.5f);
        }
        else
        {
            UIMove(RencaiSc, Up_pos.position, 1.5f);
            StartCoroutine(ObjSetActive(RencaiSc));
        }
            
    }
    public void GongchangShow(bool bo)
    {
        if (bo)
        {
            UIMove(Gongchang, Middle_pos.position, 1.5f);
        }
        else
        {
            UIMove(Gongchang, Up_pos.position, 1.5f);
            StartCoroutine(ObjSetActive(Gongchang));
        }

    }
    public void RenwuScShow(bool bo)
    {
        if (bo)
        {
            UIMove(RenwuSc, Middle_pos.position, 1.5f);
        }
        else
        {
            UIMove(RenwuSc, Up_pos.position, 1.5f);
            StartCoroutine(ObjSetActive(RenwuSc));
        }

    }
    public void BothScShow(bool bo)
    {
        if (bo)
        {
            UIMove(BoothSc, Middle_pos.position, 1.5f);
        }
        else
        {
            UIMove(BoothSc, Up_pos.position, 1.5f);
            StartCoroutine(ObjSetActive(BoothSc));
        }

    }
    //时间显示
    public void TimeShow()
    {
        // Adds 2 game minutes per second of scaled time, times Shezhi.gs_sd.value; e.g. a value of
        // 1.5 gives 3 minutes per second. A timeScale of 0 stops the clock.
        minutes += Time.deltaTime * 2f * Shezhi.gs_sd.value;
        // Minutes restart at 0 on the hour, and any fractional overshoot is dropped.
        if (minutes > 59)
        {
            hours++;

            // Hours 6, 17 and 20 set guoke_times to 3, 5 and 9 and tint timeimg; the tint set at 6
            // has alpha 0.
            if (hours == 6)
            {
                gm.guoke_times = 3;
                timeimg.color = new Color(0f, 0f, 200f / 255f, 0);
            }
            else if (hours == 17)
            {
                timeimg.color = new Color(1, 0, 0, 30f / 255f);
                gm.guoke_times = 5;
            }
            else if (hours == 20)
            {
                timeimg.color = new Color(0, 0, 200f/255f, 40f/255f);
                gm.guoke_times = 9;

            }
            minutes = 0;


            Renliubiandong();
            // Opens the store and bag at 20:00 when bm.type is 5, the same rule Chuxing applies on
            // arrival.
            if (hours == 20 && bm.type == 5)
            {
                Storeshow(true);
                BagShow(true);
            }
            // Fires on the first hour tick at 22 or later. The survival fee and the bank's daily
            // interest are charged first, then the challenge check decides which settlement panel
            // opens. timeScale 0 freezes the clock until that panel resumes it.
            if(hours >= 22 && hours < 24)
            {
                if (gm.difficulty == 2)
                {
                    // beishu gets the bare factor (scday + 2) / 2, e.g. 3 for scday 4; unlike the
                    // fee, it is not raised from 0 to 1.
                    gm.beishu = (scday + 2) / 2;
                    scmoney = (60 + scday * 10) * ((scday + 2) / 2 == 0 ? 1 : (scday + 2) / 2);
                    gm.Moneychange(-scmoney);
                }
                Yinhangobj.GetComponent<Yinhang>().Shouqian();
                if (TiaozhanShow(true))
                {
                    Jiesuan.GetComponent<Meirijiesuan>().Show(0);
                }
                    
                Time.timeScale = 0;
            }
        }
        // Day rollover. Titles count down one day each, and any that reach 0 are removed, with i--
        // so the shifted next entry is not skipped; the title dropdown is then rebuilt with the
        // days left.
        if (hours > 23)
        {
            hours = 0;
            day++;
            scday++;
            // With false, only the challenge text is refreshed; the countdown happens in the 22:00
            // call.
            TiaozhanShow(false);
            YonrenScManager._in.Shuaxin();
            xinqi++;
            for (int i = 0; i < ChenhaoManager._in.chlist.Count; i++)
            {
                if(ChenhaoManager._in.chlist[i].time > 0)
                {
                    chenhao1 c = ChenhaoManager._in.chlist[i];
                    c.time--;
                    ChenhaoManager._in.chlist[i] = c;

                }

                if (ChenhaoManager._in.chlist[i].time == 0)
                {
                    ChenhaoManager._in.chlist.RemoveAt(i);
                    ChenhaoManager._in.ChenhaoShow(0, false);
                    i--;
                }
            }
            ChenhaoManager._in.Chstart(false);
            if (xinqi > 7)
            {
                xinqi = 1;
            }
            switch (xinqi)
            {
                case 1:
                    xingqitx = "星期一";
                    break;
                case 2:
                    xingqitx = "星期二";
                    break;
                case 3:
                    xingqitx = "星期三";
                    break;
                case 4:
                    xingqitx = "星期四";
                    break;
                case 5:
                    xingqitx = "星期五";
                    break;
                case 6:
                    xingqitx = "星期六";
                    break;
                case 7:
                    xingqitx = "星期日";
                    break;
            }
            // Random.Range with int bounds excludes 12, so a is 0 to 11: 0 gives the first value
            // in 12 cases, 2 to 4 the second in 3, 5 and 6 the third in 2, and 1 and 7 to 11 the
            // default in 6.
            int a = Random.Range(0, 12);
            switch (a)
            {
                case 0:
                    tianqi = "雷电";
                    break;
                case 2:
                case 3:
                case 4:
                    tianqi = "下雨";
                    break;
                case 5:
                case 6:
                    tianqi = "阴";
                    break;
                default:
                    tianqi = "晴";
                    break;
            }
            tianqitxt.text = tianqi;
        }
        // Months have 30 days here: day 31 becomes day 1 of the next month, and month 13 becomes
        // month 1 of the next year.
        if (day > 30)
        {
            month++;
            day = 1;
        }
        if (month > 12)
        {
            years++;
            month = 1;
        }
        // Zero-pads hours and minutes; e.g. 7 hours and 5.8 minutes print as 07: 05 followed by
        // the weekday, since minutes are truncated.
        if (hours < 10)
        {
            if (minutes < 10)
            {
                timetxt.text = "0" + hours + ": 0" + (int)minutes + " " + xingqitx;
            }
            else
            {
                timetxt.text = "0" + hours + ": " + (int)minutes + " " + xingqitx;
            }
        }
        else
        {
            if (minutes < 10)
            {
                timetxt.text = hours + ": 0" + (int)minutes + " " + xingqitx;
            }
            else
            {
                timetxt.text = hours + ": " + (int)minutes + " " + xingqitx;
            }
        }
    }
    /// <summary>
    /// Resets the first five rlllist entries to fixed values; called from Star and on every hour
    /// tick.
    /// </summary>
    public void Renliubiandong()
    {
        rlllist[2] = 250;
        rlllist[0] = 150;
        rlllist[1] = 200;
        rlllist[3] = 300;
        rlllist[4] = 200;
    }

    //UI移动
    public void UIMove(GameObject  obj, Vector3 v3, float tim = 1.5f, bool ys = false)
    {
        obj.SetActive(true);
        if (Shezhi.texiao.isOn)
        {
            obj.transform.position = v3;
        }
        else
        {
            if (ys)
            {
                iTween.MoveTo(obj, iTween.Hash("position", v3, "time", tim, "EaseType", "linear"));
            }
            else
            {
                iTween.MoveTo(obj, iTween.Hash("position",v3, "time", tim));
            }
        }

    }

    /// <summary>
    /// Waits 0.5 s of scaled time and then deactivates every object passed in; while timeScale is
    /// 0, the wait does not finish.
    /// </summary>
    private IEnumerator ObjSetActive(params GameObject[] obj)
    {
        yield return new WaitForSeconds(0.5f);
        for (int i = 0; i < obj.Length; i++)
        {
            obj[i].SetActive(false);
        }
        StopCoroutine("ObjSetActive");
    }

}
