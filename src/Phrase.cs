/*
 * Builds random text from a JSON word database. A template such as "[Adjective] [Noun]" is split
 * into literal runs and bracketed tokens. Each token is parsed for its tags, a tagged word is
 * picked from the named category and given its plural, tense and capital forms, and the pieces are
 * joined with a/an fixed up. A token naming a phrase type recurses into a new Phrase. Pick and
 * Style share currentWord, so Style must follow the Pick it styles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;

public class Phrase
{
    JSONNode wordData;
    /// <summary>
    /// The database entry of the last picked word. It is null after a phrase pick, which makes
    /// Style skip the plural and tense forms.
    /// </summary>
    JSONNode currentWord;

    List<string> words = new List<string>();
    string parent_type;

    string VOWELS = "aeiouAEIOU";

    public Phrase()
    {
    }

    //only properly supports one-nested phrase bloc in there. Couple of tweaks were needed to make that happen
    string FindNextWord(string source)
    {
        int breakIndex;
        // Example: "[Adjective] [Noun]" gives "[Adjective]" up to and including the first ']',
        // then " " up to the next '[', then "[Noun]". Text with no '[' is returned whole.
        if (source.StartsWith("["))
            breakIndex = source.IndexOf(']') + 1;
        else
            breakIndex = source.IndexOf('[');

        if (breakIndex < 0)
            return source;

        return source.Substring(0, breakIndex);
    }

    public void Init(string template)
    {
        if (template == null)
        {
            Debug.LogWarning("Null template passed");
            return;
        }
        words = new List<string>();
        while (template != string.Empty)
        {
            string newWord = FindNextWord(template);
            words.Add(newWord);
            template = template.Remove(0, newWord.Length);
        }
    }

    public string Roll(JSONNode wordData, string typename)
    {
        // Chooses one template at random from the Phrases entry for typename. The int Random.Range
        // excludes the upper bound, so every template can be picked.
        string template = (string)wordData["Phrases"][typename][UnityEngine.Random.Range(0, wordData["Phrases"][typename].Count)];
        return Roll(wordData, typename, template);
    }

    public string Roll(JSONNode wordData, string typename, string template)
    {
        parent_type = typename;
        this.wordData = wordData;

        Init(template);
        string word;

        for (int i = 0; i < words.Count; i++)
        {
            word = words[i];
            // Only whole bracketed pieces are tokens; literal runs such as spaces stay as they
            // are.
            if (!word.StartsWith("[") || !word.EndsWith("]"))
                continue;

            words[i] = Parse(word);
        }
        return ToString();
    }

    //Tags:
    /* ^?     |  Maybe capitalise (at the start)
       ^      |  Capitalise (at the start)
       -      |  Past tense (after any capitalise tag)
       +      |  Present tense (after any capitalise tag)
       *      |  Participle (after any capitalise tag)
       +?     |  Maybe plural (at the end, before any :tag)
       +      |  Plural (at the end, before any :tag)
       :tag   |  Override the tag (defaults to the phrase type)
       
       Combining them:
       [word:tag]
       [word+:tag]
       [^?-word+?:tag]
       */
    string Parse(string word)
    {
        // Trim strips brackets from both ends. Trace for "[^?-word+?:tag]": "^?" sets
        // maybe-capitalise (1) and '-' sets Past. The two characters before ':' are "+?", so
        // plural becomes 1 and they are removed, leaving "word:tag", which splits into category
        // "word" and tag "tag".
        word = word.Trim(new char[] { '[', ']' });

        int mutateType = 0;
        // mutateType 0 means no capital, 1 a roughly even chance and 2 always; Style compares it
        // against a draw from 0 to 2.
        if (word[0] == '^')
        {
            if (word[1] == '?')
            {
                mutateType = 1;
                word = word.Substring(2);
            }
            else
            {
                mutateType = 2;
                word = word.Substring(1);
            }
        }

        string tense;
        switch (word[0])
        {
            case '-':
                word = word.Substring(1);
                tense = "Past";
                break;
            case '+':
                word = word.Substring(1);
                tense = "Present";
                break;
            case '*':
                word = word.Substring(1);
                tense = "Participle";
                break;
            default:
                tense = string.Empty;
                break;
        }

        int plural = 0;
        // The plural marker comes before any :tag, so its end is read there.
        int markerEnd = word.Contains(":") ? word.IndexOf(':') : word.Length;
        string end = word.Substring(markerEnd - 2, 2);
        if (end == "+?")
        {
            plural = 1;
            word = word.Remove(markerEnd - 2, 2);
        }
        else if (end[1] == '+')
        {
            plural = 2;
            word = word.Remove(markerEnd - 1, 1);
        }


        string word_type;
        string[] split;
        if (word.Contains(":"))
        {
            split = word.Split(':');
            word = split[0];
            word_type = split[1];
        }
        else
            word_type = parent_type;

        // The first argument is the category key in the database and the second is the tag every
        // candidate must carry.
        string result = Pick(word, word_type);

        if (result == string.Empty)
            return string.Empty;

        result = Style(result, mutateType, plural, tense);
        return result;
    }

    string PhrasePick(string phrase_type)
    {
        Phrase p = new Phrase();
        // Only Title draws a random template of its own. Any other phrase type is filled as
        // "[Adjective] [Noun]" with that type as the default tag.
        if (phrase_type == "Title")
        {
            p.Roll(wordData, phrase_type);
        }
        else
        {
            p.Roll(wordData, phrase_type, "[Adjective] [Noun]");
        }
        return p.ToString();
    }

    string Pick(string wordtype, string tag)
    {
        currentWord = null;
        List<string> valid = new List<string>();

        //if the type is a phrase, pass that on
        foreach (string key in wordData["Phrases"].Keys)
        {
            if (key == wordtype)
            {
                return PhrasePick(wordtype);
            }
        }

        JSONNode jn = null;
        // Collects every key in the category whose tags list contains the tag. The break stops
        // checking once a key qualifies, so each key is added at most once.
        foreach (string key in wordData[wordtype].Keys)
        {
            jn = wordData[wordtype][key];
            foreach (string t in jn["tags"].Values)
            {
                if (t == tag)
                {
                    valid.Add(key);
                    break;
                }
            }
        }

        if (valid.Count == 0)
        {
            Debug.LogWarning("No valid words found for " + wordtype);
            return string.Empty;
        }

        string word = valid[UnityEngine.Random.Range(0, valid.Count)];
        currentWord = wordData[wordtype][word];

        return word;
    }

    string Style(string word, int title, int plural, string tense)
    {
        if (currentWord != null)
        {
            // Random.Range with floats includes both ends, so plural 2 always passes, 1 passes
            // about half the time and 0 passes only on a draw of exactly 0.
            if (UnityEngine.Random.Range(0f, 2f) <= plural)
            {
                string result = currentWord["plural"].Value;
                // An entry without that form returns an empty Value and keeps the base word.
                if (result != string.Empty)
                {
                    word = result;
                }
            }
        }

        if (currentWord != null)
        {
            if (tense != string.Empty)
            {
                string result = currentWord[tense].Value;
                if (result != string.Empty)
                {
                    word = result;
                }
            }
        }

        if (UnityEngine.Random.Range(0f, 2f) <= title)
            word = Capitalise(word);

        return word;
    }

    string Capitalise(string s)
    {
        //handling null and empty strings:
        if (s == string.Empty || s == null)
        {
            return string.Empty;
        }
        if (s.Length == 1)
        {
            return s.ToUpper();
        }
        return s[0].ToString().ToUpper() + s.Substring(1);
    }

    //override to get the joined up saying
    public override string ToString()
    {
        string text = string.Empty;
        foreach (var w in words)
        {
            text += w.ToString();
        }

        // Turns " a " followed by a vowel into " an ", so "found a owl" becomes "found an owl".
        // Only an "a" preceded by a space is matched, and the first letter of the whole text is
        // then capitalised.
        foreach (char v in VOWELS)
        {
            string lower = " a " + v;
            string upper = " an " + v;

            text = text.Replace(lower, upper);
        }

        return Capitalise(text);
    }
}
