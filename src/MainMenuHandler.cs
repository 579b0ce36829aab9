/*
 * Starts the main menu: it checks for a saved story, lets the load button work only when one
 * exists, and makes starting a new story take two presses when a save exists, since the first
 * press runs the "eraseSave" flowchart block.
 */
using UnityEngine.SceneManagement;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuHandler : MonoBehaviour
{ 
    public Button loadSave;
    public bool savedData = false;
    public bool warned;
    GameManager gameManager;

    // Awake, assign Game Manager and initialize story-based objects.
    void Awake()
    {
        // The story is loaded here only to find out whether a save exists.
        StoryHolder story = DataManager.LoadStory();
        gameManager = FindObjectOfType<GameManager>();
        savedData = story != null;
        loadSave.interactable = savedData;
    }
    public void StartStory()
    {
        // The first press with a save runs the warning block and sets warned; only a later press
        // starts the story.
        if (savedData && !warned)
        {
            Debug.Log("Warning, this will erase current saved story.");
            gameManager.flowchart.ExecuteBlock("eraseSave");
            warned = true;
        }
        else
            gameManager.ActivateStory();
    }
    public void LoadStory()
    {
        gameManager.LoadGame();
    }
    public void StorySettings()
    {
        SceneManager.LoadScene("StorySettings");
    }
    public void PromptGenerator()
    {
        SceneManager.LoadScene("PromptGenerator");
    }
}
