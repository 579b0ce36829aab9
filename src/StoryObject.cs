/// <summary>
/// A character, place or other thing of the story, made from its type's template with a rolled
/// power and, when the type is named, a rolled name.
/// </summary>
[System.Serializable]
public class StoryObject : Recordable
{
    public string label;
    public string tooltip;
    public string cues;
    public bool named;
    public int[] powerRange;

    public int startingPower;
    public int power;
    public bool retired;
    public bool epilogued;

    public StoryObject()
    {
    }

    public void SetStartingPower(int startingPower)
    {
        this.startingPower = startingPower;
        power = startingPower;
    }

    public bool HasLostPower()
    {
        return power < startingPower;
    }

    public string GetName()
    {
        return name;
    }

    public override string ToHtml()
    {
        string html = "<h3>" + (retired ? "Retired " : string.Empty) + label + "</h3>";
        if (named)
        {
            html += "\n<h4>" + GetName() + "</h4>";
        }
        return html + "\n<p>Power: " + power + "</p>";
    }
}
