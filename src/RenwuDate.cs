/*
 * Represents one seller card, chosen by id, over MaijiaManager's rdlist (levels and stats) and
 * rwgllist (whose num is 0 while the seller is locked). Show draws the lock price, the level and
 * any upgrade offer. The buttons unlock the seller for ads, stars or money, select the card for
 * the detail panel, or buy a level-up. Each change reads the list entry, edits it and stores it
 * back at the same id.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RenwuDate : MonoBehaviour
{
    public int id;
    public Image img_jinyan;
    public Image img_money;
    public Image img_lvmoney;
    public Text txt_dengji;
    public Text txt_money;
    public Text txt_lvmoney;
    public GameObject suo;
    public GameObject obj_shengji;
    public GameObject chooseimg;
    public List<Sprite> splist;
    public MaijiaManager mm;

    private void OnEnable()
    {
        Show();
    }

    void Awake()
    {
        // Replaces any assigned Image with the upgrade object's second child, which shows the
        // upgrade currency.
        img_lvmoney = obj_shengji.transform.GetChild(1).GetComponent<Image>();
    }

    void Show()
    {
        // The offer appears once experience is full and the level is below the cap of 10. Its
        // price is a tenth of the unlock price times 2 * lv + 1: a 500-money unlock at lv 2 gives
        // 50 * 5 = 250.
        if (mm.rdlist[id].ex >= mm.rdlist[id].ex_max && mm.rdlist[id].lv < 10)
        {
            obj_shengji.SetActive(true);
            txt_lvmoney.text = (mm.rdlist[id].stars_num == 0 ? mm.rdlist[id].money / 10 * (mm.rdlist[id].lv * 2 + 1) : mm.rdlist[id].stars_num / 10 * (mm.rdlist[id].lv * 2 + 1)).ToString();
            img_lvmoney.sprite = mm.rdlist[id].stars_num == 0 ? splist[2] : splist[1];
        }
        else
        {
            obj_shengji.SetActive(false);
        }

        img_jinyan.fillAmount = mm.rdlist[id].ex / mm.rdlist[id].ex_max;
        txt_dengji.text = "Lv."+ mm.rdlist[id].lv;
        // A zero num marks the seller as locked. The lock shows the first nonzero of ad count,
        // star price and then money price.
        if (mm.rwgllist[id].num == 0)
        {
            suo.SetActive(true);
            if (mm.rdlist[id].ads_num>0)
            {
                txt_money.text = mm.rdlist[id].ads_num+"次解锁";
                img_money.sprite = splist[0];
            }
            else if (mm.rdlist[id].stars_num > 0)
            {
                txt_money.text = mm.rdlist[id].stars_num.ToString();
                img_money.sprite = splist[1];
            }
            else
            {
                txt_money.text = mm.rdlist[id].money.ToString();
                img_money.sprite = splist[2];
            }
        }
        else
        {
            suo.SetActive(false);
        }
    }

    void Update()
    {
        // Keeps the experience bar current each frame while the card is active.
        img_jinyan.fillAmount = mm.rdlist[id].ex / mm.rdlist[id].ex_max;
    }

    public void BtnDown_Money()
    {
        SoundManager._in.Play("点击");
        // While ads remain, unlocking goes through a rewarded video, and Ads updates the count.
        if (mm.rdlist[id].ads_num > 0)
        {
            UnityAdsHelper._instance.ShowRewardedVideo(0, this);
        }
        else
        {
            if (mm.rdlist[id].stars_num > 0)
            {
                if (GameManager._instance.Starschange(-mm.rdlist[id].stars_num))
                {
                    Gailv gl = mm.rwgllist[id];
                    // Unlocking sets num to 10, which clears the lock the next time Show runs.
                    gl.num = 10;
                    mm.rwgllist[id] = gl;
                    suo.SetActive(false);
                }
                else
                {
                    Xinxi_ui._instance.TextShow("蓝星不足！！");
                }
            }
            else
            {
                if (GameManager._instance.Moneychange(-mm.rdlist[id].money))
                {
                    Gailv gl = mm.rwgllist[id];
                    gl.num = 10;
                    mm.rwgllist[id] = gl;
                    suo.SetActive(false);
                }
                else
                {
                    Xinxi_ui._instance.TextShow("金币不足！！");
                }
            }
        }
    }

    /// <summary>
    /// Counts one watched ad. The lock clears only when the count reaches zero, and Show then
    /// refreshes the remaining count on screen.
    /// </summary>
    public void Ads()
    {
        renwuData rd = mm.rdlist[id];
        rd.ads_num--;
        mm.rdlist[id] = rd;
        if (rd.ads_num<=0)
        {
            Gailv gl = mm.rwgllist[id];
            gl.num = 10;
            mm.rwgllist[id] = gl;
            suo.SetActive(false);
        }

        Show();
    }

    public void Choose()
    {
        SoundManager._in.Play("点击");
        // Every sibling must carry a RenwuDate, because each sibling's highlight is turned off
        // before this card's is turned on.
        for (int i = 0; i < transform.parent.childCount; i++)
        {
            transform.parent.GetChild(i).GetComponent<RenwuDate>().chooseimg.SetActive(false);
        }
        mm.rx.Show(this);
        chooseimg.SetActive(true);
    }

    //升级
    public void Shengji()
    {
        // The price is read back from the displayed text, so Show must have run first. It is
        // charged in stars when the seller has a star price, else in money.
        if (mm.rdlist[id].stars_num == 0 ? GameManager._instance.Moneychange(-int.Parse(txt_lvmoney.text)) : GameManager._instance.Starschange(-int.Parse(txt_lvmoney.text)))
        {
            renwuData rd = mm.rdlist[id];
            if (rd.ex >= rd.ex_max && rd.lv < 10)
            {
                rd.lv++;
                // ex_max is multiplied by the new level plus one: 100 at lv 2 becomes 400 at lv 3.
                rd.ex_max *= rd.lv + 1;
                rd.ex = 0;
                rd.speed += rd.speed_up;
                rd.money_multiple += rd.money_multiple_up;
                rd.money_add += rd.money_add_up;
                rd.stars_gl += rd.stars_gl_up;
                Gailv gl = mm.rwgllist[id];
                // A level-up also adds gailv_up to the seller's num.
                gl.num += rd.gailv_up;
                mm.rwgllist[id] = gl;
            }
            mm.rdlist[id] = rd;
            obj_shengji.SetActive(false);
            txt_dengji.text = "Lv." + mm.rdlist[id].lv;
            mm.anim_mjtktishi.SetBool("Jihuo", false);
        }
        else
        {
            Xinxi_ui._instance.TextShow("金币/蓝星不足！^0^");
        }
        SoundManager._in.Play("点击");
    }
}
