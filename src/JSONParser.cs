using System;
// Needed for reading JSON files.
using System.IO;
using System.Collections.Generic;
// Needed for all other components.
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;
using Fungus;

// Sits in the Director GameObject, which is the central controller. This class parses the 
// JSON file called at Game Manager's Awake(), reads it for relevant game data, then sends
// that data back to Game Manager.
public class JSONParser : MonoBehaviour
{
    // Fungus articy nodes.
    public SimpleJSON.JSONNode storyObjectData, passageData, wordData, nameData;

    /// Initialization
	private JSONNode LoadFile(string filename)
    {
        // WebGL builds read streaming assets through a web request; the loop spins until the
        // download finishes, so the whole file is loaded before parsing.
        if (Application.platform == RuntimePlatform.WebGLPlayer)
        {
            string filePathWebGL = Path.Combine(Application.streamingAssetsPath, filename);
            using WWW www = new WWW(filePathWebGL);
            while (!www.isDone) { }
            return JSON.Parse(www.text);
        }

        string filePath = Path.Combine("file://" + Application.dataPath, "StreamingAssets");
        filePath = Path.Combine(filePath, filename);
        using WWW conn = new WWW(filePath);
        
        // The text is read once the request is done, so the whole file is parsed.
        while (!conn.isDone) { }
        return JSON.Parse(conn.text);
    }

    // At game's start, deserializes JSON data into local variables.
    private void Awake()
    {   GameManager gameManager = GetComponent<GameManager>();
        // GameManager must sit on the same GameObject, because its templates are filled in here.
        Templates templates = gameManager.templates;
        // Create template objects by injecting Articy data.
        JSONNode story = LoadFile("Fantasy.json");
        // Blocks, Templates and Prompts are top-level keys of the story file; a missing key gives
        // an empty node.
        templates.storyStructure = story["Blocks"];
        storyObjectData = story["Templates"];
        passageData = story["Prompts"];
        
        wordData = LoadFile("words.json");
        nameData = LoadFile("names.json");
        templates.wordData = wordData;
        templates.nameData = nameData;
        
        templates.templateObjects = new Dictionary<string, StoryObject>();
        StoryObject template;
        string keyRaw;
        // Each template key becomes one StoryObject; a duplicate key overwrites the earlier entry.
        foreach (JSONNode key in storyObjectData.Keys)
        {
            keyRaw = key.Value; 
            template = DefineTemplateObject(keyRaw);
            templates.templateObjects[keyRaw] = template;
        }

        // Create template passages by injecting Articy data
        templates.templatePassages = new Dictionary<string, Passage>();
        Passage passageTemplate;
        // Passages must be built after objects because both read the node fields set above.
        foreach (JSONNode key in passageData.Keys)
        {
            keyRaw = key.Value;
            passageTemplate = DefinePassageTemplate(keyRaw);
            templates.templatePassages[keyRaw] = passageTemplate;
        }
    }
    // Given an object label, inject its JSON data into a StoryObject and return it.
    ///  <param name="key"> A string that is the articy name of the object to be read</param>
    public StoryObject DefineTemplateObject(string key)
    {
        StoryObject storyObject = new StoryObject();
        JSONNode obj = storyObjectData[key];

        storyObject.label = key;
        storyObject.tooltip = obj["tooltip"];
        storyObject.cues = obj["cues"];
        storyObject.named = obj["Named"];

        // The whole Power array is copied, so templates keep every power value in file order.
        if (obj["Power"] != null)
        {
            storyObject.powerRange = new int[obj["Power"].Count];
            for (int i = 0; i < obj["Power"].Count; i++)
                storyObject.powerRange[i] = obj["Power"][i];
        }
        return storyObject;
    }

    /// <summary>
    /// Builds a field with all its prompt options but picks none of them.
    /// </summary>
    public Field DefineTemplateField(JSONNode fieldData)
    {
        Field field = new Field();

        field.name = fieldData["name"];
        field.tooltip = fieldData["tooltip"];
        field.cues = fieldData["cues"];
        // The array is sized from the prompts count, so every slot is filled by the loop.
        field.options = new Prompt[fieldData["prompts"].Count];
        int i = 0;
        foreach (JSONNode prompt in fieldData["prompts"].Values)
        {
            field.options[i] = DefinePrompt(prompt);
            i++;
        }

        return field;
    }

    // Given an object label, inject its JSON data into a StoryObject and return it.
    ///  <param name="label"> A string that is the name of the object to be read</param>
    public StoryObject DefineStoryObject(string label)
    {
        StoryObject storyObject = new StoryObject();
        JSONNode obj = storyObjectData[label];
        
        storyObject.label = label;
        storyObject.tooltip = obj["tooltip"];
        storyObject.cues = obj["cues"];
        storyObject.named = obj["Named"];
        
        if (obj["Power"] != null)
        {
            // Random.Range with ints excludes the top value, so for a Power array of 4 the range
            // is 0 to 3 and every entry can be applied.
            int range = UnityEngine.Random.Range(0, obj["Power"].Count);
            // Starting power is set once for each entry up to range, so a later value overwrites
            // an earlier one.
            for (int i = 0; i <= range; i++)
                storyObject.SetStartingPower(obj["Power"][i]);
        }

        // A named object's name is a phrase of its label's type, rolled from the names file.
        if (storyObject.named)
            storyObject.name = new Phrase().Roll(nameData, label);
        return storyObject;
    }

