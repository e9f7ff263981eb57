/*
 * Drives a settings panel: two audio sources follow their sliders, a third slider's maximum comes
 * from gsmax, and a toggle switches the ad banner. Start caches the first two children's Slider
 * and Toggle into static fields, then hides the panel. OnEnable refreshes the booth count text
 * each time the panel opens.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class Shezhi : MonoBehaviour
{
    public AudioSource as_bgm;
    public AudioSource as_bgs;

    public Slider bgm_sd, bgs_sd;
    public static Slider gs_sd;
    public float bgm_volum, bgs_volum;
    public Toggle tl;
    public static Toggle texiao;
    public Text txt_gsmax;
    public Text txt_boothnum;

    public float gsmax;

    public List<Sprite> splist;
    public Goumai_Panel gp;
    void Start()
    {
        gs_sd = transform.GetChild(0).GetComponent<Slider>();
        texiao = transform.GetChild(1).GetComponent<Toggle>();
        this.gameObject.SetActive(false);
    }
    private void OnEnable()
    {
        txt_boothnum.text = "格子可容数量:" + gp.boothnum;
    }
    public void BoothNumAdd()
    {
        ChooseManager._instance.Show("增加十格容量，需花费" + gp.boothnum + "蓝星", 4, gp, "信息");
    }
    public void BoothChongzhi()
    {
        ChooseManager._instance.Show("确认修复该地区摊位异常，请确认该区域摊位上的物品已全部下架，否则修复后摊位上未下架物品会清空！！！", 5, BoothManager._in,"信息");
    }
    /// <summary>
    /// With false, slider values are copied into the stored fields and audio sources. With true,
    /// the copy runs the other way after a load, and the gs_sd cap is also reapplied.
    /// </summary>
    public void SoundUpdate(bool _bo = false)
    {
        if (_bo == false)
        {
            bgm_volum = as_bgm.volume = bgm_sd.value;
            bgs_volum = as_bgs.volume = bgs_sd.value;
        }
        else
        {
            as_bgm.volume = bgm_sd.value = bgm_volum;
            as_bgs.volume = bgs_sd.value = bgs_volum;
            GsUp();
        }
    }
    public void GsDown()
    {
        UnityAdsHelper._instance.ShowRewardedVideo(2, this);
    }
    public void GsUp()
    {
        // The cap never falls below 1.5: gsmax 1.2 gives 1.5 and gsmax 2 gives 2, while the label
        // still shows the raw gsmax.
        gs_sd.maxValue = gsmax >= 1.5 ? gsmax : 1.5f;
        txt_gsmax.text = gsmax.ToString();
    }

    public void BannnerShow()
    {
        UnityAdsHelper._instance.BannerShow(tl.isOn);
        if (tl.isOn)
        {
            tl.transform.GetChild(0).GetComponent<Image>().sprite = splist[0];
        }
        else
        {
            tl.transform.GetChild(0).GetComponent<Image>().sprite = splist[1];
        }
    }
}
