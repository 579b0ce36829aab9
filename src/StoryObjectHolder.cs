/*
 * Links a story object to a UI button and records whether it is currently selectable.
 */
using UnityEngine;

public class StoryObjectHolder : MonoBehaviour {
    public StoryObject storyObject;
    public StoryManager storyManager;
    public bool selectorActive;

    private void Awake() {
        storyManager = FindObjectOfType<StoryManager>();
    }

    public void SelectMe() {
    }
}
