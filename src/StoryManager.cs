/*
 * Drives the story transcript UI and moves progress through the JSON story structure. Awake builds
 * a persistent canvas and finds its two scroll content areas. Progress lives in storyHolder as a
 * block key, a passage index and the current passage. InitBlock and InitPassage show passages, and
 * FinishScene or RepeatScene go through NextPassage, which follows a block's "goto" once its
 * "passages" list runs out. AddUI stacks transcript items vertically and records a bookmark for
 * each one, which Tab cycles through. The right column holds one button per story object and is
 * rebuilt for each passage.
 */
using System.Collections;
using System.Collections.Generic;
using Fungus;
using SimpleJSON;
using UnityEngine;
using UnityEngine.UI;

public class StoryManager : MonoBehaviour {
    
    [HideInInspector] public Transform canvas;

    // For initialising UI prefabs
    public GameObject storyObjectCardPrefab;
    public GameObject storyObjectChoicePrefab;
    public GameObject canvasPrefab;
    public GameObject textScrapPrefab;
    public GameObject doubleTextScrapPrefab;
    public GameObject tripleTextScrapPrefab;

    public GameManager gameManager;

    private Transform canvasContent;
    private Transform rightContent;
    private ScrollRect scrollRect;

    /// <summary>
    /// Running y of the last transcript item, grown by AddUI; it is also the divisor for scroll
    /// speed and bookmark positions.
    /// </summary>
    private float canvasY;
    /// <summary>
    /// Same running y for the right button column; DestroyCardButtons resets it to 0 so the next
    /// button goes back to the top.
    /// </summary>
    private float rightCanvasY;

    /// <summary>
    /// The canvasY value from just before each AddUI placement, one entry per call, so the first
    /// entry is 0.
    /// </summary>
    public List<double> bookmarks = new List<double>();
    /// <summary>
    /// -1 means no bookmark is selected; Tab steps forward through the bookmarks and then wraps
    /// back to -1.
    /// </summary>
    private int currentBookmark = -1;

    // Temporary UI
    public GameObject objectCard;
    /// <summary>
    /// Buttons in the right column, rebuilt by SetupStoryObjectButtons and disabled or enabled by
    /// InitialiseButtons.
    /// </summary>
    public List<Button> createdButtons;
    
    public StoryObject selectedObject;
    public StoryObjectHandler focusedCard;

	public JSONParser jsonParser;

    public StoryHolder storyHolder;
    private JSONNode storyStructure;
    /// <summary>
    /// Structure node of the active block; it is null after the END block, which makes NextPassage
    /// do nothing.
    /// </summary>
    public JSONNode currentBlock;

    [HideInInspector] public string export_dir = "Hero's Journey Stories";

    public delegate void StoryObjectSelectDelegate();
    /// <summary>
    /// Static and cleared on every SetupStoryObjectButtons, so subscribers last only until the next
    /// passage; Select invokes it.
    /// </summary>
    public static event StoryObjectSelectDelegate selectDelegate;

    void Awake() {
        // Instantiate the canvas prefab and save a reference to its transform		
		canvas = (Instantiate(canvasPrefab)).transform;

		// Make the canvas persist through all scenes
		DontDestroyOnLoad(canvas);
		// The manager persists as well, so it keeps its references to the same canvas across
		// scenes.
		DontDestroyOnLoad(gameObject);

        // Get references to the ScrollRect component and its Viewport Content
		foreach (Transform childTransform in canvas) {
			GameObject child = childTransform.gameObject;
			switch (child.name) {
				case "Scroll View":
					scrollRect = child.GetComponent<ScrollRect>();
					canvasContent = GetContent(child);
					break;

				case "RightScroll":
					rightContent = GetContent(child);
					break;
			}
		}

		// Takes the story structure from the GameManager's templates; InitBlock and NextPassage
		// index it by block key.
		gameManager = FindObjectOfType<GameManager>();
        jsonParser = gameManager.GetComponent<JSONParser>();
		storyHolder = new StoryHolder();
        storyStructure = gameManager.templates.storyStructure;
    }

