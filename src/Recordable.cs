/// <summary>
/// Common base for recorded story items, each of which must supply an HTML form. Reformat keeps
/// each newline and adds an HTML line break tag after it, and it returns an empty string for null.
/// </summary>
[System.Serializable]
public abstract class Recordable
{
    public string prefabName;
    public string name;

    public Recordable()
    {
    }

    public abstract string ToHtml();

    protected string Reformat(string text)
    {
        if (text == null)
        {
            return string.Empty;
        }

        return text.Replace("\n", "\n<br>");
    }
}
