using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The card of a story object: it shows the object, offers Select while the object may be chosen,
/// and closes. Display fills any card whose children are named Label, Name, Tooltip, Cues and
/// Power.
/// </summary>
public class DisplayObjectHandler : MonoBehaviour
{
    public void Init(StoryObject storyObject, bool active)
    {
        StoryManager storyManager = FindObjectOfType<StoryManager>();
        Display(transform, storyObject);

        Transform select = transform.Find("Select");
        select.gameObject.SetActive(active);
        select.GetComponent<Button>().onClick.AddListener(() => storyManager.Select(storyObject));

        transform.Find("Close").GetComponent<Button>().onClick.AddListener(() => Destroy(gameObject));
    }

    public static void Display(Transform card, StoryObject storyObject)
    {
        card.Find("Label").GetComponent<Text>().text = storyObject.label;
        card.Find("Name").GetComponent<Text>().text = storyObject.GetName();
        card.Find("Tooltip").GetComponent<Text>().text = storyObject.tooltip;
        card.Find("Cues").GetComponent<Text>().text = storyObject.cues;
        card.Find("Power").GetComponent<Text>().text = "Power: " + storyObject.power;
    }
}