    /// <summary>
    /// Returns the first child of the child named Viewport, which is the scroll content; returns
    /// null when there is no Viewport child.
    /// </summary>
    private Transform GetContent(GameObject parent) {
        Transform parentTransform = parent.transform;

        foreach (Transform childTransform in parentTransform) {
            GameObject child = childTransform.gameObject;

            switch (child.name) {
                case "Viewport":
                    return child.transform.GetChild(0);
            }
        }

        return null;
    }
	
	/// <summary>
	/// Executes the block only when FindBlock finds it, so unknown names do nothing.
	/// </summary>
	public void CallBlock(string blockName) {
		var targetBlock = gameManager.flowchart.FindBlock(blockName);
		if (targetBlock) {
			gameManager.flowchart.ExecuteBlock(blockName);
		}
	}
    
    public void StartStory() {
        // Just load the first block for the time being....
        InitBlock("START");
    }

    void Update() {
        // Bookmarking for the generated transcript
        if (Input.GetKeyDown(KeyCode.Tab)) {
            // Example with 3 bookmarks: presses move the index to 0, 1 and 2; the fourth press
            // reaches 3, which is out of range, so it scrolls to the bottom and resets to -1.
            currentBookmark++;

            if (currentBookmark >= bookmarks.Count) {
                ScrollToBottom();
                currentBookmark = -1;
            } else {
                ScrollToBookmark();
            }
        }
    }
    
    /// <summary>
    /// Rebuilds a saved story. It restores the tutorials flag, replays every recorded item in
    /// order, and then resumes at the saved block and passage index. InitPassage reuses a saved
    /// currentPassage instead of rolling a new one.
    /// </summary>
    public void Load() {
		gameManager.flowchart.SetBooleanVariable("tutorials", gameManager.gameSettings.tutorials);
        // Load previous scenes
        foreach (Recordable recordable in storyHolder.story) {
            LoadRecordable(recordable);
        }

        // Load current scene
        if (storyHolder.blockKey == "END") {
            // END has no structure entry: the Save passage is shown, and a null currentBlock stops
            // any further progress.
            InitPassage("Save");

            currentBlock = null;
        } else {
            currentBlock = storyStructure[storyHolder.blockKey];
            InitPassage(currentBlock["passages"][storyHolder.passageNumber]);
        }
    }

    /// <summary>
    /// Resets the passage index and records the key before the first passage is shown. It does not
    /// clear storyHolder.currentPassage, so a passage that is still set would be reused by
    /// InitPassage.
    /// </summary>
    public void InitBlock(string key) {
        storyHolder.passageNumber = 0;
        storyHolder.blockKey = key;
        Debug.Log("Initing Block " + key);

        if (key == "END") {
            InitPassage("Save");

            currentBlock = null;
        } else {
            currentBlock = storyStructure[key];
            InitPassage(currentBlock["passages"][0]);
        }
    }

    /// <summary>
    /// Rebuilds the right-column buttons first. It then uses the stored current passage if there is
    /// one, or otherwise stores a Copy of the template for type and rolls it, so the rolled passage
    /// is the one kept in storyHolder.
    /// </summary>
    private void InitPassage(string type) {
        SetupStoryObjectButtons();

        // Select passage to use (roll from template if spawning new passage)
        Passage passageToLoad;
        if (storyHolder.currentPassage != null) {
            passageToLoad = storyHolder.currentPassage;
        } else {
            passageToLoad = gameManager.templates.templatePassages[type].Copy();
            storyHolder.currentPassage = passageToLoad;
            passageToLoad.Roll();
        }

        GameObject passageObj = AddUIPrefab(passageToLoad.type);
        // The first argument is true here and false on every replay path; these five types use the
        // three-argument Init with a null recordable.
        switch (passageToLoad.type) {
            case "raise_power":
            case "restore_power":
            case "quest_modifier":
            case "resolution":
            case "conflict":
                passageObj.GetComponent<Handler>().Init(true, passageToLoad, null);
                break;

            default:
                passageObj.GetComponent<Handler>().Init(true, passageToLoad);
                break;
        }
    }

