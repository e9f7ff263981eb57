/*
 * Handles a tap on one map area. If the area's state is not 1, it opens an unlock prompt priced in
 * stars when stars is nonzero and in money otherwise. If the area is unlocked, it opens the
 * vehicle panel and gives each VehicleItem the distance from here to the booth's current area.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 地图上的一个地区
/// </summary>
public class MapItem : MonoBehaviour
{
    public MapManager mm;
    public int type;//地区 0住宅区 1菜市场 2学校 3商业街 4古董市场 5夜市 6批发市场 7银行
    public GameObject obj_vehicle;//交通工具面板
    public List<VehicleItem> vilist;

    public void Type()
    {
        SoundManager._in.Play("点击");
        if (mm.list_mapxx[type].state != 1)//未解锁
        {
            ChooseManager._instance.Show("是否解锁该地区，这将花费" + (mm.list_mapxx[type].stars != 0 ? "☆" + mm.list_mapxx[type].stars : "$" + mm.list_mapxx[type].money), 3, this, "信息");
        }
        else
        {
            obj_vehicle.SetActive(true);
            float juli = Juli();
            for (int i = 0; i < vilist.Count; i++)
            {
                vilist[i].Show(juli, type);
            }
        }
    }
    //与当前所在地区的距离
    float Juli()
    {
        // Needs a sibling MapItem whose type matches BoothManager's current type; the loop has no
        // other way out.
        for (int i = 0; ; i++)
        {
            MapItem mi = transform.parent.GetChild(i).GetComponent<MapItem>();
            if (mi && mi.type == BoothManager._in.type)
            {
                return Vector3.Distance(transform.position, mi.transform.position);
            }
        }
    }
}
