/*
 * Each test drives one rule through the game's classes directly, with no player commands. Offered
 * puts a choice passage on a new card through ChoiceHandler.Init and returns the labels left in it
 * afterwards. The theories cross each check function with selectors, requirements and types
 * against a fixed set of defined objects, and the phrase tests roll templates against a small word
 * list parsed once.
 */
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using Xunit;

// The rules the jobs rest on: the choice checks, weights and draw, the story objects' rolls and
// the phrases, through a StoryManager whose StoryHolder holds objects made by DefineStoryObject.
public class RuleTests : GameTest
{
    // Offers a choice passage of these choices on a new card, as the story does, and gives the labels offered.
    static string[] Offered(int minimumChoices, params Choice[] choices)
    {
        Passage passage = new Passage { type = "choose", choices = choices, minimumChoices = minimumChoices };
        StoryManager.AddUIPrefab("choose").GetComponent<ChoiceHandler>().Init(true, passage);
        // Labels are read from the passage after Init, so Init must leave only the offered choices
        // in it.
        return passage.choices.Select(choice => choice.label).ToArray();
    }

    [Theory]
    [InlineData("Exists", "ANY", "True", "Hero", true)]
    [InlineData("Exists", "ALL", "True", "Hero,Place", false)]
    [InlineData("Exists", "ALL", "True", "Hero,Mentor", true)]
    [InlineData("Exists", "SOME", "True", "Place", true)]
    [InlineData("Retirement", "ANY", "True", "Hero", true)]
    [InlineData("Retirement", "ANY", "True", "Mentor", false)]
    [InlineData("Retirement", "ALL", "False", "Place", false)]
    [InlineData("Retirement", "ALL", "False", "Hero", false)]
    [InlineData("Retirement", "ALL", "False", "Mentor", true)]
    [InlineData("Retirement", "FIRST", "False", "Hero", true)]
    [InlineData("Retirement", "FIRST", "False", "Place", false)]
    [InlineData("Retirement", "LAST", "True", "Hero", true)]
    [InlineData("Retirement", "RECENT", "True", "Hero", true)]
    [InlineData("Retirement", "RECENT", "False", "Place", true)]
    [InlineData("Retirement", "EXIST", "", "Place", false)]
    [InlineData("Retirement", "NONEXIST", "", "Place", true)]
    [InlineData("PowerLoss", "ANY", "True", "Hero", true)]
    [InlineData("PowerLoss", "ANY", "True", "Mentor", false)]
    [InlineData("PowerLoss", "ALL", "True", "Hero", false)]
    [InlineData("PowerLoss", "ALL", "True", "Place", false)]
    [InlineData("PowerLoss", "FIRST", "True", "Hero", false)]
    [InlineData("PowerLoss", "LAST", "True", "Hero", true)]
    [InlineData("PowerLoss", "EXIST", "", "Mentor", true)]
    [InlineData("PowerLoss", "NONEXIST", "", "Mentor", false)]
    public void ChoiceChecksOfferAChoiceOnlyWhenTheyPass(string function, string selector, string requirement, string types, bool offered)
    {
        // The first Hero is active and whole; the second, added last, is retired and has lost power.
        Define("Hero");
        // Added last, this fallen Hero is what LAST and RECENT pick, while FIRST picks the whole
        // Hero; for example FIRST with "False" under Retirement passes.
        StoryObject fallen = Define("Hero");
        fallen.retired = true;
        fallen.power = fallen.startingPower - 1;
        Define("Mentor");

        // The comma list gives the applicable types, for example Hero and Place; Place has no
        // object defined.
        Choice choice = new Choice { label = "checked", function = function, selector = selector, requirement = requirement, applicableTypes = types.Split(','), active = true };
        // A minimum of 0 keeps the draw from forcing the choice in, so it is offered only when its
        // check passes.
        Assert.Equal(offered, Offered(0, choice).Length == 1);
    }

    [Fact]
    public void ClearRecentLeavesRecentChecksWithNoObject()
    {
        Define("Hero");
        Holder.ClearRecent(new[] { "Hero" });
        Choice Recent(string requirement) => new Choice { label = requirement, function = "Retirement", selector = "RECENT", requirement = requirement, applicableTypes = new[] { "Hero" }, active = true };
        // After ClearRecent, RECENT finds no Hero, and only the "False" requirement passes.
        Assert.Equal(new[] { "False" }, Offered(0, Recent("True"), Recent("False")));
    }

    [Theory]
    [InlineData("+", "Hero", 6, 8)]
    [InlineData("-", "Hero", 6, 4)]
    [InlineData("-", "Hero", 1, 0)]
    [InlineData("*", "Hero", 6, 12)]
    [InlineData("/", "Hero", 6, 3)]
    [InlineData("/", "Place", 6, 6)]
    [InlineData("^", "Hero", 6, 36)]
    [InlineData("%", "Hero", 6, 6)]
    [InlineData("", "Hero", 6, 6)]
    public void WeightsAreModifiedByTheCounterOfTheirModifier(string operation, string modifierName, float weight, float modified)
    {
        Define("Hero");
        Define("Hero");
        ChoiceHandler handler = StoryManager.AddUIPrefab("choose").GetComponent<ChoiceHandler>();
        Choice choice = new Choice { weight = weight, modifierName = modifierName, modifierOperation = operation };
        // Two Heroes make a counter of 2: 6 + 2 = 8, 6 - 2 = 4, 1 - 2 stays at 0, 6 * 2 = 12, 6 /
        // 2 = 3, 6 ^ 2 = 36. Place counts 0, so dividing by it leaves 6, and "%" or an empty
        // operation leaves the weight as it is.
        Assert.Equal(modified, handler.ModifiedChoiceWeight(choice));
    }

