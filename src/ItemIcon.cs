/*
 * Remembers the cell a drag started from, and on release compares its type with that of the cell
 * held in item to pick a Goumai_Panel mode: store to bag gives 0, bag to store 1, bag to booth 2
 * and booth to bag 3. Any other pair does nothing.
 */
using UnityEngine;

/// <summary>
/// 拖拽中的物品，放下时按来源格子和目标面板决定操作
/// </summary>
public class ItemIcon : MonoBehaviour
{
    public static ItemIcon _instance;
    public int id;
    public string gudong;
    public int volume;
    public Item item;//指针所在面板的第一个格子 0商店 1背包 2摊位
    public Item drag;//正在拖拽的格子

    void Awake()
    {
        _instance = this;
    }
    //开始拖拽
    public void Tuozhuai(Item _item)
    {
        drag = _item;
        id = _item.id;
        gudong = _item.gudong;
        volume = _item.volume;
    }
    //放下
    public void Fangxia()
    {
        if (drag && item)
        {
            if (drag.type == 0 && item.type == 1)//购买
            {
                Goumai_Panel._instance.Show(drag, 0);
            }
            else if (drag.type == 1 && item.type == 0)//出售
            {
                Goumai_Panel._instance.Show(drag, 1);
            }
            else if (drag.type == 1 && item.type == 2)//上架
            {
                Goumai_Panel._instance.Show(drag, 2);
            }
            else if (drag.type == 2 && item.type == 1)//下架
            {
                Goumai_Panel._instance.Show(drag, 3);
            }
        }
        // drag is cleared on every release, matched or not, so the next drop needs a new Tuozhuai.
        drag = null;
    }
}
