/*
 * Drives the game through PlayerRun commands into the story scene and checks what the story view
 * shows and sends: lines typed out with the player's name, branch choices, auto play and the text
 * log, the skip summary, a forced wait, a missing script and a voice prompt. Tutorial builds the
 * shared route for a new player, and each test goes on from it with more Must commands. Line reads
 * the line on screen as the first quoted text in a dump of the message object. The last test sends
 * each script command kind through WriteFile and LoadFile, with Fill giving every public field a
 * distinct value by reflection, so a field read or written out of place shows up as different
 * bytes.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using CRIWARE;
using Xunit;

namespace Game.Tests
{
    /// <summary>SCENE_STORY: story 1 (its .bin made from its script by the game's own classes) played
    /// from the tutorial's step 4 or from the home's debug menu.</summary>
    public class StoryTests
    {
        /// <summary>A new player named リク through the download, skipping the opening movie, to the story.</summary>
        static PlayerRun Tutorial(params string[] variants)
        {
            // The variants are passed on unchanged, so a test can add server variants such as
            // user_story=voice on top of this route.
            var run = new PlayerRun(variants);
            // The terms are agreed before the name is typed and entered. The closing click takes
            // the left button of the popup that comes up once SCENE_OPENING is reached.
            // TutorialTests takes the right button there instead and waits longer.
            run.Must("wait 3", "tap StartButton.OnClick", "wait 1", "tap StartDataEntryView.OnTermsAgree", "type _NameInput リク",
                "tap StartDataEntryView.OnEntry", "until SCENE_OPENING 30", "click _LeftButtonGroup/_LeftButton");
            // The run is returned before the story scene is reached, so each caller adds its own
            // "until SCENE_STORY" and can still act before it, as the voice test does with its
            // popup.
            return run;
        }

        /// <summary>
        /// Splitting on the double quote and taking index 1 gives the text between the first two
        /// quotes of the dump. A dump with no quote makes the index throw.
        /// </summary>
        static string Line(PlayerRun run) => run.Dump("_textTransform/message").Split('"')[1];

        [Fact]
        public void J1_TapsShowTheLinesTypedOutWithThePlayersNameOverTheImageAndMusic()
        {
            using var run = Tutorial();
            // The one-second wait after the scene change lets the first line finish typing, so the
            // whole line, with the typed name in it, is compared.
            run.Must("until SCENE_STORY 30", "wait 1");
            Assert.Equal("リク、目を覚まして。", Line(run));
            Assert.Contains("background raw=\n", run.Dump("_scriptContolTransform"));
            // One of the CriAtomSource components on the sound manager clone must have the story
            // BGM cue sheet and cue name "1".
            Assert.Contains(run.Host.Find("CriSoundManager(Clone)").GetComponents<CriAtomSource>(), s => s.cueSheet == "CS-BGM-Story" && s.cueName == "1");

            // Only three frames pass after the tap, so the next line is caught while it is still
            // typing out and shows just two characters. One more second shows it whole.
            run.Must("tap StoryViewManager.TapOneStep", "frames 3");
            Assert.Equal("ここ", Line(run));
            run.Must("wait 1");
            Assert.Equal("ここはエターナルユニバース。", Line(run));
        }

        [Fact]
        public void J2_ChoiceHoldsTheStoryAndItsLabelPicksTheWay()
        {
            using var run = Tutorial();
            // Two taps, each followed by a second's wait, bring the story up to the choice. The
            // dumped panel contents hold both option texts.
            run.Must("until SCENE_STORY 30", "wait 1", "tap StoryViewManager.TapOneStep", "wait 1", "tap StoryViewManager.TapOneStep", "wait 1");
            var window = run.Dump("_branchMessagePanelContents");
            Assert.Contains("_message text=\"一緒に行く\"", window);
            Assert.Contains("_message text=\"ひとりで行く\"", window);
            // A third tap still shows the question line, and the panel object stays present. A tap
            // does not carry the story past the choice.
            run.Must("tap StoryViewManager.TapOneStep", "wait 1");
            Assert.Equal("わたしと一緒に来てくれる？", Line(run));
            Assert.NotNull(run.Host.Find("_branchMessagePanelObject"));

            // "#2" picks the second panel clone, the second option, and its label decides the line
            // that follows.
            run.Must("tap BranchMessagePanel(Clone)#2:StoryBranchMessagePanel.OnSelectPanel", "wait 1");
            Assert.Equal("そう……気をつけてね。", Line(run));
            Assert.Null(run.Host.Find("_branchMessagePanelObject"));
            // Run is used here rather than Must because this tap is expected to find no active
            // object. Its output text is checked, and the line on screen stays as it was.
            Assert.Contains("no active object", run.Run("tap BranchMessagePanel(Clone)#1:StoryBranchMessagePanel.OnSelectPanel", "wait 1"));
            Assert.Equal("そう……気をつけてね。", Line(run));
        }

        [Fact]
        public void J3_AutoStepsEveryTwoSecondsAndTheLogShowsTheLinesAndStopsIt()
        {
            using var run = Tutorial();
            // Auto play is started one second into the scene. After 0.9 s the first line is still
            // shown, by 1.5 s the second has begun, and after two more seconds the third has
            // begun. StartsWith allows for a line that is still typing.
            run.Must("until SCENE_STORY 30", "wait 1", "tap StoryViewManager.OnAutoPlayButton", "wait 0.9");
            Assert.Equal("リク、目を覚まして。", Line(run));
            run.Must("wait 0.6");
            Assert.StartsWith("ここ", Line(run));
            run.Must("wait 2");
            Assert.StartsWith("わたし", Line(run));

            // Opening the log shows its scroll view and removes the auto-on button, which is how
            // this test sees that auto play has stopped.
            run.Must("tap StoryViewManager.OnLogButton");
            Assert.NotNull(run.Host.Find("_textLogScrollViewObject"));
            // The dump prints newlines escaped, so each of the three lines appears followed by two
            // backslash-n pairs.
            Assert.Equal("リク、目を覚まして。\\n\\nここはエターナルユニバース。\\n\\nわたしと一緒に来てくれる？\\n\\n", run.Dump("_textLogObject").Split('"')[1]);
            Assert.Null(run.Host.Find("_autoOnButton"));
        }

        [Fact]
        public void J4_SkipShowsTheOverviewAndOkGoesBackToTheHome()
        {
            // A returning device goes from the title to SCENE_HOME, and the debug menu opens story
            // 1 there. The first line then carries the saved player's name rather than a typed
            // one.
            using var run = new PlayerRun("user_device=returning");
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30", "tap GlobalMenu.OnStoryDebug 1", "until SCENE_STORY 30", "wait 1");
            Assert.Equal("アオイ、目を覚まして。", Line(run));
            run.Must("tap StoryViewManager.OnSkipButton");
            Assert.Contains("少女に導かれて", run.Dump("_storySummarytext"));
            // Because the story was opened from the home screen, OK on the skip summary returns to
            // SCENE_HOME.
            run.Must("tap StoryViewManager.OnSkipOKButton", "until SCENE_HOME 30");
        }

        [Fact]
        public void J5_ForcedWaitHoldsTapsThenTheEndReportsTheTutorialStep()
        {
            using var run = Tutorial();
            // Picking the first panel here leads to a different reply line from J2's second panel.
            run.Must("until SCENE_STORY 30", "wait 1", "tap StoryViewManager.TapOneStep", "wait 1", "tap StoryViewManager.TapOneStep", "wait 1",
                "tap BranchMessagePanel(Clone)#1:StoryBranchMessagePanel.OnSelectPanel", "wait 1");
            Assert.Equal("ありがとう、リク。", Line(run));
            // The second tap comes 0.5 s after the first, during the forced wait, and is dropped.
            // A second later the line is still the one the first tap gave, and the next line
            // arrives a second after that with no tap.
            run.Must("tap StoryViewManager.TapOneStep", "wait 0.5", "tap StoryViewManager.TapOneStep", "wait 1");
            Assert.Equal("……！　何か来る！", Line(run));
            run.Must("wait 1");
            Assert.Equal("行こう、リク！", Line(run));

            // The last tap ends the story and returns to SCENE_OPENING. The fifth and sixth API
            // calls must be user_story and then user_tutorial_update, and the server's tutorial
            // step becomes 5.
            run.Must("tap StoryViewManager.TapOneStep", "until SCENE_OPENING 10", "wait 1");
            Assert.Equal(new[] { "user_story", "user_tutorial_update" }, run.Apis.Skip(4).Take(2));
            Assert.Equal(5, run.Server.State.TutorialId);
        }

        [Fact]
        public void J6_MissingScriptIsToldOkAsksAgainAndCancelGoesOnWithTheTutorial()
        {
            using var run = new PlayerRun();
            // No name is typed on this route.
            run.Must("wait 3", "tap StartButton.OnClick", "wait 1", "tap StartDataEntryView.OnTermsAgree", "tap StartDataEntryView.OnEntry", "until SCENE_OPENING 30");
            // Every .bin under persistent/06 is deleted after the download but before the story is
            // chosen, so the story finds no script to play.
            foreach (var bin in Directory.GetFiles(Path.Combine(run.DataFolder, "persistent", "06"), "*.bin", SearchOption.AllDirectories)) File.Delete(bin);
            run.Must("click _LeftButtonGroup/_LeftButton", "wait 2");
            Assert.Contains("再生データが見つかりません", run.Dump("_SystemPopup"));
            // The right button asks again, which sends a second user_story. The left button then
            // cancels and goes on with the tutorial, reaching step 5 as in J5.
            run.Must("click _RightButtonGroup/_RightButton", "wait 1");
            Assert.Equal(2, run.Apis.Count(a => a == "user_story"));
            run.Must("click _LeftButtonGroup/_LeftButton", "wait 1");
            Assert.Equal(5, run.Server.State.TutorialId);
        }

        [Fact]
        public void StoryWithSoundAsksForTheVoiceAndRegistersItsCueSheets()
        {
            // With this variant a popup about playing the story's voice comes up. Both cue sheets
            // are already registered before it is answered.
            using var run = Tutorial("user_story=voice");
            run.Must("wait 2");
            Assert.Contains("ストーリーの音声を再生しますか？", run.Dump("_SystemPopup"));
            Assert.NotNull(CriAtom.GetCueSheet("CS-SE-UnitStory1"));
            Assert.NotNull(CriAtom.GetCueSheet("CS-SE-UnitAdult100201"));
            // The right button answers the popup, and story 1 then plays from its first line.
            run.Must("click _RightButtonGroup/_RightButton", "until SCENE_STORY 30", "wait 1");
            Assert.Equal("リク、目を覚まして。", Line(run));
        }

        /// <summary>Each command kind: a record written by WriteFile (id first) is read whole by the
        /// LoadFile of the data GetClone gives for that id, and writes back the same bytes.</summary>
        [Fact]
        public void EveryCommandKindReadsBackWhatWriteFileWrote()
        {
            // Command ids 0 to 19 each get their own round trip.
            for (int id = 0; id < 20; id++)
            {
                var written = ScriptDataManager.GetClone(id);
                int n = 0;
                Fill(written, ref n);
                var ms = new MemoryStream();
                written.WriteFile(ms);
                var bytes = ms.ToArray();
                // The first four bytes of the record must be the id, read as an int.
                Assert.Equal(id, BitConverter.ToInt32(bytes, 0));

                var read = ScriptDataManager.GetClone(id);
                // Reading starts past the id, since GetClone has already chosen the type. The
                // offset must then end at the array's length, so that every written byte was
                // consumed.
                int offset = sizeof(int);
                read.LoadFile(bytes, ref offset);
                Assert.Equal(bytes.Length, offset);
                var again = new MemoryStream();
                read.WriteFile(again);
                // The record is rewritten from the read data and compared byte for byte. The
                // failure message names the data type.
                Assert.True(bytes.SequenceEqual(again.ToArray()), written.GetType().Name);
            }
        }

        /// <summary>The flags that a reader keeps as 0 or 1.</summary>
        static readonly string[] Flags = { "_additivemode", "_loop", "_movieFinishDestroy", "_addOrSet" };

        /// <summary>Gives every public field a value of its own (whole numbers: a USM's position is
        /// written as an int): type ids a number, other texts Japanese, lists two filled entries.</summary>
        static void Fill(object data, ref int n)
        {
            // Only public instance fields are set. _id is skipped so the id GetClone gave is the
            // one written. n is passed by ref through the nested list items, so no two values in a
            // record repeat; for example, the first string field set gets n 1 and becomes "名前1".
            foreach (var f in data.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                var t = f.FieldType;
                if (f.Name == "_id") continue;
                n++;
                // Fields whose names contain typeid get "60", because they are kept as numbers.
                // The fields in Flags get 1, because a reader keeps only 0 or 1, and any other
                // value would not come back the same.
                if (t == typeof(string)) f.SetValue(data, f.Name.ToLower().Contains("typeid") ? "60" : "名前" + n);
                else if (t == typeof(int)) f.SetValue(data, Flags.Contains(f.Name) ? 1 : n);
                else if (t == typeof(float)) f.SetValue(data, (float)n);
                else if (t == typeof(bool)) f.SetValue(data, true);
                else if (f.GetValue(data) is IList list)
                    for (int i = 0; i < 2; i++)
                    {
                        // An entry is made only when the list already exists, and its type is the
                        // list's generic argument. Each of the two entries is filled in turn, so
                        // its fields take up the next n values.
                        var item = Activator.CreateInstance(t.GetGenericArguments()[0]);
                        Fill(item, ref n);
                        list.Add(item);
                    }
            }
        }
    }
}
