/*
 * Saves settings before quitting, and can save the current story when a story manager holds one.
 */
using UnityEngine;
using UnityEngine.UI;

public class Quitter : MonoBehaviour {
    GameManager gameManager;
    void Awake() {
        gameManager = FindObjectOfType<GameManager>();
    }
    public void Quit() {
        DataManager.SaveSettings(gameManager.gameSettings);
        Application.Quit();
    }
    void SaveStory() {
        StoryManager storyManager = FindObjectOfType<StoryManager>();
        // Unity's bool test on the object is false when no StoryManager is found in the scene.
        if (!storyManager) return;
        StoryHolder saveTarget = storyManager.storyHolder;
        // If story has not been initialized, no need.
        if (saveTarget == null) return;
        DataManager.SaveStory(saveTarget);
    }
}
