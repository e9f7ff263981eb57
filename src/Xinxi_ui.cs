/*
 * Shows a timed message popup: TextShow sets the text, sizes the panel to the character count and
 * activates it, and Update hides it after 3 seconds.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 信息弹窗
/// </summary>
public class Xinxi_ui : MonoBehaviour
{
    public static Xinxi_ui _instance;
    public Image img;//显示图片
    public Text text; //文本
    public float time;
    public float ColorAlpha;
    bool aple;
    RectTransform recttrans;
    private void Awake()
    {
        _instance = this;
        recttrans = GetComponent<RectTransform>();
        // Starts hidden once Awake has set _instance; TextShow activates it again.
        gameObject.SetActive(false);
    }
    private void Update()
    {
        if (gameObject.activeInHierarchy)
        {
            //显示逻辑
            time += Time.deltaTime;
            if (time > 3)
            {
                time = 0;
                gameObject.SetActive(false);
            }
        }
    }
    public void TextShow( string txtbase)
    {
        SoundManager._in.Play("消息");
        // Resetting the timer gives each new message its full 3 seconds.
        time = 0;
        
        gameObject.SetActive(true);
        text.text = txtbase;
        // Width is (characters + 1) × font size; e.g. 10 characters at size 30 gives 330.
        recttrans.sizeDelta = new Vector2((text.text.Length +1) * text.fontSize, recttrans.sizeDelta.y);
    }
    
}
