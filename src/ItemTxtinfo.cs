/*
 * Parses the item table once on Awake into IteminfoDict, keyed by id, and publishes itself as
 * _instance; Item.Initialize reads rows through GetItemInfoById.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>
/// 读取物品表 Resources/Item.txt（第一行为表头，制表符分隔）
/// </summary>
public class ItemTxtinfo : MonoBehaviour
{
    public static ItemTxtinfo _instance;
    public Dictionary<int, Items> IteminfoDict = new Dictionary<int, Items>();

    void Awake()
    {
        _instance = this;
        ReadItemInfo(Resources.Load<TextAsset>("Item").text);
    }
    //解析物品表
    void ReadItemInfo(string txt)
    {
        IteminfoDict.Clear();
        // Removing carriage returns lets files with Windows line endings split cleanly on newline.
        string[] lines = txt.Replace("\r", "").Split('\n');
        for (int i = 1; i < lines.Length; i++)//跳过表头
        {
            if (lines[i].Trim() == "")
            {
                continue;
            }
            // Each row needs at least ten tab-separated columns in this order; a short row or a
            // bad number throws and stops the load. Numbers are parsed with the invariant culture,
            // so decimals use a dot.
            string[] s = lines[i].Split('\t');
            Items it = new Items
            {
                id = int.Parse(s[0], CultureInfo.InvariantCulture),
                itemname = s[1].Trim(),
                itemtype = int.Parse(s[2], CultureInfo.InvariantCulture),
                volume = int.Parse(s[3], CultureInfo.InvariantCulture),
                pifa_money = float.Parse(s[4], CultureInfo.InvariantCulture),
                shichang_money = float.Parse(s[5], CultureInfo.InvariantCulture),
                ratio = float.Parse(s[6], CultureInfo.InvariantCulture),
                gailv = int.Parse(s[7], CultureInfo.InvariantCulture),
                lanxing = int.Parse(s[8], CultureInfo.InvariantCulture),
                enable = int.Parse(s[9], CultureInfo.InvariantCulture)
            };
            // A later row with the same id replaces the earlier one.
            IteminfoDict[it.id] = it;
        }
    }
    //根据id获取物品信息，0、负数或不存在返回null
    public Items GetItemInfoById(int id)
    {
        Items it;
        if (id > 0 && IteminfoDict.TryGetValue(id, out it))
        {
            return it;
        }
        return null;
    }
}
