/// <summary>
/// Holds one option of a passage: its weight, its display text and the strings that drive its
/// function, requirement and modifier. The text forms tag inactive or chosen options, and the HTML
/// form hides inactive ones.
/// </summary>
[System.Serializable]
public class Choice : Recordable
{
    public float weight;
    public string label;
    public string tooltip;
    public string cues;
    public string flag;
    public string function;
    public string requirement;
    public string selector;
    public string[] applicableTypes;
    public string modifierName;
    public string modifierOperation;
    public bool chosenPrompt;
    public bool active;

    public Choice()
    {
    }

    public override string ToString()
    {
        // Inactive is checked first, so an inactive option that is also chosen still reads as
        // inactive.
        if (!active)
        {
            return label + " [INACTIVE]";
        }

        if (chosenPrompt == true)
        {
            return label + " [chosenPrompt]";
        }

        return label;
    }

    public string ToString(bool verbose)
    {
        string text = ToString();
        if (!verbose)
        {
            return text;
        }

        // A null applicableTypes prints as the word null instead of throwing. The other fields are
        // concatenated as they are, and string.Concat turns a null into an empty piece.
        return string.Concat(new string[]
        {
                text, "\nfunction: ", function, "\nrequirement: ", requirement, "\nselector: ", selector, "\napplicableTypes: ", (applicableTypes != null ? string.Join(", ", applicableTypes) : "null"), "\nmodifierName: ", modifierName, "\nmodifierOperation: ", modifierOperation
        });
    }

    public override string ToHtml()
    {
        if (!active)
        {
            return string.Empty;
        }

        if (chosenPrompt == true)
        {
            return "<h6>" + label + " - <b>chosenPrompt</b></h6>";
        }

        return "<h6>" + label + "</h6>";
    }
}
