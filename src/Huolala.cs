/*
 * Holds the trucks and the goods picker. Start launches a loop that lowers the timer of every
 * travelling truck about once a second and marks the truck arrived at zero. WupinShow and
 * BtnChoose fill store_cos with pooled Item objects from the item table, filtered by the selected
 * tab. index1 remembers which cargo slot the pick is for.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
public class Huolala : MonoBehaviour
{
    public int btnstate;
    public Huoche hc;
    public int index1;
    public List<struct_Huoche> list_huoche;
    public Transform store_cos;
    public List<Image> btnlist;
    public GameObject obj_stop, Hitem;
    private void Start()
    {
        StartCoroutine("HuocheUpdate");
    }
    public void WupinShow()
    {
        // Clicks on items already in the store grid are ignored. Any other clicked object must
        // carry an Item whose index is the cargo slot.
        if (EventSystem.current.currentSelectedGameObject.transform.parent != store_cos)
        {
            obj_stop.SetActive(true);
            index1 = EventSystem.current.currentSelectedGameObject.transform.GetComponent<Item>().index;
            WupinCreat();
        }
    }
    public void BtnChoose(int _state)
    {
        btnstate = _state;
        for (int i = 0; i < btnlist.Count; i++)
        {
            btnlist[i].color = new Color(142f / 255, 100f / 255, 56f / 255);
        }
        // States above 4 shift down one index, so states 4 and 5 both highlight btnlist[3].
        if (_state > 4)
        {
            btnlist[_state - 2].color = new Color(48f / 255, 31f / 255, 14f / 255);
        }
        else
        {
            btnlist[_state - 1].color = new Color(48f / 255, 31f / 255, 14f / 255);
        }
        btnstate = _state;
        WupinCreat();
    }
    public void WupinCreat()
    {
        for (int i = store_cos.childCount - 1; i >= 0; i--)
        {
            LomList._instance.HItemPush(store_cos.GetChild(i).gameObject);
        }
        // Walks ids 1 to Count, so it relies on every key in that range being present. Tab 0 lists
        // every enabled item except types 4 and 7.
        for (int i = 1; i <= (ItemTxtinfo._instance.IteminfoDict).Count; i++)
        {
            if (btnstate != 0)
            {
                if (btnstate == ItemTxtinfo._instance.IteminfoDict[i].itemtype && ItemTxtinfo._instance.IteminfoDict[i].enable == 1)
                {
                    GameObject gb = LomList._instance.HItemPop();
                    gb.transform.SetParent(store_cos, false);
                    gb.GetComponent<Item>().Initialize(ItemTxtinfo._instance.IteminfoDict[i].id, "", -1, -1);
                }
            }
            else
            {
                if(ItemTxtinfo._instance.IteminfoDict[i].itemtype != 7 && ItemTxtinfo._instance.IteminfoDict[i].itemtype != 4 && ItemTxtinfo._instance.IteminfoDict[i].enable == 1)
                {
                    GameObject gb = LomList._instance.HItemPop();
                    gb.transform.SetParent(store_cos, false);
                    gb.GetComponent<Item>().Initialize(ItemTxtinfo._instance.IteminfoDict[i].id, "", -1, -1);
                }
            }
        }
    }
    IEnumerator HuocheUpdate()
    {
        while (true)
        {
            yield return new WaitForSeconds(1.0f);
            for (int i = 0; i < list_huoche.Count; i++)
            {
                if(list_huoche[i].state == 1)
                {
                    if (list_huoche[i].time > 0)
                    {
                        struct_Huoche a = list_huoche[i];
                        // Time.deltaTime is the current frame's length, not the one-second wait.
                        // At 60 fps each tick removes about 120/60 = 2 × gs_sd.value, so a 120
                        // load lasts about 60 ticks at speed 1.
                        a.time -= Time.deltaTime * 120 * Shezhi.gs_sd.value;
                        if (a.time <= 0)
                        {
                            a.time = 0;
                            a.state = 2;
                        }
                        list_huoche[i] = a;
                    }
                }
            }
        }
    }
}