    #region LOADING
    // This function simply switches to the method for loading a given recordable
    private void LoadRecordable(Recordable recordable) {
        // Dispatch is by prefabName. The seven result types pass the recordable as it is, and the
        // others are cast with as, which yields null when the runtime type does not match. Unknown
        // names are only logged.
        switch (recordable.prefabName) {
            case "raise_power":
            case "restore_power":
            case "quest_modifier":
            case "resolution":
            case "conflict":
            case "epilogue":
            case "change_field":
                LoadRecordablePassage(recordable);
                break;

            case "definition":
                StoryObject storyObject = recordable as StoryObject;
                LoadDefinition(storyObject);
                break;

            case "narrative":
            case "choose":
            case "yesno":
                Passage passage = recordable as Passage;
                LoadPassage(passage);
                break;

            case "caption":
                Caption caption = recordable as Caption;
                LoadCaption(caption);
                break;

            default:
                Debug.Log("Couldn't Load unsupported prefab type " + recordable.prefabName);
                break;
        }
    }

    private void LoadDefinition(StoryObject storyObject) {
        GameObject card = AddUIPrefab("definition");
        StoryObjectHandler handler = card.GetComponent<StoryObjectHandler>();
        handler.Init(false, storyObject);
    }

    /// <summary>
    /// A caption is shown as a Passage: its title becomes the label, its subtitle the tooltip, and
    /// its prefabName picks the prefab.
    /// </summary>
    private void LoadCaption(Caption caption) {
        Passage captionPassage = new Passage();
        captionPassage.label = caption.title;
        captionPassage.tooltip = caption.subtitle;
        captionPassage.type = caption.prefabName;

        LoadPassage(captionPassage);
    }

    private void LoadPassage(Passage passage) {
        GameObject passageObj = AddUIPrefab(passage.type);
        Handler handler = passageObj.GetComponent<Handler>();
        handler.Init(false, passage);
    }

    /// <summary>
    /// Passes a null passage and the recordable as the third argument, the reverse of the live call
    /// in InitPassage.
    /// </summary>
    private void LoadRecordablePassage(Recordable recordable) {
        GameObject passageObj = AddUIPrefab(recordable.prefabName);
        Handler handler = passageObj.GetComponent<Handler>();
        handler.Init(false, null, recordable);
    }
    #endregion

    /// <summary>
    /// Advances the index and clears currentPassage, so the next passage is rolled fresh from its
    /// template.
    /// </summary>
    public void FinishScene() {
        storyHolder.passageNumber++;
        storyHolder.currentPassage = null;
        NextPassage();
    }

    /// <summary>
    /// The index is unchanged, so the same passage type is shown again with a new roll.
    /// </summary>
    public void RepeatScene() {
        // Null current passage reference so next passage is initialised as new
        storyHolder.currentPassage = null;
        NextPassage();
    }

    /// <summary>
    /// Example: a block with passages [a, b] at passageNumber 2 has run out. A string goto names
    /// the next block directly; otherwise goto is indexed by storyHolder.blockFlag.
    /// </summary>
    private void NextPassage() {
        // End of Block
        if (currentBlock == null) {
            return;
        } else if (storyHolder.passageNumber >= currentBlock["passages"].Count) {
            if (currentBlock["goto"].IsString) {
                InitBlock(currentBlock["goto"]);
            } else {
                InitBlock(currentBlock["goto"][storyHolder.blockFlag]);
            }
        } else {
            InitPassage(currentBlock["passages"][storyHolder.passageNumber]);
        }
    }

    #region CHOICE CONSEQUENCE STUFF
    public void AddFlag(string flag) {
        storyHolder.flags.Add(flag);
    }

