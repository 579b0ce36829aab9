/// <summary>
/// A story step: its prompt options and the rolled one, its choices and the picked one, its type
/// rules and the text written for it. Roll picks the prompt. Copy makes an unrolled instance that
/// shares the source's arrays. The applicable type helpers read applicableTypes, which must be
/// non-null for them.
/// </summary>
[System.Serializable]
public class Passage : Recordable
{
    public string label;
    public string type;
    public string tooltip;
    public string cues;

    public Prompt[] prompts;
    public Prompt chosenPrompt;

    public Choice[] choices;
    public Choice chosenChoice;
    public int minimumChoices;

    public bool definitionNeeded;
    public string[] applicableTypes;
    public int modifier;

    public string objectType;
    public string objectTypeFunction;
    public string assistType;
    public string assistFunction;
    public string opponentType;
    public string opponentTypeFunction;
    public string opponentAssistType;
    public string opponentAssistFunction;

    public string text = string.Empty;

    public Passage()
    {
    }

    public override string ToString()
    {
        string passageText = label;
        // Without a rolled prompt only the label shows, for example "Battle" instead of "Battle:
        // Ambush", followed by the text on a new line.
        if (chosenPrompt != null)
        {
            passageText += ": " + chosenPrompt.label;
        }
        passageText += "\n" + text;
        return passageText;
    }

    public override string ToHtml()
    {
        string html;
        if (chosenPrompt != null)
        {
            html = "<h2>" + label + ": " + chosenPrompt.label + "</h2>\n";
        }
        else
        {
            html = "<h2>" + label + "</h2>\n";
        }

        if (choices != null && choices.Length > 0)
        {
            html += "\n<ul>";
            // After the draw, choices holds exactly the offered ones, drawn or always active.
            foreach (Choice choice in choices)
            {
                // The chosen choice is matched by label, not by reference, so a copied Choice
                // still gets marked, and every choice sharing that label is marked too.
                if (chosenChoice != null && choice.label == chosenChoice.label)
                {
                    html += "\n<li><b>" + choice.label + " [CHOSEN]</b></li>";
                }
                else
                {
                    html += "\n<li>" + choice.label + "</li>";
                }
            }
            html += "\n</ul>";
        }

        // Empty text adds no paragraph at all.
        if (text != string.Empty)
        {
            html += "<p>" + Reformat(text) + "</p>";
        }
        return html;
    }

    public string ToString(bool verbose)
    {
        string details = "label = " + label;
        details += "\ntype = " + type;
        details += "\ntooltip = " + tooltip;
        details += "\ncues = " + cues;
        details += "\nprompts = " + prompts.ToString();
        details += "\nchosenPrompt = " + (chosenPrompt != null ? chosenPrompt.ToString() : "null");
        details += "\ndefinitionNeeded = " + definitionNeeded.ToString();
        details += "\napplicableTypes = " + applicableTypes.ToString();
        details += "\nobjectType = " + objectType;
        details += "\nobjectTypeFunction = " + objectTypeFunction;
        details += "\ntext = " + text;
        return details;
    }

    /// <summary>
    /// This is a uniform pick over prompts. Random.Range with ints excludes the upper bound, so
    /// index runs from 0 to Length - 1. An empty array leaves chosenPrompt unchanged.
    /// </summary>
    public void Roll()
    {
        if (prompts.Length == 0)
        {
            return;
        }

        int index = UnityEngine.Random.Range(0, prompts.Length);
        chosenPrompt = prompts[index];
    }

    /// <summary>
    /// Arrays such as prompts, choices and applicableTypes are shared with the source, not
    /// duplicated. chosenPrompt, chosenChoice, name and prefabName stay at their defaults, so the
    /// copy starts unrolled.
    /// </summary>
    public Passage Copy()
    {
        Passage passageCopy = new Passage();
        passageCopy.label = label;
        passageCopy.type = type;
        passageCopy.tooltip = tooltip;
        passageCopy.cues = cues;
        passageCopy.prompts = prompts;
        passageCopy.choices = choices;
        passageCopy.minimumChoices = minimumChoices;
        passageCopy.modifier = modifier;
        passageCopy.definitionNeeded = definitionNeeded;
        passageCopy.objectType = objectType;
        passageCopy.objectTypeFunction = objectTypeFunction;
        passageCopy.applicableTypes = applicableTypes;
        passageCopy.text = text;
        passageCopy.opponentType = opponentType;
        passageCopy.opponentTypeFunction = opponentTypeFunction;
        passageCopy.assistType = assistType;
        passageCopy.assistFunction = assistFunction;
        passageCopy.opponentAssistType = opponentAssistType;
        passageCopy.opponentAssistFunction = opponentAssistFunction;
        return passageCopy;
    }

    public string applicableTypeString(string separator)
    {
        string types = string.Empty;
        foreach (string applicableType in applicableTypes)
        {
            types += applicableType + separator;
        }

        // Trims the trailing separator. Types Knight and Dragon with ", " build "Knight, Dragon,
        // ", where the last separator sits at 14, and Remove leaves "Knight, Dragon". No types
        // gives an empty string.
        int lastSeparator = types.LastIndexOf(separator);
        if (lastSeparator > 0)
        {
            types = types.Remove(lastSeparator);
        }
        return types;
    }

    public bool isApplicableType(string check)
    {
        foreach (string applicableType in applicableTypes)
        {
            // An exact, case-sensitive comparison; the first match returns.
            if (check == applicableType)
            {
                return true;
            }
        }
        return false;
    }
}
