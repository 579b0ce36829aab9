/*
 * Builds the game's lasting objects in code, then hands control to the player loop reading
 * standard input. Start sets up the GameManager with its flowchart and JSON parser, the
 * StoryManager with prefabs from Resources, the tooltip overlay and the music player. It then
 * registers a builder method under each scene name and loads the main menu. Each builder lays out
 * one screen of buttons and toggles and wires them to its handler's methods.
 */
using System.Collections.Generic;
using Fungus;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: builds the objects that last through every scene, registers the scenes as the editor
/// laid them out, opens the main menu and runs the player on typed commands.
/// </summary>
public static class Program
{
    static void Main()
    {
        Start();
        PlayerLoop.Run(System.Console.In);
    }

    public static void Start()
    {
        // Each object is filled in while inactive, as the inspector would, and wakes when activated.
        GameObject game = Inactive("GameManager");
        // The flowchart field gets the Flowchart added to this same object, so both are kept
        // together by DontDestroyOnLoad below.
        game.AddComponent<GameManager>().flowchart = game.AddComponent<Flowchart>();
        game.AddComponent<JSONParser>();
        Object.DontDestroyOnLoad(game);
        game.SetActive(true);

        GameObject story = Inactive("StoryManager");
        StoryManager storyManager = story.AddComponent<StoryManager>();
        // Prefab gives null for a missing Resources file, so a missing prefab leaves the field
        // null instead of failing here.
        storyManager.canvasPrefab = Prefab("Canvas");
        storyManager.storyObjectCardPrefab = Prefab("StoryObjectCard");
        storyManager.storyObjectChoicePrefab = Prefab("StoryObjectButton");
        storyManager.textScrapPrefab = Prefab("TextScrap");
        storyManager.doubleTextScrapPrefab = Prefab("DoubleTextScrap");
        storyManager.tripleTextScrapPrefab = Prefab("TripleTextScrap");
        storyManager.createdButtons = new List<Button>();
        story.SetActive(true);

        new GameObject("EventSystem").AddComponent<EventSystem>();
        GameObject overlay = Inactive("Overlay");
        overlay.AddComponent<OverlayHandler>();
        // The panel is a copy of the prefab, and the prefab itself stays out of the scene; the
        // copy is then moved under the still inactive overlay.
        GameObject panel = Object.Instantiate(Prefab("TooltipPanel"));
        panel.transform.SetParent(overlay.transform, false);
        TooltipBehaviour tooltip = panel.GetComponent<TooltipBehaviour>();
        tooltip.offscreen = new Vector3(0, -1000, 0);
        tooltip.rectTransform = panel.GetComponent<RectTransform>();
        // Paths with '/' reach grandchildren in the copied panel. A name that is not found makes
        // Find return null, and the following .gameObject or GetComponent then throws.
        tooltip.tooltipHeader = panel.transform.Find("Tooltip Header").gameObject;
        tooltip.tooltipPanel = panel.transform.Find("Tooltip Panel").gameObject;
        tooltip.tooltipText = panel.transform.Find("Tooltip Panel/Tooltip Text").GetComponent<Text>();
        tooltip.tooltipPanelFull = panel.transform.Find("Tooltip Panel Full").gameObject;
        tooltip.tooltipTextFull = panel.transform.Find("Tooltip Panel Full/Tooltip Text Full").GetComponent<Text>();
        tooltip.cueHeader = panel.transform.Find("Cue Header").gameObject;
        tooltip.cuePanel = panel.transform.Find("Cue Panel").gameObject;
        tooltip.cueText = panel.transform.Find("Cue Panel/Cue Text").GetComponent<Text>();
        // The panel stays inactive in the hierarchy until its overlay parent is activated on the
        // next line.
        panel.SetActive(true);
        overlay.SetActive(true);

        GameObject music = Inactive("Music");
        music.AddComponent<AudioSource>();
        music.AddComponent<PlaylistController>();
        Object.DontDestroyOnLoad(music);
        music.SetActive(true);

        // The keys must equal the names passed to SceneManager.LoadScene, such as "Story" in
        // GameManager and "MainMenu" in SettingsHandler. The menu is loaded only after all four
        // are registered.
        SceneManager.scenes["MainMenu"] = MainMenu;
        SceneManager.scenes["Story"] = Story;
        SceneManager.scenes["StorySettings"] = StorySettings;
        SceneManager.scenes["PromptGenerator"] = PromptGenerator;
        SceneManager.LoadScene("MainMenu");
    }

