/// <summary>
/// Lists flagged event names as plain text or as an HTML list. With no flags it returns an empty
/// string, so callers can append the result without getting an empty heading.
/// </summary>
[System.Serializable]
public class Flag : Recordable
{
    public string[] flags;

    public Flag()
    {
    }

    public override string ToString()
    {
        if(flags.Length == 0 )
        {
            return string.Empty;
        }

        string text = "Flagged Events\n";
        foreach (string f in flags)
        {
            text += f + "\n";
        }
        return text;
    }

    public override string ToHtml()
    {
        if (flags.Length == 0)
        {
            return string.Empty;
        }

        string text = "<h5>Flagged Events</h5>\n<ul>\n";
        foreach (string f in flags)
        {
            text += "<li>" + f + "</li>\n";
        }
        return text + "</ul>";
    }
}
