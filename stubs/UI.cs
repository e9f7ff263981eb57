// Stand-in for the Unity engine: UnityEngine.UI widgets, masks and stencil helpers, UnityEngine.EventSystems and the UnityEngine.Rendering enums.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    public class EventSystem : UIBehaviour
    {
        static readonly EventSystem standing = new EventSystem();

        /// <summary>
        /// Always the same instance and never null, unlike Unity, where this is the scene's active
        /// EventSystem or null when there is none.
        /// </summary>
        public static EventSystem current => standing;

        public GameObject currentSelectedGameObject { get; private set; }
        public void SetSelectedGameObject(GameObject selected) => currentSelectedGameObject = selected;
    }
}

namespace UnityEngine.Rendering
{
    public enum StencilOp { Keep, Zero, Replace, IncrementSaturate, DecrementSaturate, Invert, IncrementWrap, DecrementWrap }
    public enum CompareFunction { Disabled, Never, Less, Equal, LessEqual, Greater, NotEqual, GreaterEqual, Always }
    [Flags]
    public enum ColorWriteMask { Alpha = 1, Blue = 2, Green = 4, Red = 8, All = 15 }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class MaskableGraphic : Graphic
    {
        [NonSerialized] protected bool m_ShouldRecalculateStencil = true;
        [NonSerialized] protected Material m_MaskMaterial;
        [NonSerialized] protected int m_StencilValue;

        public bool maskable { get; set; } = true;
        /// <summary>
        /// Returns the material unchanged, unlike Unity, which swaps in a stencil material for
        /// graphics under a Mask.
        /// </summary>
        public virtual Material GetModifiedMaterial(Material baseMaterial) => baseMaterial;
    }

    public class Image : MaskableGraphic
    {
        float fill = 1;

        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
        public float alphaHitTestMinimumThreshold { get; set; }
    }

    public class Text : MaskableGraphic
    {
        string content = "";

        public string text { get => content; set => content = value ?? ""; }
        public int fontSize { get; set; } = 30;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;
    }

    public class Button : Selectable { }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        float min, max = 1, current;

        public float minValue { get => min; set { min = value; current = Mathf.Clamp(current, min, max); } }
        public float maxValue { get => max; set { max = value; current = Mathf.Clamp(current, min, max); } }
        public float value { get => current; set => current = Mathf.Clamp(value, min, max); }
    }

    public class InputField : Selectable
    {
        string content = "";

        public string text { get => content; set => content = value ?? ""; }
    }

    public class Dropdown : Selectable
    {
        [Serializable]
        public class OptionData
        {
            public string text;
        }

        List<OptionData> list = new List<OptionData>();
        int current;

        // as Unity's RefreshShownValue: choosing an option shows its text in the caption
        public int value { get => current; set { current = value; if (captionText != null && value >= 0 && value < list.Count) captionText.text = list[value].text; } }
        public List<OptionData> options { get => list; set => list = value ?? new List<OptionData>(); }
        public Text captionText;
    }

    public class Mask : UIBehaviour { }

    public static class MaskUtilities
    {
        public static Transform FindRootSortOverrideCanvas(Transform start)
        {
            var t = start;
            while (t != null && t.parent != null) t = t.parent;
            return t;
        }

        // Ancestors (not the object itself) holding an active Mask, counted up to and including stopAfter.
        public static int GetStencilDepth(Transform transform, Transform stopAfter)
        {
            int depth = 0;
            if (transform == stopAfter) return depth;
            for (var t = transform.parent; t != null; t = t.parent)
            {
                var mask = t.GetComponent<Mask>();
                if (mask != null && mask.IsActive()) depth++;
                if (t == stopAfter) break;
            }
            return depth;
        }
    }

    public static class StencilMaterial
    {
        /// <summary>
        /// Makes a fresh copy on every call, and Remove releases nothing, unlike Unity, which
        /// caches stencil materials and counts their uses.
        /// </summary>
        public static Material Add(Material baseMat, int stencilID, StencilOp operation, CompareFunction compareFunction,
            ColorWriteMask colorWriteMask, int readMask, int writeMask)
        {
            if (baseMat == null) return null;
            var m = new Material(baseMat);
            m.SetInt("_Stencil", stencilID);
            m.SetInt("_StencilOp", (int)operation);
            m.SetInt("_StencilComp", (int)compareFunction);
            m.SetInt("_StencilReadMask", readMask);
            m.SetInt("_StencilWriteMask", writeMask);
            m.SetInt("_ColorMask", (int)colorWriteMask);
            return m;
        }

        public static void Remove(Material customMat) { }
    }
}