    public Field DefineField(JSONNode fieldData)
    {
        Field field = new Field();

        field.name = fieldData["name"];
        field.tooltip = fieldData["tooltip"];
        field.cues = fieldData["cues"];
        field.options = new Prompt[fieldData["prompts"].Count];
        int i = 0;
        foreach (JSONNode prompt in fieldData["prompts"].Values)
        {
            field.options[i] = DefinePrompt(prompt);
            i++;
        }

        // As with the int range above, any option can be picked; with a single option the range
        // is (0, 1), which returns 0.
        field.chosenPrompt = field.options[UnityEngine.Random.Range(0, field.options.Length)];

        return field;
    }

    // Given a passage label, inject its JSON data into a Passage and return it.
    ///  <param name="label"> A string that is the name of the object to be read</param>
    public Passage DefinePassageTemplate(string label)
    {
        Passage passage = new Passage();
        JSONNode obj = passageData[label];

        passage.label = label;
        passage.type = obj["type"];
        passage.objectType = obj["object_type"];
        passage.objectTypeFunction = obj["object_type_function"];
        passage.tooltip = obj["tooltip"];
        passage.cues = obj["cues"];
        passage.modifier = obj["modifier"];
        passage.minimumChoices = obj["minimum_choices"];
        passage.definitionNeeded = obj["definition_needed"];
        passage.opponentType = obj["opponent_type"];
        passage.opponentTypeFunction = obj["opponent_type_function"];
        passage.assistType = obj["assist_type"];
        passage.assistFunction = obj["assist_function"];
        passage.opponentAssistType = obj["opponent_assist_type"];
        passage.opponentAssistFunction = obj["opponent_assist_function"];

        // A missing applicable_types key counts as 0, which leaves an empty array rather than
        // null.
        int applicableTypeCount = obj["applicable_types"].Count;
        passage.applicableTypes = new string[applicableTypeCount];
        if (applicableTypeCount > 0)
        {
            int i = 0;
            foreach (JSONNode type in obj["applicable_types"].Values)
            {
                passage.applicableTypes[i] = type.Value;
                i++;
            }
        }

        // Options become the passage's prompts; an empty list gives a zero-length array.
        int promptCount = obj["options"].Count;
        passage.prompts = new Prompt[promptCount];
        if (promptCount > 0)
        {
            int i = 0;
            foreach (JSONNode option in obj["options"].Values)
            {
                passage.prompts[i] = DefinePrompt(option);
                i++;
            }
        }

        int choiceCount = obj["choices"].Count;
        passage.choices = new Choice[choiceCount];
        if (choiceCount > 0)
        {
			int i = 0;
            foreach (JSONNode choice in obj["choices"].Values)
			{
				passage.choices[i] = DefineChoice(choice);
				i++;
			}
        }
        
        return passage;
    }

    public Prompt DefinePrompt(JSONNode promptData)
    {
        Prompt prompt = new Prompt();
        prompt.label = promptData["label"];
        prompt.tooltip = promptData["tooltip"];
        prompt.cues = promptData["cues"];

        return prompt;
    }

    // Given a choice's data from a Passage's choices, inject it into a Choice class that can be
    // displayed and selected later.
    public Choice DefineChoice(JSONNode choiceData)
    {
        Choice chosenOption = new Choice();
        chosenOption.label = choiceData["label"];
		chosenOption.flag = choiceData["flag"];
        chosenOption.tooltip = choiceData["tooltip"];
        chosenOption.cues = choiceData["cues"];
        // Weights feed the weighted random draw in ChoiceHandler.
        chosenOption.weight = choiceData["weight"];
        chosenOption.function = choiceData["function"];
        chosenOption.requirement = choiceData["requirement"];
        chosenOption.selector = choiceData["selector"];

        chosenOption.applicableTypes = new string[choiceData["applicable_types"].Count];
        int i = 0;
        foreach (JSONNode type in choiceData["applicable_types"].Values)
        {
            string typeVal = type;
            chosenOption.applicableTypes[i] = typeVal;
            i++;
        }

        chosenOption.modifierName = choiceData["modifier_name"];
        chosenOption.modifierOperation = choiceData["modifier_operation"];

        // Choices marked always_active skip the random draw and are always offered when valid.
        if (choiceData["always_active"])
            chosenOption.active = true;
        
        return chosenOption;
    }
}
