/*
 * Holds one story field: its possible prompts, the currently chosen one and a history of the
 * prompts it replaced. UpdatePrompt is the path that keeps that history. The text and HTML forms
 * list old prompts before the current one, and HTML strikes the old ones through.
 */
using System.Collections.Generic;

[System.Serializable]
public class Field : Recordable
{
    public string tooltip;
    public string cues;
    public bool primaryField;

    public Prompt[] options;
    public Prompt chosenPrompt;

    public bool mandatory;

    public Field()
    {
    }

    public List<Prompt> oldPrompts = new List<Prompt>();

    public void UpdatePrompt(Prompt prompt)
    {
        // The first call finds no earlier prompt, so the history only grows from the second call
        // on.
        if (chosenPrompt != null)
            oldPrompts.Add(chosenPrompt);
        chosenPrompt = prompt;
    }

    public override string ToHtml()
    {
        string fields = string.Empty;

        foreach(Prompt oldPrompt in oldPrompts)
        {
            fields += "<li><s>" + name + ": " + oldPrompt.ToHtml() + "</s></li>\n";
        }

        if (chosenPrompt != null)
        {
            fields += "<li>" + name + ": " + chosenPrompt.ToHtml() + "</li>";
        }
        else
        {
            fields += "<li>" + name + ": [Nothing Chosen]</li>";
        }
        return fields;
    }

    /// <summary>
    /// Example: name Weather, history [Rain] and chosen Snow give "OLD PROMPT: Weather: Rain", then
    /// "Weather: Snow" on the next line.
    /// </summary>
    public override string ToString()
    {
        string fields = string.Empty;
        foreach (Prompt oldPrompt in oldPrompts)
        {
            fields += "OLD PROMPT: " + name + ": " + (oldPrompt.ToString()) + "\n";
        }

        if (chosenPrompt != null)
        {
            fields += name + ": " + (chosenPrompt.ToString());
        }
        else
        {
            fields += name + ": [Nothing Chosen]";
        }
        return fields;
    }

    public string ToString(bool latestOnly)
    {
        if(!latestOnly)
        {
            return ToString();
        }

        if (chosenPrompt != null)
        {
            return name + ": " + (chosenPrompt.ToString());
        }
        else
        {
            return name + ": [Nothing Chosen]";
        }
    }

    internal Field Copy()
    {
        Field fieldCopy = new Field();
        fieldCopy.name = name;
        fieldCopy.tooltip = tooltip;
        fieldCopy.cues = cues;
        // The options array is new, but its Prompt objects are shared with the source, while
        // chosenPrompt gets its own copy. options must not be null here.
        fieldCopy.options = new Prompt[options.Length];
        for( int i = 0 ; i < options.Length ; i++)
        {
            fieldCopy.options[i] = options[i];
        }
        fieldCopy.chosenPrompt = chosenPrompt != null ? chosenPrompt.Copy() : null;
        fieldCopy.mandatory = mandatory;
        fieldCopy.primaryField = primaryField;
        // This is a new list, so later UpdatePrompt calls on either field don't touch the other's
        // history, though the Prompt objects in it are shared.
        fieldCopy.oldPrompts = new List<Prompt>(oldPrompts);
        return fieldCopy;
    }
}
