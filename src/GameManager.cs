/*
 * Runs the stall-trading game loop through one MonoBehaviour that other scripts reach via
 * _instance. Star begins a new run or loads a save for a difficulty. YijianShangjia moves bag
 * items onto empty booth slots and prices them with SetMoney. Boothup starts or stops one customer
 * coroutine per booth type. Each coroutine waits a traffic-based interval, claims a free position
 * in poslist, and draws an item type and then an item by weight. It spawns a customer only when
 * that item is listed or quanbu is set. Pospanduan frees those positions again every second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so it stays null until this component has awoken, and a later instance
    /// replaces it.
    /// </summary>
    public static GameManager _instance;
    //挑战效果 -1无挑战 0已选择挑战未开始 1进行中
    public int tiaozhanstate;
    //0为新游戏开始 1为读档
    public int cundangstate;
    //存档序号
    public int difficulty;
    /// <summary>
    /// Moneychange rolls back any change that would make this negative; Star sets it to 1000 for a
    /// new run at difficulty 2.
    /// </summary>
    public float money;
    public float stars;
    public float moneybei;
    public float moneyadd;
    public float keliulang;
    public List<float> ex;
    public List<float> ex_max;
    public List<int> lv;
    //车票
    public int chepiao;
    //货物倍数
    public int beishu;

    //是否展示全部顾客
    public bool quanbu;
    //闪闪火花
    public bool shanghuo;
    //售卖
    public bool shoumai;

    //客流
    public List<float> kllist;
    //客流表增加值（指D0加多少人？）
    public int kladd;
    //界面文本
    public Text moneytxt, starstxt;
    //摊位设置
    public Toggle shtg, smtg;
    //路过单位
    public Transform guokecos;

    /// <summary>
    /// BoothState and the coroutine array are both indexed by booth type (bm.type); a true flag
    /// means that type is currently selling.
    /// </summary>
    [Header("摊位")]
    public List<bool> BoothState;
    public Text Boothbtntxt;
    //概率类型
    public int[] itemtypegailvlist;
    /// <summary>
    /// itemtypegailvlist is rebuilt from these base weights before each draw in MaijiaCreat; index
    /// i is the weight of item type i+1 in Gailv.
    /// </summary>
    public int[] itemtypegailvlist1; //牙雕 工艺 瓷器 壁画 古书 书画 钱币
    //存储格子
    public List<Transform> traposlist;
    //存储顾客位置的列表
    public List<postype> poslist;
    //传送带 暂时封存
    public List<bool> vehicle;
    public BoothManager bm;
    public BagManager bg;

    /// <summary>
    /// MaijiaCreat adds the Show method of every customer it spawns to this delegate.
    /// </summary>
    public System.Action myAction;

    //资金动画
    public Animator anim_money;

    //路人时间
    public int guoke_times;
    //下届时间
    public string time_str;

    public List<Tiaozhan> tiaozhanlist;

    UiManager um;
    /// <summary>
    /// Shared scratch field that SetVolume, SetMoney, Setid and SetType each overwrite with their
    /// lookup, so it is only meaningful right after one of those calls.
    /// </summary>
    Items iteminfo;

    private void Awake()
    {
        _instance = this;
        Application.runInBackground = true;
        um = GetComponent<UiManager>();

        // Bands for Gailv1, which draws an integer from 0 to 170 and returns the multiplier of the
        // half-open band holding it. Widths are 60, 50, 30, 20 and 10, so 0.8 covers 60 of 171
        // values. The value 170 matches no band and falls through to the default of 1.
        gl.Add(new typegailv { typeid = 0.8f, min = 0, max = 60 });
        gl.Add(new typegailv { typeid = 1, min = 60, max = 110 });
        gl.Add(new typegailv { typeid = 1.3f, min = 110, max = 140 });
        gl.Add(new typegailv { typeid = 1.5f, min = 140, max = 160 });
        gl.Add(new typegailv { typeid = 1.8f, min = 160, max = 170 });
    }

    private void Update()
    {
        bm.Boothposnum();
    }
    //开始游戏
    public void Star(int _id)
    {
        //难度
        difficulty = _id;
        SoundManager._in.Play("点击");
        // The cleanup loop starts before the new-or-load branch, so it runs for both new and
        // loaded games.
        StartCoroutine("Pospanduan");
        if (cundangstate == 0) //如果是一开新游戏就判断是开新的存档还是覆盖原存档
        {
            // Cundang_shifou decides whether the run can start straight away. Otherwise the player
            // is asked to confirm overwriting the save.
            if (SaveGame._instance.Cundang_shifou(_id))
            {
                // Difficulty 2 starts with 1000 money and goods multiplier 2; other difficulties
                // keep whatever those fields already hold.
                if (_id == 2)
                {
                    money = 1000f;
                    beishu = 2;
                }
                //界面消失
                um.Star(true);
                bm.Star();

                // Only difficulty 1 arms a challenge, moving tiaozhanstate from -1 to 0;
                // difficulty 2 shows the challenge panel without changing the state, and other
                // difficulties hide it.
                if (_id == 1 || _id == 2)
                {
                    if (tiaozhanstate == -1 && _id == 1)
                    {
                        tiaozhanstate = 0;
                    }
                    um.TiaozhanShow(false);
                }
                else
                {
                    //挑战界面关闭
                    um.tiaozhantxt.text = "";
                    um.tiaozhantxt.transform.parent.gameObject.SetActive(false);
                }
            }
            else
            {
                ChooseManager._instance.Show("该存档已存在,开启新存档会覆盖原有存档,是否开启新存档", 2, null, "信息");
            }
        }
        else
        {
            // The load runs before the UI and booth start so that they read the loaded values,
            // including um.scday used just below.
            SaveGame._instance.LoadGame(_id);
            //界面消失
            um.Star(false);
            bm.Star();
            if (difficulty == 2)
            {
                // On a loaded difficulty-2 game the multiplier grows with um.scday using integer
                // division: day 0 gives 1, days 2 and 3 give 2, day 4 gives 3.
                beishu = (um.scday + 2) / 2;
            }
            if (_id == 1 || _id == 2)
            {
                um.TiaozhanShow(false);
            }
            else
            {
                //挑战界面关闭
                um.tiaozhantxt.text = "";
                um.tiaozhantxt.transform.parent.gameObject.SetActive(false);
            }
        }
    }
    //生成摆摊格子顾客
    IEnumerator Pospanduan()
    {
        // Every second, entries whose customer object is inactive or now carries another booth
        // type are set to null. This lets MaijiaCreat see those positions as free.
        while (true)
        {
            yield return new WaitForSeconds(1);

            for (int i = 0; i < poslist.Count; i++)
            {
                for (int j = 0; j < poslist[i].pos.Count; j++)
                {
                    // Unity's overloaded truth test also treats destroyed objects as absent, not
                    // just null references.
                    if (poslist[i].pos[j])
                    {
                        if (poslist[i].pos[j].activeInHierarchy == false || poslist[i].pos[j].GetComponent<Dialog>().bmtype != i)
                        {
                            poslist[i].pos[j] = null;
                        }
                    }
                }
            }
        }
    }
    private string removeFirstString(string text, string start, string end)
    {
        Char[] a = text.Trim().ToCharArray();
        if (text.StartsWith(start))
        {
            int s_count = 0;
            int index = 0;
            for (int i = 1; i < a.Length; i++)
            {
                if (a[i].ToString().Equals(end))
                {
                    s_count += 1;
                    if (s_count == 1)
                    {
                        index = i;
                        break;
                    }
                }
            }

            text = text.Substring(index + 1);
        }
        return text;
    }
    private void OnApplicationPause(bool focus)
    {
    }

    //设置
    public void Onshezhi(int _id)
    {
        // Id 1 copies the display toggle into quanbu, which lets MaijiaCreat spawn customers for
        // items that are not listed. Id 2 copies the selling toggle. Other ids change nothing.
        switch (_id)
        {
            case 1://展示
                quanbu = shtg.isOn;
                break;
            case 2://售卖
                shoumai = smtg.isOn;
                break;
        }
    }

    public void SaveReturn()
    {
        // Saving comes first because loading scene 0 replaces this scene and the objects the save
        // reads.
        SaveGame._instance.SavesGame();
        SceneManager.LoadScene(0);
    }
    //一键上架
    public void YijianShangjia()
    {
        //看看摊位剩余多少个
        int num = 0;
        //确定摊位的第一位置
        int begin = -1;
        // num counts empty slots (itemid 0) and begin is the first one. Items are then placed into
        // the empty slots only, from begin onward.
        for (int i = 0; i < bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex.Length; i++)
        {
            if (bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[i].itemid == 0)
            {
                num++;
                if (begin == -1)
                {
                    begin = i;
                }
            }
        }
        //看看背包多少个
        int tiji = 0;//已取物品的总体积
        // itemnum1 counts the leading bag entries whose summed volume fits the free slots. The
        // loop stops at the first entry that overflows, so later, smaller entries are not tried.
        // Example: 5 free slots and volumes 2, 2, 3 give totals 2, 4, 7, so itemnum1 = 2.
        int itemnum1 = 0;//可放下的最大物品种类
        for (int i = 0; i < bg.baglist.Count; i++)
        {
            tiji += SetVolume(bg.baglist[i].id);
            if (tiji>num)
            {
                break;
            }
            itemnum1++;
        }

        // num drops by one for each extra slot an item uses, so the bound tightens as items go in.
        // With 5 free slots and volumes 2 and 2, num goes 5, 4, 3, and the loop ends at i = 2
        // because itemnum1 is 2.
        for (int i = 0; i < num; i++)
        {
            if (i == itemnum1)
            {
                break;
            }
            // The first slot of an item holds its id and price. Each extra unit of volume fills
            // the next empty slot with the negated id and price 0, marking it as part of the same item.
            while (bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[begin].itemid != 0) begin++;
            string gd = bg.baglist[i].gudong;
            // SetMoney may write a freshly drawn grade into gd for type 7 items, and that same gd
            // is stored on the slot, so the label matches the price.
            bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[begin] = new ItemMoney { itemid = bg.baglist[i].id, money = SetMoney(bg.baglist[i].id, ref gd), gudong = gd, num = bg.baglist[i].id > 0 ? 1 : 0 };
            for (int j = 1; j <= SetVolume(bg.baglist[i].id)-1; j++)
            {
                num--;
                while (bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[begin].itemid != 0) begin++;
                bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[begin] = new ItemMoney { itemid = -bg.baglist[i].id, money = 0,gudong= bg.baglist[i].gudong, num = 1 };
            }
            // The bag is told to drop one of this id and grade after each item is placed, not once
            // for the whole batch.
            bg.Bagnum(bg.baglist[i].id,-1,bg.baglist[i].gudong);
        }

        bm.BoothCreat(0, bm.type);
    }
    //体积
    int SetVolume(int _id)
    {
        // Ids missing from the item table count as volume 1, so they take one slot.
        iteminfo = ItemTxtinfo._instance.GetItemInfoById(_id);
        if (iteminfo == null)
        {
            return 1;
        }
        return iteminfo.volume;
    }
    //设定计价
    float SetMoney(int _id,ref string gudong)
    {
        // Ids missing from the item table are priced at 0.
        iteminfo = ItemTxtinfo._instance.GetItemInfoById(_id);
        if (iteminfo == null)
        {
            return 0;
        }
        
        // gr is a grade bonus added to the item's ratio. Untagged items of types 1 to 6 get fixed
        // bonuses from 0.2 to 0.8, and types outside 1 to 7 get 0.
        float gr = 0;
        if (gudong == "")//没有
        {
            switch (iteminfo.itemtype)
            {
                //'工艺品', '牙雕', '陶瓷','壁画', '古书', '书画', '钱币'
                case 1:
                    gr = 0.1f + 0.1f;
                    break;
                case 2:
                    gr = 0.1f + 0.3f;
                    break;
                case 3:
                    gr = 0.1f + 0.5f;
                    break;
                case 4:
                    gr = 0.1f + 0.7f;
                    break;
                case 5:
                    gr = 0.1f + 0.2f;
                    break;
                case 6:
                    gr = 0.1f + 0.4f;
                    break;
                case 7:
                    // Types 7 draw a grade. There is a 6/8 chance of fake at -0.8; otherwise the
                    // grade is drawn from 16 values. The tag goes back to the caller through gudong,
                    // so the listed item shows the grade that its price has.
                    gr = UnityEngine.Random.Range(0, 8);
                    if (gr < 6)
                    {
                        gr = -0.8f;
                        gudong = "(假)";
                    }
                    else
                    {
                        // The 16 values map to grades as follows: 0–5 fragment at -0.3 (6 of 16),
                        // 6–9 damaged at 0.5 (4), 10–12 flawed at 1.5 (3), 13–14 fine at 3 (2),
                        // and 15 perfect at 6 (1).
                        gr = UnityEngine.Random.Range(0, 16);
                        if (gr < 6)
                        {
                            gr = -0.3f;
                            gudong = "(碎片)";
                        }
                        else if (gr >= 6 && gr < 10)
                        {
                            gr = 0.5f;
                            gudong = "(残缺)";
                        }
                        else if (gr >= 10 && gr < 13)
                        {
                            gr = 1.5f;
                            gudong = "(瑕疵)";
                        }
                        else if (gr >= 13 && gr < 15)
                        {
                            gr = 3;
                            gudong = "(姣好)";
                        }
                        else if (gr == 15)
                        {
                            gr = 6;
                            gudong = "(完美)";
                        }
                    }
                    break;
                default: break;
            }
        }
        else
        {
            // An item that already carries a tag reuses that grade's bonus, so relisting keeps its
            // price class; an unrecognised tag gives 0.
            switch (gudong)
            {
                case "(假)": gr = -0.8f; break;
                case "(碎片)": gr = -0.3f; break;
                case "(残缺)": gr = 0.5f; break;
                case "(瑕疵)": gr = 1.5f; break;
                case "(姣好)": gr = 3; break;
                case "(完美)": gr = 6; break;
                default: break;
            }
        }

        // shichang_money of -1 means no fixed market price, so the price is pifa + pifa*(gr +
        // ratio), rounded to 2 decimals. Example: pifa 100 and ratio 0.2 give 720 for a perfect
        // grade (100 + 100*6.2) and 40 for a fake (100 + 100*(-0.6)). A fixed market price ignores
        // the grade.
        if (iteminfo.shichang_money == -1)
        {
            return (float)System.Math.Round(iteminfo.pifa_money + iteminfo.pifa_money * (gr + iteminfo.ratio), 2);
        }
        else
        {
            return iteminfo.shichang_money;
        }

    }

    //摆摊
    public void Boothup()
    {
        // Start or stop needs at least one booth of the current type.
        if (bm.boothlist[bm.type].bc != null && bm.boothlist[bm.type].bc.Count > 0)
        {
            // Stopping nulls the stored handle, so the next start creates a fresh coroutine.
            if (BoothState[bm.type])
            {
                Boothbtntxt.text = "开 始 摆 摊";
                um.WenbenTxt.text = "";
                if (coroutines[bm.type] != null)
                {
                    StopCoroutine(coroutines[bm.type]);
                    coroutines[bm.type] = null;
                }
            }
            else
            {
                Boothbtntxt.text = "结 束 摆 摊";
				um.WenbenTxt.text = "摆摊中...";
                DealXinxi._in.Clear();
                um.Boothshow(false);
                um.BagShow(false);
                //生成顾客 
                if (coroutines[bm.type] == null)
                {
                    // The booth type is passed by value, so this coroutine keeps serving that type
                    // even if bm.type changes later.
                    coroutines[bm.type] = StartCoroutine("MaijiaCreat", bm.type);
                }
            }
            // The flag flips only after the branch, so each branch reads the old state.
            BoothState[bm.type] = !BoothState[bm.type];
        }
        else
        {
            Xinxi_ui._instance.TextShow("请先在此地租赁或购买一个摊位");
        }
    }
    //停止协程
    public void Boothend(int ty)
    {
        // Leaves coroutines[ty] and BoothState[ty] as they are.
        if (coroutines[ty] != null)
        {
            StopCoroutine(coroutines[ty]);
        }
    }


    //经济交互
    public bool Moneychange(float num)
    {
        // Applies the change, then undoes it if money would drop below zero. It returns false in
        // that case, leaving money unchanged.
        money += num;
        if (money < 0)
        {
            money -= num;
            return false;
        }
        // The display shows the value truncated toward zero.
        moneytxt.text=((int)money).ToString();
        // Autosaves after each accepted change, except from hour 22 on or while the settlement
        // panel is open.
        if (um.hours<22&&um.Jiesuan.activeInHierarchy==false)
        {
            SaveGame._instance.SavesGame();
        }
        return true;
    }
    public bool Starschange(int num)
    {
        // Same rule as Moneychange: a change that would go below zero is undone and reported as
        // false.
        stars += num;
        if (stars < 0)
        {
            stars -= num;
            return false;
        }
        starstxt.text = stars.ToString();
        return true;
    }

    //路人
    public void Guoke(bool bol)
    {
        // Passers-by run only when asked while Shezhi.texiao is off; every other call stops the
        // loop, by the same name it was started with.
        if (bol && Shezhi.texiao.isOn == false)
        {
            StartCoroutine("GuokeCreat");
        }
        else
        {
            StopCoroutine("GuokeCreat");
        }
    }
    //生成路过单位
    IEnumerator GuokeCreat()
    {
        while (true)
        {
            yield return new WaitForSeconds(guoke_times);
            GameObject go = LomList._instance.GuokePop();
            go.transform.SetParent(guokecos, false);
            go.GetComponent<Dialog>().Guoke();
            // Later siblings draw on top in UI, and CengjiPaixu ranks by descending y, so objects
            // lower on screen cover higher ones.
            go.transform.SetSiblingIndex(CengjiPaixu(go.transform));
        }
    }

    //生成顾客
    private Coroutine[] coroutines = new Coroutine[8];
    /// <summary>
    /// Runs per booth type, with its handle held in the 8-entry coroutines array. The locals
    /// persist across ticks but are reset before use on each pass.
    /// </summary>
    IEnumerator MaijiaCreat(int _bt)
    {
        int _num = 0;
        int tuij_id = 0;
        bool tuijian = false;//0未上架  1已上架
        while (true)
        {
            // Interval in seconds = 60 / (max(rlllist*kllist + kladd, 1) * speed slider). Example:
            // 2 * 1.5 + 0 = 3 at speed 1 gives 20 s. The max keeps the rate at 1 or more before
            // speed applies.
            yield return new WaitForSeconds(60 / (Mathf.Max(um.rlllist[_bt] * kllist[_bt] + kladd, 1) * Shezhi.gs_sd.value));
            //生成位置 -1没有空位置生成
            _num = -1;
            // The first free position is taken; if none is free, this tick spawns nothing.
            for (int i = 0; i < poslist[_bt].pos.Count; i++)
            {
                //空位置生成人物
                if (poslist[_bt].pos[i] == null)
                {
                    _num = i;
                    break;
                }
            }

            if (_num != -1)
            {
                //类别間概率
                switch (_bt)
                {
                    case 0://瓷器
                        itemtypegailvlist[0] = 150 + itemtypegailvlist1[0];
                        itemtypegailvlist[1] = itemtypegailvlist1[1];
                        itemtypegailvlist[2] = itemtypegailvlist1[2];
                        itemtypegailvlist[3] = itemtypegailvlist1[3];
                        itemtypegailvlist[4] = 15 + itemtypegailvlist1[4];
                        itemtypegailvlist[5] = itemtypegailvlist1[5];
                        itemtypegailvlist[6] = itemtypegailvlist1[6];
                        break;
                    case 1:
                        itemtypegailvlist[0] = itemtypegailvlist1[0];
                        itemtypegailvlist[1] = 100 + itemtypegailvlist1[1];
                        itemtypegailvlist[2] = itemtypegailvlist1[2];
                        itemtypegailvlist[3] = itemtypegailvlist1[3];
                        itemtypegailvlist[4] = itemtypegailvlist1[4];
                        itemtypegailvlist[5] = itemtypegailvlist1[5];
                        itemtypegailvlist[6] = itemtypegailvlist1[6];
                        break;
                    case 2:
                        itemtypegailvlist[0] = 10 + itemtypegailvlist1[0];
                        itemtypegailvlist[1] = itemtypegailvlist1[1];
                        itemtypegailvlist[2] = itemtypegailvlist1[2];
                        itemtypegailvlist[3] = itemtypegailvlist1[3];
                        itemtypegailvlist[4] = 90 + itemtypegailvlist1[4];
                        itemtypegailvlist[5] = 60 + itemtypegailvlist1[5];
                        itemtypegailvlist[6] = itemtypegailvlist1[6];
                        break;
                    case 3:
                        itemtypegailvlist[0] = itemtypegailvlist1[0];
                        itemtypegailvlist[1] = itemtypegailvlist1[1];
                        itemtypegailvlist[2] = 80 + itemtypegailvlist1[2];
                        itemtypegailvlist[3] = 50 + itemtypegailvlist1[3];
                        itemtypegailvlist[4] = itemtypegailvlist1[4];
                        itemtypegailvlist[5] = 30 + itemtypegailvlist1[5];
                        itemtypegailvlist[6] = itemtypegailvlist1[6];
                        break;
                    case 4:
                        itemtypegailvlist[0] = itemtypegailvlist1[0];
                        itemtypegailvlist[1] = itemtypegailvlist1[1];
                        itemtypegailvlist[2] = itemtypegailvlist1[2];
                        itemtypegailvlist[3] = itemtypegailvlist1[3];
                        itemtypegailvlist[4] = itemtypegailvlist1[4];
                        itemtypegailvlist[5] = itemtypegailvlist1[5];
                        itemtypegailvlist[6] = 100 + itemtypegailvlist1[6];
                        break;
                    default:
                        break;
                }
                //确定好物品的概率 typeid
                tuij_id = Gailv(itemtypegailvlist);

                //确认是否存在列表中
                tuijian = Panduan(tuij_id, 1.0f, _bt);
                if (tuijian || quanbu)
                {
                    //顾客
                    GameObject _go = LomList._instance.DialogPop();

                    Dialog gk = _go.GetComponent<Dialog>();
                    poslist[_bt].pos[_num] = _go;
                    gk.pos = traposlist[_num].position;

                    //需求产生
                    if (gk.dmlist.Count == 0)
                    {
                        //需求
                        GameObject _go0 = LomList._instance.DemandPop();
                        _go0.transform.SetParent(gk.dialog.transform, false);

                        _go0.GetComponent<Demand>().Initialize(tuij_id, 1.0f, _bt, gk.id);
                        gk.dmlist.Add(_go0.GetComponent<Demand>());
                        // Pospanduan later compares this bmtype with the list index, so the
                        // position stays held only while they match.
                        gk.bmtype = _go0.GetComponent<Demand>().bmtype;
                    }
                    gk.dialog.size = new Vector2(1, 1);
                    gk.Star(_num, tuijian);
                    myAction += _go.GetComponent<Dialog>().Show;
                }
                else
                {
                    poslist[_bt].pos[_num] = null;
                }
            }
        }
    }

    //路过单位层级排序
    int CengjiPaixu(Transform tf)
    {
        // Returns tf's rank among guokecos children sorted by descending local y, so the highest
        // object gets index 0.
        List<Transform> rList = new List<Transform>();
        for (int i = 0; i < guokecos.childCount; i++)
        {
            rList.Add(guokecos.GetChild(i));
        }
        rList.Sort((Transform x, Transform y) => y.localPosition.y.CompareTo(x.localPosition.y));
        return rList.IndexOf(tf);
    }
    //是要推荐的货
    public bool Panduan(int id, float gr,int _bt)
    {
        // Matches the exact id, so the negated ids in continuation slots never match a positive
        // item id.
        for (int i = 0; i < bm.boothlist[_bt].bc.Count; i++)
        {
            for (int j = 0; j < bm.boothlist[_bt].bc[i].Boothindex.Length; j++)
            {
                if (bm.boothlist[_bt].bc[i].Boothindex[j].itemid == id)
                {
                    return true;
                }
            }
        }
        return false;
    }
    //生成摊位上的所有物品id
    public List<int> ItemidCreat(int _bt)
    {
        // Flattens every slot of every booth of the type in order, including empty 0 entries and
        // negated continuation ids.
        List<int> list=new List<int>();
        for (int i = 0; i < bm.boothlist[_bt].bc.Count; i++)
        {
            for (int j = 0; j < bm.boothlist[_bt].bc[i].Boothindex.Length; j++)
            {
                list.Add(bm.boothlist[_bt].bc[i].Boothindex[j].itemid);
            }
        }
        return list;
    }
    //第一概率
    public float Gailv1()
    {
        float _ge = 0;
        _ge = UnityEngine.Random.Range(0, gl[gl.Count - 1].max + 1);
        for (int i = 0; i < gl.Count; i++)
        {
            if (_ge >= gl[i].min && _ge < gl[i].max)
            {
                _ge = gl[i].typeid;
                return _ge;
            }
        }
        return 1;
    }
    //第二概率
    public int Gailv(int[] list)
    {
        // Builds cumulative half-open bands from the nonzero weights, with type id = index + 1.
        // Example: weights [150,0,0,0,15,0,0] give type 1 on [0,150) and type 5 on [150,165).
        List<typegailv> gl1 = new List<typegailv>();//<=8
        float zongshu = 0;
        for (int i = 0; i < list.Length; i++)
        {
            if (list[i] != 0)
            {
                gl1.Add(new typegailv { typeid = i + 1, min = (int)zongshu, max = (int)zongshu + list[i] });//0 9 min=0 max=10
                zongshu += list[i];
            }
        }
        //type;id
        List<typegailv> gl2 = new List<typegailv>();
        float lei = 0;
        int leiji = 0;
        int id = 0;
        int itemid = 0;
        // The draw is in [0, total), and each band is half-open, so every value of a weight counts
        // for its own band.
        id = UnityEngine.Random.Range(0, gl1[gl1.Count - 1].max);
        for (int i = 0; i < gl1.Count; i++)
        {
            if (id >= gl1[i].min && id < gl1[i].max)
            {
                lei = gl1[i].typeid;
                break;
            }
        }
        //<=42
        for (int j = 0; j <ItemTxtinfo._instance.IteminfoDict.Count; j++)
        {
            // Reads keys 1 to Count in order. Items of the drawn type with a positive gailv get
            // bands sized by that weight.
            if (ItemTxtinfo._instance.IteminfoDict[j + 1].itemtype == lei && ItemTxtinfo._instance.IteminfoDict[j + 1].gailv > 0)
            {
                gl2.Add(new typegailv { typeid = ItemTxtinfo._instance.IteminfoDict[j + 1].id, min = leiji, max = leiji + ItemTxtinfo._instance.IteminfoDict[j + 1].gailv });
                leiji += ItemTxtinfo._instance.IteminfoDict[j + 1].gailv;
            }
        }
        // -1 means the drawn type has no weighted items, so Panduan then finds no match.
        if (gl2.Count == 0)
        {
            return -1;
        }
        id = UnityEngine.Random.Range(0, gl2[gl2.Count - 1].max);
        for (int i = 0; i < gl2.Count; i++)
        {
            if (id >= gl2[i].min && id < gl2[i].max)
            {
                itemid = (int)gl2[i].typeid;
                break;
            }
        }
        return itemid;
    }


    //计价
    public float Setid(int id)
    {
        // Prices an item without a grade as pifa + round(pifa*(1 + (50 - gailv)/100)/2). Example:
        // pifa 100 and gailv 30 give 100 + round(60) = 160. Mathf.Round sends .5 to the even
        // neighbour.
        iteminfo = ItemTxtinfo._instance.GetItemInfoById(id);
        if (iteminfo == null)
        {
            return 0;
        }
        if (iteminfo.shichang_money == -1)
        {
            return iteminfo.pifa_money + Mathf.Round(iteminfo.pifa_money*(1+((50-iteminfo.gailv)/100f))/2);
        }
        else
        {
            return iteminfo.shichang_money;
        }
    }
    float SetType(int id)
    {
        iteminfo = ItemTxtinfo._instance.GetItemInfoById(id);
        if (iteminfo == null)
        {
            return 0;
        }
        return iteminfo.itemtype;
    }

    //摊位
    public List<item_img> itemimglist = new List<item_img>();//摊位 图片列表



    /// <summary>
    /// Filled with five bands in Awake and read only by Gailv1.
    /// </summary>
    List<typegailv> gl = new List<typegailv>();

}
