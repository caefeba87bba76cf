/*
 * Checks sign-in through the Torvatra handlers on the title and on the name entry view. A
 * successful sign-in sends user_device with the viewer id the platform returns and keeps that id
 * in PlayerPrefs. A refused sign-in sends nothing and leaves the start button usable.
 */
using System;
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>The platform SDK: sign-in from the title through the platform account.</summary>
    public class PlatformSdkTests
    {
        [Fact]
        public void J1_SignInSendsTheDeviceWithThePlatformViewerIdThenGoesOn()
        {
            using var run = new PlayerRun();
            run.Must("wait 3", "tap StartSceneManager.OnTorvatraLogin", "wait 1");
            Assert.Contains("_TermsGroup", run.Dump("_DataEntryView"));
            // Reads the last user_device body the server received, so any earlier device request
            // is ignored.
            var device = run.Server.Sent.Last(s => s["api_name"] == "user_device");
            Assert.Equal("TORVATRA-1001", device["viewer_id"]);
            Assert.Equal("TORVATRA-1001", UnityEngine.PlayerPrefs.GetString("ViewerId", ""));
            // The second tap comes after the terms appear and carries the run on to
            // SCENE_DOWNLOAD.
            run.Must("wait 0.5", "tap StartSceneManager.OnTorvatraLogin", "until SCENE_DOWNLOAD 20");
        }

        [Fact]
        public void J2_RefusedSignInShowsItsPopupAndTheTitleStaysUsable()
        {
            // The variable is set before the run is built and cleared in finally; tests run one at
            // a time because of the assembly attribute, so no other test sees it.
            Environment.SetEnvironmentVariable("STANDIN_SIGNIN", "fail");
            try
            {
                using var run = new PlayerRun();
                run.Must("wait 3", "tap StartSceneManager.OnTorvatraLogin", "wait 1");
                Assert.Contains("DMMのログインに失敗しました", run.Dump("_SystemPopup"));
                Assert.Empty(run.Apis);
                // The failure popup offers only its centre button.
                Assert.DoesNotContain("_RightButton", run.Dump("_SystemPopup"));
                run.Must("click _CenterButtonGroup/_CenterButton", "wait 0.5");
                Assert.Contains("_StartButton button=on", run.Dump("_StartView"));
            }
            finally { Environment.SetEnvironmentVariable("STANDIN_SIGNIN", null); }
        }

        [Fact]
        public void J3_NameEntrySignInTakesTheSameWay()
        {
            using var run = new PlayerRun();
            run.Must("wait 3", "tap StartButton.OnClick", "wait 1", "tap StartDataEntryView.TorvatraLoginConfirm", "tap StartDataEntryView.OnTorvatraLogin", "wait 1");
            var devices = run.Server.Sent.Where(s => s["api_name"] == "user_device").ToList();
            Assert.Equal(2, devices.Count);
            // The first request comes from the plain start button with an empty viewer id; only
            // the second, after the platform sign-in, carries the platform id.
            Assert.Equal("", devices[0]["viewer_id"]);
            Assert.Equal("TORVATRA-1001", devices[1]["viewer_id"]);
        }
    }
}
