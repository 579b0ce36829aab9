using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// What JSONParser reads from the story files at the start: the blocks, the word and name lists,
/// and the story object and passage templates by name.
/// </summary>
public class Templates
{
    public JSONNode storyStructure;
    public JSONNode wordData;
    public JSONNode nameData;

    public Dictionary<string, StoryObject> templateObjects;
    public Dictionary<string, Passage> templatePassages;
}
