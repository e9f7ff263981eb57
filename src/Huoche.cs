/*
 * Runs one truck's cargo cycle, stored in hl.list_huoche[index] with state 0 for loading, 1 for
 * travelling and 2 for arrived. In state 0, HuowulanShow lists the cargo slots and makes this
 * truck hl.hc, so Goumai_Panel's mode 5 writes the chosen goods into it. ShouHuo then marks the
 * filled slots and starts a 120 countdown that Huolala lowers. In state 2, ShouHuo charges for
 * each marked slot, moves its goods into the bag, and returns the truck to state 0 unless the bag
 * fills. In each cargo entry, time carries the quantity and money 1 marks a slot still to be paid
 * and delivered.
 */
using UnityEngine;
using UnityEngine.UI;

public class Huoche : MonoBehaviour
{
    public GameObject huowulan;
    public int index;
    public Huolala hl;
    public Transform cos;
    public BagManager bg;
    public Text xinxi;
    public GameObject obj_xinxi;
    public Text txt_btn,txt_time;
    Items iteminfo;
    public void HuowulanShow()
    {
        if(hl.list_huoche[index].state == 0)
        {
            huowulan.SetActive(true);
            hl.hc = this;
            // Returns the existing slot objects to the LomList pool, then takes one from it per
            // cargo entry.
            for (int i = cos.childCount - 1; i >= 0; i--)
            {
                LomList._instance.HItemPush(cos.GetChild(i).gameObject);
            }
            for (int i = 0; i < hl.list_huoche[index].huowu.Count; i++)
            {
                GameObject gb = LomList._instance.HItemPop();
                gb.transform.SetParent(cos, false);
                // Each slot is set up with -2 and its cargo index, and its price text shows the
                // quantity instead.
                gb.GetComponent<Item>().Initialize(hl.list_huoche[index].huowu[i].id, "", -2, i);
                Text t = gb.GetComponent<Item>().moneytxt;
                Tiaozhan ttt = hl.list_huoche[index].huowu[i];
                t.text = ttt.time.ToString();
            }
        }
        else if(hl.list_huoche[index].state == 1)
        {
            Xinxi_ui._instance.TextShow("当前正在进货中，无法操作");
        }
        else if (hl.list_huoche[index].state == 2)
        {
            Xinxi_ui._instance.TextShow("请先收取当前货物再进行物品的调整");
        }
    }
    public void ShouHuo()
    {
        if(hl.list_huoche[index].state == 0)
        {
            huowulan.SetActive(false);
            // The truck entry is copied, edited and stored back at the end of this branch. The
            // per-slot marks are written into the cargo list directly.
            struct_Huoche a = hl.list_huoche[index];
            Tiaozhan ta = hl.list_huoche[index].huowu[0];
            a.state = 1;
            a.time = 120;
            for (int i = 0; i < hl.list_huoche[index].huowu.Count; i++)
            {
                if(hl.list_huoche[index].huowu[i].id != 0)
                {
                    ta = hl.list_huoche[index].huowu[i];
                    ta.money = 1;
                    hl.list_huoche[index].huowu[i] = ta;
                }
            }
            hl.list_huoche[index] = a;
        }
        else if(hl.list_huoche[index].state == 2)
        {
            int b = 0;
            XinxiShow();
            for (int i = 0; i < hl.list_huoche[index].huowu.Count; i++)
            {
                // Pays per loaded slot in stars if the item has a lanxing price, otherwise in money;
                // unit price × quantity. Slots already unloaded are not charged again.
                if (hl.list_huoche[index].huowu[i].money != 1 || Jiesuan(hl.list_huoche[index].huowu[i], -1))
                {
                    if (hl.list_huoche[index].huowu[i].id != 0 && hl.list_huoche[index].huowu[i].money == 1)
                    {
                        if (bg.Bagnum(hl.list_huoche[index].huowu[i].id, hl.list_huoche[index].huowu[i].time, ""))
                        {
                            
                            xinxi.text += "\n";
                            xinxi.text += "购买了" + hl.list_huoche[index].huowu[i].time + "个" + SetName(hl.list_huoche[index].huowu[i].id);
                            Tiaozhan ta = hl.list_huoche[index].huowu[i];
                            ta.money = 0;
                            hl.list_huoche[index].huowu[i] = ta;
                        }
                        else
                        {
                            xinxi.text += "\n";
                            xinxi.text += "仓库已满！请清理仓库";
                            // A full bag stops collection and keeps the truck in state 2; the slot's
                            // payment is given back. Slots still marked 1 are retried on the next collect.
                            Jiesuan(hl.list_huoche[index].huowu[i], 1);
                            b = 1;
                            break;
                        }

                    }
                }
                else
                {
                    // Reached when a marked slot cannot be paid for. The slot keeps its mark, and
                    // the loop goes on to the later slots.
                    xinxi.text += "\n";
                    xinxi.text += "剩余物品因 金币/蓝星不足 无法购买";
                }
                
            }
            // With no bag failure the truck goes back to loading, even if some slots could not be
            // paid for.
            if(b == 0)
            {
                struct_Huoche a = hl.list_huoche[index];
                a.state = 0;
                hl.list_huoche[index] = a;
            }
        }

    }
    public void XinxiShow()
    {
        obj_xinxi.SetActive(true);
        xinxi.text = "";
    }
    
    // Update is called once per frame
    void Update()
    {
        // Labels the button every frame from the truck state. The time text changes only in states
        // 1 and 2.
        if(hl.list_huoche[index].state == 0)
        {
            txt_btn.text = "进货";
        }
        else if(hl.list_huoche[index].state == 1)
        {
            txt_btn.text = "进货中";
            // The time value is read as minutes, rounded up first: 125 gives "2h5m", and 40 gives "40m".
            int fen = (int)Mathf.Ceil(hl.list_huoche[index].time);
            txt_time.text = (fen / 60) > 0 ? (fen / 60) + "h" + fen % 60 + "m": fen % 60 + "m";
        }
        else if (hl.list_huoche[index].state == 2)
        {
            txt_btn.text = "收货";
            txt_time.text = "已抵达";
        }
    }
    //按蓝星或金币结算一格货物：单价×数量，fuhao -1付款 1退款
    bool Jiesuan(Tiaozhan huowu, int fuhao)
    {
        return SetStars(huowu.id) > 0 ? GameManager._instance.Starschange(fuhao * SetStars(huowu.id) * huowu.time) :
            GameManager._instance.Moneychange(fuhao * SetMoney(huowu.id) * huowu.time);
    }
    /// <summary>
    /// Item lookups used for pricing and the log, each overwriting iteminfo. An unknown id prices
    /// at 0 and gets a placeholder name.
    /// </summary>
    float SetMoney(int _id)
    {
        iteminfo = ItemTxtinfo._instance.GetItemInfoById(_id);
        if (iteminfo == null)
        {
            return 0;
        }
        else
        {
            return iteminfo.pifa_money;
        }
    }
    int SetStars(int _id)
    {
        iteminfo = ItemTxtinfo._instance.GetItemInfoById(_id);
        if (iteminfo == null)
        {
            return 0;
        }
        else
        {
            return iteminfo.lanxing;
        }
    }
    string SetName(int _id)
    {
        iteminfo = ItemTxtinfo._instance.GetItemInfoById(_id);
        if (iteminfo == null)
        {
            return "未知品";
        }
        else
        {
            return iteminfo.itemname;
        }
    }
}
