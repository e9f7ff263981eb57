/*
 * Keeps a numbered log of sales, at most 100 lines, and shows it newest first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;


public class DealXinxi : MonoBehaviour
{
	public static DealXinxi _in;
	public Text xinxi_txt;

	private int index=0;//序号

	private Items iteminfo;

	public List<string> strlist;
	private void Awake()
	{
		_in = this;
		gameObject.SetActive(false);
	}

    private void OnEnable()
    {
		xinxi_txt.text = "";
        for (int i = 1; i <= strlist.Count; i++)
        {
            if (xinxi_txt.text != "")
            {
				xinxi_txt.text += "\n";
			}
			// Walking from the end of the list puts the newest line at the top.
			xinxi_txt.text += strlist[strlist.Count - i];
		}
	}
    public void Show(string _tx,string _money)//_tx物品id
	{
		// _tx must be a number, since int.Parse throws on anything else; an unknown id shows a
		// placeholder name.
		_tx=SetType(int.Parse(_tx));
		// At 100 lines the oldest line is dropped before the new one is added, while the numbering
		// keeps counting up until Clear.
		if (strlist.Count>=100)//超出数量删除
        {
			strlist.RemoveAt(0);
        }
		index++;
		strlist.Add(index + "、你于" + UiManager._instance.hours + ":" + (int)UiManager._instance.minutes + "  售卖<color=red>" + _tx + "</color>  获得$<color=yellow>" + _money + "</color>");
        // While the panel is hidden only the list changes; OnEnable rebuilds the text when the
        // panel opens.
        if (gameObject.activeInHierarchy)//保证有数据不为空
		{
			xinxi_txt.text = "";
			for (int i = 1; i <= strlist.Count; i++)
			{
				if (xinxi_txt.text != "")
				{
					xinxi_txt.text += "\n";
				}
				xinxi_txt.text += strlist[strlist.Count - i];
			}
		}
		
	}

    public void Clear()
    {
        index = 0;
        xinxi_txt.text = "";
        strlist.Clear();
    }

	private string SetType(int _id)//根据id获得物品名字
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
