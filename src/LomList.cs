/*
 * Keeps one stack of spare objects per template. Each Pop takes the last pushed object or clones
 * the template, optionally parents and activates it. Each Push hides the object, detaches it and
 * stacks it for reuse. An object goes back through the Push of its own kind, since each kind has a
 * separate stack.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 对象池：模板对象在场景中为未激活状态
/// </summary>
public class LomList : MonoBehaviour
{
    public static LomList _instance;
    //模板
    public GameObject item, dialog, demand, guoke, boothitem, factory, citem, hitem, yr, money, boothbtn;
    //父级
    public Transform factorycos, citemcos, dialogcos, moneycos;

    List<GameObject> itemlist = new List<GameObject>();
    List<GameObject> dialoglist = new List<GameObject>();
    List<GameObject> demandlist = new List<GameObject>();
    List<GameObject> guokelist = new List<GameObject>();
    List<GameObject> boothitemlist = new List<GameObject>();
    List<GameObject> factorylist = new List<GameObject>();
    List<GameObject> citemlist = new List<GameObject>();
    List<GameObject> hitemlist = new List<GameObject>();
    List<GameObject> yrlist = new List<GameObject>();
    List<GameObject> moneylist = new List<GameObject>();
    List<GameObject> boothbtnlist = new List<GameObject>();

    void Awake()
    {
        _instance = this;
    }
    /// <summary>
    /// 取出：优先复用回收的对象，没有则复制模板；cos不为空时先设置父级，jihuo为true时激活
    /// </summary>
    GameObject Pop(List<GameObject> pool, GameObject template, Transform cos = null, bool jihuo = true)
    {
        GameObject go;
        if (pool.Count > 0)
        {
            // The last object pushed is the first one reused.
            go = pool[pool.Count - 1];
            pool.RemoveAt(pool.Count - 1);
        }
        else
        {
            go = Instantiate(template);
        }
        if (cos != null)
        {
            // SetParent with false keeps the object's local position, rotation and scale under the
            // new parent.
            go.transform.SetParent(cos, false);
        }
        // With jihuo false the object keeps its state, which is inactive both for a pushed object
        // and for a fresh copy of an inactive template.
        if (jihuo)
        {
            go.SetActive(true);
        }
        return go;
    }
    /// <summary>
    /// 回收：隐藏并移出父级
    /// </summary>
    void Push(List<GameObject> pool, GameObject go)
    {
        go.SetActive(false);
        // Detaching takes a returned object out of its panel, so searches from that parent no
        // longer find it.
        go.transform.SetParent(null);
        pool.Add(go);
    }

    public GameObject ItemPop() { return Pop(itemlist, item); }
    public void ItemPush(GameObject go) { Push(itemlist, go); }

    //顾客：激活前设置父级和顾客类型
    public GameObject DialogPop()
    {
        // The customer type is set while the object is still inactive, so it is in place before
        // the object becomes active.
        GameObject go = Pop(dialoglist, dialog, dialogcos, false);
        go.GetComponent<Dialog>().id = MaijiaManager._instance.Suiji();
        go.SetActive(true);
        return go;
    }
    public void DialogPush(GameObject go) { Push(dialoglist, go); }

    //需求：未激活返回，由Demand.Initialize激活
    public GameObject DemandPop() { return Pop(demandlist, demand, null, false); }
    public void DemandPush(GameObject go) { Push(demandlist, go); }

    public GameObject GuokePop() { return Pop(guokelist, guoke); }
    public void GuokePush(GameObject go) { Push(guokelist, go); }

    public GameObject BoothitemPop() { return Pop(boothitemlist, boothitem); }
    public void BoothitemPush(GameObject go) { Push(boothitemlist, go); }

    public GameObject FactoryPop() { return Pop(factorylist, factory, factorycos); }
    public void FactoryPush(GameObject go) { Push(factorylist, go); }

    public GameObject CitemPop() { return Pop(citemlist, citem, citemcos); }
    public void CitemPush(GameObject go) { Push(citemlist, go); }

    public GameObject HItemPop() { return Pop(hitemlist, hitem); }
    public void HItemPush(GameObject go) { Push(hitemlist, go); }

    /// <summary>
    /// The parent is read from YonrenScManager._in on each call.
    /// </summary>
    public GameObject YrPop() { return Pop(yrlist, yr, YonrenScManager._in.yrcos); }
    public void YrPush(GameObject go) { Push(yrlist, go); }

    public GameObject MoneyPop() { return Pop(moneylist, money, moneycos); }
    public void MoneyPush(GameObject go) { Push(moneylist, go); }

    //摊位切换按钮，第一个子物体的文本为摊位序号
    public GameObject Boothbtn_Pop(int n)
    {
        GameObject go = Pop(boothbtnlist, boothbtn);
        // Child 0 of the button template is its Text, which receives the booth number.
        go.transform.GetChild(0).GetComponent<Text>().text = n.ToString();
        return go;
    }
    public void Boothbtn_Push(GameObject go) { Push(boothbtnlist, go); }
}
