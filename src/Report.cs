/*
 * A result summary that carries a header, coin pool modifiers, named lists of flip outcomes and
 * the final result text. ToString and ToHtml print them in that order. LongestFlip, FlipKeys and
 * GetFlips expose the flips as a table with one column per key and one row per index.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class Report : Recordable
{
    public string header;
    public string result;
    public StoryObject chosenStoryObject;
    public string applicableTypestring;

    public Report()
    {
    }

    public List<Modifier> modifiers = new List<Modifier>();
    /// <summary>
    /// Each key names a group of flips and maps to that group's outcomes in order; groups may have
    /// different lengths.
    /// </summary>
    public Dictionary<string, string[]> flips = new Dictionary<string, string[]>();

    public override string ToString()
    {
        string text = header;
        if (modifiers.Count > 0)
        {
            text += "\nCoin Pool Modifiers:";
            foreach (Modifier m in modifiers)
            {
                text = text + "\n" + m.ToString();
            }
            text += "\n";
        }

        foreach (string key in flips.Keys)
        {
            text = text + "\n" + key + " Flips";

            foreach (string f in flips[key])
            {
                text = text + "\n" + f;
            }
            text += "\n";
        }

        return text + result;
    }

    //int because of the way html displays -  alterative is to find the object and use the contentheight or whatever - might be worth it, also would be awesome for the animation?
    public int LongestFlip()
    {
        int length = 0;

        foreach (KeyValuePair<string, string[]> f in flips)
        {
            // Zero when there are no flips; otherwise the number of rows GetFlips can fill.
            length = UnityEngine.Mathf.Max(length, f.Value.Length);
        }

        return length;
    }

    public string[] FlipKeys()
    {
        // Keys come in the dictionary's enumeration order, which GetFlips repeats, so
        // FlipKeys()[i] heads column i as long as flips isn't changed between calls.
        string[] keys = new string[flips.Count];
        int i = 0;
        foreach (KeyValuePair<string, string[]> flip in flips)
        {
            keys[i] = flip.Key;
            i++;
        }

        return keys;
    }

    //needed for creating the html column
    public string[] GetFlips(int index)
    {
        string[] newFlips = new string[flips.Count];

        int i = 0;
        foreach (var flip in flips)
        {
            // Shorter groups pad with empty strings. For A = [x, y] and B = [z], GetFlips(1)
            // returns [y, ""] and LongestFlip is 2.
            if (index < flip.Value.Length)
            {
                newFlips[i] = flip.Value[index];
            }
            else
            {
                newFlips[i] = string.Empty;
            }
            i++;
        }
        return newFlips;
    }

    public override string ToHtml()
    {
        string text = "<h2>" + header + "</h2>";

        if (modifiers.Count > 0)
        {
            text += "\n<h3>Coin Pool Modifiers:</h3>";
            text += "\n<ul>";
            foreach (Modifier m in modifiers)
            {
                text = text + "\n<li>" + m.ToString() + "</li>";
            }
            text += "\n</ul>";
        }

        foreach (string key in flips.Keys)
        {
            text = text + "\n<h3>" + key + " Flips</h3>";
            text += "\n<ul>";
            foreach (string f in flips[key])
            {
                // Null or empty entries are skipped here, unlike ToString, which prints every
                // entry.
                if (f != null && f != string.Empty)
                {
                    text = text + "\n<li>" + f + "</li>";
                }
            }
            text += "\n</ul>";
        }

        // The result goes last, with its newlines turned into line breaks.
        text = text + "\n<h3>" + Reformat(result) + "</h3>";

        return text;
    }
}