    /// <summary>
    /// Joins the flags with newlines, trims the trailing one and clears the list, so each flag is
    /// reported once. Flags x and y give two lines; no flags give an empty string.
    /// </summary>
    public string StringifyFlags() {
        string result = string.Empty;

        foreach (string flag in storyHolder.flags) {
            result += flag + '\n';
        }
        storyHolder.flags.Clear();

        return result.Trim();
    }
    #endregion

    #region STORY OBJECT CARDS
    /// <summary>
    /// Destroys the parent object of each button, then resets the list and the column y.
    /// </summary>
    public void DestroyCardButtons() {
        foreach (Button button in createdButtons) {
            Destroy(button.transform.parent.gameObject);
        }

        createdButtons = new List<Button>();
        rightCanvasY = 0;
    }

    /// <summary>
    /// Disables every created button. It then re-enables and returns those whose object label is in
    /// types and which pass the flag check: EPILOGUE skips epilogued objects, RESTORE keeps only
    /// objects that have lost power, and RETIRE_CHECK skips retired ones. Null or other flags add
    /// no check.
    /// </summary>
    public List<Button> InitialiseButtons(string[] types, string flag) {
        List<Button> returnList = new List<Button>();

        foreach (Button button in createdButtons) {
            button.interactable = false;

            StoryObjectHolder holder = button.GetComponent<StoryObjectHolder>();
            // A button with no holder stays disabled.
            if (holder == null) {
                Debug.Log("Null holder");
                continue;
            }

            StoryObject storyObject = holder.storyObject;
            
            // If the button's storyType is an accepted type
            bool typeFound = false;
            foreach (string type in types) {
                if (type == storyObject.label) {
                    typeFound = true;
                    break;
                }
            }
            if (!typeFound) {
                continue;
            }

            // Check for any special selector conditions based on flag
            if (flag != null) {
                switch (flag) {
                    case "EPILOGUE":
                        if (storyObject.epilogued) {
                            // continue inside the switch moves on to the next button and leaves
                            // this one disabled; break only leaves the switch.
                            continue;
                        }
                        break;

                    case "RESTORE":
                        if (!storyObject.HasLostPower()) {
                            continue;
                        } else {
                            break;
                        }

                    case "RETIRE_CHECK":
                        if (storyObject.retired) {
                            continue;
                        }
                        break;
                }
            }

            // Valid button found: activate and add to return list
            holder.selectorActive = true;
            button.interactable = true;
            returnList.Add(button);
        }

        return returnList;
    }

    /// <summary>
    /// Only hides the buttons and removes their listeners; they stay in createdButtons.
    /// </summary>
    public void ClearCardButtons(List<Button> buttons) {
        foreach (Button button in buttons) {
            // Unsub all listeners
            button.onClick.RemoveAllListeners();

            // Deactivate GO
            button.gameObject.SetActive(false);
        }
    }
    #endregion

    #region UserInterface
    // Create a UI textScrap prefab
    public void AddTextScrap(string text) {
        GameObject text1 = AddUI(textScrapPrefab);
        text1.GetComponentInChildren<Text>().text = text;
    }

    // Create a UI doubleText prefab
    public void AddDoubleTextScrap(string text1, string text2) {
        // Child 1 receives text1 and child 0 receives text2; an empty string hides that child
        // instead.
        GameObject prefab = AddUI(doubleTextScrapPrefab);

        GameObject current = prefab.transform.GetChild(1).gameObject;
        if (text1 == string.Empty) {
            current.SetActive(false);
        } else {
            current.GetComponentInChildren<Text>().text = text1;
        }

        current = prefab.transform.GetChild(0).gameObject;
        if (text2 == string.Empty) {
            current.SetActive(false);
        } else {
            current.GetComponentInChildren<Text>().text = text2;
        }
    }

