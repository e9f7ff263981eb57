/*
 * Drives one row of the hiring list. YonrenScManager.Show takes a pooled row and calls Initialize
 * with a position in whichever list is shown. The row then builds one line per nonzero ability and
 * draws each level as full and half icons. Choose makes this row the manager's selection, and the
 * hire, fire and reassign handlers act on it through index and state. StateShow renders the hired
 * label and area, and runs again when the area is changed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class YonrenItem : MonoBehaviour
{
    public int id;
    public int state;//用于标识状态 0未雇佣,1已雇佣
    public int index;//用于定位数据值
    /// <summary>
    /// -1 means no area; StateShow adds no area name for any value outside 0 to 4.
    /// </summary>
    public int bmtype = -1;
    public float money; //开摊的成本
    public List<int> nenglilist;//能力

    /// <summary>
    /// Index 0 is drawn for each pair of levels, index 1 for a single leftover level.
    /// </summary>
    public List<Sprite> imglist;
    /// <summary>
    /// Template for one ability line: child 0 must hold a Text for the goods name and child 1 is
    /// the container the icons go into.
    /// </summary>
    public GameObject obj;
    public Transform objcos;

    public GameObject img;
    public GameObject chooseimg;
    public Text stateTxt;
    public Text moneyTxt;
    public YonrenScManager ym;
    /// <summary>
    /// Parent of all sibling rows; Choose expects every child to carry a YonrenItem.
    /// </summary>
    public Transform cos;
    public void Initialize(int _index,int _id,int _state,float _money,int _bmtype, List<int> _list)
    {
        index = _index;
        bmtype = _bmtype;
        id = _id;
        state = _state;
        money = _money;
        nenglilist = _list;
        // Stops before index 0, so the first child of objcos is kept while every later child from
        // an earlier Initialize is destroyed.
        for (int i = objcos.childCount -1; i >0 ; i--)//销毁
        {
            Destroy(objcos.GetChild(i).gameObject);
        }
        // j is the goods column, 0 to 6, matching the case labels below; a zero level produces no
        // line at all.
        for (int j = 0; j < nenglilist.Count; j++)
        {
            if(nenglilist[j]>0)
            {
                
                GameObject go = Instantiate(obj);
                go.SetActive(true);
                go.transform.SetParent(objcos,false);
              //判断放什么能力的排序
              switch (j)
                {
                    case 0:
                        go.transform.GetChild(0).GetComponent<Text>().text = "日常用品 ";
                        break;

                    case 1:
                        go.transform.GetChild(0).GetComponent<Text>().text = "蔬菜 ";
                        break;
                    case 2:
                        go.transform.GetChild(0).GetComponent<Text>().text = "家电 ";
                        break;
                    case 3:
                        go.transform.GetChild(0).GetComponent<Text>().text = "奢侈品 ";
                        break;
                    case 4:
                        go.transform.GetChild(0).GetComponent<Text>().text = "书籍 ";
                        break;
                    case 5:
                        go.transform.GetChild(0).GetComponent<Text>().text = "玩具 ";
                        break;
                    case 6:
                        go.transform.GetChild(0).GetComponent<Text>().text = "古玩 ";
                        break;



                }

                // Level 7 example: 7/2 = 3 full icons from imglist[0], then the odd remainder adds
                // one icon from imglist[1]; level 10 gives five full icons and no half.
                for (int x = 0; x < nenglilist[j]/2; x++)
                {
                    Image _img = Instantiate(img).GetComponent<Image>();
                    _img.transform.SetParent(go.transform.GetChild(1),false);
                    _img.gameObject.SetActive(true);
                    _img.sprite = imglist[0];

                }
                if(nenglilist[j]%2==1)
                {
                    GameObject go2 = Instantiate(img);
                    go2.SetActive(true);
                    go2.transform.SetParent(go.transform.GetChild(1),false);
                    go2.GetComponent<Image>().sprite = imglist[1];
                }    

            }

        
        }
        // The float is shown as is, so a fractional rent prints its decimals.
        moneyTxt.text = "每日租金:$" +money;
        StateShow();

    }
    public void StateShow()
    {
        // Only state 1 gets the area line, picked by bmtype; unhired rows show an empty label.
        if (state == 1)
        {
            stateTxt.text = "已雇佣\n";
            
            switch (bmtype)
            {
                case 0:
                    stateTxt.text += "住宅区";
                    break;
                case 1:
                    stateTxt.text += "菜市场";
                    break;
                case 2:
                    stateTxt.text += "学校";
                    break;
                case 3:
                    stateTxt.text += "商业街";
                    break;
                case 4:
                    stateTxt.text += "古董市场";
                    break;
            }

        }
        else
        {
            stateTxt.text = "";//未雇佣
        }
    }
    public void Choose()
    {
        // Every sibling, this one included, loses its highlight first, so exactly one row stays
        // marked once this row turns its own back on.
        for (int i = 0; i < cos.childCount; i++)
        {
            cos.GetChild(i).GetComponent<YonrenItem>().chooseimg.SetActive(false);
        }
        // The manager reads yi.index and yi.state in its handlers, so the selection has to be set
        // before TextShow runs.
        ym.yi = this; 
        ym.TextShow();//雇佣/解雇
        chooseimg.SetActive(true);


    }
}
