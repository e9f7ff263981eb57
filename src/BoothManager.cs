/*
 * Shows and maintains the goods laid out on the player's stalls in one district at a time,
 * selected by type. boothlist[type].bc holds one slot array per usable stall, each sized 6 per
 * stall level. BoothCreat draws the array at Boothindex into pooled Item views and builds one
 * switch button per rented or bought stall. Chongzhi reshapes the arrays to match
 * BoothShichang.Myboothlist, and Shuaxin repairs multi-slot goods before redrawing. Boothweizhi
 * and OnEnable handle buying and labelling the customer spots in GameManager.poslist[type].pos,
 * where a null entry is a free spot.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class BoothManager : MonoBehaviour
{
    /// <summary>
    /// A wrapper is needed because JsonUtility cannot serialize a bare list; Shuaxin round-trips
    /// boothlist through it to get a deep copy.
    /// </summary>
    [System.Serializable]
    class BoothlistCopy
    {
        public List<A> list;
    }

    public static BoothManager _in;
    /// <summary>
    /// Indexed by district type; each bc list holds the slot arrays of that district's usable
    /// stalls, in the order they were added.
    /// </summary>
    public List<A> boothlist = new List<A>();
    public Transform booth_cos;
    public Transform boothbtn_cos;
    /// <summary>
    /// Zero-based position of the shown stall within boothlist[type].bc; the labels and
    /// BoothCreat's num argument use it plus one.
    /// </summary>
    public int Boothindex;
    /// <summary>
    /// District index 0 to 7, matching the names set in BoothCreat; Boothposnum skips 7.
    /// </summary>
    public int type;
    public Text txt_boothName;
    public Text posnameTxt;
    public Text txt_kenum;
    public Text txt_pos;

    public GameManager gm;
    public UiManager um;
    public BoothShichang bs;
    public Goumai_Panel gp;
    Items iteminfo;
    private void Awake()
    {
        _in = this;
    }
    private void OnEnable()
    {
		if (GameManager._instance.poslist[type].pos.Count < 15)
		{
			// Customer spots 4 to 14 are bought with money, priced 100 per spot above four, shown
			// negated as in Boothweizhi; at 10 spots the next costs 600.
			txt_kenum.text = "摊  前  位  置   " + GameManager._instance.poslist[type].pos.Count + " $" + (-100 * (GameManager._instance.poslist[type].pos.Count - 4));
		}
		else if (GameManager._instance.poslist[type].pos.Count < 21)
		{
			// Spots 15 to 20 are paid in stars at 5 per spot above fourteen, e.g. 16 spots show
			// -10; from 21 the count is capped.
			txt_kenum.text = "摊  前  位  置   " + GameManager._instance.poslist[type].pos.Count + " ☆" + (-5 * (GameManager._instance.poslist[type].pos.Count - 14));
		}
		else
			txt_kenum.text = "摊  前  位  置   " + GameManager._instance.poslist[type].pos.Count +" Max";
    }
    /// <summary>
    /// 开始摆摊
    /// </summary>
    public void Star()
    {
        // Calling BoothCreat with 0 keeps the current Boothindex and only reapplies type.
        NetworkTime._instance.Star();
        BoothCreat(0,type);
		gm.Guoke(true);
        gameObject.SetActive(false);
    }
    private int SetVolume(int _id)
    {
        // Returns how many slots an item occupies, or 0 when the id has no item info; Shuaxin1
        // treats anything above 1 as a multi-slot item.
        iteminfo = ItemTxtinfo._instance.GetItemInfoById(_id);
        if (iteminfo == null)
        {
            return 0;
        }
        else
        {
            return iteminfo.volume;
        }
    }
    /// <summary>
    /// 重置保障数据完整
    /// </summary>
    public void Chongzhi()
    {
        // Expected array sizes, one per stall of this district that is not leased out: 6 times the
        // stall id.
        List<int> Tmplist = new List<int>();
        List<int> lieb = new List<int>();
        for (int n = 0; n < bs.Myboothlist.Count; n++)
        {
            if (bs.Myboothlist[n].type == type&& bs.Myboothlist[n].state!=3)
            {
                Tmplist.Add(6* bs.Myboothlist[n].id);
            }
        }
        // A different count rebuilds every array empty, dropping whatever goods were laid out.
        if (Tmplist.Count != boothlist[type].bc.Count)
        {
            boothlist[type].bc.Clear();
            for (int n = 0; n < Tmplist.Count; n++)
            {
                boothlist[type].bc.Add(new BoothClass { Boothindex = new ItemMoney[Tmplist[n]] });
            }
        }
        else
        {
            // With equal counts, arrays whose size is still expected are kept, and each unmatched
            // array is replaced in order by an empty array of a leftover size. Example: expected
            // 12 and 18, existing 12 and 24: the 12 is kept, lieb is [1], and bc[1] becomes an
            // empty 18-slot array.
            for (int n = 0; n < boothlist[type].bc.Count; n++)
            {
                if (Tmplist.Contains(boothlist[type].bc[n].Boothindex.Length))
                {
                    Tmplist.Remove(boothlist[type].bc[n].Boothindex.Length);
                }
                else
                {
                    lieb.Add(n);
                }
            }
            if(lieb.Count>0)
            {
                for (int i = 0; i < lieb.Count; i++)
                {
                    boothlist[type].bc[lieb[i]] = new BoothClass { Boothindex = new ItemMoney[Tmplist[i]] };
                }
            }
        }
    }
    /// <summary>
    /// 刷新显示
    /// </summary>
    public void Shuaxin()
    {
        if (boothlist[type].bc.Count > 0)
        {
            // Clamps an index that no longer exists, e.g. after a stall was removed, back to the
            // first stall.
            if (boothlist[type].bc.Count <= Boothindex)
                Boothindex = 0;
            // The JSON round trip yields an independent copy whose slots the two passes zero out
            // as they consume them, while their real edits go to boothlist.
            string json = JsonUtility.ToJson(new BoothlistCopy { list = boothlist });
            List<A> tmpitemmoney = JsonUtility.FromJson<BoothlistCopy>(json).list;
            //重置下架后的物品数据
            {
                // Order matters: Shuaxin1 first zeroes each multi-slot head and its claimed
                // companion slots in the copy, so Shuaxin2 only sees negative slots left
                // unclaimed.
                Shuaxin1(tmpitemmoney);
                Shuaxin2(tmpitemmoney);
            }
            // Passing Boothindex + 1 redraws the same stall, since BoothCreat subtracts one.
            BoothCreat(Boothindex + 1, type);
        }
    }
    /// <summary>
    /// 数据清空
    /// </summary>
    /// <param name="list"></param>
	public void Shuaxin2(List<A> list)
    {
        int AA = 0;
        int NN = 0;
        int ee = 0;
        // Each round resumes scanning at ee, takes the next slot with a negative id and zeroes it
        // in the copy; the loop ends once ee reaches the array length, so an empty array is never
        // scanned.
        while (ee != list[type].bc[Boothindex].Boothindex.Length)
        {
            AA = 0;
            NN = 0;
            int iexc = -1;
            for (int u = ee; u < list[type].bc[Boothindex].Boothindex.Length; u++)
            {
                ee = u + 1;
                if (list[type].bc[Boothindex].Boothindex[u].itemid < 0)
                {
                    AA = list[type].bc[Boothindex].Boothindex[u].itemid;
                    NN = list[type].bc[Boothindex].Boothindex[u].num;
                    iexc = u;
                    list[type].bc[Boothindex].Boothindex[u].itemid = 0;
                    break;
                }
            }
            if (AA != 0)
            {
                bool isxing = true;
                for (int u = 0; u < list[type].bc[Boothindex].Boothindex.Length; u++)
                {
                    // A negative slot survives only if a slot holding the positive id -AA with the
                    // same num is still present in the copy.
                    if (list[type].bc[Boothindex].Boothindex[u].itemid == -AA && list[type].bc[Boothindex].Boothindex[u].num == NN)
                    {
                        isxing = false;
                        break;
                    }
                }
                if (isxing)
                {
                    // Clears the real slot, including money and gudong, not the copy.
                    boothlist[type].bc[Boothindex].Boothindex[iexc].num = 0;
                    boothlist[type].bc[Boothindex].Boothindex[iexc].itemid = 0;
					boothlist[type].bc[Boothindex].Boothindex[iexc].money=0;
					boothlist[type].bc[Boothindex].Boothindex[iexc].gudong = "";
				}
            }
        }
    }
    /// <summary>
    /// 扩充堆叠物品
    /// </summary>
    /// <param name="list"></param>
    public void Shuaxin1(List<A> list)
    {
        // A multi-slot item keeps its positive id in one head slot and the negated id in each of
        // its extra slots.
        int AA = 0;
        int EE = 0;

        // EE carries the resume position between rounds, so each head is handled once and the loop
        // ends at the array length.
        while (EE != list[type].bc[Boothindex].Boothindex.Length)
        {
            AA = 0;
            int ii = -1;
            for (int u = EE; u < list[type].bc[Boothindex].Boothindex.Length; u++)
            {
                EE = u + 1;
                if (list[type].bc[Boothindex].Boothindex[u].itemid > 0 && SetVolume(list[type].bc[Boothindex].Boothindex[u].itemid) > 1)
                {
                    AA = list[type].bc[Boothindex].Boothindex[u].itemid;
					ii = u;
                    list[type].bc[Boothindex].Boothindex[u].itemid = 0;
                    break;
                }
            }
            if (AA != 0)
            {
                // Claims volume-1 slots holding the negated id, zeroing each in the copy so two
                // stacks of one item never share a slot, and copies the head's num into the real
                // slot. Example: a 3-slot item at slot 2 with num 50 gives its first two
                // negated-id slots num 50.
                for (int n = 0; n < SetVolume(AA) - 1; n++)
                {
                    for (int k = 0; k < list[type].bc[Boothindex].Boothindex.Length; k++)
                    {
                        if (list[type].bc[Boothindex].Boothindex[k].itemid == -AA)
                        {
                            list[type].bc[Boothindex].Boothindex[k].itemid = 0;
                            boothlist[type].bc[Boothindex].Boothindex[k].num = boothlist[type].bc[Boothindex].Boothindex[ii].num;
                            break;
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// 摊位下架
    /// </summary>
    public void XieHuo()
    {
        // Only active views go to Goumai_Panel.BoothXiehuo; inactive children are leftovers beyond
        // the current array.
        for (int i = 0; i < booth_cos.childCount; i++)
        {
            if (booth_cos.GetChild(i).gameObject.activeSelf)
                gp.BoothXiehuo(booth_cos.GetChild(i).GetComponent<Item>());
        }
    }
    /// <summary>
    /// 摊位切换按钮
    /// </summary>
    public void Booth_zhihuan()
    {
        // The pressed button's first child text is read as a one-based stall number; non-numeric
        // text makes int.Parse throw.
        int zhihuannum = int.Parse(UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject.transform.GetChild(0).GetComponent<Text>().text);
        BoothCreat(zhihuannum,type);
        // Shuaxin then repairs multi-slot goods and draws the stall again.
        Shuaxin();
    }
    /// <summary>
    /// 摊位可摆放物品个数检查
    /// </summary>
    public void Boothposnum()
    {
        // The bank district has no customer spots to report.
        if (type == 7)
            return;
        int num = 0;
        for (int i = 0; i < gm.poslist[type].pos.Count; i++)
        {
            // A null entry is a free customer spot, e.g. 10 spots with 3 nulls show 3/10.
            if (gm.poslist[type].pos[i] == null)
                num += 1;
        }
        if (!gm.BoothState[type])
        {
            gm.Boothbtntxt.text = "开 始 摆 摊";
            txt_pos.text = "";
        }
        else
        {
            gm.Boothbtntxt.text = "结 束 摆 摊";
            txt_pos.text = "摆摊中...\n摊前空位"+num+"/"+GameManager._instance.poslist[type].pos.Count;
        }
    }
    /// <summary>
    /// 摊位商品显示
    /// </summary>
    public void BoothCreat(int num=0,int ty = 0)
    {
        // num is one-based and 0 keeps the current stall; ty defaults to 0, so omitting it
        // switches to the first district.
        if (num!=0)
        {
            Boothindex = num - 1;
        }
        txt_boothName.text = "摊位" + (Boothindex + 1);
        type = ty;
        switch (type)
        {
            case 0:
                posnameTxt.text = "住宅区";
                break;
            case 1:
                posnameTxt.text = "菜市场";
                break;
            case 2:
                posnameTxt.text = "学校";
                break;
            case 3:
                posnameTxt.text = "商业街";
                break;
            case 4:
                posnameTxt.text = "古董市场";
                break;
            case 5:
                posnameTxt.text = "夜市";
                break;
            case 6:
                posnameTxt.text = "批发市场";
                break;
            case 7:
                posnameTxt.text = "银行";
                break;
        }
        // Existing child views are reused first: children up to the array length are activated and
        // filled with mode 2 and their slot index, the rest are hidden, and any shortfall is
        // popped from the pool.
        if (boothlist[type].bc.Count > 0 && Boothindex < boothlist[type].bc.Count)
        {
            for (int i = 0; i < booth_cos.childCount; i++)
            {
                //清除多余的位置
                if (i < boothlist[type].bc[Boothindex].Boothindex.Length)
                {
                    booth_cos.GetChild(i).gameObject.SetActive(true);
                    // Dingjia receives the slot's num.
                    booth_cos.GetChild(i).GetComponent<Item>().Initialize(boothlist[type].bc[Boothindex].Boothindex[i].itemid, boothlist[type].bc[Boothindex].Boothindex[i].gudong, 2, i);
                    booth_cos.GetChild(i).GetComponent<Item>().Dingjia(boothlist[type].bc[Boothindex].Boothindex[i].num);
                }
                else
                {
                    booth_cos.GetChild(i).gameObject.SetActive(false);
                }
            }
            for (int i = booth_cos.childCount; i < boothlist[type].bc[Boothindex].Boothindex.Length; i++)
            {
                GameObject bg = LomList._instance.ItemPop();
                bg.transform.SetParent(booth_cos, false);
                bg.GetComponent<Item>().Initialize(boothlist[type].bc[Boothindex].Boothindex[i].itemid, boothlist[type].bc[Boothindex].Boothindex[i].gudong, 2, i);
                bg.GetComponent<Item>().Dingjia(boothlist[type].bc[Boothindex].Boothindex[i].num);
            }
        }
        else
        {//这种情况是格子下没有物品时，只有默认格子时
            for (int i = 0; i < booth_cos.childCount; i++)
            {
                booth_cos.GetChild(i).gameObject.SetActive(false);
            }
        }
        if (booth_cos.childCount == 0 && Boothindex==0 && boothlist[type].bc.Count > 0)
        {
            for (int i = 0; i < boothlist[type].bc[Boothindex].Boothindex.Length; i++)
            {
                GameObject bg = LomList._instance.ItemPop();
                bg.transform.SetParent(booth_cos, false);
                bg.GetComponent<Item>().Initialize(boothlist[type].bc[Boothindex].Boothindex[i].itemid, boothlist[type].bc[Boothindex].Boothindex[i].gudong, 2, i);
                bg.GetComponent<Item>().Dingjia(boothlist[type].bc[Boothindex].Boothindex[i].num);
            }
        }
        //检查是否存在存货了的摊位
        for (int i = boothbtn_cos.childCount - 1; i >= 0; i--)
        {
            LomList._instance.Boothbtn_Push(boothbtn_cos.GetChild(i).gameObject);
        }
        // After all stall buttons have gone back to the pool, one is rebuilt per stall of this
        // district in state 1 (rented) or 2 (bought); leased-out stalls get none. Each
        // Boothbtn_Pop call receives a running count starting at 1.
        int a = 0;
        for (int i = 0; i < bs.Myboothlist.Count; i++)
        {
            if (bs.Myboothlist[i].state == 1|| bs.Myboothlist[i].state == 2)
            {
                if (bs.Myboothlist[i].type == type)
                {
                    a++;
                    GameObject bg = LomList._instance.Boothbtn_Pop(a);
                    bg.transform.SetParent(boothbtn_cos, false);
                }
            }
        }
    }
    /// <summary>
    /// 扩展摆放位置
    /// </summary>
    public void Boothweizhi()
    {
        // Spots are bought one at a time: below 15 for money at 100 per spot above four, e.g. 10
        // spots cost 600; from 15 to 20 for stars at 5 per spot above fourteen, e.g. 15 spots cost
        // 5; at 21 nothing is offered.
        if (GameManager._instance.poslist[type].pos.Count <15)
        {
            if(GameManager._instance.Moneychange(-100* (GameManager._instance.poslist[type].pos.Count - 4))) {
                // The bool result of the charge decides whether the spot is added; a new spot
                // starts free, as null.
                GameManager._instance.poslist[type].pos.Add(null);
            }
        }
        else if (GameManager._instance.poslist[type].pos.Count < 21)
        {
            if (GameManager._instance.Starschange(-5 * (GameManager._instance.poslist[type].pos.Count - 14))) {
                GameManager._instance.poslist[type].pos.Add(null);

            }
        }
        // The label is refreshed with the current count whether or not the purchase went through.
        if (GameManager._instance.poslist[type].pos.Count < 15)
        {
            txt_kenum.text = "摊  前  位  置   " + GameManager._instance.poslist[type].pos.Count+" $"+(-100* (GameManager._instance.poslist[type].pos.Count-4));
        }
        else if (GameManager._instance.poslist[type].pos.Count < 21)
        {
            txt_kenum.text = "摊  前  位  置   " + GameManager._instance.poslist[type].pos.Count+" ☆"+ (-5* (GameManager._instance.poslist[type].pos.Count-14));
        }
        else
            txt_kenum.text = "摊  前  位  置   " + GameManager._instance.poslist[type].pos.Count +" Max";
    }
    public void OnPointerEnter()
    {
        if (booth_cos.childCount>0)
        {
            // A hidden first view gives no hover item.
            ItemIcon._instance.item = booth_cos.GetChild(0).gameObject.activeInHierarchy ? booth_cos.GetChild(0).GetComponent<Item>() : null;
        }
    }
    public void OnPointerExit()
    {
        ItemIcon._instance.item = null;
    }
}
