using UnityEngine;
using UnityEngine.UI;

public class CaptionHandler : Handler
{
    // Prefab with the correct renderer.
    private Caption caption;

    private Text title;
    private Text subTitle;
    private Button button;

    public override void Awake()
    {
        base.Awake();

        caption = new Caption();
        caption.prefabName = "caption";

        GameObject child;
        int numChildren = transform.childCount;
        string name;
        // Children are matched by exact name; any others are ignored, so renaming a child leaves
        // its field null.
        for (int i = 0; i < numChildren; i++)
        {
            child = transform.GetChild(i).gameObject;
            name = child.name;

            switch (name)
            {

                case ("Caption"):
                    title = child.GetComponent<Text>();
                    break;
                case ("Sub Caption"):
                    subTitle = child.GetComponent<Text>();
                    break;
                case ("Continue"):
                    button = child.GetComponent<Button>();
                    break;
                default:
                    continue;
            }
        }
    }

    // Create a card with a passage that will inject a flavortext line into the story.
    public override void Init(bool newCard, Passage passage)
    {
        base.Init(newCard, passage);
        // Ensure that this object has the right data.
        if (newCard)
        {
            // The continue listener is added only for new cards; replayed cards hide the button.
            button.onClick.AddListener(ReturnStory);
            AddListeners(button.transform.GetChild(0).gameObject);
        }
        else
        {
            button.gameObject.SetActive(false);
        }

        title.text = passage.label;
        caption.title = passage.label;

        // Add tooltip if needed 
        if (passage.tooltip != string.Empty)
        {
            subTitle.text = passage.tooltip;
            caption.subtitle = passage.tooltip;
        }
        else
        {
            subTitle.gameObject.SetActive(false);
        }

    }

    // Submit the comment to the story, hide object, and signal's the StoryManager to continue.
    public override void ReturnStory()
    {
        // The button is hidden first so the caption cannot be submitted twice.
        button.gameObject.SetActive(false);

        // Submit comment.
        storyManager.storyHolder.story.Add(caption);
        // Return to story.
        storyManager.FinishScene();
    }
}
