/// <summary>
/// 物品表的一行（Resources/Item.txt）
/// </summary>
[System.Serializable]
public class Items
{
    /// <summary>
    /// Key of ItemTxtinfo.IteminfoDict. GetItemInfoById treats 0 and negatives as absent.
    /// </summary>
    public int id;
    public string itemname;
    public int itemtype;//1日常用品 2蔬菜 3家电 4奢侈品 5书籍 6玩具 7古玩
    public int volume;//占用格子数
    public float pifa_money;//批发价
    public float shichang_money;//市场价 -1为不固定
    public float ratio;//加成
    public int gailv;//顾客需求概率权重
    public int lanxing;//蓝星价格 0为金币购买
    public int enable;//1批发市场有售
}
