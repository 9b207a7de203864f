// Stands in for UnityEngine.UI's widgets: plain components that keep the values set on them.
using System.Collections.Generic;
using UnityEngine;

namespace UnityEngine.UI {
    public class Text : MonoBehaviour {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : MonoBehaviour {
        public Sprite sprite;
        public Color color = Color.white;
        public float fillAmount = 1f;
        /// <summary>
        /// Does nothing in this stub; Unity resizes the RectTransform to the sprite's native pixel
        /// size.
        /// </summary>
        public void SetNativeSize() { }
    }

    public class Button : MonoBehaviour { public bool interactable = true; }

    public class Toggle : MonoBehaviour { public bool isOn; }

    public class InputField : MonoBehaviour { public string text = ""; }

    public class Dropdown : MonoBehaviour {
        public class OptionData {
            public string text;
            public OptionData(string text) { this.text = text; }
        }
        public List<OptionData> options = new List<OptionData>();
        public int value;
        public void ClearOptions() => options.Clear();
        public void AddOptions(List<OptionData> list) => options.AddRange(list);
    }

    public class GridLayoutGroup : MonoBehaviour { public int constraintCount; }

    public class GraphicRaycaster : MonoBehaviour { }
}
