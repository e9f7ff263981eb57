/*
 * One stall tile in the stall market list: Setid derives the tile's size and prices from its id
 * and the current district, and Choose makes it the selection that BoothShichang acts on.
 */
using UnityEngine;
using UnityEngine.UI;

public class BoothItem : MonoBehaviour
{
    public int boothid;
    public Text voluemTxt;
    public Text zumoneyTxt;
    public Text buymoneyTxt;
    public Text stateTxt;
    public float zumoney;
    public float buymoney;
    public int voluem;
    public int state;
    public GameObject chooseimg;

    public BoothShichang bs;
    public BoothManager bm;
    /// <summary>
    /// 创建时初始化数据
    /// </summary>
    /// <param name="id">摊位id</param>
    /// <param name="st">当前摊位状态</param>
    public void Setid(int id,int st=0)
    {
        boothid = id;
        state = st;
        // Size is six slots per level, so ids 1 to 5 give 6 to 30; any other id keeps the previous
        // volume.
        switch (id)
        {
            case 1:
                voluem = 6;
                break;
            case 2:
                voluem = 12;
                break;
            case 3:
                voluem = 18;
                break;
            case 4:
                voluem = 24;
                break;
            case 5:
                voluem = 30;
                break;
        }
        // Prices come from the district's price arrays at position id-1, scaled by
        // GameManager.beishu; bs, bm and bm.type must be set before this call.
        zumoney = bs.bimlist[bm.type].zumoney[id-1]* GameManager._instance.beishu;
        buymoney = bs.bimlist[bm.type].buymoney[id - 1] * GameManager._instance.beishu;
        voluemTxt.text = "规格:      "+voluem + "格";
        zumoneyTxt.text = "每日租金: $" + zumoney;
        buymoneyTxt.text = "购买价格: $" + buymoney;
        // States: 0 none, 1 rented, 2 bought, 3 leased out; BoothShichang's buttons use the same
        // codes.
        if (st==0)
        {
            stateTxt.text = "";
        }
        else if(st==1)
        {
            stateTxt.text = "已租赁";
        }
        else if (st == 2)
        {
            stateTxt.text = "已购买";
        }
        else if (st == 3)
        {
            stateTxt.text = "已出租";
        }

    }
    /// <summary>
    /// 格子选择
    /// </summary>
    public void Choose()
    {
        // Clears every tile's highlight first so only one tile stays marked.
        for (int i = 0; i < bs.boothitemcos.childCount; i++)
        {
            bs.boothitemcos.GetChild(i).GetComponent<BoothItem>().chooseimg.SetActive(false);
        }
        bs.bi = this;
        bs.TextShow();
        chooseimg.SetActive(true);
    }
}
