/*
 * Keeps the player's bag as a list of slot records and mirrors it into pooled Item views under
 * bag_cos. BoothCreat rebuilds every view from baglist, optionally filtered by the dropdown's item
 * type, and hands each view its list index. Bagnum changes stock through those indexes, then falls
 * back to a search of the whole list, then to the first empty slot. Kuorong sells five more slots
 * at a time and rebuilds. A slot whose id is 0 counts as empty.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// One bag slot: item id, the gudong string carried with it, and the stack count; Bagnum treats two
/// slots as the same stock only when both id and gudong match.
/// </summary>
[System.Serializable]
public class BagClass
{
    public int id;
    public string gudong;
    public int num;
}
public class BagManager : MonoBehaviour
{
    /// <summary>
    /// Slot records in bag order; each view's index points back into this list.
    /// </summary>
    public List<BagClass> baglist = new List<BagClass>();
    public Transform bag_cos;
    public Transform bagbtn_cos;
    public Text Kuorongtxt;
    public Dropdown dn;

    public GameManager gm;
    public UiManager um;
    Items iteminfo;
    void Start()
	{
		BoothCreat();
	}
	/// <summary>
	/// 背包创建
	/// </summary>
	public void BoothCreat()
	{
		// The price grows with every block of five slots through integer division, e.g. 20 slots
		// and 24 slots both show 2000; Kuorong charges the same amount.
		Kuorongtxt.text = "扩容$"+(500*(baglist.Count/5)).ToString();
		// Walks backwards so the remaining child indexes stay valid if pushing a view moves it out
		// of bag_cos.
		for (int i = bag_cos.childCount - 1; i >= 0; i--)
		{
			LomList._instance.ItemPush(bag_cos.GetChild(i).gameObject);
		}
		for (int i = 0; i < baglist.Count; i++)
		{
			// With a filter picked, only slots whose item type equals the dropdown value, plus
			// empty slots, get a view, so child order no longer matches list order.
			if(dn.value!=0)
			{
				if(dn.value==Setid(baglist[i].id)||baglist[i].id==0)
				{
					GameObject bg = LomList._instance.ItemPop();
					bg.transform.SetParent(bag_cos, false);
					bg.GetComponent<Item>().Initialize(baglist[i].id,baglist[i].gudong, 1, i);
					bg.GetComponent<Item>().moneytxt.text = baglist[i].num.ToString();
				}
			}
			else
			{
				GameObject bg = LomList._instance.ItemPop();
				bg.transform.SetParent(bag_cos, false);
				bg.GetComponent<Item>().Initialize(baglist[i].id,baglist[i].gudong, 1, i);
				bg.GetComponent<Item>().moneytxt.text = baglist[i].num.ToString();
			}
		}
	}
    /// <summary>
    /// 背包刷新
    /// </summary>
    public void BagShuaxin()
    {
        //清理拓展位引起的index数据错误
        int a = 0;
        // Inactive children do not use up a list index: children that are active, inactive, active
        // get indexes 0 and 1.
        for (int i = 0; i < bag_cos.childCount; i++)
        {
            if (bag_cos.GetChild(i).gameObject.activeInHierarchy)
            {
                bag_cos.GetChild(i).GetComponent<Item>().Initialize(baglist[a].id, baglist[a].gudong, -1, a);
            }
            else
            {
                a--;
            }
            a++;
        }
    }
    /// <summary>
    /// 背包数据操作
    /// </summary>
    /// <param name="itemid">物品id</param>
    /// <param name="num">数量</param>
    public bool Bagnum(int itemid, int num, string _gd)
    {
		// Id 0 marks an empty slot, so it can never be added to or taken from.
		if (itemid == 0)
			return false;
		bool iscz = true;
        // This pass touches only slots that have a view; every shown matching slot is changed, and
        // one that drops to zero or below is emptied.
        for (int i = 0; i < bag_cos.childCount; i++)
        {
            Item it = bag_cos.GetChild(i).GetComponent<Item>();
            {
				if (baglist[it.index].id == itemid&& baglist[it.index].gudong== _gd)
				{
					iscz = false;
					baglist[it.index].num += num;
					bag_cos.GetChild(i).GetComponent<Item>().moneytxt.text = baglist[it.index].num.ToString();
					if (baglist[it.index].num<=0)
					{
						baglist[it.index].id = 0;
						bag_cos.GetChild(i).GetComponent<Item>().Initialize(0,"", -1, -1);
					}
				}
			}
        }
		// Falls back to the first matching slot hidden by the filter; its count changes without
		// any emptying check.
		if (iscz)
		{
			for (int i = 0; i < baglist.Count; i++)
			{
				if (baglist[i].id == itemid&&baglist[i].gudong== _gd)
				{
					baglist[i].num += num;
					iscz = false;
					break;
				}
			}
		}
		// Negative ids that reach here change nothing and still return true. A new stack holds at
		// least 1, e.g. num -3 stores 1.
		if (iscz && itemid>0)
		{
			bool isba = false;
			for (int i = 0; i < baglist.Count; i++)
			{
				if (baglist[i].id == 0)
				{
					isba = true;
					baglist[i] = new BagClass {id = itemid,num=Mathf.Max(1,num), gudong= _gd };
					if (dn.value == 0)
					{
						// Child i matches baglist index i only when no filter hides earlier
						// slots; otherwise the whole bag is rebuilt.
						bag_cos.GetChild(i).GetComponent<Item>().Initialize(itemid,_gd, 1, i);
						bag_cos.GetChild(i).GetComponent<Item>().moneytxt.text = baglist[i].num.ToString();
					}
					else
						BoothCreat();
					break;
				}
			}
			if (!isba)
			{
				Xinxi_ui._instance.TextShow("背包已满!!");
				return false;
			}
		}
		return true;
    }
    private int Setid(int id)
    {
        // Returns the item's type, or 0 when the id has no item info; BoothCreat compares this
        // with the dropdown value.
        iteminfo = ItemTxtinfo._instance.GetItemInfoById(id);
        if (iteminfo == null)
        {
            return 0;
        }
        else
        {
            return iteminfo.itemtype;
        }
    }
	public void Kuorong()
	{
		// Moneychange's result decides success; e.g. with 15 slots the fee is 1500 and the bag
		// grows to 20.
		if (gm.Moneychange(-500*(baglist.Count / 5)))
		{
			for (int i = 0; i < 5; i++)
			{
				baglist.Add(new BagClass { id = 0, num = 0});
			}
			BoothCreat();
		}
        else
        {
            Xinxi_ui._instance.TextShow("金币不足");
        }
    }
	public void OnPointerEnter()
	{
		if (bag_cos.childCount > 0)
		{
			// Hovering the bag hands its first view to ItemIcon.
			ItemIcon._instance.item = bag_cos.GetChild(0).GetComponent<Item>();
		}
	}
	public void OnPointerExit()
	{
		ItemIcon._instance.item = null;
	}
}