    // Create a UI tripleText prefab
    public void AddTripleTextScrap(string[] texts) {
        // texts[0] goes to child 2, texts[1] to child 1 and texts[2] to child 0, and a null or
        // empty entry hides its child; at least three entries are read.
        GameObject prefab = AddUI(tripleTextScrapPrefab);

        GameObject current = prefab.transform.GetChild(2).gameObject;
        if (texts[0] == string.Empty || texts[0] == null) {
            current.SetActive(false);
        } else {
            current.GetComponentInChildren<Text>().text = texts[0];
        }

        current = prefab.transform.GetChild(1).gameObject;
        if (texts[1] == string.Empty || texts[1] == null) {
            current.SetActive(false);
        } else {
            current.GetComponentInChildren<Text>().text = texts[1];
        }

        current = prefab.transform.GetChild(0).gameObject;
        if (texts[2] == string.Empty || texts[2] == null) {
            current.SetActive(false);
        } else {
            current.GetComponentInChildren<Text>().text = texts[2];
        }
    }

    /// <summary>
    /// Example with local scale y of 1: items are placed at y 0.5, 1.5 and 2.5, and the bookmarks
    /// become 0, 0.5 and 1.5. The first-item case depends on canvasY still being exactly 0.
    /// </summary>
    public GameObject AddUI(GameObject prefab) {
        // Instantiate the textScrap prefab and set its transform to be a child of content
        GameObject uiObj = Instantiate(prefab);
        uiObj.transform.SetParent(canvasContent, false);
        
        // Change the textScrap's position to fit nicely
        Vector3 position = uiObj.transform.position;
        bookmarks.Add(canvasY);

        // The first textScrap in the context should go at the top
        if (canvasY == 0) {
            canvasY = uiObj.transform.localScale.y / 2f;
        } else {
            // Put the next prefab directly underneath the previous one                
            canvasY += uiObj.transform.localScale.y;
        }
        position.y = canvasY;

        // Update the actual UIObject
        uiObj.transform.position = position;

        ScrollToBottom();

        return uiObj;
    }

    public GameObject AddUIPrefab(string prefabName) {
        // Loads from a Resources folder path under PassagePrefabs and logs a warning when no
        // prefab has that name.
        GameObject resource = Resources.Load("PassagePrefabs/" + prefabName) as GameObject;

        if (resource == null) {
            Debug.LogWarning("Can't find prefab named " + prefabName);
        }
        return AddUI(resource);
    }

    public PassageEndHandler AddPassageEnd() {
        GameObject passageEnd = AddUIPrefab("passage_end");
        return passageEnd.GetComponent<PassageEndHandler>();
    }
    #endregion

    #region STORY OBJECT BUTTONS
    // Create the buttons for each story object passed in
    public void SetupStoryObjectButtons() {
        DestroyCardButtons();

        // Clear the selectDelegate
        selectDelegate = null;

        // Get all inited character lists
        List<StoryObject> allSOs = storyHolder.GetAll("All");

        createdButtons = new List<Button>();
        foreach (StoryObject storyObject in allSOs) {
            Button createButton;
            // createButton is declared inside the loop, so each lambda captures its own button and
            // object.
            createdButtons.Add(createButton = AddButton(storyObject));
            createButton.onClick.AddListener(() => CreateStoryObjectCard(createButton, storyObject));
        }
    }

    /// <summary>
    /// Only one card exists at a time; selectorActive tells the card whether its object can
    /// currently be chosen.
    /// </summary>
    public void CreateStoryObjectCard(Button button, StoryObject storyObject) {
        // Destroy any existing cards
        if (objectCard != null) {
            Destroy(objectCard);
        }
        
        // Create story object prefab
        objectCard = Instantiate(storyObjectCardPrefab);

        bool active = button.GetComponent<StoryObjectHolder>().selectorActive;

        // Send story object reference to the card
        objectCard.GetComponentInChildren<DisplayObjectHandler>().Init(storyObject, active);
    }

