/*
 * Stores tooltip and cue strings for a UI element and writes them into the GameManager's shared
 * tooltip and cue Text fields when asked. Awake registers OnClick for pointer clicks on the
 * element's EventTrigger and caches its own Button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TooltipHolder : MonoBehaviour {
    public string tooltip;
    public string cues;

    public StoryManager storyManager;
    public GameManager gameManager;

    private Button myButton;
    
    private void Awake() {
        storyManager = FindObjectOfType<StoryManager>();
        gameManager = FindObjectOfType<GameManager>();

        EventTrigger trigger = GetComponent<EventTrigger>();
        trigger.AddListener(EventTriggerType.PointerClick, OnClick);

        myButton = GetComponent<Button>();
    }

    public void ClearTooltip() {
        UpdateTooltip(string.Empty, string.Empty);
    }

    public void UpdateTooltip() {
        UpdateTooltip(tooltip, cues);
    }

    public void UpdateTooltip(string explicitTooltip, string explicitCues) {
        gameManager.tooltip.text = explicitTooltip;
        gameManager.cues.text = explicitCues;
    }
    
    private void OnClick(PointerEventData eventData) {
        Transform current = transform.parent;
        if (!current) {
            return;
        }

        GameObject currentObj = current.gameObject;
        Button button = currentObj.GetComponent<Button>();

        // Search up heirarchy for a button to trigger click on
        while (button == null && currentObj != null) {
            current = currentObj.transform.parent;
            if (!current) {
                return;
            }

            currentObj = current.gameObject;
            button = currentObj.GetComponent<Button>();
        }

        // Trigger the parent button
        if (button) {
            button.onClick.Invoke();
        }

        // Trigger own button
        if (myButton) {
            // This runs after the ancestor button, so the ancestor's listeners fire first.
            myButton.onClick.Invoke();
        }
    }
}
