/*
 * Drives the statistics panel for the current business type and keeps the per-day history. The
 * static ytlist holds running sales money and count for each type. Show fills the header labels
 * from it and from GameManager and UiManager. Lishixinxi then fills a five-row grid from ytlist,
 * the booth market and hired staff. Lishixinxi_Cunchu computes the same grid values, appends them
 * as a dated record to lsjllist and returns three totals for the daily settlement. LishijiluShow
 * looks up a record by the typed date and either shows it through Lishixinxi1 or falls back to
 * today's live figures.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Mianban : MonoBehaviour
{

    public Transform TongjiDown;
    public Transform TongjiLeft;
    public Text renliutxt;
    public Text timetxt;
    public Text keliutxt;
    public Text yinlitxt;
    public Text csnumtxt;
    public Text lvtxt;

    public Text extxt;
    public InputField yearif;public InputField monthif;public InputField dayif;
    public Slider sd;

    /// <summary>
    /// Static, so it is shared by all instances. Its 8 slots are indexed by business type, but the
    /// history grid only reads types 0 to 4.
    /// </summary>
    public static List<Yltype> ytlist = new List<Yltype>(8) {
        new Yltype { money = 0, num = 0 },
        new Yltype { money = 0, num = 0 },
        new Yltype { money = 0, num = 0 },
        new Yltype { money = 0, num = 0 },
        new Yltype { money = 0, num = 0 },
        new Yltype { money = 0, num = 0 },
        new Yltype { money = 0, num = 0 },
        new Yltype { money = 0, num = 0 }
    };

    public List<Tongji> yinlilist;
    /// <summary>
    /// Grows by one record per Lishixinxi_Cunchu call; nothing here removes or merges records.
    /// </summary>
    public List<Lishijilv> lsjllist;
    public Vector2[] dianposlist;

    public BoothManager bm;
    public BoothShichang bs;
    public YonrenScManager ys;

    public Transform txtobj;

    /// <summary>
    /// Refreshes the figures every time the panel is enabled.
    /// </summary>
    private void OnEnable()
    {
        Show();
    }

    public void Show()
    {
        // Prefills the date fields with today so a lookup starts from the current day.
        yearif.text = UiManager._instance.years.ToString();
        monthif.text = UiManager._instance.month.ToString();
        dayif.text = UiManager._instance.day.ToString();

        if (UiManager._instance.hours < 10)
        {
            if (UiManager._instance.minutes < 10)
            {
                timetxt.text =  UiManager._instance.years + "年" +
                            UiManager._instance.month + "月" +
                            UiManager._instance.day + "日" ;
            }
            else
            {
                timetxt.text =  UiManager._instance.years + "年" +
                            UiManager._instance.month + "月" +
                            UiManager._instance.day + "日" ;
            }
        }
        else
        {
            if (UiManager._instance.minutes < 10)
            {
                timetxt.text =  UiManager._instance.years + "年" +
                            UiManager._instance.month + "月" +
                            UiManager._instance.day + "日" ;
            }
            else
            {
                timetxt.text =  UiManager._instance.years + "年" +
                            UiManager._instance.month + "月" +
                            UiManager._instance.day + "日" ;
            }
        }

        renliutxt.text = "人流量:" + UiManager._instance.rlllist[bm.type];
        // Visitor count scaled by the type's rate plus a flat bonus, then truncated: 100 * 0.35 +
        // 2 gives 37.
        keliutxt.text = "客流量:" + (int)(UiManager._instance.rlllist[bm.type] * GameManager._instance.kllist[bm.type] + GameManager._instance.kladd);
        yinlitxt.text = "今日盈利:" + ytlist[bm.type].money;
        csnumtxt.text = "今日售额:" + ytlist[bm.type].num;
        lvtxt.text = "Lv:" + GameManager._instance.lv[bm.type];
        // Fills the bar by the fraction of experience gained toward the next level.
        sd.value = GameManager._instance.ex[bm.type] / GameManager._instance.ex_max[bm.type];
        extxt.text = GameManager._instance.ex[bm.type]+"/" + GameManager._instance.ex_max[bm.type];

        Lishixinxi();

    }

    /// <summary>
    /// Grid children follow a fixed layout. Row i uses children 7 + 6i to 11 + 6i for sales count,
    /// sales money, rent paid, wages and rent earned. Row 2, for example, is children 19 to 23, and
    /// children 0 to 6 are not written.
    /// </summary>
    public void Lishixinxi()
    {
        int num_yong = 0;
        int num_mei = 0;
        float num_you = 0;

        for (int i = 0; i < 5; i++)
        {
            // Reset for each row, so each row shows only its own type.
            num_yong = 0;
            num_mei = 0;
            num_you = 0;

            txtobj.GetChild(7 + i * 6).GetComponent<Text>().text = ytlist[i].num.ToString();
            txtobj.GetChild(8 + i * 6).GetComponent<Text>().text = ytlist[i].money.ToString();

            #region 摊位租金盈亏

            for (int j = 0; j < bs.Myboothlist.Count; j++)
            {
                // Only booths of this row's type count; state 1 adds to rent paid and state 3 to
                // rent earned.
                if (bs.Myboothlist[j].state == 1 && bs.Myboothlist[j].type == i)
                {
                    num_yong += bs.bimlist[bs.Myboothlist[j].type].zumoney[bs.Myboothlist[j].id-1]* GameManager._instance.beishu;
                }
                else if (bs.Myboothlist[j].state == 3 && bs.Myboothlist[j].type == i)
                {
                    num_mei += bs.bimlist[bs.Myboothlist[j].type].zumoney[bs.Myboothlist[j].id-1] * GameManager._instance.beishu;
                }
            }
            txtobj.GetChild(9 + i * 6).GetComponent<Text>().text = num_yong.ToString();
            txtobj.GetChild(11 + i * 6).GetComponent<Text>().text = num_mei.ToString();

            #endregion

            #region 员工工资盈亏

            for (int j = 0; j < ys.myyrlist.Count; j++)
            {
                // Only staff assigned to this type and in state 1 are counted as wages.
                if (ys.myyrlist[j].bmtype == i && ys.myyrlist[j].state == 1)
                {
                    num_you += ys.myyrlist[j].money;
                }
            }
            txtobj.GetChild(10 + i * 6).GetComponent<Text>().text = num_you.ToString();

            #endregion
        }
    }

    /// <summary>
    /// Shows a stored record in the same child layout as Lishixinxi; index must be a valid position
    /// in lsjllist.
    /// </summary>
    public void Lishixinxi1(int index)
    {
        for (int i = 0; i < 5; i++)
        {
            txtobj.GetChild(7 + i * 6).GetComponent<Text>().text = lsjllist[index].num[i].ToString();
            txtobj.GetChild(8 + i * 6).GetComponent<Text>().text = lsjllist[index].money[i].ToString();

            txtobj.GetChild(9 + i * 6).GetComponent<Text>().text = lsjllist[index].boothmoney[i].ToString();
            txtobj.GetChild(10 + i * 6).GetComponent<Text>().text = lsjllist[index].yrmoney[i].ToString();
            txtobj.GetChild(11 + i * 6).GetComponent<Text>().text = lsjllist[index].myboothmoney[i].ToString();
        }
    }

    /// <summary>
    /// Every matching record is shown in turn, so when one date has several records the last one
    /// stays on screen. int.Parse throws if a field does not hold a whole number.
    /// </summary>
    public void LishijiluShow()
    {
        bool b = true;
        for (int i = 0; i < lsjllist.Count; i++)
        {
            if (int.Parse(yearif.text) == lsjllist[i].year && int.Parse(monthif.text) == lsjllist[i].month && int.Parse(dayif.text) == lsjllist[i].day)
            {
                b = false;
                Lishixinxi1(i);
            }
        }
        if (b)
        {
            // A date with no record that is also not today gets a notice, and the fields snap back
            // to today. Today has no record until settlement, so it quietly shows the live
            // figures.
            if(int.Parse(yearif.text)!=UiManager._instance.years || int.Parse(monthif.text) != UiManager._instance.month || int.Parse(dayif.text) != UiManager._instance.day)
            {
                Xinxi_ui._instance.TextShow("没有该日期的记录");
                yearif.text = UiManager._instance.years.ToString();
                monthif.text = UiManager._instance.month.ToString();
                dayif.text = UiManager._instance.day.ToString();
            }
            Lishixinxi();
        }
    }

    /// <summary>
    /// Mirrors Lishixinxi's per-type sums but stores them instead of showing them, and also keeps
    /// grand totals across the five types. Calling it twice on one day adds two records for that
    /// date.
    /// </summary>
    public List<float> Lishixinxi_Cunchu()
    {
        int num_yong = 0;
        int num_mei = 0;
        float num_you = 0;

        float yl_b = 0;          //摊位租赁总花费
        float yl_mb = 0;         //摊位总盈利
        float yl_ym = 0;         //员工总花费

        List<float> moneylist = new List<float>();
        List<float> boothmoney = new List<float>();
        List<float> myboothmoney = new List<float>();
        List<float> yrmoney = new List<float>();
        List<int> numlist = new List<int>();
        List<float> yrmoneyz = new List<float>();

        for (int i = 0; i < 5; i++)
        {
            num_yong = 0;
            num_mei = 0;
            num_you = 0;

            numlist.Add(ytlist[i].num);
            moneylist.Add(ytlist[i].money);

            #region 摊位租金盈亏

            for (int j = 0; j < bs.Myboothlist.Count; j++)
            {
                if (bs.Myboothlist[j].state == 1 && bs.Myboothlist[j].type == i)
                {
                    num_yong += bs.bimlist[bs.Myboothlist[j].type].zumoney[bs.Myboothlist[j].id - 1] * GameManager._instance.beishu;
                    yl_b += bs.bimlist[bs.Myboothlist[j].type].zumoney[bs.Myboothlist[j].id - 1] * GameManager._instance.beishu;
                }
                else if (bs.Myboothlist[j].state == 3 && bs.Myboothlist[j].type == i)
                {
                    num_mei += bs.bimlist[bs.Myboothlist[j].type].zumoney[bs.Myboothlist[j].id - 1] * GameManager._instance.beishu;
                    yl_mb += bs.bimlist[bs.Myboothlist[j].type].zumoney[bs.Myboothlist[j].id - 1] * GameManager._instance.beishu;
                }
            }

            boothmoney.Add(num_yong);
            myboothmoney.Add(num_mei);

            #endregion

            #region 员工工资盈亏

            for (int j = 0; j < ys.myyrlist.Count; j++)
            {
                if (ys.myyrlist[j].bmtype == i && ys.myyrlist[j].state == 1)
                {
                    num_you += ys.myyrlist[j].money;
                    yl_ym += ys.myyrlist[j].money;
                }
            }
            yrmoney.Add(num_you);

            #endregion
        }

        lsjllist.Add(new Lishijilv
        {
            year = UiManager._instance.years,
            month = UiManager._instance.month,
            day = UiManager._instance.day,
            money = moneylist,
            num = numlist,
            boothmoney = boothmoney,
            yrmoney = yrmoney,
            myboothmoney = myboothmoney,
        });

        // The caller depends on this order: [0] rent paid, [1] rent earned, [2] wages.
        yrmoneyz.Add(yl_b);
        yrmoneyz.Add(yl_mb);
        yrmoneyz.Add(yl_ym);
        return yrmoneyz;
    }
}
