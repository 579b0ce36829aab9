/*
 * Builds and shows a choice card: from a passage's choices it keeps those that pass their check,
 * always shows the ones marked active, and fills the rest of up to five slots by weighted random
 * draws. Awake finds the child buttons, text displays and strikethrough marks by name, and Init
 * must run after it. On a new card the drawn choices replace passage.choices and get click
 * listeners; Choose records the pick in the story and calls ReturnStory. On a replayed card the
 * stored choices are shown as text, and those not picked are struck through.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class ChoiceHandler : Handler
{
    /// <summary>
    /// Keyed by label and rebuilt on every calculateChoices call, so two choices with the same
    /// label fill one slot and the later one wins.
    /// </summary>
    private Dictionary<string, Choice> choices;

    /// <summary>
    /// The choices picked by the last calculateChoices call, in dictionary order; SetupButton,
    /// SetupText and Choose index into it by slot.
    /// </summary>
    Choice[] activeChoices;
    public const int MAX_CHOICES = 5;
    /// <summary>
    /// The three arrays line up by slot index, which Awake reads from the last character of each
    /// child's name.
    /// </summary>
    GameObject[] buttons = new GameObject[MAX_CHOICES];
    GameObject[] choiceDisplays = new GameObject[MAX_CHOICES];
    GameObject[] strikethroughs = new GameObject[MAX_CHOICES];

    public override void Awake()
    {
        base.Awake();
        GameObject child;
        int index;
        for (int i = 0; i < transform.childCount; i++)
        {
            child = transform.GetChild(i).gameObject;

            // When the last character is not a digit, as with "Preamble", TryParse sets index to
            // 0; only the branches that store by index use it.
            int.TryParse(child.name.Substring(child.name.Length - 1), out index);

            if (child.name == "Preamble")
            {
                AddListeners(child);
            }
            else if (child.name.StartsWith("Choice"))
            {
                buttons[index] = child;
            }
            else if (child.name.StartsWith("TextChoice"))
            {
                choiceDisplays[index] = child;
            }
            else if (child.name.StartsWith("Strikethrough"))
            {
                strikethroughs[index] = child;
            }
        }
    }

    // For displaying, show the title and options. Otherwise, show the chosenPrompt result.
    public override void Init(bool newCard, Passage passage)
    {
        // Init is run in the base case to initialize the passage, storyExtension, and typeWriter
        // variables.
        base.Init(newCard, passage);


        if (newCard)
        {
            // Caps the minimum at the number of defined choices, so with 3 choices and a minimum
            // of 4 the early stop in calculateChoices can still start once 3 are picked.
            passage.minimumChoices = Mathf.Min(passage.minimumChoices, passage.choices.Length);
            // Overwrites the passage's own choice list with the drawn subset; the replay branch
            // below reads this list back.
            passage.choices = calculateChoices(false);

            for (int i = 0; i < buttons.Length; i++)
                SetupButton(i);

            for (int i = 0; i < choiceDisplays.Length; i++)
                SetupText(i);

            // Slots past the drawn choices get empty strikethrough text, so Choose can turn on
            // every other mark without showing a stray line.
            for (int i = activeChoices.Length; i < strikethroughs.Length; i++)
                strikethroughs[i].GetComponent<Text>().text = string.Empty;
        }
        else
        {
            // Hide buttons.
            foreach (GameObject other in buttons)
            {
                other.SetActive(false);
            }

            // Show choiceButtons
            Choice choice;
            // Choices keep the slot order they were stored in, so slot i here matches the button
            // slot used when the card was new.
            for (int i = 0; i < choiceDisplays.Length; i++)
            {
                // If there aren't enough selected prompts, hide button.
                if (i >= passage.choices.Length)
                {
                    choiceDisplays[i].SetActive(false);
                    continue;
                }

                // Otherwise, enable them.
                choice = passage.choices[i];
                choiceDisplays[i].GetComponent<Text>().text = choice.label;
                choiceDisplays[i].SetActive(true);

                // If a choice wasn't selected, strike through it visually.
                if (!choice.chosenPrompt)
                    strikethroughs[i].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Can be run from the component's context menu in the editor; it draws 1000 times and logs
    /// each draw's labels sorted, joined by semicolons, so the draws can be compared. It replaces
    /// activeChoices and the choices dictionary as it runs.
    /// </summary>
    [ContextMenu("TestCalculation")]
    public void TestCalculation()
    {
        Choice[] selectedChoices;
        for (int i = 0; i < 1000; i++)
        {
            List<string> choices = new List<string>();
            selectedChoices = calculateChoices(true);
            string res = string.Empty;
            foreach (Choice choice in selectedChoices)
            {
                choices.Add(choice.label);
            }
            choices.Sort();
            foreach(string choice in choices)
            {
                res += choice + ";";
            }
            Debug.Log(res);
        }
    }

    /// <summary>
    /// Sums the modified weights, giving the top of the range that SelectChoice draws from.
    /// </summary>
    private float CalculateWeightMax(List<Choice> choices)
    {
        float sum = 0;
        float modifiedWeight;
        foreach (Choice choice in choices)
        {
            modifiedWeight = ModifiedChoiceWeight(choice);

            sum += modifiedWeight;
        }

        return sum;
    }

    /// <summary>
    /// Choices that fail TestValidChoice are dropped. Valid active choices always go in, and the
    /// rest form the pool for weighted draws. The loop is capped by the slots left; it stops early
    /// when the pool is empty, or, once the minimum is met, with chance choiceCount out of 5. For
    /// example, with a minimum of 2 and 3 choices picked, a draw in 0 to 5 below 3 stops it about
    /// 60% of the time.
    /// </summary>
    private Choice[] calculateChoices(bool test)
    {
        choices = new Dictionary<string, Choice>();
        List<Choice> potentialChoices = new List<Choice>();
        int choiceCount = 0;
        foreach (Choice choice in passage.choices)
        {
            if (!TestValidChoice(choice))
            {
                Debug.Log(choice.label + " is not valid");
                continue;
            }
            if (choice.active)
            {
                choices[choice.label] = choice;
                choiceCount++;
            }
            else
            {
                potentialChoices.Add(choice);
            }
        }
        Choice selectedChoice;
        // If five or more choices are active, this is zero or less, no draws happen and all active
        // choices are kept.
        int totalNecessaryChoices = MAX_CHOICES - choiceCount;

        for (int i = 0; i < totalNecessaryChoices; i++)
        {
            selectedChoice = SelectChoice(potentialChoices);
            // A null draw still uses up one pass of the loop without adding a choice.
            if (selectedChoice != null)
            {
                // Removing the pick means it can't be drawn twice, and the next draw's weight
                // total is worked out again without it.
                potentialChoices.Remove(selectedChoice);
                choices[selectedChoice.label] = selectedChoice;
                choiceCount++;
            }
            if (potentialChoices.Count == 0)
            {
                break;
            }
            if (choiceCount >= passage.minimumChoices && UnityEngine.Random.Range(0f, MAX_CHOICES) < choiceCount)
            {
                break;
            }
        }

        // The array is sized by the dictionary, so choices sharing a label leave no empty slot.
        activeChoices = new Choice[choices.Count];

        // now let's iterate through the dictionary
        int i_ = 0;
        foreach (Choice choice in choices.Values)
        {
            activeChoices[i_] = choice;
            i_++;
        }

        return activeChoices;
    }

    /// <summary>
    /// Walks the pool, subtracting each weight from a random value until the value falls under one.
    /// For weights 1 and 3 the total is 4; a roll of 2.5 is not below 1, leaves 1.5, and 1.5 is
    /// below 3, so the second choice is picked. When all weights are zero the roll is 0, nothing is
    /// below it and null comes back.
    /// </summary>
    private Choice SelectChoice(List<Choice> potentialChoices)
    {
        float weightMax = CalculateWeightMax(potentialChoices);
        float random = UnityEngine.Random.Range(0f, weightMax);

        float modifiedWeight;
        foreach (Choice choice in potentialChoices)
        {
            modifiedWeight = ModifiedChoiceWeight(choice);

            if (random < modifiedWeight)
            {
                return choice;
            }
            random -= modifiedWeight;
        }
        return null;
    }

    /// <summary>
    /// Applies the operation named on the choice to its base weight, using the story counter named
    /// by modifierName; with no operation the base weight is returned as it is.
    /// </summary>
    public float ModifiedChoiceWeight(Choice choice)
    {
        if (choice.modifierOperation == null || choice.modifierOperation == string.Empty)
        {
            return choice.weight;
        }

        float modifier_val = storyManager.storyHolder.GetCounter(choice.modifierName);

        switch (choice.modifierOperation)
        {
            case "+":
                return (choice.weight + modifier_val);
            case "-":
                // Clamped at zero so a weight can't go negative: weight 2 minus counter 5 gives 0,
                // and that choice can't be drawn.
                float modifierResult = (choice.weight - modifier_val);
                return Mathf.Max(modifierResult, 0);
            case "*":
                return (choice.weight * modifier_val);
            case "/":
                // A zero counter leaves the weight unchanged rather than dividing by it.
                if (modifier_val == 0)
                {
                    return choice.weight;
                }
                return (choice.weight / modifier_val);
            case "^":
                // Math.Pow works in doubles, so the result is cast back; for example weight 2 with
                // counter 3 gives 8.
                return (float)Math.Pow(choice.weight, modifier_val);
        }
        if (choice.modifierOperation != string.Empty) Debug.Log("Invalid operation: " + choice.modifierOperation);
        return choice.weight;
    }

    /// <summary>
    /// Chooses the check to run from the choice's function name; an empty or unknown name counts as
    /// valid, so the choice stays in play.
    /// </summary>
    private bool TestValidChoice(Choice choice)
    {
        switch (choice.function)
        {
            case "Retirement":
                return RetirementCheck(choice);
            case "PowerLoss":
                return PowerLossCheck(choice);
            case "Exists":
                return ExistenceCheck(choice);
        }
        if (choice.function != null && choice.function != string.Empty) Debug.Log("Invalid function name " + choice.function);
        return true;
    }


    /// <summary>
    /// requirement is matched against bool text, "True" or "False". ANY pools the objects of all
    /// applicable types into one test, while ALL tests each type on its own; so ALL with "False"
    /// passes only if none of the types has any objects.
    /// </summary>
    private bool ExistenceCheck(Choice choice)
    {
        List<StoryObject> storyObjects;
        string selectorResult;
        switch (choice.selector)
        {
            case "ANY":
                storyObjects = storyManager.storyHolder.GetStoryObjects(choice.applicableTypes);
                selectorResult = (storyObjects.Count > 0).ToString();
                return selectorResult == choice.requirement;
            case "ALL":
                foreach (string applicableType in choice.applicableTypes)
                {
                    storyObjects = storyManager.storyHolder.GetStoryObjects(applicableType);
                    selectorResult = (storyObjects.Count > 0).ToString();
                    if (selectorResult != choice.requirement)
                    {
                        return false;
                    }
                }
                return true;
        }
        Debug.Log("Invalid selector " + choice.selector);
        // An unknown selector logs a message and keeps the choice.
        return true;
    }

    /// <summary>
    /// Each selector compares an object's retired flag, as "True" or "False" text, with
    /// requirement. ANY is false on an empty list, and ALL, FIRST and LAST also fail when there are
    /// no objects. EXIST and NONEXIST ignore requirement and test only whether objects are found.
    /// </summary>
    private bool RetirementCheck(Choice choice)
    {
        List<StoryObject> storyObjects = storyManager.storyHolder.GetStoryObjects(choice.applicableTypes);
        switch (choice.selector)
        {
            case "ANY":
                foreach (StoryObject storyObject in storyObjects)
                {
                    if (storyObject.retired.ToString() == choice.requirement)
                    {
                        return true;
                    }
                }
                return false;
            case "ALL":
                if (storyObjects.Count == 0)
                {
                    return false;
                }
                foreach (StoryObject storyObject in storyObjects)
                {
                    if (storyObject.retired.ToString() != choice.requirement)
                    {
                        return false;
                    }
                }
                return true;
            case "FIRST":
                if (storyObjects.Count == 0)
                {
                    return false;
                }
                return (storyObjects[0].retired.ToString() == choice.requirement);
            case "LAST":
                if (storyObjects.Count == 0)
                {
                    return false;
                }
                return (storyObjects[storyObjects.Count - 1].retired.ToString() == choice.requirement);
            case "RECENT":
                // Only the first applicable type is used to look up the recent object.
                StoryObject recentObject = storyManager.storyHolder.GetRecent(choice.applicableTypes[0]);
                if (recentObject == null)
                {
                    // With no recent object, the check compares against "False", the text that
                    // bool.ToString gives elsewhere.
                    return ("False" == choice.requirement);
                }
                return (recentObject.retired.ToString() == choice.requirement);
            case "EXIST":
                return storyObjects.Count > 0;
            case "NONEXIST":
                return storyObjects.Count == 0;
        }
        Debug.Log("Invalid selector for Retirement Check: " + choice.selector);
        return true;
    }

    /// <summary>
    /// Uses the same selector rules as RetirementCheck but tests HasLostPower instead of the
    /// retired flag, and has no RECENT case.
    /// </summary>
    private bool PowerLossCheck(Choice choice)
    {
        List<StoryObject> storyObjects = storyManager.storyHolder.GetStoryObjects(choice.applicableTypes);
        Debug.Log("testing on " + choice.selector);

        Debug.Log("found storyobjects #" + storyObjects.Count);
        switch (choice.selector)
        {
            case "ANY":
                foreach (StoryObject storyObject in storyObjects)
                {
                    Debug.Log("Checking " + storyObject.name);
                    Debug.Log("Found they're " + storyObject.HasLostPower());
                    if (storyObject.HasLostPower().ToString() == choice.requirement)
                    {

                        return true;
                    }

                    Debug.Log("Did not return");
                    Debug.Log("Choice requirement is " + choice.requirement);
                }
                return false;
            case "ALL":
                if (storyObjects.Count == 0)
                {
                    return false;
                }
                foreach (StoryObject storyObject in storyObjects)
                {
                    if (storyObject.HasLostPower().ToString() != choice.requirement)
                    {
                        return false;
                    }
                }
                return true;
            case "FIRST":
                if (storyObjects.Count == 0)
                {
                    return false;
                }
                return (storyObjects[0].HasLostPower().ToString() == choice.requirement);
            case "LAST":
                if (storyObjects.Count == 0)
                {
                    return false;
                }
                return (storyObjects[storyObjects.Count - 1].HasLostPower().ToString() == choice.requirement);
            case "EXIST":
                return storyObjects.Count > 0;
            case "NONEXIST":
                return storyObjects.Count == 0;
        }
        Debug.Log("Invalid selector " + choice.selector);
        return true;
    }

    /// <summary>
    /// Slots past the drawn choices get empty text, so leftover labels from an earlier card don't
    /// show.
    /// </summary>
    void SetupText(int i)
    {
        if (i > activeChoices.Length - 1)
            choiceDisplays[i].GetComponent<Text>().text = string.Empty;
        else
            choiceDisplays[i].GetComponent<Text>().text = activeChoices[i].label;
    }

    void SetupButton(int i)
    {
        GameObject button = buttons[i];

        // Hide the current choice button
        if (i >= activeChoices.Length)
        {
            button.SetActive(false);
            return;
        }

        Choice choice = activeChoices[i];

        // The button object is renamed to the choice label.
        button.name = choice.label;

        GameObject choiceTitle = button.transform.GetChild(0).gameObject;
        choiceTitle.GetComponent<Text>().text = (choice.label);
        // Add tooltip if needed 
        if (choice.tooltip != string.Empty)
        {
            AddListeners(choiceTitle);
            choiceTitle.GetComponent<TooltipHolder>().tooltip = choice.tooltip;
            choiceTitle.GetComponent<TooltipHolder>().cues = choice.cues;
        }
        // The lambda captures this call's own copy of i, so each button reports its own slot to
        // Choose.
        button.GetComponent<Button>().onClick.AddListener(() => Choose(i));
    }

    // Submit the player's choice and hides the option buttons.
    void Choose(int i)
    {
        // Marking the pick sets the flag the replay branch of Init reads to decide which options
        // are not struck through.
        passage.chosenChoice = activeChoices[i];
        passage.chosenChoice.chosenPrompt = true;
        passage.prefabName = "choose";

        // Submit choice.
        storyManager.storyHolder.story.Add(passage);
        // The chosen choice's flag is copied to the story holder's blockFlag when the choice is
        // made.
        storyManager.storyHolder.blockFlag = passage.chosenChoice.flag;
        // Hide buttons.
        foreach (GameObject button in buttons)
        {
            button.SetActive(false);
        }

        // Show choice texts.
        foreach (GameObject other in choiceDisplays)
        {
            other.SetActive(true);
        }

        // Strikethrough unselected options.
        for (int j = 0; j < strikethroughs.Length; j++)
        {
            // Every slot but the picked one is struck through; slots that were not used already
            // have empty mark text from Init.
            if (i != j)
            {
                strikethroughs[j].SetActive(true);
            }
        }

        // Return to story.
        ReturnStory();
    }

    // THIS IS AN UGLY METHOD. WACK. tehe.
    public override void ReturnStory()
    {
        storyManager.FinishScene();
    }
}
