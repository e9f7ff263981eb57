/*
 * Runs one quantity-entry panel shared by several trades, picked by the mode in buy: 0 buys at the
 * wholesale price, 1 sells from the bag at one tenth of it, 2 lists goods on the current booth at
 * a typed price, 3 takes them back, 4 calls citem.Shenchan1 once per unit, and 5 fills a truck's
 * cargo slot. Show or CitemShow opens the panel and fills the shared fields. Num recomputes the
 * total and sets status, and NumAdd and MoneyAdd call it after editing the inputs. BuySell acts
 * only while status is true. Booth changes update BoothManager's records and the slot Item objects
 * together, then refresh with Shuaxin.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Goumai_Panel : MonoBehaviour
{
    /// <summary>
    /// Static handle to the panel. Awake hides the panel, so it stays closed until Show or
    /// CitemShow turns it on.
    /// </summary>
    public static Goumai_Panel _instance;
    public Text nametxt,pifatxt,addtxt,Tishitxt,Shoujiatxt;
    public GameObject addobj,jianobj;
    /// <summary>
    /// Order total set by Num as unit price × quantity: a unit price of 2.5 with "4" typed gives
    /// 10.
    /// </summary>
    public float addmoney;
    public int itemid;
    public string gudong;
    public float pifa_money;
    public int num;
    public int buy;
    public bool status;
    public Item items;
    public BagManager bg;
    public BoothManager bm;
    public Huolala hl;
    public InputField inputfield,infid;
    /// <summary>
    /// Units one booth slot can hold. NumAdd also uses it as the step for the ±5 and ±50 buttons.
    /// </summary>
    public int boothnum;
    Citem citem;
    private void Awake()
    {
        _instance = this;
        this.gameObject.SetActive(false);
    }
    public void CitemShow(Citem _citem)
    {
        this.gameObject.SetActive(true);
        citem = _citem;
        // Mode 4 starts with no amount, so BuySell produces nothing until Num reads one.
        buy = 4;
        num = 0;
        status = true;
    }
    /// <summary>
    /// Resets the totals, sets the unit price for the mode, then calls Num so the hint and status
    /// match the quantity field. In modes 0, 1 and 5 the quantity field keeps whatever text it
    /// already held.
    /// </summary>
    public void Show(Item item,int by = 0)
    {
        this.gameObject.SetActive(true);
        items = item;
        num = 0;
        addmoney = 0;
        itemid = item.id;
        gudong = item.gudong;
        nametxt.text = item.itemname;
        buy = by;
        addtxt.gameObject.SetActive(true);
        Shoujiatxt.gameObject.SetActive(false);
        infid.gameObject.SetActive(false);
        // Mode 0 charges in stars (lanxing) when the item has a positive lanxing price, otherwise
        // in money at the wholesale price; mode 5 (truck cargo) shows the same price.
        if (buy == 0 || buy == 5)
        {
            if(item.lanxing > 0)
            {
                pifa_money = item.lanxing;
                pifatxt.text = "批发单价:✰" + pifa_money.ToString();
            }
            else
            {
                pifa_money = item.pifa_money;
                pifatxt.text = "批发单价:$" + System.Math.Round(pifa_money, 2).ToString();
            }
            
        }
        else if (buy == 1)
        {
            // Selling pays one tenth of wholesale: a pifa_money of 30 sells for 3 each.
            pifa_money = item.pifa_money / 10;
            pifatxt.text = "出售单价:$" + System.Math.Round(pifa_money, 2).ToString();
        }
        else if (buy == 2)
        {
            addtxt.gameObject.SetActive(false);
            Shoujiatxt.gameObject.SetActive(true);
            infid.gameObject.SetActive(true);
            pifa_money = item.shichang_money;
            pifatxt.text = "市场价:$" + System.Math.Round(pifa_money, 2).ToString();
            infid.text = pifa_money.ToString();
            // Pre-fills the quantity with the bag's count of this item, so the default listing is
            // all of it. If several bag entries match, the last one wins.
            for (int i = 0; i < bg.baglist.Count; i++)
            {
                if (bg.baglist[i].id == itemid)
                {
                    inputfield.text = bg.baglist[i].num.ToString();
                }
            }
            status = false;
        }
        else if (buy == 3)
        {
            addtxt.gameObject.SetActive(false);
            inputfield.text = item.num.ToString();
        }
        Num();
    }
    public void Num()
    {
        Tishitxt.text = "";
        status = true;
        // If either field fails to parse, the method returns with status false, so BuySell does
        // nothing until a number is entered.
        try
        {
            if(buy == 2)
            {
                addmoney = float.Parse(infid.text) * int.Parse(inputfield.text);
            }
            else
            {
                addmoney = pifa_money * int.Parse(inputfield.text);
            }
            num = int.Parse(inputfield.text);
        }
        catch
        {
            Tishitxt.text = "请输入正确的数字";
            status = false;
            return;
        }
        // The checks run in turn and each failure overwrites the hint, so the text of the last
        // failing check is shown. Items of type 7 may only be handled one at a time.
        if (items && items.itemtype == 7 && num > 1)
        {
            status = false;
            Tishitxt.text = "该商品不能批量购买";
        }
        if (num <= 0)
        {
            status = false;
            Tishitxt.text = "数量不能为零";
        }
        if (buy != 2)
        {
            // Show hides the total line in mode 2, so it is refreshed only for the other modes.
            addtxt.text = "合计:$" + System.Math.Round(addmoney, 2).ToString();
        }
        // Modes 1 and 2 cap the quantity at the bag's count of this id, mode 0 at what the charged
        // currency covers, and mode 3 at the booth's stock.
        if (buy == 1)
        {
            for (int i = 0; i < bg.baglist.Count; i++)
            {
                if (bg.baglist[i].id == itemid)
                {
                    if(num > bg.baglist[i].num)
                    {
                        status = false;
                        Tishitxt.text = "贩卖数量已超过所具有的数量";
                    }
                }
            }
        }
        else if(buy == 0)
        {
            // Checks the same currency that Buy will charge: stars when lanxing is positive,
            // otherwise money.
            if(items.lanxing > 0)
            {
                if (GameManager._instance.stars < addmoney)
                {
                    status = false;
                    Tishitxt.text = "蓝星不足";
                }
            }
            else
            {
                if (GameManager._instance.money < addmoney)
                {
                    status = false;
                    Tishitxt.text = "金币不足";
                }
            }
        }
        else if (buy == 2)
        {
            for (int i = 0; i < bg.baglist.Count; i++)
            {
                if (bg.baglist[i].id == itemid)
                {
                    if (num > bg.baglist[i].num)
                    {
                        status = false;
                        Tishitxt.text = "上架数量已超过所具有的数量";
                    }
                }
            }
        }
        else if (buy == 3)
        {
            // Sums units over every record on the current booth with this id: two slots holding 10
            // and 4 allow up to 14.
            int demandnum = 0;
            for (int i = 0; i < bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex.Length; i++)
            {
                if (bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[i].itemid == itemid)
                {
                    demandnum += bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[i].num;
                }
            }
            if(num > demandnum)
            {
                status = false;
                Tishitxt.text = "下架数量已超过所具有的数量";
            }
        }
    }
    /// <summary>
    /// Adds _num to the typed quantity and revalidates. The ±5 and ±50 buttons step by boothnum or
    /// by five times boothnum. A field reading 1 first drops to 0, so with boothnum 20 a +5 from 1
    /// gives 20, not 21. Non-numeric text makes it return without calling Num.
    /// </summary>
    public void NumAdd(int _num)
    {
        try
        {
            if (Mathf.Abs(_num) == 5)
            {
                if (int.Parse(inputfield.text) == 1)
                {
                    inputfield.text = "0";
                }
                if (_num < 0)
                {
                    _num = -boothnum;
                }
                else
                {
                    _num = boothnum;
                }
            }
            else if (Mathf.Abs(_num) == 50)
            {
                if (int.Parse(inputfield.text) == 1)
                {
                    inputfield.text = "0";
                }
                if (_num < 0)
                {
                    _num = -boothnum * 5;
                }
                else
                {
                    _num = boothnum * 5;
                }
            }
            inputfield.text = (int.Parse(inputfield.text) + _num).ToString();
            Num();
        }
        catch
        {
            return;
        }
    }

    /// <summary>
    /// Scales the typed listing price by 1 + _ad and rounds up: 10 with 0.1 gives 11, and 10 with
    /// −0.15 gives 9 (8.5 rounded up). Non-numeric text leaves the price as it was.
    /// </summary>
    public void MoneyAdd(float _ad)
    {
        try
        {
            infid.text = Mathf.Ceil(float.Parse(infid.text) * (1 + _ad)).ToString();
            Num();
        }
        catch
        {
            return;
        }
    }
    public void BuySell()
    {
        if (!status)
        {
            return;
        }
        if (buy == 0)
        {
            Buy();
        }
        else if (buy == 1)
        {
            Sell();
        }
        else if (buy == 2)
        {
            if (items)
            {
                Sellbooth();
            }
        }
        else if (buy == 3)
        {
            Shouhui();
        }
        else if (buy == 4)
        {
            // Runs the production step once per unit. With num 0 it only closes the panel.
            for (int i = 0; i < num; i++)
            {
                citem.Shenchan1();
            }
            this.gameObject.SetActive(false);
        }
        else if (buy == 5)
        {
            // Stores the pick in slot index1, chosen in Huolala, of the truck in hl.hc, which is
            // the one whose cargo panel is open. The Tiaozhan's time field carries the quantity,
            // which Huoche later shows and delivers.
            hl.list_huoche[hl.hc.index].huowu[hl.index1] = (new Tiaozhan { id = items.id, time = num });
            hl.hc.HuowulanShow();
            this.gameObject.SetActive(false);
            hl.obj_stop.SetActive(false);
        }
    }
    public void Buy()
    {
        // The panel closes first. Money or stars are taken only if Bagnum accepts the goods.
        this.gameObject.SetActive(false);
        if (bg.Bagnum(itemid, num, gudong))
        {
            if(items.lanxing > 0)
            {
                GameManager._instance.Starschange(-(int)addmoney);
            }
            else
            {
                GameManager._instance.Moneychange(-addmoney);
            }
            // Except when bm.type is 6, the slot bought from is re-initialised with id 0.
            if(bm.type != 6)
            items.Initialize(0, "", -1, -1);
        }
    }
    public void Sell()
    {
        this.gameObject.SetActive(false);
        bg.Bagnum(itemid, -num,gudong);
        GameManager._instance.Moneychange(addmoney);
    }
    /// <summary>
    /// Places num units on the current booth one at a time. An item takes volume slots: one main
    /// slot with its id and volume − 1 companion slots marked with the negated id, and each slot
    /// holds up to boothnum units. Each unit placed is written to the booth record and to the slot
    /// Item, and one unit leaves the bag.
    /// </summary>
    public void Sellbooth()
    {
        List<Item> allitem = new List<Item> { };
        List<Item> allxinghao = new List<Item> { };
        int addnum = 0;
        int addnum2 = 0;
        // Collects active slots that can still take this item: part-filled main slots, whose spare
        // room adds to addnum, and part-filled companions.
        for (int i = 0; i < bm.booth_cos.childCount; i++)
        {
            Item item = bm.booth_cos.GetChild(i).gameObject.activeInHierarchy? bm.booth_cos.GetChild(i).GetComponent<Item>() : null;
            if (item)
            {
                if (item.id == items.id && item.num < boothnum)
                {
                    allitem.Add(item);
                    addnum += boothnum - item.num;
                }
                else if (item.id == -items.id && item.num < boothnum)
                {
                    allxinghao.Add(item);
                }
            }
        }
        // Empty slots (id 0) can serve as either kind, so they join both lists, and addnum2 counts
        // their full capacity.
        for (int i = 0; i < bm.booth_cos.childCount; i++)
        {
            Item item = bm.booth_cos.GetChild(i).gameObject.activeInHierarchy ? bm.booth_cos.GetChild(i).GetComponent<Item>() : null;
            if (item&&item.id == 0)
            {
                allitem.Add(item);
                allxinghao.Add(item);
                addnum2 += boothnum;
            }
        }
        int trynum = 0;
        // Caps the request at what fits: spare room in main slots plus whole new placements, with
        // empty slots grouped volume at a time. With boothnum 10, volume 2, five empty slots and
        // one main slot holding 3, the cap is 7 + 50/10/2*10 = 7 + 20 = 27.
        num = Mathf.Min(addnum + addnum2 / boothnum / items.volume * boothnum, num);
        if (allitem.Count <= 0 || num == 0)
        {
            Tishitxt.text = "摊位空间已满";
            return;
        }
        for (int i = 0; i < num; i++)
        {
            trynum = items.volume;
            try
            {
                // The slot about to become the main one must not also serve as a companion. An
                // empty allitem makes allitem[0] throw, and the catch reports how many units were
                // placed before stopping.
                allxinghao.Remove(allitem[0]);
            }
            catch
            {
                Xinxi_ui._instance.TextShow("该摊位剩余空间不足,只能上架" + i + "个");
                break;
            }
            
            if (items.volume <= allitem.Count + allxinghao.Count)
            {
                // The main record takes its id from ItemIcon._instance, the typed price and one
                // more unit. A main slot that reaches boothnum then drops out of the candidates.
                bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[allitem[0].index] = (new ItemMoney
                {
                    itemid = ItemIcon._instance.id,
                    money = float.Parse(infid.text),
                    gudong = gudong,
                    num = bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[allitem[0].index].num + 1
                });
                bg.Bagnum(ItemIcon._instance.id, -1, gudong);
                allitem[0].Initialize(ItemIcon._instance.id, ItemIcon._instance.gudong, -1, -1);
                allitem[0].Dingjia(bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[allitem[0].index].num);
                if (bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[allitem[0].index].num == boothnum)
                {
                    allitem.Remove(allitem[0]);
                }
                // Adds a unit to each of the first volume − 1 companions. When a companion fills,
                // removing it together with j-- and trynum-- makes the next pass read the element
                // that slid into index j, while the total stays volume − 1.
                for (int j = 0; j < trynum - 1; j++)
                {
                    bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[allxinghao[j].index] = (new ItemMoney
                    {
                        itemid = -ItemIcon._instance.id,
                        money = 0,
                        gudong = gudong,
                        num = bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[allxinghao[j].index].num + 1
                    });
                    allxinghao[j].Initialize(-ItemIcon._instance.id, ItemIcon._instance.gudong, -1, -1);
                    allxinghao[j].Dingjia(bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[allxinghao[j].index].num);
                    // An empty slot used as a companion can no longer become a main slot.
                    allitem.Remove(allxinghao[j]);
                    if (bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[allxinghao[j].index].num == boothnum)
                    {
                        allxinghao.Remove(allxinghao[j]);
                        j--;
                        trynum--;
                    }
                }
                this.gameObject.SetActive(false);
            }
            else
            {
                Tishitxt.text = "该摊位剩余空间不足";
                break;
            }
        }
        
        bm.Shuaxin();
    }
    /// <summary>
    /// Moves num units of itemid from the current booth back to the bag, one at a time. Main slots
    /// are emptied in list order, and companion slots are lowered to match.
    /// </summary>
    public void Shouhui()
    {
        this.gameObject.SetActive(false);
        List<Item> allitem = new List<Item> { };
        List<Item> allxinghao = new List<Item> { };
        for (int i = 0; i < bm.booth_cos.childCount; i++)
        {
            Item item = bm.booth_cos.GetChild(i).GetComponent<Item>();
            if (!item.gameObject.activeSelf)
                continue;
            if (item.id == itemid)
            {
                allitem.Add(item);
                // Moves the clicked slot to the front so it is emptied first: with active slots A,
                // B, C and C clicked, the list becomes C, B, A.
                if(allitem[allitem.Count - 1] == items)
                {
                    allitem[allitem.Count - 1] = allitem[0];
                    allitem[0] = items;
                }
            }
            else if (item.id == -itemid)
            {
                allxinghao.Add(item);
            }

        }
        int trynum = 0;
        for (int i = 0; i < num; i++)
        {
            trynum = items.volume;
            // Each unit must fit in the bag. If Bagnum refuses one, the method returns at once,
            // before Shuaxin.
            if (bg.Bagnum(itemid, 1, gudong))
            {
                ItemMoney items1 = bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[allitem[i].index];
                items1.num--;
                if(items1.num <= 0)
                {
                    items1.itemid = 0;
                    items1.money = 0;
                    items1.gudong = "";
                    allitem[i].Initialize(0, "", -1, -1);
                }
                bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[allitem[i].index] = items1;
                allitem[i].Dingjia(bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[allitem[i].index].num);
                // While the slot still holds units, num-- with i-- stays on the same slot and
                // keeps the total fixed. With num 3 and the first slot holding 2, two units come
                // from it and the third from the next slot.
                if(items1.num > 0)
                {
                    num--;
                    i--;
                }
                // Takes a unit off each of the first volume − 1 companions, but only while the
                // list holds more than ItemIcon._instance.volume − 1 entries. Emptied companions
                // are zeroed and removed with the same j-- and trynum-- step as in Sellbooth.
                for (int j = 0; j < trynum-1 && allxinghao.Count > (ItemIcon._instance).volume - 1; j++)
                {
                    bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[allxinghao[j].index] = (new ItemMoney
                    {
                        itemid = -ItemIcon._instance.id,
                        money = 0,
                        gudong = gudong,
                        num = bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[allxinghao[j].index].num - 1
                    });
                    allxinghao[j].Dingjia(bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[allxinghao[j].index].num);
                    allitem.Remove(allxinghao[j]);
                    if (bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[allxinghao[j].index].num <= 0)
                    {
                        bm.boothlist[bm.type].bc[bm.Boothindex].Boothindex[allxinghao[j].index] = (new ItemMoney
                        {
                            itemid = 0,
                            money = 0,
                            gudong = "",
                            num = 0
                        });
                        allxinghao[j].Initialize(0, "", -1, -1);
                        allxinghao.Remove(allxinghao[j]);
                        j--;
                        trynum--;
                    }

                }
            }
            else
            {
                return;
            }
        }
        
        bm.Shuaxin();
    }
    /// <summary>
    /// Unloads a whole slot. It copies the slot's id, gudong and full count into the panel's fields
    /// and runs Shouhui directly, so status is not consulted.
    /// </summary>
    public void BoothXiehuo(Item _item)
    {
        items = _item;
        num = _item.num;
        itemid = _item.id;
        gudong = _item.gudong;
        Shouhui();
    }
}
