/*
 * Detail panel for one seller card. Show remembers the card, opens the panel through UiManager,
 * and writes the seller's current stats and per-level growth from MaijiaManager.rdlist at the
 * card's id. Values are read once per call, so the panel shows them as they were at the last Show.
 */
using UnityEngine;
using UnityEngine.UI;

public class Renwuxinxi : MonoBehaviour
{
    public Text txt_speed;
    public Text txt_speedup;
    public Text txt_multiple;
    public Text txt_multipleup;
    public Text txt_add;
    public Text txt_addup;
    public Text txt_stars;
    public Text txt_starsup;

    RenwuDate rd;
    int state;
	
	public void Show(RenwuDate _rd)
    {
        rd = _rd;
        UiManager._instance.RenwuXinxiShow(true);

        txt_speed.text = "移动速度:" + rd.mm.rdlist[rd.id].speed;
        txt_speedup.text = "移速成长:" + rd.mm.rdlist[rd.id].speed_up;
        txt_multiple.text = "出售时金币加成:" + rd.mm.rdlist[rd.id].money_multiple;
        txt_multipleup.text = "金币加成成长:" + rd.mm.rdlist[rd.id].money_multiple_up;
        txt_add.text = "出售时额外金币:" + rd.mm.rdlist[rd.id].money_add;
        txt_addup.text = "额外金币成长:" + rd.mm.rdlist[rd.id].money_add_up;
        txt_stars.text = "蓝星爆率:" + rd.mm.rdlist[rd.id].stars_gl;
        txt_starsup.text = "蓝星爆率成长:" + rd.mm.rdlist[rd.id].stars_gl_up;
    }
}
