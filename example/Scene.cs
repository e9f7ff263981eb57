// The host's part of the scene: in Unity the scene file holds these objects and the values typed
// into the inspector; here they are built in code and the values read from scene.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the game's object tree in code, fills empty fields the way the inspector would, applies
/// scene.json, and answers the host's lookups of live components by type name or of objects by
/// name; the constructor is private, so Load is the only way to get one.
/// </summary>
public class Scene
{
    /// <summary>
    /// Every component this scene added, templates included, in the order added. All, AutoWire and
    /// Apply read it, so that order decides which instance an index or a scene.json array entry
    /// reaches.
    /// </summary>
    public readonly List<Component> all = new List<Component>();
    /// <summary>
    /// An inactive root built without a parent. Anything below it counts as a template, and Live
    /// does not descend into it.
    /// </summary>
    public Transform templates;
    /// <summary>
    /// Objects that Go made with no parent, Templates among them. Live and Named start their
    /// searches only from these, in this order.
    /// </summary>
    public readonly List<Transform> roots = new List<Transform>();
    readonly string dataPath;

    Scene(string data) { dataPath = data; }

    // a pool template, or a copy not yet taken from its pool, is no scene object
    public bool IsTemplate(Component c)
    {
        // Climbs parent links until the root's null parent. A copy that LomList pushed back has
        // its parent cleared, so it is no longer under Templates and no longer counts as a
        // template.
        for (var t = c.transform; t; t = t.parent) if (t == templates) return true;
        return false;
    }

    /// <summary>
    /// Indexes the filtered list, so asking for an index at or past the number of live instances
    /// throws.
    /// </summary>
    public T Get<T>(int i = 0) where T : Component => All<T>()[i];
    /// <summary>
    /// The c test drops destroyed components through Unity's bool conversion; the order follows
    /// all.
    /// </summary>
    public List<T> All<T>() where T : Component => all.OfType<T>().Where(c => c && !IsTemplate(c)).ToList();

    /// <summary>
    /// Resets StandIn, points Application.dataPath at the data folder and creates its Resources
    /// folder before anything is built. StandIn.Wake is called only after Build has wired every
    /// field and applied scene.json, and then one 0.02-second frame runs.
    /// </summary>
    public static Scene Load(string dataPath)
    {
        StandIn.Reset();
        Application.dataPath = dataPath;
        Directory.CreateDirectory(Path.Combine(dataPath, "Resources"));
        var s = new Scene(dataPath);
        s.Build();
        StandIn.Wake();
        StandIn.Frame(0.02f);
        return s;
    }

    GameObject Go(string name, Transform parent = null, bool active = true)
    {
        var go = new GameObject(name);
        // A parentless object is recorded in roots, because otherwise Live and Named could not
        // reach it. SetParent with false keeps the new object's local values.
        if (parent) go.transform.SetParent(parent, false);
        else roots.Add(go.transform);
        // The active state is set after parenting, so a child made active under a hidden panel is
        // still inactive in the hierarchy.
        go.SetActive(active);
        return go;
    }
    // the live components of a type, in the scene's order: active ones and the scene's own hidden panels
    public List<Component> Live(string type)
    {
        // Walks each root depth-first, children in index order, so the list follows the order in
        // which the scene was built.
        var list = new List<Component>();
        void Walk(Transform t)
        {
            // Skips the Templates subtree, even though Templates is in roots.
            if (t == templates) return;
            foreach (var c in t.GetComponents<Component>())
                if (c.GetType().Name == type && (c.gameObject.activeInHierarchy || all.Contains(c))) list.Add(c);
            for (int i = 0; i < t.childCount; i++) Walk(t.GetChild(i));
        }
        foreach (var r in roots) Walk(r);
        return list;
    }

    // a scene object by its name, for the buttons that show or hide it
    public GameObject Named(string name)
    {
        GameObject Walk(Transform t)
        {
            // Searches depth-first and the first match wins. Unlike Live, this also looks inside
            // Templates, since nothing here skips it.
            if (t.name == name) return t.gameObject;
            for (int i = 0; i < t.childCount; i++) { var g = Walk(t.GetChild(i)); if (g) return g; }
            return null;
        }
        // Returns the match under the first root that has one, or null when no object has the
        // name.
        return roots.Select(Walk).FirstOrDefault(g => g);
    }

