/*
 * Keeps the player's titles: chlist_zong holds every title's id and name, and chlist holds the
 * owned ones with an optional day count. Chstart fills the dropdown from chlist. SetChname and
 * SetChid turn ids into shown names and back. ChenhaoShow1 adds or takes back the selected title's
 * bonus on GameManager. Switching removes the old bonus, sets chstate and then applies the new
 * bonus, unless _load is true, which skips the removal.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using UnityEngine.UI;


[System.Serializable]//该特性用于创建可序列化项，将需要保存的变量创建在此即可
public class ChenhaoManager : MonoBehaviour
{
	public static ChenhaoManager _in;
	[Header("称号获得条件")]
	public List<chenhao> chlist_zong;
	[Header("测试数据")]
	public List<chenhao1> chlist;
	public int chstate;//当前选中称号
	public Dropdown chdd;
	public Text txt_base;
	private void Awake()
	{
		// _in is set before the object is hidden, so other code can reach the panel while it is
		// inactive.
		_in = this;
		gameObject.SetActive(false);
	}
	public void Chenhaoadd(int _id,int _time=-1,bool add=true)//增减称号
    {
		if (add)
		{
			chlist.Add(new chenhao1
			{
				id = _id,
				time = _time
			});
		}
        else
        {
			chlist.Remove(new chenhao1 { 
				id=_id,
				time=_time
			});
			// A removed title that is selected gives its bonus up, and title 0 is selected instead,
			// as when a title runs out.
			if (_id == chstate)
			{
				ChenhaoShow(0, false);
			}
        }
		// Rebuilding with false undoes and reapplies the current title's bonus, which nets to no
		// change.
		Chstart(false);

	}

	public void Chstart(bool _bo=true)//获得已获得称号列表
    {
		chdd.options.Clear();
		for (int i = 0; i < chlist.Count; i++)
		{
			chdd.options.Add(new Dropdown.OptionData
			{
				text = SetChname(chlist[i].id)
			});

		}
		// The default true adds the current title's bonus without taking any off first.
		ChenhaoShow(chstate, _bo);
	}

	public string SetChname(int _id)//根据id设置称号名字
    {
		for (int i = 0; i < chlist_zong.Count; i++)
		{
			if (_id == chlist_zong[i].id)
			{
				// A name is built only for an owned title; an id missing from either list gives an
				// empty string. A time of 3 gives the name followed by (3天).
				for (int j = 0; j < chlist.Count; j++)
				{
					if (chlist[j].id == _id)
					{
						if (chlist[j].time > 0)
						{
							return chlist_zong[i].name + "(" + chlist[j].time + "天)";
						}
						else
						{
							return chlist_zong[i].name;
						}
						
					}

				}
			}
		}
		return "";
	}

	public void ChenhaoShow2(int _id)//设置全局变量
    {
		ChenhaoShow1(-1);
		
		if (_id == -1)
		{
			// -1 means the title is taken from the text of the dropdown's selected option.
			_id = SetChid(chdd.options[chdd.value].text);
		}
		chstate = _id;
		UiManager._instance.chenhaotxt.text = SetChname(chstate);
		ChenhaoShow1();
	}

	public void ChenhaoShow(int _id,bool _load=false)//选中称号1
	{
		if (!_load)
		{
			ChenhaoShow1(-1);
		}
        if (_id==-1)
        {
			_id = SetChid(chdd.options[chdd.value].text);
		}
		chstate = _id;
		chdd.captionText.text = SetChname(chstate);
		UiManager._instance.chenhaotxt.text = SetChname(chstate);
		ChenhaoShow1();

	}

	public void ChenhaoShow1(int _ddnum=1)//选中称号2
	{
		// A multiplier of 1 adds the bonus of chstate and -1 takes it back; ids above 13 change
		// nothing. Titles 2 to 13 use itemtypegailvlist1 slots 0, 4, 5 and 2, which the
		// descriptions call daily goods, books, toys and appliances.
		switch (chstate)
		{
			case 0:
				GameManager._instance.kladd += _ddnum*10;
				txt_base.text = "描述:增加10点客流量";
				break;
			case 1:
				GameManager._instance.kladd += _ddnum*100;
				txt_base.text = "描述:增加100点客流量";
				break;
			case 2:
				GameManager._instance.itemtypegailvlist1[0] += _ddnum*30;
				txt_base.text = "描述:提高30点日常用品出售率";
				break;
			case 3:
				GameManager._instance.itemtypegailvlist1[0] += _ddnum*60;
				txt_base.text = "描述:提高60点日常用品出售率";
				break;
			case 4:
				GameManager._instance.itemtypegailvlist1[0] += _ddnum*100;
				txt_base.text = "描述:提高100点日常用品出售率";
				break;
			case 5:
				GameManager._instance.itemtypegailvlist1[4] += _ddnum*30;
				txt_base.text = "描述:提高30点书籍出售率";
				break;
			case 6:
				GameManager._instance.itemtypegailvlist1[4] += _ddnum*60;
				txt_base.text = "描述:提高60点书籍出售率";
				break;
			case 7:
				GameManager._instance.itemtypegailvlist1[4] += _ddnum*100;
				txt_base.text = "描述:提高100点书籍出售率";
				break;
			case 8:
				GameManager._instance.itemtypegailvlist1[5] += _ddnum*30;
				txt_base.text = "描述:提高30点玩具出售率";
				break;
			case 9:
				GameManager._instance.itemtypegailvlist1[5] += _ddnum*60;
				txt_base.text = "描述:提高60点玩具出售率";
				break;
			case 10:
				GameManager._instance.itemtypegailvlist1[5] += _ddnum*100;
				txt_base.text = "描述:提高100点玩具出售率";
				break;
			case 11:
				GameManager._instance.itemtypegailvlist1[2] += _ddnum*30;
				txt_base.text = "描述:提高30点电器出售率";
				break;
			case 12:
				GameManager._instance.itemtypegailvlist1[2] += _ddnum*60;
				txt_base.text = "描述:提高60点电器出售率";
				break;
			case 13:
				GameManager._instance.itemtypegailvlist1[2] += _ddnum*100;
				txt_base.text = "描述:提高100点电器出售率";
				break;
			default:
				break;
		}
	}

	public int SetChid(string _name)//根据名字设置称号id
    {
		// The regex keeps the text inside the parentheses: "Name(3天)" gives "3天", and the name is
		// matched as a title name plus "(3天)". Text with no parentheses comes back unchanged, so
		// "Name" becomes "Name(Name)" and is compared the same way. An unknown name gives 0.
		string _day = Regex.Replace(_name, @"(.*\()(.*)(\).*)", "$2");
		if (_day==_name)//没天数的情况
        {
			_name += "(" + _day + ")";
		}
		for (int i = 0; i < chlist_zong.Count; i++)
		{
			if (_name == chlist_zong[i].name+"("+_day+")")
			{
				return chlist_zong[i].id;
			}
		}
		return 0;
	}
}
