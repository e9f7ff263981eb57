using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 地图各地区的解锁信息
/// </summary>
public class MapManager : MonoBehaviour
{
    /// <summary>
    /// Indexed by MapItem.type, so entries must follow the area numbers.
    /// </summary>
    public List<MapXinxi> list_mapxx;//state 1已解锁 money/stars解锁价格
}
