using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Bank panel: tracks the loan balance, the borrowing cap, the daily interest rate and a credit
/// level that rises as repaid amounts accumulate.
/// </summary>
public class Yinhang : MonoBehaviour
{
    public static Yinhang _instance;
    public Text qkmoneyTxt;
    public Text qkmoneyMaxTxt;
    public Text qkaddTxt;
    public Text xinyonLvTxt;
    public GameObject xinxi;
    public InputField infdTxt;
    public float infd = 0;//输入的金额
    public float qkmoney;//欠款金额
    public float qkmoneyMax;//最大可贷款
    public int yh_ex;//银行经验
    public int yh_exmax;//银行经验上限
    public int xinyonLv; //信用等级
    public float qkadd; //贷款利息
   void Awake()
    {
        _instance = this; 

    }
    private void OnEnable()
    {
        qkmoneyTxt.text = "当前欠款: $" + qkmoney.ToString();
        qkmoneyMaxTxt.text = "目前最高可贷款 $" +qkmoneyMax.ToString();
        xinyonLvTxt.text = "信用等级:"+xinyonLv.ToString();
        qkaddTxt.text = "利息:"+(qkadd*100)+"%(每日交付)";
    }
    public void Show()
    {
        try
        {
            // If the text is not a whole number, Parse throws and nothing is lent.
            infd = int.Parse(infdTxt.text);
        }
        catch
        {
            infd = 0;
        }
        // The warning shows when the new amount would push total debt past the cap.
        if(infd + qkmoney > qkmoneyMax)
        {
            xinxi.SetActive(true);
        }
        else
        {
            xinxi.SetActive(false);
        }


    }
    public void Btn()
    {
        // The limit is checked again here because Btn can run without Show having updated infd.
        if (infd + qkmoney <= qkmoneyMax)//输入金额加负债小于最大可借款金额
        {
            qkmoney += infd;//把能借的钱加进 负债里
            // A refused money change (paying back more than the money held) takes the debt back.
            if (!GameManager._instance.Moneychange(infd))
                qkmoney -= infd;
            qkmoneyTxt.text = "当前欠款: $" + qkmoney.ToString();


        }

    }
    //每日借款利息

    public void Shouqian()//一天收一回利息
    {
        // Interest is charged on the whole current balance. Example: a debt of 1000 at qkadd 0.05
        // takes 50 a day.
        GameManager._instance.Moneychange( -(qkmoney * qkadd));
        Xinxi_ui._instance.TextShow("银行每日利息" + qkmoney * qkadd);
    }
    public void Huankuan()
    {
        
         // Repayment is all or nothing; debt is cleared only if Moneychange reports that the
         // payment succeeded.
         if(GameManager._instance.Moneychange(-qkmoney))
        {
            // Credit experience equals the repaid amount, with any fraction dropped.
            yh_ex += (int)qkmoney;
            if(yh_ex>=yh_exmax)//升级
            {
                xinyonLv += 1;
                // xinyonLv is raised first, so the new cap is the old cap times the new level.
                // Example: a cap of 100 at level 1 becomes 200 at level 2. Only one level is
                // gained per repayment, even when the experience covers several.
                yh_exmax *= xinyonLv;//升级所需经验乘等级加1
            }
            qkmoney = 0;//清空欠款
            OnEnable();
        }
        else
        {
            Xinxi_ui._instance.TextShow("你的资金不足，请尽快凑钱还款");
        }





    }
}