    static void MainMenu()
    {
        GameObject menu = Inactive("Main Menu");
        MainMenuHandler handler = menu.AddComponent<MainMenuHandler>();
        // Each button calls a method of the MainMenuHandler made just above; only the Load Story
        // button is kept, in loadSave.
        AddButton(menu, "New Story", handler.StartStory);
        handler.loadSave = AddButton(menu, "Load Story", handler.LoadStory);
        AddButton(menu, "Settings", handler.StorySettings);
        AddButton(menu, "Prompt Generator", handler.PromptGenerator);
        AddButton(menu, "Quit", menu.AddComponent<Quitter>().Quit);
        menu.SetActive(true);
    }

    static void Story()
    {
        GameObject story = Inactive("Story");
        AddButton(story, "Quit", story.AddComponent<Quitter>().Quit);
        story.SetActive(true);
    }

    static void StorySettings()
    {
        GameObject settings = Inactive("Settings");
        SettingsHandler handler = settings.AddComponent<SettingsHandler>();
        // The toggles must be assigned before settings.SetActive(true), because
        // SettingsHandler.Awake reads them to show the saved values and attach the listeners.
        handler.rerolls = AddToggle(settings, "Rerolls");
        handler.tutorials = AddToggle(settings, "Tutorials");
        handler.tooltips = AddToggle(settings, "Tooltips shown by default");
        AddButton(settings, "Back", handler.ReturnToMainMenu);
        settings.SetActive(true);
    }

    static void PromptGenerator()
    {
        GameObject generator = Inactive("Prompt Generator");
        PromptMenuHandler handler = generator.AddComponent<PromptMenuHandler>();
        handler.buttons = Child(generator, "Buttons");
        // There is one button for each template type in the GameManager's templates, so the
        // templates must be read by this point; an empty dictionary gives no buttons.
        foreach (string type in Object.FindObjectOfType<GameManager>().templates.templateObjects.Keys)
        {
            // foreach gives each pass its own type variable, so each lambda opens the card for its
            // own type.
            AddButton(handler.buttons, type, () => handler.InitCard(type));
        }

        handler.card = Child(generator, "Card");
        handler.card.AddComponent<TempStoryObjectHandler>();
        // These child names match the lookups in DisplayObjectHandler.Display, which throws if one
        // is missing.
        foreach (string field in new[] { "Label", "Name", "Tooltip", "Cues", "Power" })
        {
            Child(handler.card, field).AddComponent<Text>();
        }
        AddButton(handler.card, "Close", handler.CloseCard);
        handler.card.SetActive(false);

        AddButton(generator, "Back", handler.ReturnToMainMenu);
        generator.SetActive(true);
    }

    static GameObject Inactive(string name)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.SetActive(false);
        return gameObject;
    }

    static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    static GameObject Prefab(string path)
    {
        return Resources.Load(path) as GameObject;
    }

    /// <summary>
    /// Because it is named after its label, the button can be found with Find(label); its text goes
    /// on a child named Label.
    /// </summary>
    static Button AddButton(GameObject parent, string label, UnityAction onClick)
    {
        GameObject button = Child(parent, label);
        Child(button, "Label").AddComponent<Text>().text = label;
        Button component = button.AddComponent<Button>();
        component.onClick.AddListener(onClick);
        return component;
    }

    // A checkbox with blank placeholder sprites for its two states.
    static Toggle AddToggle(GameObject parent, string label)
    {
        GameObject toggle = Child(parent, label);
        Toggle component = toggle.AddComponent<Toggle>();
        // This Image is the graphic whose sprite SettingsHandler.Show sets to match the first
        // value.
        component.targetGraphic = toggle.AddComponent<Image>();
        ToggleSpriteSwap spriteSwap = toggle.AddComponent<ToggleSpriteSwap>();
        spriteSwap.enabledSprite = new Sprite { name = "checked" };
        spriteSwap.disabledSprite = new Sprite { name = "unchecked" };
        Child(toggle, "Label").AddComponent<Text>().text = label;
        return component;
    }
}
