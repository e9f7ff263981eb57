/*
 * Fills store_cos with pooled item views according to bm.type. Type 6 lists the enabled catalogue,
 * filtered by the selected category button. Type 5 draws 30 random items by weighted category.
 * Every rebuild first returns all current children to the LomList pool, and BtnChoose records the
 * category and forces a rebuild.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class StoreManager : MonoBehaviour
{
    public List<BagClass> storelist = new List<BagClass>();
    public Transform store_cos, bagbtn_cos;
    public Text title;

    public List<Image> btnlist;

    public int btnstate;

    public GameManager gm;
    public UiManager um;
    public BoothManager bm;
    Items iteminfo;
    private void OnEnable()
    {
        BoothCreat();
    }
    /// <summary>
    /// Buttons do not map one per category: states above 4 skip an index. So state 3 highlights
    /// btnlist[2], 5 highlights btnlist[3] and 6 highlights btnlist[4].
    /// </summary>
    public void BtnChoose(int _state)
    {
        btnstate = _state;
        for (int i = 0; i < btnlist.Count; i++)
        {
            btnlist[i].color = new Color(142 / 255f, 100 / 255f, 56 / 255f);
        }
        if(_state>4)
            btnlist[_state-2].color = new Color(48 / 255f, 31 / 255f, 14 / 255f);
        else
            btnlist[_state-1].color = new Color(48 / 255f, 31 / 255f, 14 / 255f);
        btnstate = _state;
        BoothCreat(true);
    }
    public void BoothCreat(bool _bl = false)
    {
        // The title acts as a cache key: if it already matches the current type, the method
        // returns without rebuilding, unless _bl forces type 6. Type 5 has no force, so its random
        // stock stays until the title changes. Other types skip this check and always rebuild.
        if (bm.type == 6)
        {
            if (title.text != "批发市场" || _bl)
                title.text = "批发市场";
            else
                return;
            for (int i = 0; i < btnlist.Count; i++)
            {
                btnlist[i].gameObject.SetActive(true);
            }
        }
        else if (bm.type == 5)
        {
            if (title.text != "夜市")
                title.text = "夜市";
            else
                return;
            for (int i = 0; i < btnlist.Count; i++)
            {
                btnlist[i].gameObject.SetActive(false);
            }
        }
        for (int i = store_cos.childCount - 1; i >= 0; i--)
        {
            LomList._instance.ItemPush(store_cos.GetChild(i).gameObject);
        }
        if (bm.type == 5)
        {
            
            for (int j = 0; j < 30; j++)
            {
                GameObject go = LomList._instance.ItemPop();

                go.transform.SetParent(store_cos, false);
                int random = UnityEngine.Random.Range(1, ItemTxtinfo._instance.IteminfoDict.Count+1);
                int num = UnityEngine.Random.Range(0, 20);
                // A roll of 0–19 picks the category: 19 gives 4 (1 in 20), 15–18 gives 7, 13–14
                // gives 3, 9–12 gives 6, 4–8 gives 5, and 0–3 gives 1.
                if (num >= 19)
                    num = 4;
                else if (num >= 15)
                    num = 7;
                else if (num >= 13)
                    num = 3;
                else if (num >=  9)
                    num =  6;
                else if (num >=  4)
                    num =  5;
                else
                    num =  1;
                // Ids are redrawn from 1 to Count until one is enabled and of the chosen category,
                // so the dictionary is expected to be keyed 1..Count.
                while (ItemTxtinfo._instance.IteminfoDict[random].enable == 0 || ItemTxtinfo._instance.IteminfoDict[random].itemtype != num)
                {
                    random = UnityEngine.Random.Range(1, ItemTxtinfo._instance.IteminfoDict.Count+1);
                }
                go.GetComponent<Item>().Initialize(ItemTxtinfo._instance.IteminfoDict[random].id, "", 0,j);
            }
        }
        else
        {
            for (int i = 1; i <= ItemTxtinfo._instance.IteminfoDict.Count; i++)
            {
                //有些物品不卖

                if (btnstate!=0)
                {
                    if (btnstate == ItemTxtinfo._instance.IteminfoDict[i].itemtype && ItemTxtinfo._instance.IteminfoDict[i].enable == 1)
                    {
                        GameObject go = LomList._instance.ItemPop();

                        go.transform.SetParent(store_cos, false);

                        go.GetComponent<Item>().Initialize(ItemTxtinfo._instance.IteminfoDict[i].id, "", 0,i);
                    }

                }
                else if (bm.type == 6)
                {
                    if (ItemTxtinfo._instance.IteminfoDict[i].itemtype != 7&& ItemTxtinfo._instance.IteminfoDict[i].itemtype != 4 && ItemTxtinfo._instance.IteminfoDict[i].enable == 1)
                    {
                        GameObject go = LomList._instance.ItemPop();
                        go.transform.SetParent(store_cos, false);
                        go.GetComponent<Item>().Initialize(ItemTxtinfo._instance.IteminfoDict[i].id, "", 0, i);
                    }
                }
            }
        }

    }
    public void OnPointerEnter()
    {
        ItemIcon._instance.item = store_cos.GetChild(0).GetComponent<Item>();
    }
    public void OnPointerExit()
    {
        ItemIcon._instance.item = null;
    }
}
