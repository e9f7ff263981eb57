/*
 * Handles one travel option. Show computes trip minutes from distance and speed, plus the fare for
 * id 1, and Loc shows the lock icon when GameManager.vehicle[id] is false. Choose offers unlocking
 * or a ticket, or goes straight to Choose1. Choose1 refuses trips that would end at 22:00 or later
 * unless forced, charges the fare for ids 0 and 1, and then hands this item to UiManager as vi
 * with move set, where Chuxing completes the arrival.
 */
using UnityEngine;
using UnityEngine.UI;

public class VehicleItem : MonoBehaviour
{
    public int id;//id
    public bool unlock;
    public float speed;
    public float time;
    public float money;
    public int type;//类型
    public Text timetxt;
    public Text moneytxt;
    public GameObject suo;

    public BoothManager bm;
    //pos 距离
    public UiManager um;
    public bool move;
    public void Show(float pos, int ty)
    {
        // Minutes are distance / speed × 60, truncated; e.g. pos 3 at speed 4 gives 45.
        time =(int) (pos / speed * 60);
        timetxt.text =time + "分";
        if (id == 1)
        {
            // Only id 1 gets a computed fare, 8 + (pos - 1) × 2.5 truncated, e.g. 13 for pos 3;
            // other ids keep money as set.
            money = (int)(8 + (pos - 1) * 2.5);
            moneytxt.text = "$"+ money;
        }
        type = ty;
        Loc();
    }

    public void Loc()
    {
        if (!GameManager._instance.vehicle[id])
        {
            suo.SetActive(true);
        }
        else
        {
            suo.SetActive(false);

        }
    }
    public void Choose()
    {
        if (!GameManager._instance.vehicle[id])
        {
            // Ids 3, 4 and 5 ask ChooseManager with mode 0; other locked ids do nothing.
            switch (id)
            {
                case 3:
                    ChooseManager._instance.Show("是否解锁自行车，这将花费$" + money, 0, this,"信息");
                    break;
                case 4:
                    ChooseManager._instance.Show("是否解锁电瓶车，这将花费$" + money,0, this, "信息");
                    break;
                case 5:
                    ChooseManager._instance.Show("是否解锁轿车，这将花费$" + money, 0, this, "信息");
                    break;
            }
            
        }
        else
        {
            if (GameManager._instance.chepiao > 0)
            {
                ChooseManager._instance.Show("是否使用1秒速到飞机票?", 1, this, "信息");
            }
            else
            {
                Choose1(false);

            }
        }
    }
    public void Choose1(bool a = false)
    {
        // Estimates the arrival hour: m adds whole trip hours, and n adds one more if the minutes
        // would reach 50. E.g. 20:40 plus 75 minutes gives m 21, and 40 + 15 = 55 gives n 1, so
        // the total of 22 is refused.
        int m = um.hours + (int)time / 60;
        int n;
        if (um.minutes + (time % 60) >= 50)
        {
            n = 1;
        }
        else
        {
            n = 0;
        }
        // a true skips the time limit.
        if ((m + n) < 22 || a)
        {
            SoundManager._in.Play("点击");
            if (id == 0 || id == 1)
            {
                // A false result from Moneychange ends the attempt here, before move is set.
                if (!GameManager._instance.Moneychange(-money))
                {
                    Xinxi_ui._instance.TextShow("车费不足~");
                    return;
                }
            }

            move = true;
            GameManager._instance.Guoke(false);
            UiManager._instance.wenbenindex = 3;
            UiManager._instance.LoadObj.SetActive(true);
            // Registering here lets Chuxing finish the trip once its text index reaches 7.
            UiManager._instance.vi = this;
            this.transform.parent.gameObject.SetActive(false);
        }
        else
        {
            Xinxi_ui._instance.TextShow("时间太晚了，明日再去吧。");
        }
    }
}
