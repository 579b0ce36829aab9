using Fungus;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Sits beside the JSONParser and holds what every scene shares: the templates, the flowchart,
/// the settings and the tooltip texts. It opens the story, new or saved.
/// </summary>
public class GameManager : MonoBehaviour
{
    // Made here, before JSONParser.Awake fills it.
    public Templates templates = new Templates();
    public Flowchart flowchart;
    public GameSettings gameSettings;

    // Set by TooltipBehaviour and written by TooltipHolder.
    public Text tooltip;
    public Text cues;

    void Awake()
    {
        gameSettings = DataManager.LoadSettings(gameSettings);
    }

    public void ActivateStory()
    {
        SceneManager.LoadScene("Story");
        FindObjectOfType<StoryManager>().StartStory();
    }

    public void LoadGame()
    {
        SceneManager.LoadScene("Story");
        StoryManager storyManager = FindObjectOfType<StoryManager>();
        storyManager.storyHolder = DataManager.LoadStory();
        storyManager.Load();
    }
}