    [Fact]
    public void TheDrawKeepsAlwaysActiveChoicesWithinTheMinimumAndTheMaximum()
    {
        // The draw is random, so it is checked over 40 seeds.
        for (int seed = 0; seed < 40; seed++)
        {
            UnityEngine.Random.InitState(seed);
            // Weights of i % 3 give drawn0, drawn3 and drawn6 a weight of 0, and those are never
            // offered.
            List<Choice> choices = Enumerable.Range(0, 8).Select(i => new Choice { label = "drawn" + i, weight = i % 3 }).ToList();
            choices.Insert(3, new Choice { label = "always", active = true });
            choices.Add(new Choice { label = "also always", active = true });

            // Both always-active choices must come through, within the minimum of 4 and
            // MAX_CHOICES.
            string[] offered = Offered(4, choices.ToArray());
            Assert.Contains("always", offered);
            Assert.Contains("also always", offered);
            Assert.InRange(offered.Length, 4, ChoiceHandler.MAX_CHOICES);
            Assert.DoesNotContain(offered, label => label == "drawn0" || label == "drawn3" || label == "drawn6");
        }
        // Choices sharing a label take one slot.
        Assert.Equal(new[] { "same" }, Offered(2, new Choice { label = "same", active = true }, new Choice { label = "same", weight = 1 }));
    }

    [Fact]
    public void DefineStoryObjectRollsEveryPowerEntryAndNamesNamedTypes()
    {
        List<StoryObject> heroes = Enumerable.Range(0, 60).Select(i => StoryManager.jsonParser.DefineStoryObject("Hero")).ToList();
        // Sixty rolls are expected to hit each power from 1 to 3, and no other value.
        Assert.Equal(new[] { 1, 2, 3 }, heroes.Select(hero => hero.power).Distinct().OrderBy(p => p));
        Assert.All(heroes, hero => Assert.Matches("^[A-Z][a-z]+ (the )?[A-Z][a-z]+$", hero.GetName()));
        Assert.Null(StoryManager.jsonParser.DefineStoryObject("Place").GetName());
    }

    /// <summary>
    /// Parsed once for all the phrase tests; the Phrases entries expand tags such as Title into
    /// further templates.
    /// </summary>
    static readonly JSONNode words = JSON.Parse(@"{
        ""Phrases"": { ""T"": [""""], ""Epithet"": [""""], ""Title"": [""the [Noun:T] of [Adjective:T]""] },
        ""Noun"": { ""apple"": { ""tags"": [""T"", ""Epithet""], ""plural"": ""apples"" } },
        ""Adjective"": { ""old"": { ""tags"": [""T"", ""Epithet""] } },
        ""Verb"": { ""walk"": { ""tags"": [""T""], ""Past"": ""walked"", ""Present"": ""walks"", ""Participle"": ""walking"" } },
        ""Other"": { ""owl"": { ""tags"": [""X""] } }
    }");

    [Theory]
    [InlineData("I saw a [Adjective] [Noun]", "I saw an old apple")]
    [InlineData("the [^Noun]", "The Apple")]
    [InlineData("two [Noun+]", "Two apples")]
    [InlineData("two [Noun+:Epithet]", "Two apples")]
    [InlineData("we [-Verb], [+Verb], [*Verb]", "We walked, walks, walking")]
    [InlineData("an [Other:X]", "An owl")]
    [InlineData("the [Epithet]", "The Old apple")]
    [InlineData("[^Title]", "The apple of old")]
    public void PhraseTagsStyleTheirWords(string template, string phrase)
    {
        // Per the cases: "a" becomes "an" before "old", "^" capitalises a word, "+" on a Noun
        // gives its plural, "-", "+" and "*" on a Verb give past, present and participle, and the
        // first letter of each result is capitalised.
        Assert.Equal(phrase, new Phrase().Roll(words, "T", template));
    }

    [Fact]
    public void PhraseMaybeTagsGoEitherWay()
    {
        // The "?" marks make capitalising and the plural optional, so 60 rolls are expected to
        // reach all four forms.
        HashSet<string> rolled = new HashSet<string>(Enumerable.Range(0, 60).Select(i => new Phrase().Roll(words, "T", "the [^?Noun+?]")));
        // Ordinal ordering puts the uppercase "A" forms before the lowercase ones.
        Assert.Equal(new[] { "The Apple", "The Apples", "The apple", "The apples" }, rolled.OrderBy(s => s, System.StringComparer.Ordinal));
    }
}
