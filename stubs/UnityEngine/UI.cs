// Stands in for Unity's engine: the UI components (UnityEngine.UI Image, Text, Button) and
// UnityEvent's persistent calls (UnityEngine.Events). Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        [SerializeField]
        Sprite m_Sprite;
        [SerializeField]
        Color m_Color = Color.white;
        [SerializeField]
        bool m_RaycastTarget = true;

        public Sprite sprite { get => m_Sprite; set => m_Sprite = value; }
        public Color color { get => m_Color; set => m_Color = value; }
        public bool raycastTarget { get => m_RaycastTarget; set => m_RaycastTarget = value; }

        public void SetNativeSize()
        {
            if (m_Sprite != null && transform is RectTransform rect) rect.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }
    }

    public class Text : MonoBehaviour
    {
        [SerializeField]
        string m_Text = "";

        public string text { get => m_Text; set => m_Text = value; }
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color disabledColor;
    }

    public class Button : MonoBehaviour
    {
        [SerializeField]
        bool m_Interactable = true;
        [SerializeField]
        ColorBlock m_Colors;
        [SerializeField]
        ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }
        public ColorBlock colors { get => m_Colors; set => m_Colors = value; }
        public ButtonClickedEvent onClick => m_OnClick;

        [Serializable]
        public class ButtonClickedEvent : Events.UnityEvent
        {
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public class UnityEvent
    {
        [SerializeField]
        List<PersistentCall> m_PersistentCalls = new List<PersistentCall>();

        /// What the inspector sets up: a call of a target's method, with an optional argument.
        public void AddPersistentListener(Object target, string methodName, object argument = null)
        {
            m_PersistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
        }

        /// <summary>
        /// Only persistent calls run here; this stub has no AddListener, so listeners cannot be
        /// added from code.
        /// </summary>
        public void Invoke()
        {
            foreach (var call in m_PersistentCalls.ToList().Where(c => c.target))
            {
                Host.Call(call.target, call.methodName, call.argument == null ? new object[0] : new[] { call.argument });
            }
        }
    }

    [Serializable]
    public class PersistentCall
    {
        [SerializeField]
        internal Object target;
        [SerializeField]
        internal string methodName;
        [SerializeField]
        internal object argument;
    }
}
