/*
 * Persists game progress by copying state from many manager components into a serializable Save,
 * writing it with BinaryFormatter to a slot file, and copying a loaded Save back into the
 * managers. Slot files live under persistentDataPath on Android and under dataPath/Resources
 * elsewhere. Each is named txtname1 plus a slot number plus .txt, and saving uses gm.difficulty as
 * that number. Start reads slot 1 only to label the tiaozhanBtntxt button, then saves into slot
 * -1. Save and load errors surface as text in the Xinxi_ui panel instead of propagating.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System;

public class SaveGame : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake is the one referenced.
    /// </summary>
    public static SaveGame _instance;

    /// <summary>
    /// Filename prefix shared by every slot file; each slot appends an integer slot number and .txt
    /// to it.
    /// </summary>
    public string txtname1;
    public Time time;

    public GameManager gm;
    public UiManager um;
    public BagManager bg;
    public BoothManager bm;
    public BoothShichang bs;
    public Yinhang yh;
    public Mianban mb;
    public YonrenScManager ym;
    public MaijiaManager mm;
    public Shezhi sz;
    public TaskManager tm;
    public MapManager map;
    public Goumai_Panel gp;
    public FactoryManager fm;
    public Huolala hl;

    void Awake()
    {
        _instance = this;
    }
    void Start()
    {
        // The returned state is discarded here; the call only refreshes the tiaozhanBtntxt label
        // from slot 1.
        Tiaozhan();
        // SaveByBin names the file after gm.difficulty, so setting -1 first writes the current
        // state to slot -1. Difficulty is then reset to 0.
        gm.difficulty = -1;
        SavesGame();
        gm.difficulty = 0;
    }
    /// <summary>
    /// Scans the save directory and all its subdirectories for a file named exactly txtname1 + _id
    /// + ".txt", so a match at any depth counts. Returns false when the directory does not exist.
    /// </summary>
    public bool CundangNum(int _id)
    {
        string path;
        if (Application.platform == RuntimePlatform.Android)
            path = Application.persistentDataPath;
        else
            path = Application.dataPath + "/Resources";

        if (Directory.Exists(path))
        {
            FileInfo[] file = new DirectoryInfo(path).GetFiles("*", SearchOption.AllDirectories);
            for (int i = 0; i < file.Length; ++i)
            {
                if (file[i].Name.EndsWith(".txt")&& txtname1+_id+ ".txt" == (file[i].Name))
                {
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// List fields are assigned by reference, not copied, so the Save shares them with the
    /// managers. SaveByBin serializes it immediately, before they can change.
    /// </summary>
    Save CreateSaveGo()
    {
        Save save = new Save();
        save.tiaozhanstate = gm.tiaozhanstate;

        save.time_str = gm.time_str;

        save.difficulty = gm.difficulty;

        save.money = gm.money;

        save.stars = gm.stars;


        save.lv = gm.lv;
        save.ex = gm.ex;
        save.ex_max = gm.ex_max;

        save.vehicle = gm.vehicle;

        // Only the shape of poslist is kept: each entry becomes a fresh list of zeros as long as
        // the live one. For example, a live pos list of 6 items is saved as six zeros. SetGame
        // reads back only these counts.
        for (int i = 0; i < gm.poslist.Count; i++)
        {
            postype1 _ps = default(postype1);
            _ps.pos = new List<int>();
            for (int j = 0; j < gm.poslist[i].pos.Count; j++)
                _ps.pos.Add(0);
            save.poslist.Add(_ps);
        }
        save.kllist = gm.kllist;
        save.tiaozhanlist = gm.tiaozhanlist;

        save.chlist = ChenhaoManager._in.chlist;
        save.chstate = ChenhaoManager._in.chstate;


        save.minutes = um.minutes;
        save.hours = um.hours;
        save.month = um.month;
        save.day = um.day;
        save.years = um.years;
        save.tianqi = um.tianqi;
        save.xinqi = um.xinqi;
        save.scday = um.scday;

        save.boothlist = bm.boothlist;
        save.Myboothlist = bs.Myboothlist;

        save.baglist = bg.baglist;
        save.ytlist = Mianban.ytlist;
        save.yinlilist = mb.yinlilist;
        save.lsjllist = mb.lsjllist;

        save.qkmoney = yh.qkmoney;
        save.qkmoneyMax = yh.qkmoneyMax;
        save.yh_ex = yh.yh_ex;
        save.yh_exmax = yh.yh_exmax;
        save.xinyonLv = yh.xinyonLv;
        save.yrlist = ym.yrlist;
        save.myyrlist = ym.myyrlist;

        save.rdlist = mm.rdlist;
        save.rwgllist = mm.rwgllist;
        // Volumes are taken from the slider values, not from the stored bgm_volum and bgs_volum
        // fields.
        save.bgm_volum = sz.bgm_sd.value;
        save.bgs_volum = sz.bgs_sd.value;
        save.gsmax = sz.gsmax;
        save.tasklist = tm.tasklist;
        save.list_mapxx = map.list_mapxx;
        save.boothnum = gp.boothnum;
        save.list_citem = fm.list_citem;
        save.list_Myfactory = fm.list_Myfactory;
        save.list_huoche = hl.list_huoche;



        return save;
    }
    /// <summary>
    /// Writes the current state to the slot named by gm.difficulty. Any exception, including file
    /// errors, is shown with its message in the Xinxi_ui panel.
    /// </summary>
    public void SavesGame()
    {
        try
        {
            SaveByBin();
        }
        catch (Exception _s)
        {
            Xinxi_ui._instance.gameObject.SetActive(true);
            Xinxi_ui._instance.text.text = "存档时出错:"+ _s.Message;
        }
    }

    /// <summary>
    /// Reads slot 1 and returns its tiaozhanstate when that is 0 or more, writing the number into
    /// the tiaozhanBtntxt label. A negative state sets the plain label and returns -1. A missing
    /// file leaves the label untouched and also returns -1.
    /// </summary>
    public int Tiaozhan()
    {
        BinaryFormatter bf = new BinaryFormatter();
        if (Application.platform == RuntimePlatform.Android)
        {
            if (File.Exists(Application.persistentDataPath + "/" + txtname1 + 1 + ".txt"))
            {
                FileStream file;
                // Already inside the Android branch, so only the persistentDataPath open runs
                // here.
                if (Application.platform == RuntimePlatform.Android)
                    file = File.Open(Application.persistentDataPath + "/" + txtname1 + 1 + ".txt", FileMode.Open);
                else
                    file = File.Open(Application.dataPath + "/Resources/" + txtname1 + 1 + ".txt", FileMode.Open);
                Save save = Duqu(bf, file);
                if (save.tiaozhanstate >= 0)
                {
                    UiManager._instance.tiaozhanBtntxt.text = "挑战模式 :" + save.tiaozhanstate;
                    return save.tiaozhanstate;
                }
                else
                    UiManager._instance.tiaozhanBtntxt.text = "挑战模式";
            }
        }
        else
        {
            if (File.Exists(Application.dataPath + "/Resources/" + txtname1 + 1 + ".txt"))
            {
                FileStream file;
                if (Application.platform == RuntimePlatform.Android)
                    file = File.Open(Application.persistentDataPath + "/" + txtname1 + 1 + ".txt", FileMode.Open);
                else
                    file = File.Open(Application.dataPath + "/Resources/" + txtname1 + 1 + ".txt", FileMode.Open);
                Save save = Duqu(bf, file);
                if (save.tiaozhanstate >= 0)
                {
                    UiManager._instance.tiaozhanBtntxt.text = "挑战模式 :" + save.tiaozhanstate;
                    return save.tiaozhanstate;
                }
                else
                    UiManager._instance.tiaozhanBtntxt.text = "挑战模式";
            }
        }
        
        return -1;
    }
    /// <summary>
    /// Returns true when the slot for _difficulty has no file yet and false when one exists; the
    /// file is not read.
    /// </summary>
    public bool Cundang_shifou(int _difficulty)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (File.Exists(Application.persistentDataPath + "/" + txtname1 + _difficulty + ".txt"))
            {
                return false;
            }
        }
        else
        {
            if (File.Exists(Application.dataPath + "/Resources/" + txtname1 + _difficulty + ".txt"))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Shows a message and returns if the slot file is missing. Otherwise it passes only the file
    /// name to LoadByBin, which rebuilds the same platform path.
    /// </summary>
    public void LoadGame(int _difficulty)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            if (!File.Exists(Application.persistentDataPath + "/" + txtname1 + _difficulty + ".txt"))
            {
                Xinxi_ui._instance.gameObject.SetActive(true);
                Xinxi_ui._instance.text.text ="未发现存档！";
                return;
            }
            else
                LoadByBin(txtname1 + _difficulty + ".txt");
        }
        else
        {
            if (!File.Exists(Application.dataPath + "/Resources/" + txtname1 + _difficulty + ".txt"))
            {
                Xinxi_ui._instance.gameObject.SetActive(true);
                Xinxi_ui._instance.text.text = "未发现存档！";
                return;
            }
            else
                LoadByBin(txtname1 + _difficulty + ".txt");
        }
    }
    /// <summary>
    /// Copies a deserialized Save back into the managers. Fields guarded by null, empty, zero-count
    /// or zero checks keep their current in-scene values when the save lacks them.
    /// </summary>
    void SetGame(Save save)
    {
        gm.tiaozhanstate = save.tiaozhanstate;
        if (save.time_str != null && save.time_str != "")
        {
            gm.time_str = save.time_str;
        }

        gm.difficulty = save.difficulty;

        gm.money = save.money;

        gm.stars = save.stars;
        gm.lv = save.lv;
        if (save.ex.Count != 0)
        {
            gm.ex = save.ex;
        }
        if (save.ex_max.Count != 0)
        {
            gm.ex_max = save.ex_max;
        }
        gm.vehicle = save.vehicle;

        // Regrows each live pos list instead of restoring its values: one null is appended per
        // saved index from 4 upward. A saved count of 6 adds two nulls, and a count of 4 or less
        // adds none. gm.poslist must already hold at least as many entries as the save.
        for (int i = 0; i < save.poslist.Count; i++)
        {
            for (int j = 4; j < save.poslist[i].pos.Count; j++)
                gm.poslist[i].pos.Add(null);
        }
        gm.kllist = save.kllist;
        if (save.tiaozhanlist != null)
        {
            gm.tiaozhanlist = save.tiaozhanlist;
        }
        ChenhaoManager._in.chlist = save.chlist;
        ChenhaoManager._in.chstate = save.chstate;


        um.minutes = save.minutes;
        um.hours = save.hours;
        um.day = save.day;
        um.month = save.month;
        um.years = save.years;
        um.xinqi = save.xinqi;
        um.tianqi = save.tianqi;
        um.scday = save.scday;

        bm.boothlist = save.boothlist;
        bs.Myboothlist = save.Myboothlist;

        bg.baglist = save.baglist;
        Mianban.ytlist = save.ytlist;
        mb.yinlilist = save.yinlilist;
        if (save.lsjllist != null)
            mb.lsjllist = save.lsjllist;
        yh.qkmoney = save.qkmoney;
        yh.qkmoneyMax = save.qkmoneyMax;
        yh.yh_ex = save.yh_ex;
        yh.yh_exmax = save.yh_exmax;
        yh.xinyonLv = save.xinyonLv;
        ym.yrlist = save.yrlist;
        ym.myyrlist = save.myyrlist;
        mm.rdlist = save.rdlist;
        mm.rwgllist = save.rwgllist;
        // These restore only the stored volume fields; SoundUpdate(true) below pushes them into
        // the sliders and audio sources.
        sz.bgm_volum = save.bgm_volum;
        sz.bgs_volum = save.bgs_volum;
        sz.gsmax = save.gsmax;
        tm.tasklist = save.tasklist;
        if (save.list_mapxx != null)
            map.list_mapxx = save.list_mapxx;
        if (save.boothnum != 0)
        {
            gp.boothnum = save.boothnum;
        }
        if (save.list_Myfactory != null)
        {
            fm.list_Myfactory = save.list_Myfactory;
        }
        if (save.list_citem != null)
        {
            fm.list_citem = save.list_citem;
        }
        if (save.list_huoche != null)
        {
            hl.list_huoche = save.list_huoche;
        }



        // The refresh calls run after every field is assigned, since they rebuild views and sound
        // from the restored data.
        bg.BoothCreat();
        gm.Starschange(0);
        sz.SoundUpdate(true);
        ym.GuyuanShow();
        ChenhaoManager._in.Chstart(true);
    }
    /// <summary>
    /// File.Create truncates an existing slot file before serializing, and the finally block closes
    /// the stream even if Serialize throws.
    /// </summary>
    void SaveByBin()
    {
        Save save = CreateSaveGo();

        BinaryFormatter bf = new BinaryFormatter();
        FileStream file;
        if (Application.platform == RuntimePlatform.Android)
            file = File.Create(Application.persistentDataPath + "/" + txtname1 + gm.difficulty + ".txt");
        else
            file = File.Create(Application.dataPath + "/Resources/" + txtname1 + gm.difficulty + ".txt");
        try
        {
            bf.Serialize(file, save);
        }
        finally
        {
            file.Close();
        }
    }

    //读出存档，出错时也关闭文件
    Save Duqu(BinaryFormatter bf, FileStream file)
    {
        try
        {
            // The cast throws if the stream's root object is not a Save.
            return (Save)bf.Deserialize(file);
        }
        finally
        {
            file.Close();
        }
    }

    /// <summary>
    /// Only SetGame is inside the try; errors while opening or deserializing the file reach
    /// LoadGame's caller.
    /// </summary>
    void LoadByBin(string name)
    {
        BinaryFormatter bf = new BinaryFormatter();

        FileStream file;
        if (Application.platform == RuntimePlatform.Android)
            file = File.Open(Application.persistentDataPath + "/" + name, FileMode.Open);
        else
            file = File.Open(Application.dataPath + "/Resources/" + name, FileMode.Open);
        Save save = Duqu(bf, file);
            try
            {
                SetGame(save);
            }
            catch(Exception _s)
            {
                Xinxi_ui._instance.gameObject.SetActive(true);
                Xinxi_ui._instance.text.text ="读档时出错:"+ _s.Message;
            }

    }
}
/// <summary>
/// Snapshot type written by BinaryFormatter, which requires [Serializable] here and serializable
/// types in every field. poslist, boothlist and baglist start as empty lists, and CreateSaveGo
/// relies on poslist being non-null when it calls Add.
/// </summary>
[Serializable]
public class Save
{
    public int tiaozhanstate;
    public string time_str;

    public int difficulty;

    public float stars;
    public float money;
    public List<int> lv;
    public List<float> ex;
    public List<float> ex_max;

    public int chstate;
    public List<bool> vehicle;
    public List<chenhao1> chlist;

    public List<float> kllist;
    public List<postype1> poslist = new List<postype1>();

    public List<Tiaozhan> tiaozhanlist;

    public float minutes;
    public int hours;
    public int day;
    public int month;
    public int years;
    public int xinqi;
    public int scday;
    public string tianqi;

    public List<A> boothlist = new List<A>();
    public List<Boothstate> Myboothlist;
    public List<BagClass> baglist = new List<BagClass>();
    public List<Tongji> yinlilist;
    public List<Yltype> ytlist;
    public List<Lishijilv> lsjllist;

    public float qkmoney;
    public float qkmoneyMax;
    public int yh_ex;
    public int yh_exmax;
    public int xinyonLv;
    public List<yritem> yrlist;
    public List<yritem> myyrlist;

    public List<renwuData> rdlist;
    public List<Gailv> rwgllist;
    public float bgm_volum;
    public float bgs_volum;
    public float gsmax;
    public List<task> tasklist;

    public List<MapXinxi> list_mapxx;
    public int boothnum;
    public List<chenhao1> list_Myfactory;
    public List<LeiFactory> list_citem;

    public List<struct_Huoche> list_huoche;

}