    /// <summary>
    /// Registering in all is what makes a component visible to All, to Live's hidden-object rule,
    /// to AutoWire and to Apply. Panel and Child both go through here.
    /// </summary>
    T Add<T>(GameObject go) where T : Component { var c = go.AddComponent<T>(); all.Add(c); return c; }
    T Panel<T>(string name, Transform parent, bool active) where T : Component => Add<T>(Go(name, parent, active));
    T Child<T>(string name, Transform parent, bool active = true) where T : Component => Add<T>(Go(name, parent, active));

    void Build()
    {
        // the managers: GameManager and UiManager share one object (UiManager.Awake fetches GameManager)
        var root = Go("GameManager");
        var gm = Add<GameManager>(root);
        var um = Add<UiManager>(root);
        var mg = Go("Managers").transform;
        // Each helper type is added to the single Managers object and registered in all directly,
        // because the loop holds Type values that the generic Add cannot take.
        foreach (var t in new[] { typeof(ItemTxtinfo), typeof(LomList), typeof(ItemIcon), typeof(MaijiaManager), typeof(MapManager), typeof(SaveGame),
            typeof(SoundManager), typeof(NetworkTime), typeof(TaskManager), typeof(FactoryManager), typeof(Huolala), typeof(UnityAdsHelper), typeof(TapTap) })
            all.Add(mg.gameObject.AddComponent(t));
        var cam = Go("Main Camera");
        Add<Camera>(cam).orthographicSize = 4.8f;
        Add<GameCamera>(cam);

        var canvas = Go("Canvas").transform;
        templates = Go("Templates", null, false).transform;

        // start screen: difficulty buttons 0-3, save slots 4-6
        var start = Go("kaishijiemian", canvas);
        um.kaishijiemian = start;
        // The i < 4 test keeps the save-slot buttons hidden at start.
        um.difbtnlist = Enumerable.Range(0, 7).Select(i => { var b = Go("difbtn" + i, start.transform, i < 4); Add<Button>(b); return b; }).ToList();
        um.tiaozhantxt = Child<Text>("tiaozhantxt", Go("Tiaozhan", canvas).transform);

        var booth = Panel<BoothManager>("Booth", canvas, true);
        var boothSc = Panel<BoothShichang>("BoothSc", canvas, false);
        var bag = Panel<BagManager>("Bag", canvas, true);
        var store = Panel<StoreManager>("Store", canvas, false);
        // Five button images, btn0 to btn4, are made as children of the hidden store panel.
        store.btnlist = Enumerable.Range(0, 5).Select(i => Child<Image>("btn" + i, store.transform)).ToList();
        um.Booth = booth.gameObject; um.BoothSc = boothSc.gameObject; um.Bag = bag.gameObject; um.Store = store.gameObject;

        // map: one MapItem per district, the vehicle panel beside them
        var map = Go("Map", canvas, false);
        um.Map = map;
        var vehicles = Go("Vehicles", map.transform, false);
        // Six vehicle cards go under the hidden Vehicles object, and every MapItem below shares
        // this same list and panel.
        var vilist = Enumerable.Range(0, 6).Select(i => Child<VehicleItem>("Vehicle" + i, vehicles.transform)).ToList();
        var spots = new[] { new Vector2(0, 0), new Vector2(2, 1), new Vector2(4, 0), new Vector2(3, 3), new Vector2(7, 2), new Vector2(5, 5), new Vector2(1, 4), new Vector2(6, 0) };
        for (int i = 0; i < 8; i++)
        {
            var mi = Child<MapItem>("MapItem" + i, map.transform);
            // MapItem i takes spots[i] as its local position, so MapItem3 sits at (3, 3).
            mi.transform.localPosition = spots[i];
            mi.obj_vehicle = vehicles;
            mi.vilist = vilist;
        }

        um.Yinhangobj = Panel<Yinhang>("Yinhang", canvas, false).gameObject;
        var mb = Panel<Mianban>("Mianban", canvas, false);
        mb.txtobj = Go("txtobj", mb.transform).transform;
        // Thirty-six Text children, t0 to t35, are made under txtobj.
        for (int i = 0; i < 36; i++) Child<Text>("t" + i, mb.txtobj);
        um.Mianban = mb.gameObject;
        var js = Panel<Meirijiesuan>("Jiesuan", canvas, false);
        js.vi = vilist[0];
        um.Jiesuan = js.gameObject;

        var tm = mg.GetComponent<TaskManager>();
        um.Renwulan = Go("Renwulan", canvas, false);
        tm.taskcos = Go("taskcos", um.Renwulan.transform).transform;

        // Shezhi: child 0 the speed slider, child 1 the effects toggle
        var sz = Panel<Shezhi>("Shezhi", canvas, true);
        var gs = Child<Slider>("gs_sd", sz.transform);
        // The speed slider runs from 0.5 to 1.5 and starts at 1.
        gs.minValue = 0.5f; gs.maxValue = 1.5f; gs.value = 1;
        Child<Toggle>("texiao", sz.transform);
        sz.tl = Child<Toggle>("tl", sz.transform);
        Child<Image>("img", sz.tl.transform);
        um.Shezhimianban = sz.gameObject;

        var ym = Panel<YonrenScManager>("RencaiSc", canvas, true);
        ym.yrcos = Go("yrcos", ym.transform).transform;
        var dp = Panel<Diaopai>("Diaopai", ym.transform, false);
        ym.diaopai = dp.gameObject;
        ym.guyuan = Panel<Guyuan>("guyuan", canvas, false).gameObject;
        um.RencaiSc = ym.gameObject;
        um.DealXinxi = Panel<DealXinxi>("DealXinxi", canvas, true).gameObject;

        var mm = mg.GetComponent<MaijiaManager>();
        um.RenwuSc = Go("RenwuSc", canvas, false);
        for (int i = 0; i < 4; i++)
        {
            // Four task rows are built. In each, obj_shengji holds an empty btn as child 0 and the
            // img image as child 1.
            var rd = Child<RenwuDate>("RenwuDate" + i, um.RenwuSc.transform);
            rd.obj_shengji = Go("obj_shengji", rd.transform);
            Go("btn", rd.obj_shengji.transform);
            rd.img_lvmoney = Child<Image>("img", rd.obj_shengji.transform);
        }
        um.RenwuXinxi = Panel<Renwuxinxi>("RenwuXinxi", canvas, false).gameObject;
        um.Chenhao = Panel<ChenhaoManager>("Chenhao", canvas, true).gameObject;

        var fm = mg.GetComponent<FactoryManager>();
        var gc = Go("Gongchang", canvas, false);
        um.Gongchang = gc;
        fm.btnlist = Enumerable.Range(0, 3).Select(i => Child<Image>("btn" + i, gc.transform)).ToList();
        fm.obj_jianzao = Go("obj_jianzao", gc.transform);
        // obj_gclb and obj_myfactory start hidden; lom's factorycos and citemcos are placed inside
        // them further down.
        fm.obj_gclb = Go("obj_gclb", gc.transform, false);
        fm.obj_myfactory = Go("obj_myfactory", gc.transform, false);

        // trucks: the goods picker and one card per truck
        var hl = mg.GetComponent<Huolala>();
        var hp = Go("HuolalaPanel", canvas, false);
        hl.store_cos = Go("store_cos", hp.transform).transform;
        hl.obj_stop = Go("obj_stop", hp.transform, false);
        hl.btnlist = Enumerable.Range(0, 5).Select(i => Child<Image>("btn" + i, hp.transform)).ToList();
        for (int i = 0; i < 2; i++)
        {
            // Two truck cards, with index 0 and 1, each get a hidden huowulan holding a cos
            // transform.
            var hc = Child<Huoche>("Huoche" + i, hp.transform);
            hc.index = i;
            hc.huowulan = Go("huowulan", hc.transform, false);
            hc.cos = Go("cos", hc.huowulan.transform).transform;
        }

        Panel<Goumai_Panel>("Goumai", canvas, true);
        Panel<ChooseManager>("Choose", canvas, true);
        var xx = Panel<Xinxi_ui>("Xinxi", canvas, true);
        xx.text = Child<Text>("text", xx.transform);

        // tutorial: child 0 the mask with its hole
        var nb = Panel<Newbieguide>("Newbieguide", canvas, true);
        Add<Mask>(nb.gameObject);
        Child<HoleImage>("hole", nb.transform);
        // Child 0 of the guide is hole, the first child made under it, so DoAlphaTest goes on the
        // hole while the Mask stays on the guide object itself.
        Add<DoAlphaTest>(nb.transform.GetChild(0).gameObject);
        nb.text = Child<Text>("text", Go("textbox", nb.transform).transform);
        nb.rd = um.RenwuSc.transform.GetChild(0).GetComponent<RenwuDate>();
        // The map's child 0 is Vehicles, so child 2 is MapItem1, at (2, 1).
        nb.mi = map.transform.GetChild(2).GetComponent<MapItem>();
        nb.vi = vilist[0];

        // the world: customer spots, customers, passers-by, coins
        var world = Go("World").transform;
        var sp = Go("Spots", world).transform;
        // Twenty-one spots are laid out in three rows of seven, with x = -6 + (i % 7) * 2 and y =
        // -1.5 - (i / 7) * 0.5 using integer division. For example, pos9 sits at (-2, -2).
        gm.traposlist = Enumerable.Range(0, 21).Select(i => { var t = Go("pos" + i, sp).transform; t.localPosition = new Vector2(-6 + (i % 7) * 2, -1.5f - (i / 7) * 0.5f); return t; }).ToList();
        gm.guokecos = Go("guokecos", world).transform;
        var lom = mg.GetComponent<LomList>();
        lom.dialogcos = Go("Customers", world).transform;
        lom.moneycos = Go("Coins", world).transform;
        lom.factorycos = Go("factorycos", fm.obj_gclb.transform).transform;
        lom.citemcos = Go("citemcos", fm.obj_myfactory.transform).transform;

        // Templates are built before AutoWire so that AutoWire also fills their fields.
        BuildTemplates(lom, tm);
        // Set by hand before AutoWire, which leaves non-null fields alone.
        lom.yr.GetComponent<YonrenItem>().cos = ym.yrcos;
        AutoWire();
        // scene.json is read from the program's own folder, not from dataPath. It is applied after
        // AutoWire, so its values replace any wired ones.
        Apply(JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "scene.json"))).RootElement);

        // a blank picture for every item of the table, named clips for the sounds
        int n = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Item.txt")).Count(l => l.Trim() != "") - 1;
        gm.itemimglist = Enumerable.Range(1, n).Select(i => new item_img { id = i, CardFaceArtwork = new Sprite() }).ToList();
        var snd = mg.GetComponent<SoundManager>();
        // Sound clips exist only as names: five go into audioClipArray and two into FuChuAudio.
        snd.audioClipArray = new[] { "点击", "金币", "出售", "叮咚", "消息" }.Select(c => new AudioClip { name = c }).ToArray();
        snd.FuChuAudio = new[] { "背景", "夜晚" }.Select(c => new AudioClip { name = c }).ToArray();
    }

    void BuildTemplates(LomList lom, TaskManager tm)
    {
        // Every template is made inactive under Templates.
        lom.item = Go("item", templates, false); var it = Add<Item>(lom.item);
        lom.hitem = Go("hitem", templates, false); Add<Item>(lom.hitem);

        // a customer: body, then the bubble last with the timer bar as its first child
        var d = Go("dialog", templates, false);
        Add<SpriteRenderer>(d);
        var dl = Add<Dialog>(d);
        dl.anim = Add<Animator>(d);
        Child<SpriteRenderer>("body", d.transform);
        dl.dialog = Child<SpriteRenderer>("bubble", d.transform);
        dl.timeimg = Child<SpriteRenderer>("timer", dl.dialog.transform);
        // Customers and passers-by use the same template object, yet LomList keeps them in
        // separate pools.
        lom.dialog = lom.guoke = d;

        lom.demand = Go("demand", templates, false);
        Add<SpriteRenderer>(lom.demand); Add<Animator>(lom.demand);
        var dm = Add<Demand>(lom.demand);
        dm.sp = lom.demand.GetComponent<SpriteRenderer>();
        // moneybar is built active but sits under the inactive Templates, so it stays hidden; the
        // Demand keeps only its inner moneyimg transform.
        dm.moneyimg_cos = Go("moneyimg", Go("moneybar", templates).transform).transform;

        lom.boothitem = Go("boothitem", templates, false); Add<BoothItem>(lom.boothitem);
        lom.factory = Go("factory", templates, false); Add<Factory>(lom.factory);
        lom.citem = Go("citem", templates, false); Add<Citem>(lom.citem);
        lom.boothbtn = Go("boothbtn", templates, false); Add<Button>(lom.boothbtn); Child<Text>("txt", lom.boothbtn.transform);

        // a résumé row: skill-row and icon templates inside, objcos keeps its header child 0
        lom.yr = Go("yr", templates, false);
        var yi = Add<YonrenItem>(lom.yr);
        yi.obj = Go("obj", lom.yr.transform, false);
        Child<Text>("name", yi.obj.transform);
        Go("icons", yi.obj.transform);
        // The children of yr, in order, are obj at 0, objcos at 1 and img at 2.
        yi.objcos = Go("objcos", lom.yr.transform).transform;
        Go("header", yi.objcos);
        yi.img = Go("img", lom.yr.transform, false);
        Add<Image>(yi.img);

        lom.money = Go("money", templates, false);
        Add<SpriteRenderer>(lom.money); Add<Rigidbody2D>(lom.money); Add<Money>(lom.money);
        Child<SpriteRenderer>("shine", lom.money.transform);

        tm.taskitem = Go("taskitem", templates, false);
        var ti = Add<TaskItem>(tm.taskitem);
        ti.btn = Go("btn", tm.taskitem.transform);
        Add<Button>(ti.btn);
        ti.btnTxt = Child<Text>("btnTxt", ti.btn.transform);
    }

    /// <summary>
    /// Field types that AutoWire answers with a new child object of their own, rather than with an
    /// existing component.
    /// </summary>
    static readonly Type[] made = { typeof(Text), typeof(Image), typeof(Button), typeof(Toggle), typeof(Slider), typeof(InputField), typeof(Dropdown),
        typeof(SpriteRenderer), typeof(Animator), typeof(AudioSource), typeof(Transform) };

    // What the scene's inspector links: a manager field gets the one scene object of its type; a text,
    // button, toggle … field gets its own child object; a GameObject field an empty child.
    void AutoWire()
    {
        // Iterates a copy of all, because Make adds to all while this loop runs. Components made
        // here are not themselves wired in this pass.
        foreach (var c in all.ToList())
            foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                // Only public instance fields are considered. Fields declared by Unity's own
                // types, and fields already set in code or by an earlier step, are left as they
                // are.
                if (f.DeclaringType.Assembly == typeof(Component).Assembly || f.GetValue(c) != null) continue;
                var ft = f.FieldType;
                object v = null;
                // A GameObject field gets an empty active child named after the field.
                if (ft == typeof(GameObject)) v = Go(f.Name, c.transform);
                else if (ft == typeof(Material)) v = new Material();
                else if (ft == typeof(Sprite)) v = new Sprite();
                else if (ft == typeof(List<Sprite>)) v = Enumerable.Range(0, 5).Select(i => new Sprite()).ToList();
                else if (made.Contains(ft)) v = ft == typeof(Transform) ? Go(f.Name, c.transform).transform : Make(ft, f.Name, c.transform);
                else if (typeof(Component).IsAssignableFrom(ft))
                {
                    // Any other component type is linked only when exactly one live, non-template
                    // instance exists; with none or several, the field stays null. A field typed
                    // GameManager gets the one GameManager, but a field whose type has two live
                    // instances is left empty.
                    var found = all.Where(o => ft.IsInstanceOfType(o) && o && !IsTemplate(o)).ToList();
                    if (found.Count == 1) v = found[0];
                }
                if (v != null) f.SetValue(c, v);
            }
    }

    Component Make(Type t, string name, Transform parent)
    {
        // The new component is registered in all, so later lookups and Apply can see it.
        var c = Go(name, parent).AddComponent(t);
        all.Add(c);
        // A Dropdown also gets a caption Text child.
        if (c is Dropdown dd) dd.captionText = Child<Text>("caption", c.transform);
        return c;
    }

    // the inspector values: an object per component type; an array gives the values of its instances in order
    void Apply(JsonElement root)
    {
        // IncludeFields lets deserialised nested values fill public fields, not only properties.
        var opt = new JsonSerializerOptions { IncludeFields = true };
        foreach (var p in root.EnumerateObject())
        {
            // Instances are matched by exact type name, skipping templates, in the order of all.
            var list = all.Where(c => c.GetType().Name == p.Name && !IsTemplate(c)).ToList();
            // A single object is treated as an array of one, so it sets the first instance. Array
            // entry i goes to list[i], and an array longer than the list of instances throws.
            var vals = p.Value.ValueKind == JsonValueKind.Array ? p.Value.EnumerateArray().ToList() : new List<JsonElement> { p.Value };
            for (int i = 0; i < vals.Count; i++)
                foreach (var f in vals[i].EnumerateObject())
                {
                    object target = list[i];
                    // A dotted key such as a.b reads field a and then sets b on the value it read.
                    var path = f.Name.Split('.');
                    for (int k = 0; k < path.Length - 1; k++) target = Field(target, path[k]).GetValue(target);
                    var fi = Field(target, path[^1]);
                    // The last step is set as a field when one exists, public or not; otherwise a
                    // public property of that name is set.
                    if (fi != null) fi.SetValue(target, f.Value.Deserialize(fi.FieldType, opt));
                    else target.GetType().GetProperty(path[^1]).SetValue(target, f.Value.Deserialize(target.GetType().GetProperty(path[^1]).PropertyType, opt));
                }
        }
    }

    /// <summary>
    /// With these flags, GetField finds instance fields declared on the runtime type, public or
    /// not, but not private fields of base classes.
    /// </summary>
    static FieldInfo Field(object o, string name) => o.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
}
