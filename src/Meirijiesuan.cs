/*
 * Builds the end-of-day and challenge-result panel and acts on its single button. Show(0) totals
 * the day's sales from Mianban.ytlist, has Mianban record the day's history and return booth and
 * wage totals, and fills the labels. It then clears the sales counters and applies booth rent and
 * wages to GameManager money. Show(1) and Show(2) present a challenge win or loss instead. The
 * mode is kept in state, which Sleep reads on the button press to choose between restarting the
 * scene, moving the clock to the next morning, or reloading the challenge save.
 */
using UnityEngine;
using UnityEngine.UI;

public class Meirijiesuan : MonoBehaviour {

    public Text Titiletxt;
    public Text yinglitxt;
    public Text shouetxt;
    public Text pochantxt;
    public Text boothtxt;
    public Text myboothtxt;
    public Text yrmoenytxt;
    public Text btntxt;
    public GameObject btn;
    public Animator anim;
    public Mianban mb;
    public BoothShichang bs;
    public BoothManager bm;
    public Shezhi sz;
    public VehicleItem vi;

    private float yinli;
    private int shoue;
    /// <summary>
    /// state also takes -1 when Show(0) leaves money at or below zero.
    /// </summary>
    private int state;//0:睡觉 1:挑战成功 2:挑战失败

    void Awake()
    {
        // Unscaled time lets the panel animate even while Time.timeScale is 0; Sleep and GameCq
        // set it back to 1.
        anim.updateMode = AnimatorUpdateMode.UnscaledTime;
    }

    public void Show(int a=0)
    {
        gameObject.SetActive(true);
        if (a==0)
        {
            btn.SetActive(false);
            yinli = 0;
            shoue = 0;
            state = 0;
            // Sums every entry of ytlist, all 8 business types, while the history grid covers only
            // five.
            for (int i = 0; i < Mianban.ytlist.Count; i++)
            {
                yinli += Mianban.ytlist[i].money;
                shoue += Mianban.ytlist[i].num;
            }

            // Must run before the reset loop below, because it reads ytlist to build today's
            // history record. It returns booth rent paid, booth rent earned and wages, in that
            // order.
            var list = mb.Lishixinxi_Cunchu();

            btntxt.text = "睡觉";
            Titiletxt.text = "今日结算";
            yinglitxt.text = "物品出售总盈利:$ " + yinli;
            shouetxt.text = "总销售数:" + shoue;
            boothtxt.text = "摊位租赁花费:" +list[0];
            myboothtxt.text = "出租摊位盈利:" + list[1];
            yrmoenytxt.text = "员工工资:" + list[2];

            anim.SetTrigger("Jihuo");
            anim.transform.localScale = new Vector3(0, 0, 1);

            // Clears each type's counters so the next day starts from zero.
            for (int i = 0; i < Mianban.ytlist.Count; i++)
            {
                Mianban.ytlist[i] = new Yltype { money = 0, num = 0 };
            }
            // Booths in state 1 cost rent and booths in state 3 earn it. Booth ids start at 1,
            // hence id - 1. With zumoney 20 and beishu 2, 40 moves.
            for (int i = 0; i < bs.Myboothlist.Count; i++)
            {
                if (bs.Myboothlist[i].state==1)
                {
                    GameManager._instance.Moneychange(-bs.bimlist[bs.Myboothlist[i].type].zumoney[bs.Myboothlist[i].id - 1]* GameManager._instance.beishu);
                }
                else if (bs.Myboothlist[i].state == 3)
                {
                    GameManager._instance.Moneychange(bs.bimlist[bs.Myboothlist[i].type].zumoney[bs.Myboothlist[i].id - 1]* GameManager._instance.beishu);
                }
            }
            GameManager._instance.Moneychange(-list[2]);//员工工资

            // Checked after all charges, so rent and wages can push a positive balance into
            // bankruptcy.
            if (GameManager._instance.money <= 0)
            {
                state = -1;
                pochantxt.text = "破产！";
                btntxt.text = "确定";
            }

        }
        else
        {
            btn.SetActive(true);
            Titiletxt.text = "";
            yinglitxt.text = "";
            shouetxt.text = "";
            boothtxt.text = "";
            myboothtxt.text = "";
            yrmoenytxt.text = "";

            if (a == 1)
            {
                Titiletxt.text = "挑战成功！";
                btntxt.text = "继续挑战";
                state = 1;
            }
            else if (a == 2)
            {
                Titiletxt.text = "挑战失败！";
                btntxt.text = "重新挑战";
                state = 2;
            }
        }

    }

    public void GameCq()
    {
        Time.timeScale = 1;

        //重启游戏流程
        if (state == 1)
        {
            SaveGame._instance.LoadGame(-1);
            GameManager._instance.difficulty = 1;
            // Advances to the next challenge but clamps at the last index: with 5 challenges and
            // Tiaozhan() returning 4, the result stays 4.
            GameManager._instance.tiaozhanstate = Mathf.Min(SaveGame._instance.Tiaozhan() + 1, GameManager._instance.tiaozhanlist.Count - 1);
            SaveGame._instance.SavesGame();
        }

        UnityEngine.SceneManagement.SceneManager.LoadScene(0);
    }
    /// <summary>
    /// Button handler; branches on the state that Show set.
    /// </summary>
    public void Sleep()
    {
        if (state==-1)
        {
            GameCq();
        }
        else if (state == 0)
        {
            vi.type = 0;
            vi.Choose1(true);
            // Setting 23:60 and showing it closes the day; Yanchi, three seconds later, moves the
            // clock to 5:59 and saves.
            UiManager._instance.hours = 23;
            UiManager._instance.minutes = 60;
            UiManager._instance.TimeShow();
            Invoke("Yanchi", 3);
            gameObject.SetActive(false);
            UiManager._instance.MapShow();
        }
        else if (state == 1)
        {
            gameObject.SetActive(false);
            SaveGame._instance.LoadGame(-1);
            GameManager._instance.difficulty = 1;
            GameManager._instance.tiaozhanstate = Mathf.Min(SaveGame._instance.Tiaozhan() + 1, GameManager._instance.tiaozhanlist.Count - 1);
            SaveGame._instance.SavesGame();
            UiManager._instance.TiaozhanShow(false);
            GameManager._instance.moneytxt.text = GameManager._instance.money.ToString();
        }
        else if (state == 2)
        {
            gameObject.SetActive(false);
            SaveGame._instance.LoadGame(-1);
            GameManager._instance.difficulty = 1;
            // On a loss the same challenge index is kept, and unlike a win nothing is saved here.
            GameManager._instance.tiaozhanstate = SaveGame._instance.Tiaozhan();
            UiManager._instance.TiaozhanShow(false);
            GameManager._instance.moneytxt.text = GameManager._instance.money.ToString();
        }
        Time.timeScale = 1;
    }

    public void Yanchi()
    {
        UiManager._instance.hours = 5;
        UiManager._instance.minutes = 59;
        UiManager._instance.TimeShow();
        SaveGame._instance.SavesGame();
    }

}
