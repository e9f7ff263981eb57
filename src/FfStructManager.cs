/*
 * Declares the plain value types the game keeps in lists and passes between scripts. All but
 * typegailv and Gai carry System.Serializable, so Unity can serialize them and show them in the
 * inspector; those two are only built at run time. Being structs, they are copied on assignment,
 * so a changed copy has to be written back into its list. Copying one copies only the reference to
 * any List field, so copies share those lists.
 */
using System.Collections.Generic;
using UnityEngine;
/// <summary>
/// 结构体存名地方
/// </summary>
[System.Serializable]

public struct chenhao//称号
{
    public int id;
    public string name;

}
[System.Serializable]

public struct chenhao1//称号解锁条件
{
    public int id;
    public int time;
}
[System.Serializable]

public struct item_img
{
    public int id;
    public Sprite CardFaceArtwork;
}
[System.Serializable]

public struct Leimoney//雷达的判断
{
    public int money;
    public int stars;
}
[System.Serializable]
public struct renwuData
{
    public int id;//判断等级
    public float speed;//工作速度
    public float money_multiple;//收益倍数
    public float money_add;//收益加成
    public float speed_up;//工具速度加成
    public float money_multiple_up;//收益提升加成
    public float money_add_up;//工具收益加成
    public float stars_gl;//体验星概率
    public float stars_gl_up;//体验星概率提升
    public float ex;//工作经验
    public float ex_max;//升级经验
    public int gailv_up;//概率提升
    public int lv;//升级金钱
    public int money;//收多少钱
    public int ads_num;
    public int stars_num;

}
[System.Serializable]
public struct Boothstate//地摊状态
{
    public int id;
    public int state;
    public int type;
}
[System.Serializable]
public struct A//地摊表格
    {
    public List<BoothClass> bc;
}
[System.Serializable]
public struct BoothClass//地摊类型表格
{
    public ItemMoney[] Boothindex;
}
[System.Serializable]
public struct ItemMoney//地摊类型项数据
{
    public int itemid;
    public string gudong;
    public float money;
    public int num;
}

[System.Serializable]
public struct BoothitemMoney//地摊类型项
{
    public List<int> zumoney;
    public List<int> buymoney;
}
[System.Serializable]
public struct Tongji//图标数据
{
    public string time;
    public float money;
}
[System.Serializable]
public struct Lishijilv//历史纪录
{
    public int year;
    public int month;
    public int day;
    public List<float> money;
    public List<int> num;
    public List<float> boothmoney;
    public List<float> myboothmoney;
    public List<float> yrmoney;
}
[System.Serializable]
public struct struct_Huoche//货车
{
    public List<Tiaozhan> huowu;
    public float time;//货车提速任务时间，0时货车停靠在当前
    public int state;
}
[System.Serializable]
public struct Tiaozhan//挑战
{
    public int id;
    public int time;
    public int money;
}
/// <summary>
/// Weight entry read by YonrenScManager.Gailv: id is a goods column from 0 to 6 and num its weight,
/// where zero or less means the column is never drawn.
/// </summary>
[System.Serializable]
public struct Gailv//概率
{
    public int id;//哪个区域
    public int num;//该区域概率
}
[System.Serializable]
public struct Yltype//查询
{
    public float money;
    public int num;
}
/// <summary>
/// Candidate record listed by YonrenItem: nengli holds seven levels, one per goods column, with
/// zero meaning none; state is 0 or 1, and bmtype stays -1 until the entry is hired.
/// </summary>
[System.Serializable]
public struct yritem//人才
{
    public int id;//编号
    public int bmtype;//地摊类型
    public float money;//开摊成本
    public List<int> nengli;//能力
    public int state;//雇佣状态
}

public struct typegailv//通过概率值获取效果
{
    public float typeid;//哪个区域 ，判断等级效果
    public int min;
    public int max;
}
/// <summary>
/// One slot built by YonrenScManager.Gailv; scope_min and scope_max are both inclusive, and id
/// indexes the seven-entry ability array.
/// </summary>
public struct Gai
{
    public int id;
    public int scope_min;
    public int scope_max;
}

[System.Serializable]
public struct postype
{
    public List<GameObject> pos;
}
[System.Serializable]
public struct postype1//保存设施坐标
{
    public List<int> pos;//1位空闲2黄色3绿色4占领
}

[System.Serializable]
public struct MapXinxi//地图结构体
{
    public int state;
    public int money;
    public int stars;
}
[System.Serializable]
public struct LeiFactory//雷达工厂
{
    public int id;
    public List<LeiCitem> citem;
}
[System.Serializable]
public struct LeiCitem//雷达任务
{
    public int id;
    public List<float> time;
}
//Sprite变组
[System.Serializable]
public struct body
{
    public List<Sprite> sp;
}
