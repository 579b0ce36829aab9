// Stand-in for Unity's UI, events, event system and scene manager, as far as the game's scripts
// call them. Clicks and hovers come from PlayerLoop's typed commands.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour { }

    public class Text : Graphic
    {
        string value = string.Empty;

        // As in Unity, null reads back as an empty string.
        public string text { get => value; set => this.value = value ?? string.Empty; }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : MonoBehaviour
    {
        public UnityEvent onClick = new UnityEvent();
        public bool interactable = true;
    }

    public class Toggle : MonoBehaviour
    {
        public enum ToggleTransition { None, Fade }

        public ToggleTransition toggleTransition = ToggleTransition.Fade;
        public Graphic targetGraphic;
        public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
        bool on;

        // A change tells onValueChanged's listeners.
        public bool isOn
        {
            get => on;
            set
            {
                if (on == value) return;
                on = value;
                onValueChanged.Invoke(value);
            }
        }
    }

    /// <summary>
    /// The view's position, 1 at the top and 0 at the bottom, over content as tall as the number of
    /// items in the Viewport's content: as in Unity, items added below move a view that sits at the
    /// bottom up.
    /// </summary>
    public class ScrollRect : MonoBehaviour
    {
        float offset;

        float Height => transform.Find("Viewport").GetChild(0).childCount;

        public float verticalNormalizedPosition
        {
            get => Height == 0 ? 1 : 1 - offset / Height;
            set => offset = (1 - value) * Height;
        }
    }

    public class InputField : MonoBehaviour
    {
        public string text = string.Empty;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveAllListeners() => calls.Clear();
        public void Invoke() { foreach (UnityAction call in calls.ToList()) call(); }
    }

    public class UnityEvent<T0>
    {
        List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> call in calls.ToList()) call(arg0); }
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour { }

    public enum EventTriggerType { PointerEnter = 0, PointerExit = 1, PointerClick = 4 }

    public class BaseEventData { }

    public struct RaycastResult
    {
        public GameObject gameObject;
    }

    public class PointerEventData : BaseEventData
    {
        public RaycastResult pointerCurrentRaycast;
    }

    public class EventTrigger : MonoBehaviour
    {
        public List<Entry> triggers = new List<Entry>();

        public class TriggerEvent : UnityEvent<BaseEventData> { }

        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        internal void Execute(EventTriggerType type, BaseEventData data)
        {
            foreach (Entry entry in triggers.ToList())
                if (entry.eventID == type) entry.callback.Invoke(data);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scenes by name, registered by the start in place of the editor's scene files.
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();

        // As in Unity, the loaded scene's objects go, except those kept by DontDestroyOnLoad.
        public static void LoadScene(string sceneName)
        {
            PlayerLoop.Unload();
            scenes[sceneName]();
        }
    }
}
