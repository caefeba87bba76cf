/*
 * Takes a new player from the title through the content download and into the opening movie, and
 * covers the variants where the server breaks a file, announces a large download or ends the
 * tutorial early. EnterDownload brings a run to SCENE_DOWNLOAD, and Line picks the first text or
 * slider line out of a dump. The tests watch the loading texts frame by frame and check the files
 * saved under the data folder, the paths fetched and the order of api names after the movie.
 * Run.Apis.Skip(3) skips the requests that precede the tutorial update in these runs.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>SCENE_DOWNLOAD and SCENE_OPENING: the content download, the opening movie and the tutorial's routes.</summary>
    public class DownloadOpeningTests
    {
        /// <summary>A new player from the title through name entry, into the download scene.</summary>
        static void EnterDownload(PlayerRun run)
        {
            // A new player must agree to the terms before entry.
            run.Must("wait 3", "tap StartButton.OnClick", "wait 1", "tap StartDataEntryView.OnTermsAgree", "tap StartDataEntryView.OnEntry");
            // Polls one frame at a time for up to 200 frames. The loop ends at that limit whether
            // or not the scene was reached.
            for (int i = 0; i < 200 && !run.Run("scene").Contains("SCENE_DOWNLOAD"); i++) run.Run("frames 1");
        }

        /// <summary>
        /// Returns "" when no line has text= or slider=, so an inactive object reads as empty
        /// rather than throwing.
        /// </summary>
        static string Line(string dump) => dump.Split('\n').FirstOrDefault(l => l.Contains("text=") || l.Contains("slider=")) ?? "";

        [Fact]
        public void J1_FirstDownloadShowsEachFileAndPutsItWhereTheCodeLooks()
        {
            using var run = new PlayerRun();
            EnterDownload(run);
            var seen = new List<string>();
            // Watches at most 200 frames and stops as soon as "File Check OK." has been recorded.
            for (int i = 0; i < 200 && !seen.Contains("_LoadingText text=\"File Check OK.\""); i++)
            {
                run.Run("frames 1");
                var text = Line(run.Run("dump _LoadingText")).Trim();
                var slider = Line(run.Run("dump _LoadingSlider")).Trim();
                // Records a text and slider pair only when the text changes. Since entries
                // alternate text and slider, seen[^2] is always the last recorded text.
                if (text.Length > 0 && (seen.Count == 0 || seen[^2] != text)) { seen.Add(text); seen.Add(slider); }
            }
            Assert.Equal("_LoadingText text=\"Download data check ...\"", seen[0]);
            int count = run.Server.Files.Count;
            for (int n = 1; n <= count; n++)
            {
                // For each file n of count, the slider entry straight after "Downloading(n/count)"
                // must read n/count with up to two decimals in invariant culture. With 3 files
                // these are 0.33, 0.67 and 1.
                int at = seen.FindIndex(s => s.StartsWith("_LoadingText text=\"Downloading(" + n + "/" + count + ")"));
                Assert.True(at >= 0, string.Join("\n", seen));
                Assert.Equal("_LoadingSlider slider=" + ((float)n / count).ToString("0.##", System.Globalization.CultureInfo.InvariantCulture), seen[at + 1]);
            }
            Assert.Contains("_LoadingText text=\"File Check OK.\"", seen);
            // Each server file key is a relative path, and the file must exist under persistent in
            // the run's data folder.
            foreach (var file in run.Server.Files.Keys)
                Assert.True(File.Exists(Path.Combine(run.DataFolder, "persistent", file)), file);
            run.Must("until SCENE_OPENING 20");
        }

        [Fact]
        public void J2_SecondStartWithTheSameFilesFetchesNothing()
        {
            using var run = new PlayerRun();
            EnterDownload(run);
            run.Must("until SCENE_OPENING 20");
            // Records the fetch count after the first download. The second start must not add to
            // it, because the files on disk already match.
            int fetched = run.Fetched.Length;
            run.Restart();
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_OPENING 20");
            Assert.Equal(fetched, run.Fetched.Length);
        }

        [Fact]
        public void J3_FileWhoseHashDoesNotMatchIsRetriedThenReturnsToTheTitle()
        {
            // With the broken variant, the test expects more than one fetch of a 60/home/ file
            // before the error popup, and the popup's center button leads back to SCENE_START.
            using var run = new PlayerRun("contents_download=broken");
            EnterDownload(run);
            run.Must("wait 10");
            // Dumps show a line break in a text as backslash and n, hence the escaped \\n in the
            // expected string.
            Assert.Contains("ファイルのダウンロードまたは保存に\\n失敗しました", run.Dump("_SystemPopup"));
            Assert.True(run.Fetched.Count(f => f.StartsWith("60/home/")) > 1);
            run.Must("click _CenterButtonGroup/_CenterButton", "until SCENE_START 10");
        }

        [Fact]
        public void J4_LargeDownloadAsksFirst()
        {
            // The large variant asks before downloading. The left button declines, returns to the
            // title and fetches nothing. On the next start the right button accepts, and exactly
            // four files are fetched.
            using var run = new PlayerRun("contents_download=large");
            EnterDownload(run);
            run.Must("wait 2");
            Assert.Contains("10.00MBをダウンロードします", run.Dump("_SystemPopup"));
            run.Must("click _LeftButtonGroup/_LeftButton", "until SCENE_START 10");
            Assert.Empty(run.Fetched);

            run.Must("wait 3", "tap StartButton.OnClick", "wait 3", "click _RightButtonGroup/_RightButton", "until SCENE_OPENING 20");
            Assert.Equal(4, run.Fetched.Length);
        }

        [Fact]
        public void J5_TapCyclesTheUnitIntroductions()
        {
            // Each click on the unit image and a 2.5 second wait must show a different unit name,
            // so three reads give three distinct names.
            using var run = new PlayerRun("contents_download=large");
            EnterDownload(run);
            run.Must("wait 2");
            var first = Line(run.Dump("_UnitName"));
            run.Must("click _UnitImage", "wait 2.5");
            var second = Line(run.Dump("_UnitName"));
            run.Must("click _UnitImage", "wait 2.5");
            var third = Line(run.Dump("_UnitName"));
            Assert.Equal(3, new[] { first, second, third }.Distinct().Count());
            Assert.All(new[] { first, second, third }, n => Assert.Contains("ユニット", n));
        }

        [Fact]
        public void J6_OpeningMoviePlaysToItsEndThenTheTutorialMovesToTheStory()
        {
            // No story request is sent while the movie plays. Only after it ends does the client
            // send the tutorial update followed by user_story, as the fourth and fifth api names.
            using var run = new PlayerRun();
            EnterDownload(run);
            run.Must("until SCENE_OPENING 20");
            Assert.Contains("オープニングムービーを\\n再生しますか？", run.Dump("_SystemPopup"));
            run.Must("click _RightButtonGroup/_RightButton", "wait 1");
            Assert.Contains("_OpeningMovieView", run.Dump("SCENE_OPENING"));
            Assert.DoesNotContain("user_story", run.Apis);
            run.Must("wait 4");
            Assert.Equal(new[] { "user_tutorial_update", "user_story" }, run.Apis.Skip(3).Take(2));
        }

        [Fact]
        public void J6_SkipDuringThePlayTakesTheSameWayAndStep99GoesToTheQuests()
        {
            // With the done variant, the same tutorial update is followed by user_quest_map
            // instead of user_story once the skip is confirmed.
            using var run = new PlayerRun("user_tutorial_update=done");
            EnterDownload(run);
            run.Must("until SCENE_OPENING 20", "click _RightButtonGroup/_RightButton", "wait 1", "click _OpeningMovieView", "wait 0.5");
            Assert.Contains("スキップしますか", run.Dump("_SystemPopup"));
            run.Must("click _RightButtonGroup/_RightButton", "wait 2");
            Assert.Equal(new[] { "user_tutorial_update", "user_quest_map" }, run.Apis.Skip(3).Take(2));
        }

        [Fact]
        public void J6_MoviePausedByTheSkipQuestionPlaysOnForWhatWasLeft()
        {
            using var run = new PlayerRun();
            EnterDownload(run);
            // The click asks whether to skip and pauses the movie for the 4 second wait. Declining
            // with the left button sends nothing for a second. The tutorial update follows 2
            // seconds later, so playback resumed for the remaining time rather than restarting.
            run.Must("until SCENE_OPENING 20", "click _RightButtonGroup/_RightButton", "wait 1", "click _OpeningMovieView", "wait 4");
            int sent = run.Apis.Length;
            run.Must("click _LeftButtonGroup/_LeftButton", "wait 1");
            Assert.Equal(sent, run.Apis.Length);
            run.Must("wait 2");
            Assert.Equal("user_tutorial_update", run.Apis.Last());
        }

        [Fact]
        public void J6_MissingMovieFileIsToldThenSkipped()
        {
            using var run = new PlayerRun();
            EnterDownload(run);
            run.Must("until SCENE_OPENING 20");
            // Every .usm under persistent/70 is deleted before playing, which brings up the movie
            // error popup. The same update and story requests follow as if the movie had played.
            foreach (var movie in Directory.GetFiles(Path.Combine(run.DataFolder, "persistent", "70"), "*.usm", SearchOption.AllDirectories)) File.Delete(movie);
            run.Must("click _RightButtonGroup/_RightButton", "wait 0.5");
            Assert.Contains("ムービーの取得に失敗しました", run.Dump("_SystemPopup"));
            run.Must("click _CenterButtonGroup/_CenterButton", "wait 2");
            Assert.Equal(new[] { "user_tutorial_update", "user_story" }, run.Apis.Skip(3).Take(2));
        }

        [Fact]
        public void J7_ReturningPlayerGoesOnToTheHomeRequest()
        {
            // A returning player passes through SCENE_DOWNLOAD to user_home, and last_update is
            // stored in PlayerPrefs.
            using var run = new PlayerRun("user_device=returning");
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_DOWNLOAD 20", "wait 3");
            Assert.Equal("user_home", run.Apis.Last());
            Assert.Equal("20261201000000", UnityEngine.PlayerPrefs.GetString("last_update", ""));
        }
    }
}
