/*
 * Shows one good that a factory can produce and drives its production queue. Fuzhi ties the card
 * to its factory's entry in FactoryManager.list_citem through index, and to the good's entry
 * through index1. Shenchan1 adds a timer starting at 0 for each paid run. Fuzhi2 shows progress
 * every half second, and Shouqu moves finished runs into the bag. An index1 of -1 means the good
 * has no queue yet.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;


[System.Serializable]
public class Citem : MonoBehaviour
{
	public int id;
	public Factory fy;
	public int index;//父级
	public int index1;//子级
	public float money;
	public Image img;
	public Text txt_money;
	public Text txt_shenchan;
	public Image img_shenchan;
	public GameObject btn_shouqu;

	public FactoryManager fm;
	public BagManager bg;
	public void Fuzhi(int _id,float _money,Factory _fy)
    {
		index = -1;
		index1 = -1;
		id = _id;
		fy = _fy;
		// A run costs half the money passed in; the sprite lookup needs an id of 1 or more.
		money = _money/2;
		img.sprite = GameManager._instance.itemimglist[id - 1].CardFaceArtwork;
		txt_money.text = money.ToString();
		btn_shouqu.SetActive(false);
		txt_shenchan.text = "0";
		img_shenchan.fillAmount = 0;
		
		for (int i = 0; i < fm.list_citem.Count; i++)
		{
			// The factory is found by its position among its siblings; if several entries match,
			// the last one sets index.
			if (fm.list_citem[i].id == fy.transform.GetSiblingIndex())//找到当前工厂下标
			{
				index = i;
				for (int j = 0; j < fm.list_citem[i].citem.Count; j++)
				{
					if (fm.list_citem[i].citem[j].id==id)
					{
						index1 = j;
						break;
					}
				}
			}
				
		}
	}

	public void Shenchan()//生产
	{
		SoundManager._in.Play("点击");
		Goumai_Panel._instance.CitemShow(this);
       
	}

	public void Shenchan1()
    {
		int cishu = 0;
		for (int i = 0; i < fm.list_citem[index].citem.Count; i++)
		{
			cishu += fm.list_citem[index].citem[i].time.Count;
		}
		// The cap counts the queued runs of all goods in this factory: it is 50 when time is 0 and
		// 150 when time is 2. list_Myfactory is read with the same index, so both lists must line
		// up.
		if (cishu>= (fm.list_Myfactory[index].time + 1) * 50)
		{
			Xinxi_ui._instance.TextShow("该工厂可生产数已达上限！");
			return;
		}
		if (index1==-1)//生产新商品
        {
			// A new good gets an empty timer list unless its emptied entry is still listed, and the
			// lookup that follows sets index1 to its position.
			if (!fm.list_citem[index].citem.Exists(c => c.id == id))
			fm.list_citem[index].citem.Add(new LeiCitem { 
				id=id,
				time=new List<float>()
			});

            for (int i = 0; i < fm.list_citem[index].citem.Count; i++)
            {
				if (fm.list_citem[index].citem[i].id==id)
                {
					index1 = i;
					break;
                }
            }

        }
        if (index1!=-1)//重复生产一样的商品
		{
            if (GameManager._instance.Moneychange(-money))//判断金额是否足够
            {
				// The money is taken first, and the run is queued only if that succeeds.
				fm.list_citem[index].citem[index1].time.Add(0);
			}
            else
            {
				Xinxi_ui._instance.TextShow("金币不足！");
			}
		}
        
	}

	public void Shouqu()//收取
    {
		SoundManager._in.Play("点击");
		if (index!=-1&&index1!=-1)
		{
			int xuanqu = 0;
			for (int i = 0; i < fm.list_citem[index].citem[index1].time.Count; i++)
			{
				if (fm.list_citem[index].citem[index1].time[i] >= fm.Settime(fm.list_citem[index].citem[index1].id))
				{
					xuanqu++;
				}
			}
			// Ready units are dropped only when the bag takes all of them. They are removed from
			// the front, which matches the count when the ready timers are the oldest.
			if (bg.Bagnum(id, xuanqu, ""))
			{
				for (int i = 0; i < xuanqu; i++)
				{
					fm.list_citem[index].citem[index1].time.RemoveAt(0);
				}
                if (fm.list_citem[index].citem[index1].time.Count<=0)//收取完后判断是否需要删除
                {
					img_shenchan.fillAmount = 0;
					// With the queue empty, index1 goes back to -1, so the next run takes the
					// new-good path.
					index1 = -1;
					btn_shouqu.SetActive(false);
					txt_shenchan.text = "0";
				}
			}
		}
	}
    private void OnEnable()
    {
		// The display loop runs only while the card is active and is stopped on disable.
		StartCoroutine("Fuzhi2");
	}
    private void OnDisable()
    {
		StopAllCoroutines();
	}

    private IEnumerator Fuzhi2()
    {
		int num = 0;
		float time = 0;
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			num = 0;
			if (index != -1)
			{
				if (index1 != -1)
				{
					time = fm.Settime(fm.list_citem[index].citem[index1].id);
					for (int i = 0; i < fm.list_citem[index].citem[index1].time.Count; i++)
					{
						if (fm.list_citem[index].citem[index1].time[i] >= time)
						{
							num++;
						}

					}
					btn_shouqu.SetActive(num>0?true:false);
					txt_shenchan.text = num + "/" + fm.list_citem[index].citem[index1].time.Count;
					if (fm.list_citem[index].citem[index1].time.Count > 0)
					{
						// The bar compares the first timer with the full time: a first timer of 3
						// against a time of 6 fills half.
						img_shenchan.fillAmount = fm.list_citem[index].citem[index1].time[0] / time;
					}
				}

			}
		}
		
	}
}