    // Create a button from a story object (generally to be used for making a choice)
    public Button AddButton(StoryObject storyObject) {
        GameObject uiObj = Instantiate(storyObjectChoicePrefab);
        uiObj.transform.SetParent(rightContent, false);

        // Change the button's position to fit nicely
        Vector3 position = uiObj.transform.position;

        // The first button in the context should go at the top
        if (rightCanvasY == 0) {
            rightCanvasY = uiObj.transform.localScale.y / 2f;
        } else {
            // Put the next prefab directly underneath the previous one
            rightCanvasY += uiObj.transform.localScale.y;
        }
        position.y = rightCanvasY;
        uiObj.transform.position = position;

        string buttonText = storyObject.label;

        // Stylise based on states
        if (storyObject.retired) {
            buttonText = "Retired " + buttonText;
        }
        
        if (storyObject.named) {
            buttonText += "\n" + storyObject.GetName();
        }
        
        Button button = uiObj.GetComponentInChildren<Button>();

        // Set the text and the story object reference
        button.GetComponentInChildren<Text>().text = buttonText;
        button.GetComponentInChildren<StoryObjectHolder>().storyObject = storyObject;

        return button;
    }

    /// <summary>
    /// The choice is stored before listeners run, so they can read selectedObject; the open card is
    /// then destroyed.
    /// </summary>
    public void Select(StoryObject storyObject) {
        // Save the story object globally
        selectedObject = storyObject;

        // Call delegates listening
        if (selectDelegate != null) {
            selectDelegate();
        }

        // Destroy the card itself - it has done its job
        Destroy(objectCard);
    }
    #endregion

    #region SCROLLING
    [ContextMenu("Scroll to Bottom")]
    public void ScrollToBottom() {
        // Each call starts a separate coroutine.
        StartCoroutine(WaitForScrollChange());
    }

    /// <summary>
    /// Waits frame by frame while the view reads 0 (bottom) until new content moves it, then steps
    /// down until it reaches 0. Example: canvasY 10 gives steps of 0.005, which is 200 steps from
    /// the top.
    /// </summary>
    private IEnumerator WaitForScrollChange() {
        do {
            yield return null;
        } while (scrollRect.verticalNormalizedPosition == 0);

        // Get scrollSpeed to work consistently across different heights
        float scrollSpeed = SCROLL_SPEED_BASE / canvasY;

        while (true) {
            yield return new WaitForSeconds(SCROLL_WAIT_INTERVAL);
            scrollRect.verticalNormalizedPosition -= scrollSpeed;

            if (scrollRect.verticalNormalizedPosition <= 0) {
                scrollRect.verticalNormalizedPosition = 0;
                yield break;
            }
        }
    }

    public void ScrollToBookmark() {
        // Uses the index that Update has just advanced.
        StartCoroutine(ScrollTo(bookmarks[currentBookmark]));
    }

    /// <summary>
    /// Maps bookmark y to a normalized position with (canvasY - target) / canvasY, so 0 maps to the
    /// top. Example: canvasY 10 and target 2.5 give 0.75. The direction is chosen once, and the
    /// view snaps to the destination once it passes it.
    /// </summary>
    private IEnumerator ScrollTo(double target) {
        // Get scrollSpeed to work consistently across different heights
        float scrollSpeed = SCROLL_SPEED_BASE / canvasY;
        double destination = (canvasY - target) / canvasY;
        Debug.Log("Found destination " + destination);

        bool upwards = destination > scrollRect.verticalNormalizedPosition;

        while (true) {
            yield return new WaitForSeconds(SCROLL_WAIT_INTERVAL);
            if (upwards) {
                scrollRect.verticalNormalizedPosition += scrollSpeed;
            } else {
                scrollRect.verticalNormalizedPosition -= scrollSpeed;
            }
            
            if ((upwards && scrollRect.verticalNormalizedPosition >= destination) 
                || (!upwards && scrollRect.verticalNormalizedPosition <= destination)) {

                scrollRect.verticalNormalizedPosition = (float)destination;
                yield break;
            }
        }
    }
    /// <summary>
    /// Base step, divided by canvasY, and the delay in seconds between scroll steps.
    /// </summary>
    private const float SCROLL_SPEED_BASE = 0.05f;
    private const float SCROLL_WAIT_INTERVAL = 0.01f;
    #endregion
}
