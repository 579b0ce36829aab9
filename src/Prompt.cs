/// <summary>
/// A single selectable piece of text. Copy returns a new Prompt with label, tooltip and cues copied
/// and leaves the Recordable name and prefabName unset. The HTML form turns newlines into line
/// breaks.
/// </summary>
[System.Serializable]
public class Prompt : Recordable
{
    public string label;
    public string tooltip;
    public string cues;

    public Prompt()
    {
    }

    public override string ToHtml()
    {
        return Reformat(label);
    }

    public override string ToString()
    {
        return label;
    }

    public Prompt Copy()
    {
        Prompt promptCopy = new Prompt();
        if (label != null)
            promptCopy.label = label;

        if (tooltip != null)
            promptCopy.tooltip = tooltip;

        if (cues != null)
            promptCopy.cues = cues;

        return promptCopy;
    }
}
