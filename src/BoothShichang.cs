/*
 * Runs the stall market panel: it lists market stalls or the player's own stalls in the current
 * district as pooled BoothItem tiles, and rents, buys, leases out, recalls or sells the selected
 * tile bi. Myboothlist records each held stall as id, state and district. Gaining a usable stall
 * adds an empty slot array to BoothManager.boothlist, and giving one up first removes an empty
 * array of the same size. A district allows at most eight stalls that are not leased out. Zuling
 * and Buy finish by redrawing the booth panel, updating the labels and clearing the selection,
 * except when selling a leased-out stall is refused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BoothShichang : MonoBehaviour
{
    /// <summary>
    /// Stall ids offered in the market, each shown with state 0.
    /// </summary>
    public List<int> boothlist;
    /// <summary>
    /// Held stalls across all districts; state 1 rented, 2 bought, 3 leased out.
    /// </summary>
    public List<Boothstate> Myboothlist;
    public Transform boothitemcos;
    /// <summary>
    /// True while the market list is shown, false while the player's own stalls are shown.
    /// </summary>
    public bool Type;
    public Text typetxt;
    public Text txt;
    public Text zutxt;
    public Text buytxt;
    /// <summary>
    /// Price arrays per district, read by BoothItem.Setid at position id-1.
    /// </summary>
    public List<BoothitemMoney> bimlist;

    /// <summary>
    /// Currently selected tile, set by BoothItem.Choose; null until a tile is picked, and again
    /// after each completed action.
    /// </summary>
    public BoothItem bi;
    public BoothManager bm;
    /// <summary>
    /// 显示可购买摊位格子
    /// </summary>
    /// <param name="type"></param>
    public void BoothitemCreat(bool type)
    {
        // Opening clears the selection and resets the labels to the state-0 pair.
        bi = null;
        zutxt.text = "租赁";
        buytxt.text = "购买";
        // Passing the current mode flips it, so one button toggles between market and owned
        // stalls; the owned list shows only the current district's stalls.
        if (Type != type)
        {
            Type = type;
            if (type) //显示的是摊位商城
            {
                // All tiles go back to the pool before the refill, walking backwards so the
                // remaining child indexes stay valid if a pushed tile leaves boothitemcos.
                for (int i = boothitemcos.childCount - 1; i >= 0; i--)
                {
                    LomList._instance.BoothitemPush(boothitemcos.GetChild(i).gameObject);
                }
                for (int i = 0; i < boothlist.Count; i++)
                {
                    GameObject bg = LomList._instance.BoothitemPop();
                    bg.GetComponent<BoothItem>().Setid(boothlist[i], 0);
                    bg.transform.SetParent(boothitemcos, false);
                }
                typetxt.text = "摊位市场";
                txt.text = "已购买/租赁";
            }
            else
            {
                for (int i = boothitemcos.childCount - 1; i >= 0; i--)
                {
                    LomList._instance.BoothitemPush(boothitemcos.GetChild(i).gameObject);
                }
                for (int i = 0; i < Myboothlist.Count; i++)
                {
                    if (Myboothlist[i].type == bm.type)
                    {
                        GameObject bg = LomList._instance.BoothitemPop();
                        bg.GetComponent<BoothItem>().Setid(Myboothlist[i].id, Myboothlist[i].state);
                        bg.transform.SetParent(boothitemcos, false);
                    }
                }
                typetxt.text = "我的摊位";
                txt.text = "摊位市场";
            }
        }
        else
        {
            // Renders the same two lists as above, chosen by the inverted flag.
            Type = !type;
            if (Type)
            {
                for (int i = boothitemcos.childCount - 1; i >= 0; i--)
                {
                    LomList._instance.BoothitemPush(boothitemcos.GetChild(i).gameObject);
                }
                for (int i = 0; i < boothlist.Count; i++)
                {
                    GameObject bg = LomList._instance.BoothitemPop();
                    bg.GetComponent<BoothItem>().Setid(boothlist[i], 0);
                    bg.transform.SetParent(boothitemcos, false);
                }
                typetxt.text = "摊位市场";
                txt.text = "已购买/租赁";
            }
            else
            {
                for (int i = boothitemcos.childCount - 1; i >= 0; i--)
                {
                    LomList._instance.BoothitemPush(boothitemcos.GetChild(i).gameObject);
                }
                for (int i = 0; i < Myboothlist.Count; i++)
                {
                    if (Myboothlist[i].type == bm.type)
                    {
                        GameObject bg = LomList._instance.BoothitemPop();
                        bg.GetComponent<BoothItem>().Setid(Myboothlist[i].id, Myboothlist[i].state);
                        bg.transform.SetParent(boothitemcos, false);
                    }
                }
                typetxt.text = "我的摊位";
                txt.text = "摊位市场";
            }

        }
    }
    #region 格子租赁界面
    /// <summary>
    /// 格子状态显示
    /// </summary>
    public void TextShow()
    {
        // Labels follow the selected tile's state and need bi set: rent and buy for 0, cancel rent
        // and buy for 1, lease out and sell for 2, cancel lease and sell for 3.
        if (bi.state == 0)
        {
            zutxt.text = "租赁";
            buytxt.text = "购买";
        }
        else if(bi.state == 1)
        {
            zutxt.text = "取消租赁";
            buytxt.text = "购买";
        }
        else if (bi.state == 2)
        {
            zutxt.text = "出租";
            buytxt.text = "出售";
        }
        else if (bi.state == 3)
        {
            zutxt.text = "取消出租";
            buytxt.text = "出售";
        }

    }
    /// <summary>
    /// 租赁
    /// </summary>
    public void Zuling()
    {
        if (!bi)
        {
            Xinxi_ui._instance.TextShow("请选择一个摊位");
            return;
        }
        //遍历我的摊位中的可提供摊位，判断是否已经有八个了
        int a = 0;
        // Rented and bought stalls count toward the limit of eight; leased-out ones do not.
        for (int i = 0; i < Myboothlist.Count; i++)
        {
            if (Myboothlist[i].type == bm.type  && Myboothlist[i].state!=3)
            {
                a++;
            }
        }
        // Looks up the held entry by id, state and district together; ind is -1 when none matches,
        // e.g. for a market tile.
        int ind = Myboothlist.IndexOf(new Boothstate { id = bi.boothid, state = bi.state, type = bm.type });//选中的我的摊位
        if (bi.state == 0)
        {
            // Renting from the market checks the cap before paying, then records state 1 and gives
            // the stall an empty array of its volume.
            if (a >= 8)
            {
                Xinxi_ui._instance.TextShow("该地区的可出摊数已达到上限，无法继续租赁");
            }
            else if (GameManager._instance.Moneychange(-bi.zumoney))
            {
                Myboothlist.Add(new Boothstate { id = bi.boothid, state = 1, type = bm.type });
                bm.boothlist[bm.type].bc.Add(new BoothClass { Boothindex = new ItemMoney[bi.voluem] });
            }
            else
            {
                Xinxi_ui._instance.TextShow("金币不足,无法进行租赁");
            }
        }
        else if (bi.state == 1)
        {
            // Finds the first empty layout of the selected size; exc ends as -2 when every
            // same-size layout has goods.
            int exc = -1;
            // Arrays store no stall id, so any empty array of the same size stands for this stall.
            // Example: sizes 12 (stocked) then 12 (empty) with voluem 12 give exc -2 and then 1,
            // so bc[1] is removed; with no 12-slot array at all, exc stays -1 and nothing happens.
            for (int i = 0; i < bm.boothlist[bm.type].bc.Count; i++)
            {
                if (bm.boothlist[bm.type].bc[i].Boothindex.Length == bi.voluem)
                {
                    exc = -1;
                    for (int n = 0; n < bm.boothlist[bm.type].bc[i].Boothindex.Length; n++)
                    {
                        if (bm.boothlist[bm.type].bc[i].Boothindex[n].itemid != 0)
                        {
                            exc = -2;
                            break;
                        }
                    }
                    if (exc == -1)
                    {
                        exc = i;
                        break;
                    }
                }
            }
            if (exc >= 0)
            {
                bm.boothlist[bm.type].bc.RemoveAt(exc);
                Myboothlist.Remove(new Boothstate { id = bi.boothid, state = 1, type = bm.type });
                // The tile leaves the list at once, since the stall is no longer held.
                LomList._instance.BoothitemPush(bi.gameObject);
            }
            else if (exc == -2)
                Xinxi_ui._instance.TextShow("请先将该摊位上的商品下架");
            //忽略掉正在对应摊位上的商品但是分布在多个摊位上的情况

        }
        else if (bi.state == 2)
        {
            // Leasing out and recalling are allowed only while UiManager.hours is below 8.
            if (UiManager._instance.hours >= 8)
            {
                Xinxi_ui._instance.TextShow("请在早上8点前进行出租");
                return;
            }
            int exc = -1;
            for (int i = 0; i < bm.boothlist[bm.type].bc.Count; i++)
            {
                if (bm.boothlist[bm.type].bc[i].Boothindex.Length == bi.voluem)
                {
                    exc = -1;
                    for (int n = 0; n < bm.boothlist[bm.type].bc[i].Boothindex.Length; n++)
                    {
                        if (bm.boothlist[bm.type].bc[i].Boothindex[n].itemid != 0)
                        {
                            exc = -2;
                            break;
                        }
                    }
                    if (exc == -1)
                    {
                        exc = i;
                        break;
                    }
                }
            }
            if (exc >= 0)
            {
                // A leased-out stall keeps its entry with state 3 but loses its slot array, so it
                // stops counting toward the cap.
                bm.boothlist[bm.type].bc.RemoveAt(exc);
                Myboothlist[ind] = new Boothstate { id = bi.boothid, state = 3, type = bm.type };
                bi.Setid(bi.boothid, 3);
            }
            else if (exc == -2)
                Xinxi_ui._instance.TextShow("请先将该摊位上的商品下架");
            //忽略掉正在对应摊位上的商品但是分布在多个摊位上的情况
        }
        else if (bi.state == 3)
        {
            if (UiManager._instance.hours >= 8)
            {
                Xinxi_ui._instance.TextShow("请在早上8点前进行回收");
                return;
            }
            // Recalling adds back a usable stall, so it needs a free place under the cap.
            if (a >= 8)
            {
                Xinxi_ui._instance.TextShow("该地区的可出摊数已达到上限，请先清出空位");
            }
            else
            {
                Myboothlist[ind] = new Boothstate { id = bi.boothid, state = 2, type = bm.type };
                bm.boothlist[bm.type].bc.Add(new BoothClass { Boothindex = new ItemMoney[bi.voluem] });
                bi.Setid(bi.boothid, 2);
            }
           
        }
        // Redraws the booth panel so its arrays and stall buttons match the new state, then
        // refreshes the labels while bi is still set.
        bm.BoothCreat(0,bm.type);
        TextShow();
        bi = null;
    }
    /// <summary>
    /// 购买
    /// </summary>
    public void Buy()
    {
        if (!bi)
        {
            Xinxi_ui._instance.TextShow("请选择一个摊位");
            return;
        }
        //遍历我的摊位中的可提供摊位，判断是否已经有八个了
        int a = 0;
        for (int i = 0; i < Myboothlist.Count; i++)
        {
            if (Myboothlist[i].type == bm.type  && Myboothlist[i].state!=3)
            {
                a++;
            }
        }
        int ind = Myboothlist.IndexOf(new Boothstate { id = bi.boothid, state = bi.state, type = bm.type });//选中的我的摊位
        if (bi.state == 0)
        {
            // Buying from the market pays first; when the district is full, the stall is still
            // kept but recorded as leased out, with no array.
            if (GameManager._instance.Moneychange(-bi.buymoney))
            {
                if (a >= 8)
                {
                    Myboothlist.Add(new Boothstate { id = bi.boothid, state = 3, type = bm.type });
                    Xinxi_ui._instance.TextShow("该地区的可出摊数已达到上限，该摊位自动出租");
                }
                else
                {
                    Myboothlist.Add(new Boothstate { id = bi.boothid, state =2, type = bm.type });
                    bm.boothlist[bm.type].bc.Add(new BoothClass { Boothindex = new ItemMoney[bi.voluem] });
                }
            }
            else
            {
                Xinxi_ui._instance.TextShow("金币不足,无法进行购买");
            }
        }
        else if (bi.state == 1)
        {
            if (GameManager._instance.Moneychange(-bi.buymoney))
            {
                // The rented stall is already counted in a, so buying it does not raise the count.
                if (a > 8)
                {
                    Myboothlist[ind] = new Boothstate { id = bi.boothid, state = 3, type = bm.type };
                    Xinxi_ui._instance.TextShow("该地区的可出摊数已达到上限，该摊位自动出租");
                }
                else
                    Myboothlist[ind] = new Boothstate { id = bi.boothid, state = 2, type = bm.type };
                // The tile is redrawn with the new state; if the payment fails, nothing changes
                // and no message is shown.
                bi.Setid(bi.boothid, Myboothlist[ind].state);
            }
        }
        else if(bi.state == 2)
        {
            // Selling uses the same empty-array search as cancelling a rent.
            int exc = -1;
            for (int i = 0; i < bm.boothlist[bm.type].bc.Count; i++)
            {
                if (bm.boothlist[bm.type].bc[i].Boothindex.Length == bi.voluem)
                {
                    exc = -1;
                    for (int n = 0; n < bm.boothlist[bm.type].bc[i].Boothindex.Length; n++)
                    {
                        if(bm.boothlist[bm.type].bc[i].Boothindex[n].itemid!=0)
                        {
                            exc = -2;
                            break;
                        }
                    }
                    if(exc == -1)
                    {
                        exc = i;
                        break;
                    }
                }
            }
            if(exc>=0)
            {
                LomList._instance.BoothitemPush(bi.gameObject);
                // The refund is the tile's buy price as computed when the tile was set up,
                // including the multiplier at that time.
                GameManager._instance.Moneychange(bi.buymoney);
                bm.boothlist[bm.type].bc.RemoveAt(exc);
                Myboothlist.Remove(new Boothstate { id = bi.boothid, state = 2, type = bm.type });

            }
            else
            {
                Xinxi_ui._instance.TextShow("请先将该摊位上的商品下架");
            }          
        }
        else if(bi.state == 3)
        {
            // A leased-out stall must be recalled before it can be sold; this path returns without
            // the final refresh.
            Xinxi_ui._instance.TextShow("请先将该摊位收回");
            return;
        }
        bm.BoothCreat(0, bm.type);
        TextShow();
        bi = null;
    }
    #endregion
}
