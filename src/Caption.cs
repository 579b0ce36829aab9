/// <summary>
/// A caption of the transcript: a title with its subtitle.
/// </summary>
[System.Serializable]
public class Caption : Recordable
{
    public string title;
    public string subtitle;

    public Caption()
    {
    }

    public override string ToHtml()
    {
        return "<h1>" + title + "</h1>\n<p>" + Reformat(subtitle) + "</p>";
    }
}
