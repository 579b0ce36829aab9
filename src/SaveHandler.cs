using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The Save passage at the end of a story: it writes the whole story, under a rolled title, as an
/// HTML file in the export folder of the user's documents, and shows where the file went.
/// </summary>
public class SaveHandler : Handler
{
    public override void Init(bool newCard, Passage passage)
    {
        base.Init(newCard, passage);

        string title = new Phrase().Roll(storyManager.gameManager.templates.wordData, "Title");
        string html = "<html>\n<head><title>" + title + "</title></head>\n<body>\n<h1>" + title + "</h1>";
        foreach (Recordable recordable in storyManager.storyHolder.story)
        {
            html += "\n" + recordable.ToHtml();
        }

        string documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.DoNotVerify);
        string folder = Path.Combine(documents, storyManager.export_dir);
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, DateTime.Now.ToString("yyyy-MM-dd HH-mm-ss") + ".html");
        File.WriteAllText(path, html + "\n</body>\n</html>\n");

        transform.Find("Path").GetComponent<Text>().text = path;
    }

    // The story ends here: there is nothing to return to.
    public override void ReturnStory()
    {
    }
}
