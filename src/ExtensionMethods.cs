using UnityEngine.Events;
using UnityEngine.EventSystems;

//awkward place to store these. I dont have handler generic yet, so cant put them in there...
public static class ExtensionMethods
{
    public static void AddListener(this EventTrigger trigger, EventTriggerType eventType, System.Action<PointerEventData> listener)
    {
        EventTrigger.Entry entry = new EventTrigger.Entry { eventID = eventType };
        // EventTrigger passes BaseEventData, and the cast expects pointer events such as
        // PointerEnter and PointerExit.
        entry.callback.AddListener((data) => { listener((PointerEventData)data); });
        trigger.triggers.Add(entry);
    }
}
