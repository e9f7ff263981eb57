/*
 * Drives one customer's wish for an item at a booth. Initialize stores the item, booth type, price
 * factor and customer record, then prices the item and picks its picture before enabling the
 * object. Every half second Panduan looks for a booth slot holding the item at a price no higher
 * than money times growth. When the worker for that booth type matches, it buys through
 * OnMouseDown, which a click can also trigger. A sale updates experience, money, stats and booth
 * stock, and state then blocks a second sale.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System;
using UnityEngine;
using FfManager;
using UnityEngine.EventSystems;

[System.Serializable]
public class Demand : MonoBehaviour//客人item
{
	//---基础数据---
	public int id;//物品id
	public int dialog;
	public string gudong;
	public int volume;//物品体积
	public int bmtype;
	public float money;//该物品市场价
	public float growth;
	public SpriteRenderer sp;
	public SpriteRenderer sp1;
	public bool state = false;//是否购买,防止重复触发
	public Transform moneyimg_cos;
	public Animator anim_mjtktishi;//买家摊开提示
	Items iteminfo;


	bool c_money;//满足购买条件
	public GameManager gm;
	public BoothManager bm;
	public BagManager bg;
	public MaijiaManager mm;
	private Animator anim;
	public TaskManager tm;

	private void Awake()
	{
		sp =GetComponent<SpriteRenderer>();
		anim = GetComponent<Animator>();
	}
	private void OnEnable()
	{
		state = false;
		// The picture is shown only when the booth on display has this customer's type.
		if (bm.type == bmtype)
		{
			sp.enabled=true;
        }
		sp.sortingLayerName=25.ToString();
		StartCoroutine("Panduan");
	}
	public void Initialize(int sid,float gr,int _bt,int _digid)//初始化
	{
		id = sid;
		bmtype = _bt;
		growth= gr;
		dialog= _digid;
		// Setid and cardimg run before SetActive(true), so the check in OnEnable and Panduan see
		// the new item.
		Setid();//根据id设置商品其他信息
		cardimg();
		gameObject.SetActive(true);
		transform.localScale = new Vector3(0.78f, 0.78f, 1);
		transform.localPosition= new Vector3(0, 0.1f, 0);
	}


	private void Setid()
    {
		iteminfo = ItemTxtinfo._instance.GetItemInfoById(id);
		if (iteminfo==null)
		{
			// An unknown item leaves money and volume as they were.
			return;
		}
		float _add = 0;
		switch (iteminfo.itemtype)
		{
			case 1:
				_add = 0.2f;
				break;
			case 2:
				_add = 0.4f;
				break;
			case 3:
				_add= 0.6f;
				break;
			case 4:
				_add = 0.8f;
				break;
			case 5:
				_add = 0.3f;
				break;
			case 6:
				_add= 0.5f;
				break;
			case 7:
                {
					// Type 7 gets a random grade. The integer Range(0, 8) gives 0 to 7, so 6 of 8
					// rolls give -0.8. The rest roll 0 to 15 again for -0.3 (0 to 5), 0.5 (6 to
					// 9), 1.5 (10 to 12), 3 (13 to 14) or 6 (15), each with its gudong tag.
					_add = UnityEngine.Random.Range(0, 8);
					if (_add < 6)
					{
						_add = -0.8f;
						gudong = "(假)";
					}
					else
					{
						_add = UnityEngine.Random.Range(0, 16);
						if (_add<6)
                        {
							_add = -0.3f;
							gudong = "(碎片)";
						}
                        else if (_add >=6&&_add<10)
                        {
							_add = 0.5f;
							gudong = "(残缺)";
						}
                        else if (_add >= 10 && _add < 13)
                        {
							_add = 1.5f;
							gudong = "(瑕疵)";
						}
                        else if (_add >= 13 && _add < 15)
                        {
							_add = 3f;
							gudong = "(姣好)";
						}
						else if (_add == 15)
						{
							_add = 6f;
							gudong = "(完美)";
						}
					}
					break;
                }
			default:
				break;
		}
        if (iteminfo.shichang_money==-1)
        {
			// For example, wholesale 10, type 1 (0.2), gailv 30 and ratio 1 give 10 + 10 times
			// (0.2 + 0.2) + 1 = 15. A gailv of 50 or more adds nothing, and a market price other
			// than -1 is used as it is.
			money = iteminfo.pifa_money+(iteminfo.pifa_money*(_add + (50 - Mathf.Min(iteminfo.gailv, 50)) / 100f) + iteminfo.ratio);
        }
        else
        {
			money = iteminfo.shichang_money;
        }
		money=(float)Math.Round(money,2);
		volume = iteminfo.volume;
	}

	private float SetPifajia(int _id)//根据id获得物品的批发价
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

	private int SetType(int _id)//根据id返回物品类型
	{
		iteminfo = ItemTxtinfo._instance.GetItemInfoById(_id);
		if (iteminfo == null)
		{
			return 0;
		}
		else
		{
			return iteminfo.itemtype;
		}
	}

	private void cardimg()
	{
		if (id != 0)
		{

			for (int i = 0; i < gm.itemimglist.Count; i++)
			{
				// The sprite is matched on FfManager.Abs of id, and the first sprite is the
				// fallback.
				if (gm.itemimglist[i].id == FfManager.FfManager.Abs(id))
				{
					sp.sprite = gm.itemimglist[i].CardFaceArtwork;
					return;
				}

			}
			sp.sprite = gm.itemimglist[0].CardFaceArtwork;
		}
		else
		{
			// With id 0 the picture is cleared; the renderer stays for OnEnable and later reuse.
			sp.sprite = null;
		}
	}

	private IEnumerator Panduan()//判断是否能购买
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			c_money = false;
			for (int k = 0; k < bm.boothlist[bmtype].bc.Count; k++)
			{
				for (int i = 0; i < bm.boothlist[bmtype].bc[k].Boothindex.Length; i++)
				{
					if (bm.boothlist[bmtype].bc[k].Boothindex[i].itemid == id)
					{
						// With money 15 and growth 1.2, any slot priced 18 or less qualifies.
						if (bm.boothlist[bmtype].bc[k].Boothindex[i].money <= money * growth)
						{
							c_money = true;
							// The buy fires only while the worker for this booth type reports the
							// same type and no sale has happened yet.
							if (YonrenScManager._in.Setshux(bmtype).bmtype == bmtype && !state)
							{
								OnMouseDown();
							}
						}
					}
				}

			}
		}

	}

	private bool Bagid(int bagid)
	{
		for (int i = 0; i < bg.baglist.Count; i++)
		{
			if (bg.baglist[i].id == bagid)
			{
				return true;
			}
		}
		return false;
	}

	public void OnMoveEnd()
    {
		// Runs when the tween ends, or at once, and hides the item picture.
		gm.anim_money.SetTrigger("Jihuo");
		SoundManager._in.Play("金币");
		sp.enabled = false;
	}

	public void OnMouseDown()
	{
		if (state)
			return;

        for (int i = 0; i < bm.boothlist[bmtype].bc.Count; i++)
        {
            for (int j = 0; j < bm.boothlist[bmtype].bc[i].Boothindex.Length; j++)
            {
                if (bm.boothlist[bmtype].bc[i].Boothindex[j].itemid == id && bm.boothlist[bmtype].bc[i].Boothindex[j].money <= money * growth)
                {
					yritem yt=YonrenScManager._in.Setshux(bmtype);
					// The flight to the coin icon plays only when the picture is shown; the sale
					// itself goes on either way.
					if (GetComponent<SpriteRenderer>().enabled)
					{
						SoundManager._in.Play("出售");
						anim.SetTrigger("Jihuo");
						tm.taskxiechen(SetType(id));
						transform.parent = transform.parent.parent;
						sp.sortingLayerName = 26.ToString();
						// With this setting on, the move is skipped and OnMoveEnd runs at once.
						if (!Shezhi.texiao.isOn)
                        {
							iTween.MoveTo(this.gameObject, iTween.Hash("position", moneyimg_cos.parent.TransformPoint(moneyimg_cos.localPosition), "time", 1, "oncomplete", "OnMoveEnd", "onCompleteTarget", this.gameObject));
						}
                        else
                        {
							OnMoveEnd();
                        }
						
					}
					// The customer record is copied, changed and written back to the list.
					renwuData rd = mm.rdlist[dialog];
					rd.ex++;
					mm.rdlist[dialog] = rd;
					if (rd.ex>=rd.ex_max&&rd.lv<10)//判断是否能弹出买家摊开提示
					{
						anim_mjtktishi.SetBool("Jihuo", true);
					}
					gm.ex[bmtype]++;
					if (gm.ex[bmtype]>=gm.ex_max[bmtype])
					{
						gm.lv[bmtype]++;
						// ex_max is multiplied by the new level plus one: 10 becomes 20 at level
						// 1, then 60 at level 2.
						gm.ex_max[bmtype] *= (gm.lv[bmtype] + 1);
						gm.ex[bmtype] = 0;
						gm.kllist[bmtype] += 0.1f;
						Xinxi_ui._instance.TextShow("摊铺等级提升！");
					}
					suiji(mm.rdlist[dialog].stars_gl);
					
					float _endmoney = 0;
					if (yt.id>=0)
				    {
						// A price of 20, ability 4 (1.2 times), multiple 1 and add 2 give 26.
						// SetType picks the ability slot, so the item must be known.
						_endmoney = bm.boothlist[bmtype].bc[i].Boothindex[j].money * (1+yt.nengli[SetType(id) - 1] * 0.05f) * mm.rdlist[dialog].money_multiple + mm.rdlist[dialog].money_add;
						GameManager._instance.Moneychange(_endmoney);
						DealXinxi._in.Show(id.ToString(),_endmoney.ToString());
					}
                    else
                    {
						_endmoney = bm.boothlist[bmtype].bc[i].Boothindex[j].money  * mm.rdlist[dialog].money_multiple + mm.rdlist[dialog].money_add;
						GameManager._instance.Moneychange(_endmoney);
						DealXinxi._in.Show(id.ToString(), _endmoney.ToString());
					}

					// The profit stat adds the sale minus the wholesale price of the item in the
					// slot, and counts one more sale.
					Mianban.ytlist[bmtype] = new Yltype
					{
						money = Mianban.ytlist[bmtype].money + _endmoney - SetPifajia(bm.boothlist[bmtype].bc[i].Boothindex[j].itemid),
						num = Mianban.ytlist[bmtype].num + 1
					};

					ItemMoney itemmoney = bm.boothlist[bmtype].bc[i].Boothindex[j];
					itemmoney.num--;
					// A slot that runs out is cleared, so the booth treats it as empty.
					if (itemmoney.num<=0)
					{
						itemmoney.itemid = 0;
						itemmoney.money = 0;
						itemmoney.gudong = "";
						itemmoney.num = 0;
					}
					bm.boothlist[bmtype].bc[i].Boothindex[j] = itemmoney;


					// A good of volume 3 also fills two slots marked with -id; one unit is taken
					// from each of at most volume-1 such slots.
					for (int l = 0; l < volume-1; l++)//去除多出来的体积
					{
						for (int m = 0; m < bm.boothlist[bmtype].bc[i].Boothindex.Length&&l<volume-1; m++)
						{
							if (bm.boothlist[bmtype].bc[i].Boothindex[m].itemid==-id)
							{
								ItemMoney itemmon = bm.boothlist[bmtype].bc[i].Boothindex[m];
								itemmon.num--;
								if (itemmon.num <= 0)
								{
									itemmon.itemid = 0;
									itemmon.money = 0;
									itemmon.gudong = "";
									itemmon.num = 0;
								}
								bm.boothlist[bmtype].bc[i].Boothindex[m] = itemmon;
								l++;
							}
						}
					}

					// After the booth is rebuilt, state and the stopped coroutine keep this
					// customer from buying again, and return ends the sale after one slot.
					bm.BoothCreat(0, bm.type);
					state = true;
					StopAllCoroutines();
					return;
					
				}

			}
		}
	}

	public void suiji(float _f)
    {
		// The integer Range(0, 101) gives 0 to 100, so an _f of 30 wins a star on 30 of 101 rolls.
		float suiji = UnityEngine.Random.Range(0, 101);
		if (suiji>=0&&suiji<_f)
        {
			gm.Starschange(1);
		}
    }



	private void MoneyItemCreat(float b)
	{
		int my50 = (int)b / 100;//数量
		int my20 = ((int)b - my50) / 10;
		int my10 = (int)b - my50 - my20;
		int my5 = (int)((b - my50 - my20 - my10)*10);
		for (int i = 0; i < my50; i++)
		{
			GameObject money = LomList._instance.MoneyPop();
			money.GetComponent<Money>().Initialize(4,bmtype);
			money.transform.position = this.transform.position;
			GameManager._instance.myAction += money.GetComponent<Money>().Show;
		}
		for (int i = 0; i < my20; i++)
		{
			GameObject money = LomList._instance.MoneyPop();
			money.GetComponent<Money>().Initialize(3, bmtype);
			money.transform.position = this.transform.position;
			GameManager._instance.myAction += money.GetComponent<Money>().Show;
		}
		for (int i = 0; i < my10; i++)
		{
			GameObject money = LomList._instance.MoneyPop();
			money.GetComponent<Money>().Initialize(2, bmtype);
			money.transform.position = this.transform.position;
			GameManager._instance.myAction += money.GetComponent<Money>().Show;
		}
		for (int i = 0; i < my5; i++)
		{
			GameObject money = LomList._instance.MoneyPop();
			money.GetComponent<Money>().Initialize(1, bmtype);
			money.transform.position = this.transform.position;
			GameManager._instance.myAction += money.GetComponent<Money>().Show;
		}
	}

}
