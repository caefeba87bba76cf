/*
 * Drives the collection scene end to end through a PlayerRun harness, clicking and tapping scene
 * objects and reading text dumps of the scene tree. Enter brings a returning player from the title
 * through the home into the collection. Texts pulls quoted field values out of a dump, and Units
 * keeps only non-empty unit names. PlayToEnd confirms a replay popup, records the story's first
 * line and taps through to the return. Each test uses its own run, disposed by using, and checks
 * API calls, grid contents, greyed entries, saved filter prefs, story replays and a
 * refused-collection popup.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    /// <summary>SCENE_COLLECTION: the unit, weapon and item grids, the story lists and a story's replay.</summary>
    public class CollectionTests
    {
        /// <summary>A returning player from the title through the home into the collection.</summary>
        static PlayerRun Enter(params string[] variants)
        {
            // The returning-device variant is appended after the caller's variants, so Enter("x")
            // starts a run with "x" and then "user_device=returning".
            var run = new PlayerRun(variants.Append("user_device=returning").ToArray());
            // The steps run in order: the collection menu is tapped only after the home scene has
            // appeared, and Enter returns only once the collection scene is up.
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30", "tap GlobalMenu.OnCollection", "until SCENE_COLLECTION 20");
            return run;
        }

        /// <summary>The texts of the named field in a dump, in order.</summary>
        static string[] Texts(string dump, string field)
            => Regex.Matches(dump, "\\b" + field + " text=\"([^\"]*)\"").Select(m => m.Groups[1].Value).ToArray();

        /// <summary>The unit grid's names (the other unit views of the scene show none before a choice).</summary>
        static string[] Units(PlayerRun run) => Texts(run.Dump("SCENE_COLLECTION"), "unit_name").Where(t => t.Length > 0).ToArray();

        /// <summary>OK on the replay popup plays the story; taps through its lines to its end, back in
        /// the collection. Returns its first line.</summary>
        static string PlayToEnd(PlayerRun run, int taps)
        {
            run.Must("click _RightButtonGroup/_RightButton", "until SCENE_STORY 20", "wait 1");
            // Split('"')[1] takes the first quoted value in the message dump, which is the line of
            // story text shown after the one-second wait.
            var first = run.Dump("_textTransform/message").Split('"')[1];
            // The tap count has to cover the story's remaining lines, or the until step below
            // waits for a collection scene that never comes back.
            for (int i = 0; i < taps; i++) run.Must("tap StoryViewManager.TapOneStep", "wait 1");
            run.Must("until SCENE_COLLECTION 20");
            return first;
        }

        [Fact]
        public void J1_UnitGridGreysTheUncollectedAndAChoiceShowsItsDetails()
        {
            using var run = Enter();
            // The order matters: the collection data request comes last, after device, download
            // and home.
            Assert.Equal(new[] { "user_device", "contents_download", "user_home", "user_collection" }, run.Apis);
            Assert.Equal(new[] { "アオイ", "ハルト", "ミナト", "ユウキ", "ソラ" }, Units(run));
            // Index 3 of the grid is the fourth unit, ユウキ, which the fixture marks as not
            // acquired; index 0 has no material override.
            Assert.Contains("material=NotAcquiredItem", run.Dump("unitItemViewCtrl/3/image"));
            Assert.DoesNotContain("material=", run.Dump("unitItemViewCtrl/0/image"));

            run.Must("click unitItemViewCtrl/2/toggle");
            Assert.Equal("ミナト", Texts(run.Dump("detailPage/parameter"), "unit_name").Single());
            // Choosing a unit opens the detail page, and no separate unitPage object exists.
            Assert.Null(run.Host.Find("unitPage"));
        }

        [Fact]
        public void J1_SavedFilterAppliesUntilTheSceneIsEnteredAgain()
        {
            using var run = Enter();
            // Toggle index 4 of the rarity list is the fifth entry, and the prefs check below
            // finds it saved under key "5".
            run.Must("tap CollectionSceneUnitController.OpenFilterDialog", "click UnitFilterController/filterController/togglerRaityList[4]",
                "tap UnitFilterController/filterController:FilterController.Submit");
            Assert.Equal(new[] { "アオイ", "ユウキ" }, Units(run));
            Assert.Contains("\"5\":true", UnityEngine.PlayerPrefs.GetString("CollectionChara", ""));

            // After re-entering, all five units show again even though the prefs still hold the
            // filter.
            run.Must("wait 0.5", "tap GlobalMenu.OnCollection", "until SCENE_COLLECTION 20");
            Assert.Equal(5, Units(run).Length);
        }

        [Fact]
        public void J1_WeaponAndItemPagesListTheirEntriesAndShowTheChosenOne()
        {
            using var run = Enter();
            run.Must("click gearPageToggle");
            var weapons = run.Dump("weaponItemViewCtrl");
            Assert.Equal(new[] { "フレイムソード", "ウィンドボウ", "アイアンランス", "ブロンズソード" }, Texts(weapons, "name"));
            // Two of the four weapons carry the not-acquired material.
            Assert.Equal(2, Regex.Matches(weapons, "material=NotAcquiredItem").Count);
            run.Must("click weaponItemViewCtrl/2/toggle");
            Assert.Equal("アイアンランス", Texts(run.Dump("weaponView"), "name").Single());
            Assert.Null(run.Host.Find("weaponPage"));

            run.Must("click itemPageToggle");
            var items = run.Dump("listItemViewCtrl");
            Assert.Equal(new[] { "強化石（小）", "強化石（中）", "強化石（大）" }, Texts(items, "item_name"));
            // The third item's count text is empty, and Texts keeps it as "", so the array still
            // lines up with the three names.
            Assert.Equal(new[] { "× 12", "× 5", "" }, Texts(items, "item_count"));
            run.Must("click listItemViewCtrl/1");
            Assert.Equal("× 5", Texts(run.Dump("itemView"), "item_count").Single());
        }

        [Fact]
        public void J2_StoryPageListsMainCharacterAndEventStories()
        {
            using var run = Enter();
            run.Must("click storyPageToggle");
            Assert.Equal(new[] { "第1話 旅立ち", "第2話 森の出会い", "第3話 王都へ" }, Texts(run.Dump("itemRoot"), "storyName"));

            run.Must("click charaStoryToggle");
            Assert.Equal(new[] { "アオイ", "ハルト" }, Texts(run.Dump("unitItemViewCtrl"), "unit_name"));
            run.Must("click unitItemViewCtrl/0/toggle");
            var chara = run.Dump("characterStoryListRoot");
            Assert.Equal(new[] { "アオイ 第2話", "アオイ 第1話" }, Texts(chara, "storyName"));
            // Only one arrow marker appears in this unit's two-story list.
            Assert.Single(Regex.Matches(chara, "arrow"));

            run.Must("click eventStoryToggle");
            Assert.Equal(new[] { "雪原の試練", "星降る夜の祭典" }, Texts(run.Dump("eventListRoot"), "text"));
            run.Must("click eventListRoot/itemPrefabEventBanner(Clone)");
            Assert.Equal(new[] { "雪原の試練 第1話" }, Texts(run.Dump("eventStoryListRoot"), "storyName"));
        }

        [Fact]
        public void J3_ReplayAsksThenPlaysTheStoryToItsEndAndTheStoryPageComesBack()
        {
            using var run = Enter();
            run.Must("click storyPageToggle", "click itemRoot/itemPrefab(Clone)");
            Assert.Contains("第1話 旅立ちを再生します", run.Dump("_SystemPopup"));
            // The left button cancels the replay, so no user_story request is sent.
            run.Must("click _LeftButtonGroup/_LeftButton", "wait 1");
            Assert.DoesNotContain("user_story", run.Apis);

            run.Must("click itemRoot/itemPrefab(Clone)");
            Assert.Equal("旅立ちの朝が来た。", PlayToEnd(run, 2));
            // Last picks the most recent user_story request, in case earlier ones were sent.
            Assert.Equal("1001", run.Server.Sent.Last(r => r["api_name"] == "user_story")["story_id"]);
            // After the story ends, the collection comes back on the story page with its three
            // stories listed.
            Assert.Contains("storyPageToggle toggle=on", run.Dump("SCENE_COLLECTION"));
            Assert.Equal(3, Texts(run.Dump("itemRoot"), "storyName").Length);
        }

        [Fact]
        public void CharacterStoryDownloadsItsFileAndItsEndReopensThatUnitsStories()
        {
            using var run = Enter();
            run.Must("click storyPageToggle", "click charaStoryToggle", "click unitItemViewCtrl/0/toggle", "click characterStoryListRoot/itemPrefab(Clone)");
            Assert.Equal("アオイはアオイに礼を言った。", PlayToEnd(run, 1));
            // Fetched lists the paths the run downloaded, and one of them must begin with
            // "07/2002/".
            Assert.Contains(run.Fetched, f => f.StartsWith("07/2002/"));
            Assert.Contains("charaStoryToggle toggle=on", run.Dump("SCENE_COLLECTION"));
            Assert.Equal(new[] { "アオイ 第2話", "アオイ 第1話" }, Texts(run.Dump("characterStoryListRoot"), "storyName"));
        }

        [Fact]
        public void CharacterStoryDownloadsWhereTheDecimalSeparatorIsAComma()
        {
            // The culture is switched to one whose decimal separator is a comma and restored in
            // finally, so later tests keep the original culture.
            var culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                using var run = Enter();
                run.Must("click storyPageToggle", "click charaStoryToggle", "click unitItemViewCtrl/0/toggle", "click characterStoryListRoot/itemPrefab(Clone)");
                Assert.Equal("アオイはアオイに礼を言った。", PlayToEnd(run, 1));
            }
            finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public void RefusedCollectionShowsTheServersMessageAndTheHomeStays()
        {
            // The run is built directly rather than through Enter, because the refused collection
            // never reaches the collection scene and the test waits a fixed two seconds instead.
            using var run = new PlayerRun("user_device=returning", "user_collection=refused");
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30", "tap GlobalMenu.OnCollection", "wait 2");
            Assert.Contains("コレクション情報を取得できませんでした", run.Dump("_SystemPopup"));
            // Closing the popup with the centre button must leave the player on the home scene
            // within five seconds.
            run.Must("click _CenterButtonGroup/_CenterButton", "until SCENE_HOME 5");
        }
    }
}
