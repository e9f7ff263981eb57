// The host's input: the clicks, typing and drags that the scene's buttons and event triggers pass
// to the game's methods, the frame loop, and the scene reload that the game asks for.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Host
{
    public Scene scene;
    readonly string dataPath;
    GameObject selected;

    public Host(string data)
    {
        dataPath = data;
        scene = Scene.Load(data);
    }

    // Runs game time in frames; a scene the game asked for is loaded again.
    public void Wait(float seconds, float dt = 0.05f)
    {
        for (float t = 0; t < seconds; t += dt)
        {
            StandIn.Frame(dt);
            if (StandIn.SceneRequested >= 0) scene = Scene.Load(dataPath);
        }
    }

    // "Type", "Type[i]", then ".field" or "/child" steps: the object a command names
    public object Find(string path)
    {
        var parts = path.Split('.', 2);
        string head = parts[0];
        int i = 0;
        if (head.EndsWith("]")) { i = int.Parse(head[(head.IndexOf('[') + 1)..^1]); head = head[..head.IndexOf('[')]; }
        var live = scene.Live(head);
        object o = live.Count > 0 ? live[i] : scene.Named(head);
        if (parts.Length == 1) return o;
        foreach (var step in parts[1].Split('.'))
        {
            var seg = step.Split('/');
            if (seg[0] != "") o = o.GetType().GetField(seg[0], BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static).GetValue(o);
            foreach (var k in seg.Skip(1))
                o = (o is Component c ? c.transform : ((GameObject)o).transform).GetChild(int.Parse(k)).gameObject;
        }
        return o;
    }

    static GameObject GoOf(object o) => o is Component c ? c.gameObject : (GameObject)o;

    public void Click(string target, params string[] args)
    {
        int dot = target.LastIndexOf('.');
        var obj = Find(target[..dot]);
        EventSystem.current.SetSelectedGameObject(selected ?? GoOf(obj));
        selected = null;
        string name = target[(dot + 1)..];
        // a scene path ends on an object: the call goes to its component that has the method
        if (obj is GameObject g && g.GetType().GetMethod(name) == null) obj = g.GetComponents<Component>().First(c => c.GetType().GetMethod(name) != null);
        var m = obj.GetType().GetMethods().First(x => x.Name == name && x.GetParameters().Length >= args.Length);
        var ps = m.GetParameters();
        var vals = ps.Select((p, k) => k < args.Length ? Convert.ChangeType(args[k], p.ParameterType, CultureInfo.InvariantCulture) : p.DefaultValue).ToArray();
        m.Invoke(obj, vals);
    }

    public void Set(string target, string value)
    {
        switch (Find(target))
        {
            case InputField f: f.text = value; break;
            case Toggle t: t.isOn = value == "1" || value == "true"; break;
            case Slider s: s.value = float.Parse(value, CultureInfo.InvariantCulture); break;
            case Dropdown d: d.value = int.Parse(value); break;
        }
    }

    // drag a cell of one panel (StoreManager, BagManager, BoothManager) onto another panel
    public void Drag(string from, int cell, string to)
    {
        var cos = (Transform)Find(from + "." + Cos(from));
        var item = cos.GetChild(cell).GetComponent<Item>();
        item.OnBeginDrag();
        Click(to + ".OnPointerEnter");
        item.OnEndDrag();
        Click(to + ".OnPointerExit");
    }
    static string Cos(string panel) => panel == "StoreManager" ? "store_cos" : panel == "BagManager" ? "bag_cos" : "booth_cos";

    // click the demand bubble of the i-th customer waiting at the stall
    public void Bubble(int i) => ((Demand)scene.Live("Demand")[i]).OnMouseDown();

    public string Show(string target)
    {
        var sb = new StringBuilder();
        foreach (var t in GoOf(Find(target)).GetComponentsInChildren<Text>())
            if (t.text != "") sb.AppendLine("  " + t.name + ": " + t.text.Replace("\n", " | "));
        return sb.ToString();
    }

    public string Status()
    {
        var gm = GameManager._instance; var um = UiManager._instance;
        string s = $"[{um.timetxt.text}] $ {gm.money:0.##}  ☆ {gm.stars}";
        if (Xinxi_ui._instance.gameObject.activeSelf) s += "  消息: " + Xinxi_ui._instance.text.text;
        if (ChooseManager._instance.gameObject.activeSelf) s += "  确认: " + ChooseManager._instance.content.text;
        return s;
    }

    // one command line of the console; returns what the screen shows afterwards
    public string Do(string line)
    {
        var w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return "";
        switch (w[0])
        {
            case "click": Click(w[1], w.Skip(2).ToArray()); break;
            case "select": selected = GoOf(Find(w[1])); return "";
            case "type": case "set": Set(w[1], string.Join(" ", w.Skip(2))); break;
            case "drag": Drag(w[1], int.Parse(w[2]), w[3]); break;
            case "bubble": Bubble(int.Parse(w[1])); break;
            case "wait": Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
            case "show": return Show(w[1]) + Status();
            default: return "commands: click select type set drag bubble wait show quit";
        }
        Wait(0.05f);
        return Status();
    }
}
