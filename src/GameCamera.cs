/*
 * At start, widens the orthographic view on narrow screens so at least 6.4 world units fit across.
 * For example, a 0.5 aspect ratio with size 5 shows 5 units, so the size becomes 6.4.
 */
using UnityEngine;

//游戏相机类，挂载相机上面为了适配
public class GameCamera : MonoBehaviour
{
    /**设计伸缩屏高数，单位Unity 世界坐标单位，x向右为正，y向上为正 */
    private float devHeight = 9.6f;
    /**设计伸缩屏宽数，单位Unity 世界坐标单位，x向右为正，y向上为正 */
    private float devWidth = 6.4f;

	void Start ()
    {
        Camera cameraComponent = this.GetComponent<Camera>();
        float cameraSize = cameraComponent.orthographicSize;
        //因为摄像机取得的视野为竖直方向高度的一半，所以用它求宽度时需要首先乘以2，再乘宽度比，使用width/height不能得到屏幕宽高比
        float ratio = Screen.width * 1.0f / Screen.height;
        if (cameraSize * 2 * ratio < devWidth)//这说明要求的宽度超出摄像机的视野宽度
        {
            cameraSize = devWidth / (2 * ratio);
            cameraComponent.orthographicSize = cameraSize;
        }
    }
}
