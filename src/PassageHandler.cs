/*
 * Turns a passage into the text to add for it, chosen by its type.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PassageHandler : MonoBehaviour
{
    public Text display;
    public InputField nameField, details;

    public string ReturnPassage(Passage passage)
    {
        // Each listed type gives an empty string, with conflict going through ReturnConflict; any
        // other type throws.
        switch (passage.type)
        {
            case "narrative":
                return string.Empty;
            case "conflict":
                return ReturnConflict(passage);
            case "post_conflict":
                return string.Empty;
            case "showdown":
                return string.Empty;
            case "epilogue":
                return string.Empty;
        }
        throw new NotImplementedException();
    }

    /// <summary>
    /// Takes the text typed in details and clears the field; when it is empty, a warning is logged
    /// and an empty string is returned.
    /// </summary>
    private string ReturnNarrative(Passage currentObject)
    {
        if (details.text == string.Empty) {
            Debug.LogWarning("Please enter a passage.");
            return string.Empty;
        }
        string addedPassage = details.text;
        details.text = string.Empty;
        return addedPassage;
    }

    private string ReturnConflict(Passage passage)
    {
        return string.Empty;
    }
}
