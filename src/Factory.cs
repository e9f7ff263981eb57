/*
 * Fills one card in the owned-factory list and handles its upgrade. Fuzhi sets the name and level.
 * ShenjiShow opens the upgrade panel, makes this card FactoryManager's selected fy and writes the
 * price into the text fields. Shenji then parses those fields back to charge the player, so
 * ShenjiShow must run before Shenji.
 */
using UnityEngine;
using UnityEngine.UI;

public class Factory : MonoBehaviour
{
    public int id;
    public int lv;
    public Text txt_name;
    public Text txt_lv;
    public Text txt_money;
    public Text txt_stars;
    public GameObject sj;
    public FactoryManager fm;

    //制造厂赋值
    public void Fuzhi(int _id,int _lv)
    {
        id = _id;
        lv = _lv;
        // Any id outside 0 to 4 leaves the name text unchanged.
        switch(id)
        {
            case 0:
                txt_name.text = "日常用品制造厂";
                break;
            case 1:
                txt_name.text = "菜园";
                break;
            case 2:
                txt_name.text = "造书厂";
                break;
            case 3:
                txt_name.text = "玩具制造厂";
                break;
            case 4:
                txt_name.text = "电器制造厂";
                break;
        }
        txt_lv.text = "等级:" + lv;
    }
    //升级制造厂信息
    public void ShenjiShow()
    {
        sj.SetActive(true);
        fm.fy = this;
        switch (id)
        {
            case 0:
                // Price grows linearly with the next level: for id 0 at level 1, money is 250000*2
                // = 500000 and stars are 25*2 = 50.
                txt_money.text = (2.5f * 100000 * (lv + 1)).ToString("0");
                txt_stars.text = (25f * (lv + 1)).ToString();
                break;
            case 1:
                txt_money.text = (4f * 100000 * (lv + 1)).ToString("0");
                txt_stars.text = (50f * (lv + 1)).ToString();
                break;
            case 2:
                txt_money.text = (7.5f * 100000 * (lv + 1)).ToString("0");
                txt_stars.text = (80f * (lv + 1)).ToString();
                break;
            case 3:
                txt_money.text = (2f * 1000000 * (lv + 1)).ToString("0");
                txt_stars.text = (150f * (lv + 1)).ToString();
                break;
            case 4:
                txt_money.text = (5f * 1000000 * (lv + 1)).ToString("0");
                txt_stars.text = (500f * (lv + 1)).ToString();
                break;
        }
    }
    public void Shenji()
    {
        // Stars are charged first; if the money charge then fails, the stars are handed back.
        if (GameManager._instance.Starschange(-int.Parse(txt_stars.text)))
        {
            if (GameManager._instance.Moneychange(-int.Parse(txt_money.text)))
            {
                lv +=1;
                // The new level goes into the time field of the entry at this card's sibling
                // position, so the cards must be ordered like list_Myfactory.
                fm.list_Myfactory[transform.GetSiblingIndex()] = new chenhao1 { id = id, time = lv };
                txt_lv.text = "等级:" + lv;
                sj.SetActive(false);
            }
            else
            {
                GameManager._instance.Starschange(int.Parse(txt_stars.text));
                Xinxi_ui._instance.TextShow("金币/蓝星不足！");
            }
        }
        else
        {
            Xinxi_ui._instance.TextShow("金币/蓝星不足！");
        }
    }
}
