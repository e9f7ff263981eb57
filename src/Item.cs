/*
 * Initialize fills a cell from the ItemTxtinfo row for an id and refreshes its name, picture and
 * price text. Dingjia sets a booth cell's stack count and price from BoothManager. The drag and
 * click handlers pass the cell to ItemIcon or Goumai_Panel, which choose the action.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 物品格子（商店、背包、摊位、货车共用，由对象池生成）
/// </summary>
public class Item : MonoBehaviour
{
    public int id;//物品id 0为空格子 负数为多格物品占用的额外格子
    public string gudong;//古董品相
    public string itemname;
    public int itemtype;
    public int lanxing;
    public float pifa_money;
    public float shichang_money;
    public int volume;
    public int num;//摊位堆叠数量
    public int index;//在所属列表中的下标
    public int type;//格子类型 0商店 1背包 2摊位 -2货车货物栏
    public Text moneytxt;
    public Image img;
    public Text nametxt;//名字
    /// <summary>
    /// The table row for the current id; it is null for an empty cell, an extra cell or an unknown
    /// id.
    /// </summary>
    Items iteminfo;

    /// <summary>
    /// 初始化格子，_type/_index 传 -1 保持原值
    /// </summary>
    public void Initialize(int _id, string _gudong, int _type, int _index)
    {
        if (_type != -1)
        {
            type = _type;
        }
        if (_index != -1)
        {
            index = _index;
        }
        id = _id;
        gudong = _gudong;
        iteminfo = ItemTxtinfo._instance.GetItemInfoById(_id);
        if (iteminfo != null)
        {
            itemname = iteminfo.itemname + gudong;
            itemtype = iteminfo.itemtype;
            lanxing = iteminfo.lanxing;
            pifa_money = iteminfo.pifa_money;
            volume = iteminfo.volume;
            // A table price of -1 means the market price is taken from GameManager.Setid instead.
            shichang_money = iteminfo.shichang_money != -1 ? iteminfo.shichang_money : GameManager._instance.Setid(id);
        }
        else//空格子或多格物品的额外格子
        {
            itemname = "";
            itemtype = 0;
            lanxing = 0;
            pifa_money = 0;
            volume = 0;
            shichang_money = 0;
        }
        if (nametxt)
        {
            nametxt.text = itemname;
        }
        //图片
        if (img)
        {
            // The sprite is cleared first, so an empty cell or an id with no picture shows
            // nothing. The id is passed through FfManager.Abs before matching, so an extra cell's
            // negative id can match its item's picture.
            img.sprite = null;
            if (id != 0)
            {
                for (int i = 0; i < GameManager._instance.itemimglist.Count; i++)
                {
                    if (GameManager._instance.itemimglist[i].id == FfManager.FfManager.Abs(_id))
                    {
                        img.sprite = GameManager._instance.itemimglist[i].CardFaceArtwork;
                        break;
                    }
                }
            }
        }
        // A negative id has no row, so that cell leaves moneytxt as it was, and so do cells with a
        // row that are neither store cells nor truck-picker cells.
        if (id == 0)
        {
            num = 0;
            moneytxt.text = "";
        }
        else if (iteminfo != null && (type == 0 || Huowu()))//商店和货车选货显示价格
        {
            // A star price takes precedence over gold: lanxing 3 shows ☆3, while lanxing 0 with
            // pifa_money 12 shows $12.
            moneytxt.text = lanxing > 0 ? "☆" + lanxing : "$" + pifa_money;
        }
    }
    /// <summary>
    /// 摊位格子的堆叠数量与售价
    /// </summary>
    public void Dingjia(int _num)
    {
        num = _num;
        if (id <= 0)
        {
            moneytxt.text = "";
        }
        else if (type == 2)
        {
            // The price comes from BoothManager's current booth entry at this cell's index; money
            // 1.256 with num 3 shows $1.26×3.
            float money = BoothManager._in.boothlist[BoothManager._in.type].bc[BoothManager._in.Boothindex].Boothindex[index].money;
            moneytxt.text = "$" + System.Math.Round(money, 2) + "×" + num;
        }
    }
    //是否是货车选货列表中的格子
    bool Huowu()
    {
        // True only when Goumai_Panel exists with its reference set and this cell sits directly
        // under that reference's store_cos.
        return Goumai_Panel._instance && Goumai_Panel._instance.hl && transform.parent == Goumai_Panel._instance.hl.store_cos;
    }
    public void OnBeginDrag()
    {
        //空格子不能拖拽
        if (id <= 0)
        {
            return;
        }
        ItemIcon._instance.Tuozhuai(this);
    }
    public void OnEndDrag()
    {
        // Calls Fangxia even when OnBeginDrag returned early; Fangxia then does nothing, because
        // no drag was recorded.
        ItemIcon._instance.Fangxia();
    }
    public void OnClick()
    {
        if (id > 0 && Huowu())
        {
            Goumai_Panel._instance.Show(this, 5);
        }
    }
}
