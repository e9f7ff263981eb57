/*
 * Runs the step-by-step tutorial. Each ButtonUp advances state, shows the matching text from
 * wenben, and moves a highlight on the shared material through its _Origin vector and _MaskType
 * setting while opening and closing the panels being explained. At step 16 the guide hides itself,
 * and Yanchi, three seconds later, reactivates it and advances again. Step 18 ends the tutorial by
 * setting state to -1, after which clicks do nothing.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Newbieguide : MonoBehaviour
{
    public static Newbieguide _instance;
    public Material mater;
    public List<string> wenben;
    /// <summary>
    /// -1 means finished; otherwise it is the index of the current step in wenben.
    /// </summary>
    public int state;
    public Text text;
    public BoothShichang bs;
    public Renwuxinxi rx;
    public RenwuDate rd;
    public MapItem mi;
    public VehicleItem vi;

    private void Awake()
    {
        _instance = this;
        // Starts hidden and must be activated before any step runs; Start then zeroes the
        // highlight.
        gameObject.SetActive(false);
    }

    private void Start()
    {
        mater.SetVector("_Origin", new Vector4(0, 0, 0, 0));
    }

    public void ButtonUp()
    {
        if(state==-1)
        {
            return;
        }

        state++;
        // Steps past the end of the text list keep the last text shown.
        if (state < wenben.Count)
        {
            text.text = wenben[state];
        }

        if (state == 1)
        {
            mater.SetVector("_Origin", new Vector4(-470, -220, 200, 100));
            // _MaskType switches between 1 and 0 across steps; what each value draws is up to the
            // material's shader.
            mater.SetInt("_MaskType", 1);
        }
        else if (state == 2)
        {
            // Step 2 opens the booth market and fills its items before the highlight is placed
            // over them.
            UiManager._instance.BothScShow(true);
            bs.BoothitemCreat(false);
            text.transform.parent.transform.localPosition = new Vector2(0, 175);
            mater.SetVector("_Origin", new Vector4(-345, 42, 200, 320));
        }
        else if (state == 3)
        {
            mater.SetVector("_Origin", new Vector4(-85, -195, 100, 50));
        }
        else if (state == 4)
        {
            mater.SetVector("_Origin", new Vector4(460, -190, 40, 80));
            mater.SetInt("_MaskType", 0);
        }
        else if (state == 5)
        {
            UiManager._instance.BothScShow(false);
            mater.SetInt("_MaskType", 1);
            mater.SetVector("_Origin", new Vector4(130, -220, 200, 100));
        }
        else if (state == 6)
        {
            UiManager._instance.Boothshow(true);
            UiManager._instance.BagShow(true);
            text.transform.parent.transform.localPosition = new Vector2(0, -88);
            mater.SetVector("_Origin", new Vector4(0, 165, 1180, 95));
        }
        else if (state == 7)
        {
            UiManager._instance.Boothshow(false);
            UiManager._instance.BagShow(false);
            mater.SetVector("_Origin", new Vector4(-190, -220, 200, 100));
        }
        else if (state == 8)
        {
            UiManager._instance.RenwuScShow(true);
            rx.Show(rd);
            mater.SetVector("_Origin", new Vector4(-350, 40, 200, 350));
        }
        else if (state == 9)
        {
            UiManager._instance.RenwuScShow(false);
            UiManager._instance.RenwuXinxiShow(false);
            mater.SetVector("_Origin", new Vector4(445, -220, 200, 100));
        }
        else if (state == 10)
        {
            UiManager._instance.RencaiScShow(true);
            mater.SetVector("_Origin", new Vector4(-345, 50, 200, 350));
        }
        else if (state == 11)
        {
            UiManager._instance.RencaiScShow(false);
            mater.SetVector("_Origin", new Vector4(0, 250, 230, 80));
        }
        else if (state == 12)
        {
            UiManager._instance.ChenhaoShow(true);
            mater.SetVector("_Origin", new Vector4(-140, 0, 230, 60));
        }
        else if (state == 13)
        {
            UiManager._instance.ChenhaoShow(false);
            mater.SetInt("_MaskType", 0);
            mater.SetVector("_Origin", new Vector4(547, 283, 140, 80));
        }
        else if (state == 14)
        {
            UiManager._instance.MapShow();
            mater.SetInt("_MaskType", 1);
            mater.SetVector("_Origin", new Vector4(220, -15, 200, 100));
        }
        else if (state == 15)
        {
            mi.Type();
            text.transform.parent.transform.localPosition = new Vector2(0, -175);
            mater.SetVector("_Origin", new Vector4(-130, -55, 120, 100));
        }
        else if (state == 16)
        {
            // The vehicle choice happens while the guide is hidden; state stays at 16 until Yanchi
            // runs.
            vi.Choose();
            gameObject.SetActive(false);
            Invoke("Yanchi", 3);
        }
        else if(state==17)
        {
            mater.SetVector("_Origin", new Vector4(-300, -20, 600, 550));
        }
        else if(state==18)
        {
            transform.GetChild(0).gameObject.SetActive(false);
            state = -1;
            // Restores normal game speed when the tutorial ends.
            Time.timeScale = 1;
        }
    }

    /// <summary>
    /// Called through Invoke from step 16; ButtonUp then moves on to step 17.
    /// </summary>
    public void Yanchi()
    {
        gameObject.SetActive(true);
        ButtonUp();
    }
}
