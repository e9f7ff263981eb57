/*
 * Runs the hiring screen. It generates a market of 40 candidates, each with up to five ability
 * levels drawn by weighted rolls and a rent priced from those levels, and keeps them apart from
 * the player's hired staff. Show rebuilds the visible rows from a pool held by LomList, filtering
 * market rows by the rent dropdown. Each row carries an index into the list it came from, so every
 * change to either list is followed by Show to keep those indexes in step. Hiring charges the
 * candidate's money once through GameManager and moves a copy into myyrlist; firing and
 * reassigning to an area edit myyrlist directly.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class YonrenScManager : MonoBehaviour
{
    public static YonrenScManager _in;
   public YonrenItem yi;//yonren_item组件
    public Text guyontxt;
    public Text myguyontxt;
    /// <summary>
    /// 0 makes OnGuyon1 hire and 1 makes it reassign; OnGuyon and OnDiaopai set it before the area
    /// picker opens.
    /// </summary>
    public int state;//用于标识雇佣界面状态雇佣还是调拍
    /// <summary>
    /// True lists yrlist filtered by the dropdown; false lists myyrlist unfiltered.
    /// </summary>
    public bool type = false;//判断是否是我的雇员界面
    public GameObject tiaopaibtn;
    public List<yritem> yrlist; //储存角色数据   人才市场
    public List<yritem> myyrlist; //储存角色数据 我的雇员

    /// <summary>
    /// Read by Gailv as weights: each entry's id is a goods column 0 to 6 and num its weight.
    /// </summary>
    public List<Gailv> nenglilist;//次使用的项的状态。0未被使用在改选下显示,1使用过在该选项下不显示


    public GameObject yritem;
    public Transform yrcos;

    public GameObject diaopai;
    public GameObject guyuan;//调拍\雇佣的判断条件
    public Dropdown dd;
    public BoothManager bm;
    void Awake()
    {
        _in = this;
        // With the object inactive from Awake, Start, and so the first Shuaxin, runs only when the
        // screen is first opened.
        this.gameObject.SetActive(false);
    }
    private void Start()
    {
        Shuaxin();
    }




    public void Shuaxin()
    {
        // Clearing first means the Count check below always passes and the market is regenerated
        // in full.
        yrlist.Clear();//销毁上次简历

        List<int> nlli = new List<int>();//当前生成的角色能力数值集合
        float mon = 0;
        if (yrlist.Count == 0)
        {
            for (int i = 0; i < 40; i++)
            {
                nlli = NengliCreat();
                mon = Money(nlli);

                if (mon != 30)
                {

                    _in.yrlist.Add(new yritem { id = 0, state = 0, bmtype = -1, money = mon, nengli = nlli });
                }
                else
                {
                    i--;
                }
            }
            
        }
        
        Show();


    }
    /// <summary>
    /// Prices a candidate: base 60, plus for each nonzero level L in column i, (base_i + max(L/2,
    /// 1) * step_i) * L in integer arithmetic. Example: level 5 in column 2 adds (50 + 2 * 4) * 5 =
    /// 290, so the rent is 350.
    /// </summary>
    private float Money(List<int> _list)
    {
        float mon = 60;
        for (int i = 0; i < _list.Count; i++)
        {
            if (_list[i] > 0)
            {
                switch (i)
                {
                    //每天生意额=（（基础查询时间+生意衰退（员工级数/2））*员工级数
                    case 0://日常用品基础查询时间10秒
                        mon += ((10 + Mathf.Max(_list[i] / 2, 1)) * _list[i]);
                        break;
                    case 1://蔬菜基础查询时间15秒
                        mon += ((20 + Mathf.Max(_list[i] / 2, 1) * 2) * _list[i]);
                        break;
                    case 2://家电基础查询时间20秒
                        mon += ((50 + Mathf.Max(_list[i] / 2, 1)*4) * _list[i]);
                        break;
                    case 3://奢侈品基础查询时间25秒？
                        mon += ((70 + Mathf.Max(_list[i] / 2, 1) *6) * _list[i]);
                        break;
                    case 4://书籍基础查询时间15秒
                        mon += ((60 + Mathf.Max(_list[i] / 2, 1)*2) * _list[i]);
                        break;
                    case 5://玩具基础查询时间15秒
                        mon += ((40 + Mathf.Max(_list[i] / 2, 1) * 3) * _list[i]);
                        break;
                    case 6://古玩基础查询时间15秒
                        mon += ((30 + Mathf.Max(_list[i] / 2, 1) * 5) * _list[i]);
                        break;
                }

            }
        }
        return mon;


    }
    /// <summary>
   /// 生成能力
   /// </summary>
   /// <returns></returns>
    private List<int> NengliCreat()
    {
       
        // The ranges are rebuilt from nenglilist on every call, so changing the weights takes
        // effect on the next candidate.
        List<Gai> gs = Gailv(nenglilist);//概率
        int index = 0;
        // The integer Random.Range excludes its upper bound, so 1 to 5 distinct columns get a
        // level.
        int rr = Random.Range(1, 6);//随机几种
        int[] rrr = new int[7];// 7种查询商品
        List<int> nengli = new List<int>();//装能力
        for (int i = 0; i < rr; i++)//随机概率
        {
            // The roll runs from 0 up to, but not including, the last slot's scope_max, so that
            // top value is never drawn.
            index = Random.Range(0, gs[gs.Count-1].scope_max);// 获取概率
            for (int j = 0; j < gs.Count; j++)
            {
                if (gs[j].scope_min <= index && gs[j].scope_max >= index)
                {
                    // A column already holding a level is not reused: i-- repeats the draw, so the
                    // loop needs at least rr columns with positive weight to finish.
                    if (rrr[gs[j].id] == 0)
                    {
                        // Each chosen column gets a level from 1 to 10.
                        rrr[gs[j].id] = Random.Range(1, 11);//给数值
                        break;
                    }
                    else
                    {
                        i--;
                        break;
                    }
                }
            }

        }
        // Always returns seven entries, zero for columns not chosen, which is the layout Money and
        // YonrenItem index by.
        for (int j = 0; j < rrr.Length; j++)
        {
            nengli.Add(rrr[j]);
        }
        return nengli;
    }


    /// <summary>
    /// Turns weights into consecutive inclusive ranges from 0, a weight w spanning w + 1 values.
    /// Example: weights 3, 0, 5 for ids 0, 1, 2 give [0,3], [3,3] and [4,9]; the zero slot shares 3
    /// with id 0, which matches first, so it is never chosen.
    /// </summary>
    public  List<Gai> Gailv(List<Gailv> _list)//概率传0则永远为0
    {
        int num = -1;
        List<Gai> gs = new List<Gai>();
        for(int i = 0; i < _list.Count; i++)
        {
            // num holds the last value used; the chained assignment inside scope_max moves it so
            // the next range starts right after.
            if (_list[i].num > 0)
            {
                //概率计算增加一个概率vis=num


                gs.Add(new Gai { id = _list[i].id, scope_min = num + 1, scope_max = num = num + (_list[i].num + 1) });
            }
            else
            {
                // A non-positive weight gets a one-value range at the current end, or at -1 if it
                // comes first, which a roll from 0 cannot reach on its own.
                gs.Add(new Gai { id = _list[i].id, scope_min = num, scope_max = num });
            }
        }
        return gs;//获取概率的集合
    }


    public void Show_btn()
    {
        type = !type;
        if(type)
        {
            myguyontxt.text = "我的雇员";
        }
        else
        {
            myguyontxt.text = "人才市场";
        }
        Show();
    }
    //显示
    public void Show()
    {
        // Every current row goes back to the pool first, so each Show rebuilds the list from
        // scratch.
        for (int i = yrcos.childCount - 1; i >= 0; i--)
        {
            LomList._instance.YrPush(yrcos.GetChild(i).gameObject);
        }
        if (type)
        {
            for (int i = 0; i < yrlist.Count; i++)
            {


                // i is still the position in yrlist, so rows hidden by the filter do not shift the
                // indexes of the shown ones.
                if (DDpanding(yrlist[i].money))
                {

                    GameObject go = LomList._instance.YrPop();
                    go.SetActive(true);
                    go.GetComponent<YonrenItem>().Initialize(i, yrlist[i].id, yrlist[i].state, yrlist[i].money, yrlist[i].bmtype, yrlist[i].nengli);
                }

            }
        }
        else
        {
            for (int i = 0; i < myyrlist.Count; i++)
            {

                GameObject go = LomList._instance.YrPop();
                go.SetActive(true);
                go.GetComponent<YonrenItem>().Initialize(i, myyrlist[i].id, myyrlist[i].state, myyrlist[i].money, myyrlist[i].bmtype, myyrlist[i].nengli);


            }

        }
    }
    /// <summary>
    /// Filters by the rent band chosen in the dropdown; the last band takes every rent above 800.
    /// </summary>
    private bool DDpanding(float _money)
    {
        switch (dd.value)
        {
            // Each band is closed at the top and open at the bottom: a rent of exactly 300 falls
            // in band 1, 300.5 in band 2.
            case 0:
                if (_money <= 100) { return true; }
                break;
            case 1:
                    if (_money <= 300&&_money>100){ return true; }
                break;
            case 2:
                if (_money <= 500 && _money > 300) { return true; }
                break;
            case 3:
                if (_money <= 800 && _money > 500) { return true; }
                break;
            case 4:
                if (_money > 800) { return true; }
                break;
        }
        return false;
    }

    public void TextShow()
    {
        // Label follows the selection: a hired row offers firing and the reassign button, an
        // unhired row or no selection offers hiring.
        if(yi)
        {
          if(yi.state==1)
            {
            guyontxt.text = "解雇";
            tiaopaibtn.SetActive(true);
            }
        else
            {
            guyontxt.text = "雇佣";
            tiaopaibtn.SetActive(false);
            }
        }
        else
        {
            guyontxt.text = "雇佣";
            tiaopaibtn.SetActive(false);
        }
        
        
    }
    public void OnGuyon()
    {
        if(yi)
        {
            state = 0;
            // An unhired row opens the area picker with state 0 so OnGuyon1 hires; a hired row is
            // fired at once, with nothing refunded.
            if(yi.state==0)
            {
                diaopai.SetActive(true);
            }
            else
            {
                
                   
                myyrlist.RemoveAt(yi.index);
                LomList._instance.YrPush(yi.gameObject);
                GuyuanShow();

                // Forces the hired view so the rebuilt rows match myyrlist after the removal.
                type = false;
                Show();
            }
        }
    }

    public void GuyuanShow()
    {
       
        // Hired entries keep the id 0 set in Shuaxin, so only the not-found result of Setshux has
        // id -1.
        if(Setshux(bm.type).id!=-1)
        {
            guyuan.SetActive(true);
        }
        else
        {
            guyuan.SetActive(false);
        }
    }

    public void OnDiaopai()
    {
        // State 1 makes OnGuyon1 change the area of the selected hired row instead of hiring.
        state = 1;
        diaopai.SetActive(true);
    }

    public void OnGuyon1(int _bt)
    {
        
        if (state==0)
        {
            //雇佣
            if(GameManager._instance.Moneychange(-yi.money))//成功
            {
                // yritem is a struct, so ys is a copy; setting its fields changes only the copy
                // that is added to myyrlist.
                yritem ys = yrlist[yi.index];
                ys.state = 1;
                ys.bmtype = _bt;
                myyrlist.Add(ys);
                // The item is removed after the copy is added; Show rebuilds the rows so their
                // indexes match yrlist again.
                yrlist.RemoveAt(yi.index);
                // The selected row goes back to the pool before Show so it is not left showing the
                // removed candidate.
                LomList._instance.YrPush(yi.gameObject);
                TextShow();
               GuyuanShow();
                Show();

            }
            else
            {
                Xinxi_ui._instance.TextShow("金币不足，无法雇佣");
            }
        }
        else
        {
            //调拍
            yritem ys = myyrlist[yi.index];
            ys.bmtype = _bt;
            // The edited copy must be written back, or myyrlist would keep the old area; the row
            // is updated directly so its label changes without a full Show.
            myyrlist[yi.index] = ys;
            yi.bmtype = _bt;
            yi.StateShow();

            GuyuanShow();
            TextShow();
        }

    }
    //遍历判断地摊是否是被雇佣对象
    public yritem Setshux(int _bt)
    {
        // Returns the first hired entry whose bmtype equals _bt; when several share an area, later
        // ones are not seen.
        for(int i = 0; i < myyrlist.Count; i++)
        {
            if(myyrlist[i].bmtype==_bt)
            {
                return myyrlist[i];
            }
        }
        return new yritem { id = -1, bmtype = -1 };
    }

}
