/*
 * Manages building, listing, upgrading and production timing of the player's factories.
 * list_Myfactory holds each owned factory's id and level, the level in the time field. list_citem
 * holds the production entry at the same index, so both lists must grow together, as Jianzao does.
 * Show switches between the build, factory-list and item panels and fills pooled cards from
 * LomList. fy is the selected factory, shared with the Factory cards and the upgrade button, and
 * CitemUpdate advances queued items for the component's lifetime.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FactoryManager : MonoBehaviour
{
    //价格清单
    public List<Leimoney> list_money;
    public List<chenhao1> list_Myfactory;
    public List<LeiFactory> list_citem;
    public List<Image> btnlist;
    public GameObject obj_jianzao;
    public GameObject obj_gclb;
    public GameObject obj_myfactory;
    public Factory fy;
    /// <summary>
    /// Scratch slot that each lookup in Setid and Settime overwrites.
    /// </summary>
    Items iteminfo;

    void Start()
    {
        StartCoroutine(CitemUpdate());
    }
    /// <summary>
    /// 建造工厂
    /// </summary>
    public void Jianzao(int _id)
    {
        SoundManager._in.Play("点击");
        // Only one factory per id may be built.
        for(int i = 0;i < list_Myfactory.Count; i++)
        {
            if (list_Myfactory[i].id == _id)
            {
                Xinxi_ui._instance.TextShow("已存在一个该工厂！");
                return;
            }
        }
        // Stars are charged first and refunded if the money charge fails, so a failed build costs
        // nothing.
        if(GameManager._instance.Starschange(-list_money[_id].stars))
        {
            if(GameManager._instance.Moneychange(-list_money[_id].money))
            {
                list_Myfactory.Add(new chenhao1 { id = _id, time = 0 });
                // The production entry's id is the new factory's index in list_Myfactory.
                list_citem.Add(new LeiFactory { id = list_Myfactory.Count - 1, citem = new List<LeiCitem>() });
            }
            else
            {
                GameManager._instance.Starschange(list_money[_id].stars);
                Xinxi_ui._instance.TextShow("金币/蓝星不足！^-^");
            }
        }
        else
        {
            Xinxi_ui._instance.TextShow("金币/蓝星不足！^-^");
        }
    }
    /// <summary>
    /// 显示
    /// </summary>
    /// <param name="_id">0建造UI/1工厂列表UI/2物品加工UI/3返回建造UI</param>
    public void Show(int _id)
    {
        // Every tab button is reset to the normal colour; the chosen tab is then darkened.
        for(int i = 0; i < btnlist.Count; i++)
        {
            btnlist[i].color = new Color(142f / 255f ,100f / 255f,56f / 255f, 1);
        }
        if (_id == 0)
        {
            obj_jianzao.SetActive(true);
            obj_gclb.SetActive(false);
            obj_myfactory.SetActive(false);
            btnlist[_id].color = new Color(48f / 255f, 31f / 255f, 14f / 255f, 1);
        }
        else if(_id == 1)
        {
            obj_jianzao.SetActive(false);
            obj_gclb.SetActive(true);
            obj_myfactory.SetActive(false);
            btnlist[_id].color = new Color(48f / 255f, 31f / 255f, 14f / 255f, 1);
            // Copy of the owned factories. Entries that already have a card are removed, and each
            // one left gets a new card from the pool.
            List<chenhao1> tt = new List<chenhao1>();
            //深拷贝list_Myfactory
            for (int i = 0; i < list_Myfactory.Count; i++)
            {
                tt.Add(new chenhao1 { id = list_Myfactory[i].id, time = list_Myfactory[i].time });
            }
            //生成
            for (int i = 0; i < list_Myfactory.Count && LomList._instance.factorycos.childCount > 0; i++)
            {
                try
                {
                    if (tt.Contains(new chenhao1 { id = LomList._instance.factorycos.GetChild(i).GetComponent<Factory>().id, time = LomList._instance.factorycos.GetChild(i).GetComponent<Factory>().lv }))
                    {
                        tt.Remove(list_Myfactory[i]);
                    }
                    else
                    {
                        LomList._instance.FactoryPush(LomList._instance.factorycos.GetChild(i).gameObject);
                    }
                }
                catch
                {
                    // GetChild past the last card throws, which ends the scan.
                    break;
                }
            }
            for (int i = 0; i < tt.Count; i++)
            {
                LomList._instance.FactoryPop().GetComponent<Factory>().Fuzhi(tt[i].id, tt[i].time);
            }
        }
        else if (_id == 2 && fy != null)
        {
            obj_jianzao.SetActive(false);
            obj_gclb.SetActive(false);
            obj_myfactory.SetActive(true);
            btnlist[_id].color = new Color(48f / 255f, 31f / 255f, 14f / 255f, 1);
            int x = 0;
            int j = 0;
            // Maps the factory id to the item type it processes: 0→1, 1→2, 2→5, 3→6, 4→3. Any
            // other id gives type 0.
            switch (fy.id)
            {
                case 0:
                    x = 1;
                    break;
                case 1:
                    x = 2;
                    break;
                case 2:
                    x = 5;
                    break;
                case 3:
                    x = 6;
                    break;
                case 4:
                    x = 3;
                    break;
            }
            // The item dictionary must be keyed 1 to Count with no gaps. Each matching item reuses
            // card j if it exists, otherwise it pops a new card.
            for (int i = 1; i <= ItemTxtinfo._instance.IteminfoDict.Count; i++)
            {
                if (ItemTxtinfo._instance.IteminfoDict[i].itemtype == x)
                {
                    if(LomList._instance.citemcos.childCount > j)
                    {
                        LomList._instance.citemcos.GetChild(j).GetComponent<Citem>().Fuzhi(
                            ItemTxtinfo._instance.IteminfoDict[i].id,
                            ItemTxtinfo._instance.IteminfoDict[i].pifa_money,
                            fy);
                    }
                    else
                    {
                        LomList._instance.CitemPop().GetComponent<Citem>().Fuzhi(
                            ItemTxtinfo._instance.IteminfoDict[i].id,
                            ItemTxtinfo._instance.IteminfoDict[i].pifa_money,
                            fy);
                    }
                    j++;
                }
            }
            // Cards beyond the last matching item go back to the pool.
            if(LomList._instance.citemcos.childCount > j)
            {
                int i = j;
                while (i < LomList._instance.citemcos.childCount)
                {
                    LomList._instance.CitemPush(LomList._instance.citemcos.GetChild(i).gameObject);
                }
            }
        }
    }
    //直接跳转到工厂加工UI
    public void GotoGongchang(Factory _fy)
    {
        // Fills the same panel as Show(2), but first selects the clicked card's factory, so it
        // also works when fy is still null.
        SoundManager._in.Play("点击");
        //功能按钮变色
        for (int i = 0; i < btnlist.Count; i++)
        {
            btnlist[i].color = new Color(142f / 255f, 100f / 255f, 56f / 255f, 1);
        }
        btnlist[2].color = new Color(48f / 255f, 31f / 255f, 14f / 255f, 1);
        //显示加工UI界面
        obj_jianzao.SetActive(false);
        obj_gclb.SetActive(false);
        obj_myfactory.SetActive(true);
        //生成物品信息
        fy = _fy;
        int x = 0;
        int j = 0;
        switch (fy.id)
        {
            case 0:
                x = 1;
                break;
            case 1:
                x = 2;
                break;
            case 2:
                x = 5;
                break;
            case 3:
                x = 6;
                break;
            case 4:
                x = 3;
                break;
        }
        for (int i = 1; i <= ItemTxtinfo._instance.IteminfoDict.Count; i++)
        {
            if (ItemTxtinfo._instance.IteminfoDict[i].itemtype == x)
            {
                if (LomList._instance.citemcos.childCount > j)
                {
                    LomList._instance.citemcos.GetChild(j).GetComponent<Citem>().Fuzhi(
                        ItemTxtinfo._instance.IteminfoDict[i].id,
                        ItemTxtinfo._instance.IteminfoDict[i].pifa_money,
                        fy);
                }
                else
                {
                    LomList._instance.CitemPop().GetComponent<Citem>().Fuzhi(
                        ItemTxtinfo._instance.IteminfoDict[i].id,
                        ItemTxtinfo._instance.IteminfoDict[i].pifa_money,
                        fy);
                }
                j++;
            }
        }
        if (LomList._instance.citemcos.childCount > j)
        {
            int i = j;
            while (i < LomList._instance.citemcos.childCount)
            {
                LomList._instance.CitemPush(LomList._instance.citemcos.GetChild(i).gameObject);
            }
        }
    }
    //升级工厂
    public void Shenji()
    {
        SoundManager._in.Play("点击");
        // Upgrades whichever card ShenjiShow last put in fy.
        fy.Shenji();
    }

    IEnumerator CitemUpdate()
    {
        while(true)
        {
            //每0.5秒刷新一次当前物品生产进度
            yield return new WaitForSeconds(0.5f);
            // Progress grows by the frame's deltaTime, not by the 0.5 s wait. It is multiplied by
            // 3, by the game speed and by a level bonus: level 0 gives 1.2x, level 2 gives 1.6x.
            for (int i = 0; i < list_citem.Count; i++)
            {
                for (int j = 0; j < list_citem[i].citem.Count; j++)
                {
                    for (int t = 0; t < list_citem[i].citem[j].time.Count; t++)
                    {
                        // Each time entry stops growing once it reaches the item's target time.
                        if (list_citem[i].citem[j].time[t] < Settime(list_citem[i].citem[j].id))
                        {
                            list_citem[i].citem[j].time[t] += Time.deltaTime *
                                3 *
                                Shezhi.gs_sd.value *
                                (1 + (list_Myfactory[i].time + 1) * 0.2f);
                        }
                    }
                }
            }
        }
    }

    bool Setid(int _id, int _type)
    {
        // Returns true only when the item exists and has the given type; an unknown id gives
        // false.
        iteminfo = ItemTxtinfo._instance.GetItemInfoById(_id);
        if (iteminfo == null)
            return false;
        if (iteminfo.itemtype == _type)
            return true;
        else
            return false;
    }

    public float Settime(int _id)
    {
        // The target time is half of pifa_money, e.g. 30 gives 15; an unknown id gives 0.
        iteminfo = ItemTxtinfo._instance.GetItemInfoById(_id);
        if (iteminfo == null)
            return 0;
        else
            return iteminfo.pifa_money / 2f;
    }
}
