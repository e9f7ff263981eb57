/*
 * Runs one shared yes/no dialog. Show opens it with a title, text, an action number and an
 * argument. Choose(false) just closes it, and Choose(true) runs the stored action. Most paid
 * actions close the dialog only when payment succeeds; otherwise they leave it open with a short
 * message so the player can still cancel.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shared confirmation dialog; state picks the action run on confirm and canshu carries its argument,
/// which must match the cast each case uses.
/// </summary>
public class ChooseManager : MonoBehaviour
{
	public static ChooseManager _instance;
	public Text title;
	public Text content;
	public int state;//确定后需要触发的事件

	private object canshu;//需要传递的参数(Object类型可以装属性类型)
	private void Awake()
	{
		// _instance is set before the dialog is hidden, so callers can open it later through Show.
		_instance = this;
		this.gameObject.SetActive(false);
	}

	public void Show(string _content,int _state,object _canshu=null,string _title="信息")
    {
		this.gameObject.SetActive(true);
		title.text = _title;
		content.text = _content;
		state = _state;
		// The argument stays until the next Show, so each Choose uses the one from the latest
		// opening.
		canshu = _canshu;
	}

	public void Choose(bool cho)//确认
	{
        if (!cho)
        {
			this.gameObject.SetActive(false);
			return;
        }
        switch (state)//可以设置不同界面UI所确认后的事件
        {
            case 0:
				VehicleItem veitem = (VehicleItem)canshu;
				// Moneychange gets a negative amount, and the vehicle unlocks only when it returns
				// true.
				if (GameManager._instance.Moneychange(-veitem.money))
				{
					GameManager._instance.vehicle[veitem.id] = true;
					veitem.Loc();
                    this.gameObject.SetActive(false);
                }
                else
                {
					Xinxi_ui._instance.TextShow("金币不足，无法解锁");
                }
				break;
            case 1:
				VehicleItem veitem1 = (VehicleItem)canshu;
				// Spends one chepiao, selects the vehicle and sets its time to 1.
				GameManager._instance.chepiao--;
				veitem1.Choose1(true);
				veitem1.time = 1;
				this.gameObject.SetActive(false);
				break;
			case 2:
				// For difficulty 2, money and the multiplier are set before Star runs on the UI
				// and the booths.
				if (GameManager._instance.difficulty == 2)//生存模式的初始金币和倍数
				{
					GameManager._instance.money = 1000f;
					GameManager._instance.beishu = 2;
				}
				UiManager._instance.Star(true);
				BoothManager._in.Star();
				this.gameObject.SetActive(false);
				// Difficulty 1 loads its challenge state from the save, 2 only shows the challenge
				// panel, and any other value hides the parent of the challenge text.
				if (GameManager._instance.difficulty==1)
				{
					GameManager._instance.tiaozhanstate = SaveGame._instance.Tiaozhan();
					UiManager._instance.TiaozhanShow(false);
				}
                else if (GameManager._instance.difficulty == 2)
                {
					UiManager._instance.TiaozhanShow(false);
				}
                else
                {
					UiManager._instance. tiaozhantxt.transform.parent.gameObject.SetActive(false);
				}

				break;
			case 3:
				MapItem mapitem = (MapItem)canshu;
				// A nonzero stars price means the map is bought with blue stars; zero means its
				// money price is used.
				if (mapitem.mm.list_mapxx[mapitem.type].stars != 0)//地图常规需要解锁所需的蓝星数
                {
					if (GameManager._instance.Starschange(-mapitem.mm.list_mapxx[mapitem.type].stars))//判断蓝星是否充足
					{
						// The map entry is copied, given state 1 and stored back before the game
						// is saved.
						MapXinxi mapx = mapitem.mm.list_mapxx[mapitem.type];//该地图已解锁
						mapx.state = 1;
						mapitem.mm.list_mapxx[mapitem.type] = mapx;
						SaveGame._instance.SavesGame();
						this.gameObject.SetActive(false);
					}
                    else
                    {
						Xinxi_ui._instance.TextShow("蓝星不足！^-^");
					}
				}
                else//地图非常规需要解锁所需的金币数
                {
					if (GameManager._instance.Moneychange(-mapitem.mm.list_mapxx[mapitem.type].money))
					{
						MapXinxi mapx = mapitem.mm.list_mapxx[mapitem.type];
						mapx.state = 1;
						mapitem.mm.list_mapxx[mapitem.type] = mapx;
						SaveGame._instance.SavesGame();
						this.gameObject.SetActive(false);
					}
					else
					{
						Xinxi_ui._instance.TextShow("金币不足！^-^");
					}
				}
				break;
			case 4:
				Goumai_Panel buy = (Goumai_Panel)canshu;
				// The price is boothnum stars and each purchase raises it by 10, so the prices run
				// 20, 30, 40 when boothnum starts at 20.
				if (GameManager._instance.Starschange(-buy.boothnum))
				{
					buy.boothnum += 10;
					SaveGame._instance.SavesGame();
					this.gameObject.SetActive(false);
				}
				else
                {
					Xinxi_ui._instance.TextShow("蓝星不足！^-^");
				}
				break;
			case 5:
				BoothManager bm = (BoothManager)canshu;
				bm.Chongzhi();
				this.gameObject.SetActive(false);
				Xinxi_ui._instance.TextShow("重置成功！");
				break;
			default:
				break;
        }
	}
}
