/// <summary>
/// A coin pool change with its reason. Positive amounts get an explicit plus sign while zero and
/// negatives print as they are, so 3 becomes "+3 coins: " plus the tooltip and -2 becomes "-2
/// coins: " plus the tooltip.
/// </summary>
[System.Serializable]
public class Modifier : Recordable
{
    public string tooltip;
    public int modifier;

    public Modifier()
    {
    }

    public override string ToHtml()
    {
        string temp;
        if (modifier > 0)
        {
            temp = ("+" + modifier.ToString());
        }
        else
        {
            temp = modifier.ToString();
        }
        return "<p>" + (temp + " coins: " + tooltip) + "</p>";
    }

    public override string ToString()
    {
        if (modifier > 0)
        {
            return ("+" + modifier.ToString() + " coins: " + tooltip);
        }
        return modifier.ToString() + " coins: " + tooltip;
    }
}
