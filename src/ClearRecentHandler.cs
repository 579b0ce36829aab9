using UnityEngine;
using UnityEngine.UI;
// Clears the recent story objects of the passage's types, then returns to the story.
public class ClearRecentHandler : Handler
{
    public override void Awake()
    {
        base.Awake();
    }
    // For a new card, clear the recent objects and continue the story.
    public override void Init(bool newCard, Passage passage)
    {
        // Init is run in the base case to initialize the passage, storyExtension, and typeWriter
        // variables.
        base.Init(newCard, passage);

        // Replayed cards only display; clearing runs once, when the card is first created.
        if (!newCard) return;

        // Recent objects are cleared before the story continues, so the next scene cannot see
        // them.
        storyManager.storyHolder.ClearRecent(passage.applicableTypes);
        ReturnStory();
    }

    // Return to story.
    // THIS IS AN UGLY METHOD. WACK
    public override void ReturnStory()
    {
        storyManager.FinishScene();
    }
}
