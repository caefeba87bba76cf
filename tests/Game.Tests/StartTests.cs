using System.IO;
using System.Linq;
using StandIn;
using Xunit;

namespace Game.Tests
{
    /// <summary>SCENE_START: the title, device log-in, name entry, refusals and the side menu.</summary>
    public class StartTests
    {
        [Fact]
        public void J1_TitleShowsVersionAndTurnsTheStartButtonOnAfterTheFade()
        {
            using var run = new PlayerRun();
            Assert.Contains("_StartButton button=off", run.Run("frames 1", "dump _StartView"));
            var title = run.Must("wait 3", "dump _StartView");
            Assert.Contains("_Version text=\"1.0.0\"", title);
            Assert.Contains("_StartButton button=on", title);
        }

        [Fact]
        public void J2_NewPlayerAgreesToTheTermsEntersANameAndMovesToTheDownload()
        {
            using var run = new PlayerRun();
            run.Must("wait 3", "tap StartButton.OnClick", "wait 1");
            Assert.Equal(new[] { "user_device" }, run.Apis);
            Assert.Contains("_TermsGroup", run.Dump("_DataEntryView"));

            var entry = run.Must("tap StartDataEntryView.OnTermsAgree", "dump _DataEntryView");
            var offered = entry.Split('"')[1];
            Assert.Contains(offered, new[] { "アオイ", "ハルト", "ソラ", "ミナト", "ユウキ", "ヒナタ" });

            var popup = run.Must("type _NameInput ア", "wait 0.5", "tap StartDataEntryView.OnEntry", "wait 0.5", "dump _SystemPopup");
            Assert.Contains("2文字以上12文字以内で\\n入力してください", popup);
            Assert.Single(run.Apis);

            run.Must("click _SystemPopup/_CenterButton", "wait 0.5", "type _NameInput アオイ", "tap StartDataEntryView.OnEntry", "until SCENE_DOWNLOAD 20");
            Assert.Equal(new[] { "user_device", "user_tutorial_update", "contents_download" }, run.Apis);
            Assert.Equal("アオイ", run.Server.State.UserName);
        }

        [Fact]
        public void J3_ReturningPlayerGoesStraightToTheDownloadAndKeepsTheUserId()
        {
            using var run = new PlayerRun("user_device=returning");
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_DOWNLOAD 20");
            Assert.DoesNotContain("user_tutorial_update", run.Apis);
            Assert.Equal("100001", UnityEngine.PlayerPrefs.GetString("common_user_id", ""));
        }

        [Fact]
        public void J4_ServerRefusalShowsItsMessageAndTheTitleStaysUsable()
        {
            using var run = new PlayerRun("user_device=refused");
            run.Must("wait 3", "tap StartButton.OnClick", "wait 1");
            Assert.Contains("この端末は登録できません", run.Dump("_SystemPopup"));
            run.Must("click _SystemPopup/_CenterButton", "wait 0.5");
            Assert.DoesNotContain("_LoadingGroup", run.Dump("CommonLoading"));

            run.Server.Variants["user_device"] = "";
            run.Must("tap StartButton.OnClick", "wait 1");
            Assert.Equal(2, run.Apis.Length);
            Assert.Contains("_TermsGroup", run.Dump("_DataEntryView"));
        }

        [Fact]
        public void J4_MaintenanceShowsItsPopupAndItsOkLeavesTheTitleOn()
        {
            using var run = new PlayerRun("user_device=maintenance");
            run.Must("wait 3", "tap StartButton.OnClick", "wait 1");
            Assert.Contains("ただいまメンテナンス中です", run.Dump("_SystemPopup"));
            run.Must("click _SystemPopup/_CenterButton", "until SCENE_START 5");
            Assert.DoesNotContain("_SystemPopup", run.Dump("CommonLoading"));
        }

        [Fact]
        public void RequestThatCannotReachTheServerIsSentTwiceThenShowsTheFailurePopup()
        {
            using var run = new PlayerRun();
            run.Server.Dispose();
            run.Must("wait 3", "tap StartButton.OnClick", "wait 1");
            Assert.Contains("データの取得に失敗しました", run.Dump("_SystemPopup"));
            Assert.Equal(2, run.Output.Split('\n').Count(l => l.Contains("Request Finished with Error")));
        }

        [Fact]
        public void J5_SideMenuFlipsTheSoundAndClearsTheCache()
        {
            using var run = new PlayerRun();
            var unitFolder = Path.Combine(run.DataFolder, "persistent", "10");
            Directory.CreateDirectory(unitFolder);
            File.WriteAllText(Path.Combine(unitFolder, "a.png"), "");

            run.Must("wait 3", "tap StartView.OnSound");
            Assert.Equal(0, UnityEngine.PlayerPrefs.GetInt("sound_master", 1));
            run.Must("wait 0.5", "tap StartView.OnSound");
            Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("sound_master", 0));

            run.Must("wait 0.5", "tap StartView.OnCacheClearConfirm", "wait 0.5", "click _SystemPopup/_RightButton", "wait 0.5");
            Assert.False(Directory.Exists(unitFolder));
            Assert.Contains("キャッシュファイルが削除されました", run.Dump("_SystemPopup"));
        }
    }
}
