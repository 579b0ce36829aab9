/// <summary>
/// A closing passage rendered from its label and text alone, ignoring the prompt and choices of
/// Passage. The storyObject reference is not part of either output.
/// </summary>
[System.Serializable]
public class EpiloguePassage : Passage
{
    public StoryObject storyObject;

    public EpiloguePassage()
    {
    }

    public override string ToString()
    {
        string text = label;
        text = text + "\n" + this.text;
        return text;
    }

    public override string ToHtml()
    {
        string text = "<h3>" + label + "</h3>";
        text = text + "\n<p>" + Reformat(this.text) + "</p>";
        return text;
    }
}
