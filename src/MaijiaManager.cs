/*
 * Keeps buyer data and picks a buyer type: Suiji gets a list of ranges from YonrenScManager.Gailv,
 * draws an integer from 0 to the last entry's scope_max inclusive, and returns the id of the first
 * entry whose scope_max is at least that number.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 买家（顾客类型）数据与抽取
/// </summary>
public class MaijiaManager : MonoBehaviour
{
    public static MaijiaManager _instance;
    public List<renwuData> rdlist;//买家属性
    public List<Gailv> rwgllist;//买家出现概率 id为rdlist下标 num为0时未解锁
    public Renwuxinxi rx;
    public Animator anim_mjtktishi;//买家升级提示

    void Awake()
    {
        _instance = this;
    }
    /// <summary>
    /// 按概率随机一个已解锁的买家类型
    /// </summary>
    public int Suiji()
    {
        List<Gai> gs = YonrenScManager._in.Gailv(rwgllist);
        int r = Random.Range(0, gs[gs.Count - 1].scope_max + 1);
        int i = 0;
        while (gs[i].scope_max < r)
        {
            i++;
        }
        return gs[i].id;
    }
}
