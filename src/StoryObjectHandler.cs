using UnityEngine;

/// <summary>
/// A definition passage: a new card defines a story object of the passage's type and waits at its
/// passage end; a saved card only shows its object again.
/// </summary>
public class StoryObjectHandler : Handler
{
    public StoryObject storyObject;

    public override void Init(bool newCard, Passage passage)
    {
        base.Init(newCard, passage);

        storyObject = jsonParser.DefineStoryObject(passage.objectType);
        DisplayObjectHandler.Display(transform, storyObject);
        storyManager.AddPassageEnd().Init(this);
    }

    public void Init(bool newCard, StoryObject savedObject)
    {
        storyObject = savedObject;
        DisplayObjectHandler.Display(transform, storyObject);
    }

    // Records the object, as one of the story's objects and in the transcript, and moves on.
    public override void ReturnStory()
    {
        storyObject.prefabName = "definition";
        storyManager.storyHolder.AddStoryObject(storyObject);
        storyManager.storyHolder.story.Add(storyObject);
        storyManager.FinishScene();
    }
}
