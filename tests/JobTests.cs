/*
 * Each test plays the game the way a player would, through PlayerLoop.Command, starting from the
 * main menu that GameTest's constructor opens in a fresh home folder. It then checks the text that
 * PlayerLoop.Screen prints, the console log and the StoryHolder's recorded story. Calling Start
 * again inside a test restarts the world but keeps the same home folder, so saves, exports and
 * settings carry over into the restart.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job, played through the start's own objects with the player's commands.
public class JobTests : GameTest
{
    [Fact]
    public void StartOpensTheMainMenuAndPlaysMusic()
    {
        // Screen prints " [button]" for an interactable Button and " [off]" otherwise, so Load
        // Story starts disabled in the empty home folder.
        Assert.Contains("New Story [button]", Screen);
        Assert.Contains("Load Story [off]", Screen);
        // Exactly one log line reads "Playing blank" right after the start.
        Assert.Single(log.ToString().Split('\n'), line => line == "Playing blank");
        // About 1800 frames of 1/60 second each, plus the frame that Command runs after every
        // command, so the second "Playing blank" line must come within 30 simulated seconds.
        Do("wait 30");
        Assert.Equal(2, log.ToString().Split('\n').Count(line => line == "Playing blank"));
    }

    [Fact]
    public void NewStoryOnlyWarnsAtFirstWhenASaveWouldBeErased()
    {
        Do("click New Story");
        // Start resets the world but keeps the home folder, so whatever the first New Story wrote
        // is still there for the second one.
        Start();
        Do("click New Story");
        // The second click runs the erase warning instead of opening the story; only a third click
        // reaches the caption.
        Assert.Contains("Executing block eraseSave", log.ToString());
        Assert.DoesNotContain("Once Upon a Time", Screen);
        Do("click New Story");
        Assert.Contains("Caption \"Once Upon a Time\"", Screen);
    }

    [Fact]
    public void LoadStoryReplaysTheTranscriptAndResumesTheLivePassage()
    {
        PlayToTheChoice();
        // The name is read before Start, which empties the world; the reloaded screen must then
        // show the same name, so it has to come from the save.
        string hero = Holder.GetStoryObjects("Hero")[0].GetName();
        Start();
        Do("click Load Story");
        Assert.Contains("Caption \"Once Upon a Time\"", Screen);
        Assert.Contains("Name \"" + hero + "\"", Screen);
        // Screen joins a Text's lines with " / ", so a two-line button text reads "Hero / name".
        Assert.Contains("Button [button] \"Hero / " + hero + "\"", Screen);
        Assert.Contains("Take the road [button]", Screen);
        // Caption, Hero and Mentor: the three cards that PlayToTheChoice continues past.
        Assert.Equal(3, Holder.story.Count);
    }

    [Fact]
    public void CaptionShowsItsTitlesAndContinueRecordsIt()
    {
        Do("click New Story");
        Assert.Contains("Sub Caption \"A story begins.\"", Screen);
        Do("click Continue");
        // After the first Continue, the caption is the only recorded item.
        Caption caption = Assert.IsType<Caption>(Assert.Single(Holder.story));
        Assert.Equal("Once Upon a Time", caption.title);
        Assert.Equal("A story begins.", caption.subtitle);
        Assert.Contains("Label \"Hero\"", Screen);
    }

    [Fact]
    public void DefinitionShowsANewObjectAndContinueAddsItsButton()
    {
        Do("click New Story", "click Continue");
        StoryObject hero = Object.FindObjectOfType<StoryObjectHandler>().storyObject;
        Assert.Contains("Power \"Power: " + hero.power + "\"", Screen);
        Assert.Contains("Name \"" + hero.GetName() + "\"", Screen);
        Do("click Continue");
        Assert.Same(hero, Holder.GetRecent("Hero"));
        // Index 1, because index 0 holds the caption.
        Assert.Same(hero, Holder.story[1]);
        Assert.Contains("Button [button] \"Hero / " + hero.GetName() + "\"", Screen);
    }

    [Fact]
    public void RerollRollsTheDefinitionAgainOnlyWhileEnabled()
    {
        Do("click New Story", "click Continue", "click Reroll", "click Reroll");
        // Two rerolls still leave a single Hero label, so each reroll replaces the card instead of
        // adding one, and nothing reaches the holder before Continue.
        Assert.Single(Screen.Split('\n'), line => line.Trim() == "Label \"Hero\"");
        Assert.Empty(Holder.storyObjects);
        // Changed on GameSettings directly; the Mentor card that follows must then show no Reroll.
        Settings.rerollsEnabled = false;
        Do("click Continue");
        Assert.Contains("Label \"Mentor\"", Screen);
        Assert.DoesNotContain("Reroll", Screen);
    }

    [Fact]
    public void AChoiceIsRecordedStrikesTheOthersAndItsFlagPicksTheBlock()
    {
        PlayToTheChoice();
        Do("click Enter the forest");
        // Index 3 follows the caption, the Hero and the Mentor.
        Passage passage = Assert.IsType<Passage>(Holder.story[3]);
        Assert.Equal("Enter the forest", passage.chosenChoice.label);
        Assert.Equal("FOREST", Holder.blockKey);
        Assert.Contains("Strikethrough0 \"(struck out)\"", Screen);
        // Screen prints a Text only when it is not empty, so the other strikethrough shows no
        // quoted text.
        Assert.DoesNotContain("Strikethrough1 \"", Screen);
        Assert.Contains("Label \"Place\"", Screen);
    }

    [Fact]
    public void ClearRecentForgetsTheRecentObjectsOfItsTypes()
    {
        PlayToTheChoice();
        Do("click Take the road");
        Assert.NotNull(Holder.GetRecent("Hero"));
        Do("click Continue");
        Assert.Null(Holder.GetRecent("Hero"));
        Assert.NotNull(Holder.GetRecent("Mentor"));
        Assert.Contains("Caption \"Homecoming\"", Screen);
    }

    [Fact]
    public void AnObjectsButtonOpensItsCardAndSelectReachesTheSubscribers()
    {
        PlayToTheChoice();
        // Target finds no Text reading "Button", so it falls back to the first active object named
        // Button in tree order.
        Do("click Button");
        Assert.Contains("Story Object Card", Screen);
        Assert.DoesNotContain("Select", Screen);
        Do("click Close");
        Assert.DoesNotContain("Story Object Card", Screen);

        StoryObject mentor = Holder.GetStoryObjects("Mentor")[0];
        StoryObject selected = null;
        // Buttons are set up for Mentor selection by hand, and the subscriber is added afterwards,
        // so selectDelegate reports the object clicked before Select.
        StoryManager.InitialiseButtons(new[] { "Mentor" }, null);
        StoryManager.selectDelegate += () => selected = StoryManager.selectedObject;
        // Target also matches a Text by its lines joined with " / ", which is how the Mentor's
        // button is named here.
        Do("click Mentor / " + mentor.GetName(), "click Select");
        Assert.Same(mentor, selected);
        Assert.DoesNotContain("Story Object Card", Screen);
    }

    [Fact]
    public void InitialiseButtonsEnablesOnlyObjectsOfItsTypesThatPassTheFilter()
    {
        // Define adds each object to the holder in this order, and the expected arrays below
        // follow it.
        StoryObject fresh = Define("Hero"), retired = Define("Hero"), epilogued = Define("Hero"), weakened = Define("Hero"), mentor = Define("Mentor");
        retired.retired = true;
        epilogued.epilogued = true;
        weakened.power = weakened.startingPower - 1;
        StoryManager.SetupStoryObjectButtons();

        StoryObject[] Enabled(string flag, params string[] types)
        {
            var enabled = StoryManager.InitialiseButtons(types, flag);
            // The returned buttons must be exactly the interactable ones among createdButtons, in
            // the same order.
            Assert.Equal(enabled, StoryManager.createdButtons.Where(button => button.interactable));
            return enabled.Select(button => button.GetComponent<StoryObjectHolder>().storyObject).ToArray();
        }
        Assert.Equal(new[] { fresh, retired, epilogued, weakened, mentor }, Enabled(null, "Hero", "Mentor"));
        // RETIRE_CHECK drops the retired Hero, EPILOGUE drops the epilogued one, and RESTORE keeps
        // only the Hero whose power is below startingPower.
        Assert.Equal(new[] { fresh, epilogued, weakened }, Enabled("RETIRE_CHECK", "Hero"));
        Assert.Equal(new[] { fresh, retired, weakened }, Enabled("EPILOGUE", "Hero"));
        Assert.Equal(new[] { weakened }, Enabled("RESTORE", "Hero"));
    }

    [Fact]
    public void HoveringALabelShowsItsTooltipAndCuesAndTheKeyHidesThem()
    {
        PlayToTheChoice();
        // Hover sends PointerEnter to the nearest object, upward from the label, that handles it.
        Do("hover Take the road");
        Assert.Contains("Tooltip Text \"The safe way.\"", Screen);
        Assert.Contains("Cue Text \"Who travels with the hero?\"", Screen);
        // Hold leaves LeftControl in Input.held for this command's frame and every later one until
        // release.
        Do("hold LeftControl");
        Assert.DoesNotContain("The safe way.", Screen);
        // Hover first sends PointerExit to the previously hovered label.
        Do("release LeftControl", "hover Enter the forest");
        Assert.Contains("Tooltip Text Full \"The dark way.\"", Screen);
        Assert.DoesNotContain("Cue Text", Screen);
    }

    [Fact]
    public void EveryNewCardSavesTheStory()
    {
        Do("click New Story", "click Continue");
        // The save is read from the home folder while the running game keeps its own holder.
        StoryHolder saved = DataManager.LoadStory();
        Assert.IsType<Caption>(Assert.Single(saved.story));
        Assert.Equal("Hero", saved.currentPassage.label);
    }

    [Fact]
    public void TabScrollsToEachBookmarkInTurnThenToTheBottom()
    {
        // The caption, the Hero and its passage end: bookmarks 0, 0.5 and 1.5 of a height of 2.5.
        Do("click New Story", "click Continue", "wait 3");
        // After three seconds the view has scrolled to the bottom, which is position 0.
        Assert.Equal(0, ScrollPosition);
        // 0.2 seconds is about 12 frames, too few to finish the scroll, so the view is caught
        // between the ends.
        Do("key Tab", "wait 0.2");
        Assert.InRange(ScrollPosition, 0.01f, 0.99f);
        Do("wait 3");
        Assert.Equal(1, ScrollPosition);
        Do("key Tab", "wait 3");
        // Bookmark 0.5 of a height of 2.5 gives 1 - 0.5 / 2.5 = 0.8.
        Assert.Equal(0.8f, ScrollPosition, 0.001f);
        Do("key Tab", "wait 3");
        // Bookmark 1.5 gives 1 - 1.5 / 2.5 = 0.4.
        Assert.Equal(0.4f, ScrollPosition, 0.001f);
        Do("key Tab", "wait 3");
        Assert.Equal(0, ScrollPosition);
        Do("key Tab", "wait 3");
        // After the bottom, Tab wraps to the first bookmark at the top.
        Assert.Equal(1, ScrollPosition);
    }

    [Fact]
    public void TheEndExportsTheStoryAsHtmlAndALoadShowsItAgain()
    {
        PlayToTheChoice();
        Passage crossroads = Holder.currentPassage;
        // The first choice not marked always-active, so the draw must have offered it.
        Choice drawn = crossroads.choices.First(choice => !choice.active);
        Do("click " + drawn.label, "click Continue", "click Continue");
        Assert.Equal("END", Holder.blockKey);
        // The export lands under Documents in the temporary HOME that GameTest sets.
        string file = Assert.Single(Directory.GetFiles(Path.Combine(home, "Documents", StoryManager.export_dir)));
        Assert.Contains("Path \"" + file + "\"", Screen);
        string html = File.ReadAllText(file);
        Assert.Matches("<h1>The [A-Z]", html);
        foreach (Recordable recordable in Holder.story)
        {
            Assert.Contains(recordable.ToHtml(), html);
        }
        Assert.All(crossroads.choices, choice => Assert.Contains(choice.label, html));
        Assert.Contains("<b>" + drawn.label + " [CHOSEN]</b>", html);
        Assert.Contains("<h1>Homecoming</h1>", html);
        // A Passage with the same choices but no chosen one must print no [CHOSEN] mark, so the
        // mark comes from the chosen choice.
        Assert.DoesNotContain("[CHOSEN]", new Passage { label = "Crossroads", choices = crossroads.choices }.ToHtml());

        Start();
        Do("click Load Story");
        Assert.Contains("Title \"The story is exported to\"", Screen);
    }

    [Fact]
    public void SettingsTogglesSetTheSettingsAndQuitKeepsThemForTheNextStart()
    {
        Do("click Settings");
        // The angle brackets hold the toggle Image's sprite name as Screen prints it.
        Assert.Contains("Rerolls [x] <checked>", Screen);
        Do("click Rerolls");
        Assert.Contains("Rerolls [ ] <unchecked>", Screen);
        Assert.False(Settings.rerollsEnabled);
        Do("click Back", "click Quit");
        Start();
        // The setting survives Quit and Start through the shared home folder.
        Assert.False(Settings.rerollsEnabled);
        Do("click Settings");
        Assert.Contains("Rerolls [ ] <unchecked>", Screen);
        Assert.Contains("Tutorials [x] <checked>", Screen);
    }

    [Fact]
    public void TooltipsOffByDefaultShowOnlyWhileTheKeyIsHeld()
    {
        Do("click Settings", "click Tooltips shown by default", "click Back");
        PlayToTheChoice();
        Do("hover Take the road");
        Assert.DoesNotContain("The safe way.", Screen);
        // Hovering again with the key held shows the tooltip that the first hover left hidden.
        Do("hold LeftControl", "hover Take the road");
        Assert.Contains("Tooltip Text \"The safe way.\"", Screen);
    }

    [Fact]
    public void PromptGeneratorShowsAFreshCardOfEachType()
    {
        Do("click Prompt Generator", "click Mentor");
        Assert.Contains("Label \"Mentor\"", Screen);
        // The Mentor's name begins with Master or Old and then a capitalised word.
        Assert.Matches("Name \"(Master|Old) [A-Z]", Screen);
        Assert.DoesNotContain("Hero [button]", Screen);
        Do("click Close");
        Assert.Contains("Place [button]", Screen);
        Do("click Back");
        Assert.Contains("New Story [button]", Screen);
    }
}
