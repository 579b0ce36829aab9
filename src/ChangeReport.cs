/// <summary>
/// Extends Report with the field whose prompt changed and the prompts before and after it. Its
/// short text and HTML forms leave out the base modifier and flip sections and show only the header
/// and the result.
/// </summary>
[System.Serializable]
public class ChangeReport : Report
{
    public Field chosenField;

    public Prompt oldPrompt;
    public Prompt newPrompt;

    public ChangeReport()
    {
    }

    public string ToString(bool verbose)
    {
        if (!verbose)
        {
            return ToString();
        }

        // Verbose output reads all three references, so chosenField, oldPrompt and newPrompt must
        // be set before it is asked for.
        string text = header + "\n" + result;
        text += "\n\nField:\n" + chosenField.ToString();
        text += "\n\nOldPrompt:\n" + oldPrompt.ToString();
        text += "\n\nNewPrompt:\n" + newPrompt.ToString();
        return text;
    }

    public override string ToString()
    {
        string text = header;
        return text + result;
    }

    public override string ToHtml()
    {
        string text = "<h2>" + header + "</h2>";
        text = text + "\n<h3>" + Reformat(result) + "</h3>";
        return text;
    }
}
