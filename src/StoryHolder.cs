using System.Collections.Generic;

/// <summary>
/// Everything a saved story holds: the transcript, where the story stands, its flags and its story
/// objects, with the ones of each type added most recently.
/// </summary>
[System.Serializable]
public class StoryHolder
{
    public List<Recordable> story = new List<Recordable>();
    public string blockKey;
    public int passageNumber;
    public Passage currentPassage;
    public string blockFlag;
    public List<string> flags = new List<string>();

    public List<StoryObject> storyObjects = new List<StoryObject>();
    // By label, the last object added since ClearRecent forgot that label.
    public Dictionary<string, StoryObject> recentObjects = new Dictionary<string, StoryObject>();

    public void AddStoryObject(StoryObject storyObject)
    {
        storyObjects.Add(storyObject);
        recentObjects[storyObject.label] = storyObject;
    }

    // "All" gives every story object.
    public List<StoryObject> GetAll(string type)
    {
        return type == "All" ? new List<StoryObject>(storyObjects) : GetStoryObjects(type);
    }

    public List<StoryObject> GetStoryObjects(string type)
    {
        return storyObjects.FindAll(storyObject => storyObject.label == type);
    }

    public List<StoryObject> GetStoryObjects(string[] types)
    {
        return storyObjects.FindAll(storyObject => System.Array.IndexOf(types, storyObject.label) >= 0);
    }

    public StoryObject GetRecent(string type)
    {
        StoryObject recent;
        return recentObjects.TryGetValue(type, out recent) ? recent : null;
    }

    public void ClearRecent(string[] types)
    {
        foreach (string type in types)
        {
            recentObjects.Remove(type);
        }
    }

    // The number of story objects with that label.
    public int GetCounter(string name)
    {
        return GetStoryObjects(name).Count;
    }
}
