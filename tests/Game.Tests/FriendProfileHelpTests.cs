/*
 * Covers the home menu's friend, profile, help and option screens, the sound button, and the
 * title's inquiry and data transfer forms. Scene starts a returning player at home and optionally
 * opens a menu scene. Popup reads the body of the system popup, and Sent returns the fields of the
 * last request of an api the run's server received. Local checks are verified by the absence of
 * the api name from run.Apis, server answers by the popup text. Stored settings are read back
 * through UnityEngine.PlayerPrefs, some of them after run.Restart().
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>Friends, profile, help and settings from the home's menu; the title's inquiry and data transfer.</summary>
    public class FriendProfileHelpTests
    {
        /// <summary>
        /// A null menu stops at home, so a test can tap a menu itself and wait for a popup instead
        /// of a scene.
        /// </summary>
        static PlayerRun Scene(string menu, string scene, params string[] variants)
        {
            // "user_device=returning" comes before the caller's variants in the list passed to
            // PlayerRun.
            var run = new PlayerRun(new[] { "user_device=returning" }.Concat(variants).ToArray());
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30");
            if (menu != null) run.Must("tap GlobalMenu." + menu, "until " + scene + " 10");
            return run;
        }

        /// <summary>
        /// Only the body text object is dumped, so the assertions match the message and not the
        /// buttons.
        /// </summary>
        static string Popup(PlayerRun run) => run.Dump("_SystemPopup/_BodyText");

        /// <summary>The fields of the last request of that api_name.</summary>
        static System.Collections.Generic.Dictionary<string, string> Sent(PlayerRun run, string api)
            => run.Server.Sent.Last(s => s["api_name"] == api);

        /// <summary>
        /// The friend_user_id and update_type_id pairs asserted in this class map each row action
        /// to a type: 1 sends a request, 2 cancels a sent one, 3 accepts, 4 rejects and 5 removes a
        /// friend. Here accepting 100005 raises the count from 2 to 3 of 30, clears the menu badge
        /// and empties the received tab.
        /// </summary>
        [Fact]
        public void J1_FriendsAndRequestsListByTabAndAnAcceptedRequestMovesToTheFriends()
        {
            using var run = Scene("OnFriend", "SCENE_FRIEND");
            var friends = run.Dump("FriendView");
            Assert.Contains("_friendNumberText text=\"<size=50>2</size>/30\"", friends);
            Assert.Contains("ハルト", friends);
            Assert.Contains("ソラ", friends);
            Assert.Contains("_friendCancelButton", friends);
            Assert.Contains("_FriendBadge", run.Dump("_GlobalMenu"));

            run.Must("tap FriendView.OnSendFriendPanelButton");
            Assert.Contains("ミナト", run.Dump("_contentsObject"));
            Assert.Contains("_friendSendCancelButton", run.Dump("_contentsObject"));

            // The left button of the confirmation declines, so no user_friend_update may be sent.
            // The same row is then accepted for real.
            run.Must("tap FriendView.OnReceiveFriendPanelButton", "tap _contentsObject/0:FriendPanel.OnFriendReceiveOK", "wait 0.5", "click _LeftButtonGroup/_LeftButton", "wait 0.5");
            Assert.DoesNotContain("user_friend_update", run.Apis);

            run.Must("tap _contentsObject/0:FriendPanel.OnFriendReceiveOK", "wait 0.5");
            Assert.Contains("フレンド承認してよろしいですか", Popup(run));
            run.Must("click _RightButtonGroup/_RightButton", "wait 1");
            // Both lookups read the same last user_friend_update request.
            Assert.Equal(("100005", "3"), (Sent(run, "user_friend_update")["friend_user_id"], Sent(run, "user_friend_update")["update_type_id"]));
            Assert.Contains("フレンドの登録をしました", Popup(run));
            Assert.DoesNotContain("_FriendBadge", run.Dump("_GlobalMenu"));
            run.Must("click _CenterButtonGroup/_CenterButton", "wait 0.5");
            Assert.Contains("該当するプレイヤーがいません", run.Dump("_emptyListMessage"));

            run.Must("tap FriendView.OnFriendPanelButton");
            Assert.Contains("<size=50>3</size>/30", run.Dump("_friendNumberText"));
            Assert.Contains("ユウキ", run.Dump("_contentsObject"));
        }

        /// <summary>
        /// Each case pairs a tab and row button with the user and type expected in the request and
        /// the popup message. Afterwards, the friends tab goes from two rows to one, while the sent
        /// and received tabs become empty.
        /// </summary>
        [Theory]
        [InlineData("OnFriendPanelButton", "OnFriendCancel", "100002", "5", "フレンドの解除をしました")]
        [InlineData("OnSendFriendPanelButton", "OnSendFriendCancel", "100004", "2", "フレンド申請を取り消しました")]
        [InlineData("OnReceiveFriendPanelButton", "OnFriendReceiveReject", "100005", "4", "フレンド申請を却下しました")]
        public void J1_EachRowButtonSendsItsUpdateTypeAndTheEntryLeavesTheTab(string tab, string button, string user, string type, string message)
        {
            using var run = Scene("OnFriend", "SCENE_FRIEND");
            run.Must("tap FriendView." + tab, "wait 0.5", "tap _contentsObject/0:FriendPanel." + button, "wait 0.5", "click _RightButtonGroup/_RightButton", "wait 1");
            Assert.Equal((user, type), (Sent(run, "user_friend_update")["friend_user_id"], Sent(run, "user_friend_update")["update_type_id"]));
            Assert.Contains(message, Popup(run));
            run.Must("click _CenterButtonGroup/_CenterButton", "wait 0.5");
            // Counts the rows by their _userNameText lines: one friend is left, and the other tabs
            // show none.
            Assert.Equal(tab == "OnFriendPanelButton" ? 1 : 0, run.Dump("_contentsObject").Split('\n').Count(l => l.Contains("_userNameText")));
        }

        /// <summary>
        /// An empty search sends nothing and keeps the player's own id 123456789 on show. An
        /// unknown code gets the not found popup. 678901234 finds ヒナタ, hides the own id and offers
        /// a send. Sending uses type 1 for 100006, after which the panel offers a cancel and the
        /// sent tab lists ヒナタ.
        /// </summary>
        [Fact]
        public void J1_SearchSendsNothingWhenEmptyFindsOnlyAKnownCodeAndSendsARequest()
        {
            using var run = Scene("OnFriend", "SCENE_FRIEND");
            run.Must("tap FriendView.OnSearchFriendPanelButton", "wait 0.5", "tap FriendView.OnSearchFriendSendApiButton", "wait 0.5");
            Assert.DoesNotContain("user_friend_search", run.Apis);
            Assert.Contains("_forSearchMyUserIDText text=\"123456789\"", run.Dump("FriendView"));

            run.Must("type _searchUserInputCode 999999999", "tap FriendView.OnSearchFriendSendApiButton", "wait 1");
            Assert.Contains("対象のプレイヤーは\\n見つかりませんでした", Popup(run));

            run.Must("click _CenterButtonGroup/_CenterButton", "wait 0.5", "type _searchUserInputCode 678901234", "tap FriendView.OnSearchFriendSendApiButton", "wait 1");
            var found = run.Dump("_searchedUserPanel");
            Assert.Contains("_userNameText text=\"ヒナタ\"", found);
            Assert.Contains("_friendSendButton", found);
            Assert.DoesNotContain("_forSearchMyUserIDText", run.Dump("FriendView"));

            run.Must("tap _searchedUserPanel:FriendPanel.OnSendFriend", "wait 0.5", "click _RightButtonGroup/_RightButton", "wait 1");
            Assert.Equal(("100006", "1"), (Sent(run, "user_friend_update")["friend_user_id"], Sent(run, "user_friend_update")["update_type_id"]));
            run.Must("click _CenterButtonGroup/_CenterButton", "wait 1");
            Assert.Contains("_friendSendCancelButton", run.Dump("_searchedUserPanel"));
            run.Must("tap FriendView.OnSendFriendPanelButton");
            Assert.Contains("ヒナタ", run.Dump("_contentsObject"));
        }

        /// <summary>
        /// Support units are placed by the slot index of their attribute. The friend's level 40
        /// unit appears in slot 6 and an HP 2800 unit in slot 0, while slot 1 has no level at all.
        /// The friend panel is gone once the detail shows.
        /// </summary>
        [Fact]
        public void J1_FriendsDetailShowsTheirSupportUnitInTheSlotOfItsAttribute()
        {
            using var run = Scene("OnFriend", "SCENE_FRIEND");
            run.Must("tap _contentsObject/0:FriendPanel.OnTapToDetail", "wait 1");
            Assert.Equal("100002", Sent(run, "user_friend_detail")["friend_user_id"]);
            Assert.Contains("_levelText text=\"40\"", run.Dump("_supportCharaObjectList[6]"));
            Assert.Contains("_hpText text=\"2800\"", run.Dump("_supportCharaObjectList[0]"));
            Assert.DoesNotContain("_levelText", run.Dump("_supportCharaObjectList[1]"));
            Assert.DoesNotContain("_friendPanel", run.Dump("FriendView"));
        }

        /// <summary>
        /// A refused friend list shows its popup, and the center button returns to SCENE_HOME.
        /// </summary>
        [Fact]
        public void FriendListThatFailsToLoadLeavesTheScreenUsableAtHome()
        {
            using var run = Scene(null, null, "user_friend=refused");
            run.Must("tap GlobalMenu.OnFriend", "wait 1.5");
            Assert.Contains("フレンド情報を取得できませんでした", Popup(run));
            run.Must("click _CenterButtonGroup/_CenterButton", "until SCENE_HOME 5");
        }

        /// <summary>
        /// The core panel's total of 350 is the free 300 plus the paid 50. A one-character name is
        /// refused on the device without a request. A two or more character name is sent as
        /// user_name and shown in the header.
        /// </summary>
        [Fact]
        public void J2_ProfileShowsThePlayerAndATooShortNameIsRefusedAGoodOneIsSaved()
        {
            using var run = Scene("OnProfile", "SCENE_PROFILE");
            var profile = run.Dump("ProfileView");
            foreach (var shown in new[] { "_userID text=\"123456789\"", "_userNameInputField input=\"アオイ\"", "_rank text=\"12\"", "_character text=\"24\"" })
                Assert.Contains(shown, profile);
            run.Must("tap ProfileView.OnShowCoreListPanel");
            // Line breaks show as backslash and n in the dump, so the expected text escapes them.
            Assert.Contains("無償：300</color>\\n<color=#FF9A00>有償：50</color>\\n合計：350", run.Dump("_coreDetailDescriptionText"));

            run.Must("tap ProfileView.OnDisableListPanel", "type _userNameInputField リ", "tap ProfileView.OnChangeUserNameButton", "wait 0.5");
            Assert.Contains("2文字以上12文字以内で\\n入力してください", Popup(run));
            Assert.DoesNotContain("user_name_update", run.Apis);

            run.Must("click _CenterButtonGroup/_CenterButton", "wait 0.5", "type _userNameInputField リクト", "tap ProfileView.OnChangeUserNameButton", "wait 1");
            Assert.Equal("リクト", Sent(run, "user_name_update")["user_name"]);
            Assert.Contains("登録が完了しました", Popup(run));
            Assert.Contains("_UserName text=\"リクト\"", run.Dump("CommonHeader"));
        }

        /// <summary>
        /// The detail of the first gacha lists its three units in order. Closing it brings back the
        /// list, including the friend gacha, without a second user_gacha_log request. Payments show
        /// their title and amount.
        /// </summary>
        [Fact]
        public void J2_GachaHistoryListsItsDrawsByGachaAndPaymentsListTheirAmounts()
        {
            using var run = Scene("OnProfile", "SCENE_PROFILE");
            run.Must("tap ProfileView.OnShowGachaListPanel", "wait 1");
            var gacha = run.Dump("_contents");
            Assert.Contains("_titleText text=\"プレミアムガチャ\"", gacha);
            Assert.Contains("_DateText text=\"2026/12/10 18:02\"", gacha);

            run.Must("tap _contents/0:ProfileHistoryPanel.DetailButton", "wait 0.5");
            Assert.Equal(new[] { "リリア", "カイ", "エリス" }, run.Dump("_contents").Split('\n').Where(l => l.Contains("_titleText")).Select(l => l.Split('"')[1]));
            run.Must("click _panelListCloseButton", "wait 0.5");
            Assert.Contains("フレンドガチャ", run.Dump("_contents"));
            Assert.Equal(1, run.Apis.Count(a => a == "user_gacha_log"));

            run.Must("tap ProfileView.OnDisableListPanel", "wait 0.5", "tap ProfileView.OnShowPaymentListPanel", "wait 1");
            var payments = run.Dump("_contents");
            Assert.Contains("_titleText text=\"ジェム×10\"", payments);
            Assert.Contains("_paymentValueText text=\"¥120\"", payments);
        }

        /// <summary>
        /// Help opens on the first group, showing its title and the group headers but not the items
        /// of the friend group. Opening the second group's bar and its fourth item shows the
        /// support text. Clicking the first bar again must leave its stamina item hidden and log no
        /// exception.
        /// </summary>
        [Fact]
        public void J3_HelpOpensTheFirstGroupAndAChosenTitleShowsItsText()
        {
            using var run = Scene("OnHelp", "SCENE_HELP");
            var help = run.Dump("HelpView");
            Assert.Contains("_helpTitleDetail text=\"クエストについて\"", help);
            Assert.Contains("_titleText text=\"フレンド\"", help);
            Assert.DoesNotContain("フレンド申請", help);

            run.Must("click _helpMainItem(Clone)/_topBar#2", "wait 0.5", "tap _helpMainItem(Clone)/_SubItem(Clone)#4:HelpSubPanel.OnTapOpenDescription");
            Assert.Contains("_helpTitleDetail text=\"サポート\"", run.Dump("HelpView"));
            Assert.Contains("フレンドのサポートユニットを借りられます。", run.Dump("_helpDetailText"));
            run.Must("wait 0.5", "click _helpMainItem(Clone)/_topBar#1");
            Assert.DoesNotContain("スタミナについて", run.Dump("_helpContents"));
            Assert.DoesNotContain("Exception", run.Output);
        }

        /// <summary>
        /// Each click toggles sound_master between 0 and 1 and swaps the button image. The defaults
        /// passed to GetInt are the opposite of the expected value, so only a stored value passes.
        /// The mute set in the mission scene still shows after a restart.
        /// </summary>
        [Fact]
        public void CommonMenusSoundButtonMutesInEachSceneWithTheHeaderAndTheNextStartKeepsIt()
        {
            using var run = Scene("OnProfile", "SCENE_PROFILE");
            run.Must("click _SoundButton");
            Assert.Equal(0, UnityEngine.PlayerPrefs.GetInt("sound_master", 1));
            Assert.Contains("raw=sound_button_off", run.Dump("_SoundButton"));
            run.Must("click _SoundButton");
            Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("sound_master", 0));
            Assert.Contains("raw=sound_button_on", run.Dump("_SoundButton"));

            run.Must("tap GlobalMenu.OnMission", "until SCENE_MISSION 10", "click _SoundButton");
            Assert.Equal(0, UnityEngine.PlayerPrefs.GetInt("sound_master", 1));
            run.Restart();
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30", "tap GlobalMenu.OnProfile", "until SCENE_PROFILE 10");
            Assert.Contains("raw=sound_button_off", run.Dump("_SoundButton"));
        }

        /// <summary>
        /// The option view opens over SCENE_HOME. Its stored values start at a BGM of 0.7 with low
        /// quality selected. The defaults passed to PlayerPrefs differ from each expected value, so
        /// closing the panel must have written 0.4, quality 3 and cut-in 0. An indented _Select
        /// child right under a button marks it as the selected one after the restart.
        /// </summary>
        [Fact]
        public void J4_SettingsAreSavedAndShownAgainAfterARestart()
        {
            using var run = Scene("OnOption", "SCENE_HOME");
            var shown = run.Dump("_OptionView");
            Assert.Contains("_BgmSlider slider=0.7", shown);
            Assert.Contains("_LowButton\n    _SelectGraphicObject", shown);

            run.Must("type _BgmSlider 0.4", "type _VoiceSlider 0.25", "tap SettingView.OnSelectHighButton", "wait 0.5", "tap SettingView.OnSelectCutInOffButton", "wait 0.5", "tap SettingView.OnCloseConfigSettingPanel");
            Assert.Equal((0.4f, 3, 0), (UnityEngine.PlayerPrefs.GetFloat("sound_bgm", 0), UnityEngine.PlayerPrefs.GetInt("quality_level", 0), UnityEngine.PlayerPrefs.GetInt("battle_cutin", 1)));
            Assert.DoesNotContain("_OptionView", run.Dump("_GlobalMenu"));

            run.Restart();
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30", "tap GlobalMenu.OnOption", "wait 1");
            shown = run.Dump("_OptionView");
            foreach (var s in new[] { "_BgmSlider slider=0.4", "_SESlider slider=0.7", "_VoiceSlider slider=0.25", "_HighButton\n    _SelectGraphicObject", "_cutInOffButton\n    _SelectCutInObject" })
                Assert.Contains(s, shown);
        }

        /// <summary>
        /// A mail alone is refused after confirmation, and nothing is sent. Choosing the opinion
        /// kind fills the reply field with a default. The final request carries the chosen kind,
        /// the reply choice, the mail and the body, and the answer popup repeats the mail.
        /// </summary>
        [Fact]
        public void J5_InquiryNeedsAMailAndABodyThenSendsTheChosenKindsAndShowsTheAnswer()
        {
            using var run = new PlayerRun();
            run.Must("wait 3", "tap StartButton.OnClick", "wait 1", "tap StartView.OnInquiryViewOpen", "type _MailInput aoi@example.com",
                "tap InquiryView.OnInquiryConfirm", "wait 0.5", "click _RightButtonGroup/_RightButton", "wait 0.5");
            Assert.Contains("入力内容に問題あるため送信できません", Popup(run));
            Assert.DoesNotContain("user_inquiry", run.Apis);

            run.Must("click _CenterButtonGroup/_CenterButton", "wait 0.5", "type _InquiryDropDwon ご意見・ご要望");
            Assert.Contains("_ReplyInput text=\"返信不要\"", run.Dump("_InquiryView"));
            run.Must("type _ReplyDropDwon 返信を希望する", "type _BodyTextInput ログインできません", "tap InquiryView.OnInquiryConfirm", "wait 0.5", "click _RightButtonGroup/_RightButton", "wait 1");
            var sent = Sent(run, "user_inquiry");
            Assert.Equal(("ご意見・ご要望", "返信を希望する", "aoi@example.com", "ログインできません"), (sent["inquiry_title"], sent["reply"], sent["mail"], sent["body_text"]));
            Assert.Contains("お問い合わせを受け付けました\\naoi@example.com 宛てにご連絡いたします", Popup(run));
            run.Must("click _CenterButtonGroup/_CenterButton", "wait 0.5");
            Assert.DoesNotContain("_InquiryView", run.Dump("_StartView"));
        }

        /// <summary>
        /// The transfer id shows at once with an unregistered placeholder. "abc" has three
        /// characters and is refused locally. "k3m9" is sent as pass, and the placeholder then
        /// reads as registered.
        /// </summary>
        [Fact]
        public void J6_TransferIdIsShownAndOnlyAFourCharacterPasswordIsSent()
        {
            using var run = new PlayerRun();
            run.Must("wait 3", "tap StartView.OnDataCopyViewOpen", "wait 0.5", "tap DataCopyGroupView.OnDataCopyInfoView", "wait 1");
            Assert.Contains("_TrancefarId text=\"TR4K9Q2M\"", run.Dump("_DataCopyInfoView"));
            Assert.Contains("_Placeholder text=\"未登録\"", run.Dump("_DataCopyInfoView"));

            run.Must("type _DataCopyInfoView/_PassInput abc", "tap DataCopyInfoView.OnDataPassConfirm", "wait 0.5", "click _RightButtonGroup/_RightButton", "wait 0.5");
            Assert.Contains("パスワードは4文字の英数字で\\n入力してください", Popup(run));
            Assert.DoesNotContain("user_data_pass", run.Apis);

            run.Must("click _CenterButtonGroup/_CenterButton", "wait 0.5", "type _DataCopyInfoView/_PassInput k3m9", "tap DataCopyInfoView.OnDataPassConfirm", "wait 0.5", "click _RightButtonGroup/_RightButton", "wait 1");
            Assert.Equal("k3m9", Sent(run, "user_data_pass")["pass"]);
            Assert.Contains("必ずメモをして大切に保管してください", Popup(run));
            Assert.Contains("_Placeholder text=\"登録済み\"", run.Dump("_DataCopyInfoView"));
        }

        /// <summary>
        /// The four-character id is refused before any user_data_copy request. A full id with a
        /// wrong password reaches the server, which refuses it, and common_user_id stays unset. The
        /// right password stores user id 100007 and closes the transfer views.
        /// </summary>
        [Fact]
        public void J6_AnotherDevicesIdAndPasswordMoveItsUserIdHere()
        {
            using var run = new PlayerRun();
            run.Must("wait 3", "tap StartView.OnDataCopyViewOpen", "wait 0.5", "tap DataCopyGroupView.OnDataCopyView", "wait 0.5",
                "type _TrancefarIdInput XC7P", "type _DataCopyView/_PassInput a1b2", "tap DataCopyView.OnDataCopyConfirm", "wait 0.5", "click _RightButtonGroup/_RightButton", "wait 0.5");
            Assert.Contains("引き継ぎコードまたはパスワードの入力をご確認ください", Popup(run));
            Assert.DoesNotContain("user_data_copy", run.Apis);

            run.Must("click _CenterButtonGroup/_CenterButton", "wait 0.5", "type _TrancefarIdInput XC7P3N8W", "type _DataCopyView/_PassInput zzzz", "tap DataCopyView.OnDataCopyConfirm", "wait 0.5", "click _RightButtonGroup/_RightButton", "wait 1");
            Assert.Contains("引き継ぎコードまたはパスワードが正しくありません", Popup(run));
            Assert.Equal("", UnityEngine.PlayerPrefs.GetString("common_user_id", ""));

            run.Must("click _CenterButtonGroup/_CenterButton", "wait 0.5", "type _DataCopyView/_PassInput a1b2", "tap DataCopyView.OnDataCopyConfirm", "wait 0.5", "click _RightButtonGroup/_RightButton", "wait 1");
            Assert.Equal(("XC7P3N8W", "a1b2"), (Sent(run, "user_data_copy")["trancefar_id"], Sent(run, "user_data_copy")["pass"]));
            Assert.Contains("引き継ぎが完了しました", Popup(run));
            Assert.Equal("100007", UnityEngine.PlayerPrefs.GetString("common_user_id", ""));
            run.Must("click _CenterButtonGroup/_CenterButton", "wait 0.5");
            Assert.DoesNotContain("_DataCopyGroupView", run.Dump("_StartView"));
        }

        /// <summary>
        /// Issues password k3m9 here. It then sets STANDIN_DATA to an "other" subfolder of the
        /// run's data folder and restarts. Transferring with this account's id TR4K9Q2M fails with
        /// a wrong password and succeeds with k3m9. Starting then reaches home as user 100001
        /// without sending a tutorial update.
        /// </summary>
        [Fact]
        public void J7_PasswordIssuedHereMovesTheAccountToAnotherDevice()
        {
            using var run = new PlayerRun();
            run.Must("wait 3", "tap StartView.OnDataCopyViewOpen", "wait 0.5", "tap DataCopyGroupView.OnDataCopyInfoView", "wait 1",
                "type _DataCopyInfoView/_PassInput k3m9", "tap DataCopyInfoView.OnDataPassConfirm", "wait 0.5", "click _RightButtonGroup/_RightButton", "wait 1");
            System.Environment.SetEnvironmentVariable("STANDIN_DATA", System.IO.Path.Combine(run.DataFolder, "other"));
            run.Restart();
            run.Must("wait 3", "tap StartView.OnDataCopyViewOpen", "wait 0.5", "tap DataCopyGroupView.OnDataCopyView", "wait 0.5", "type _TrancefarIdInput TR4K9Q2M",
                "type _DataCopyView/_PassInput zzzz", "tap DataCopyView.OnDataCopyConfirm", "wait 0.5", "click _RightButtonGroup/_RightButton", "wait 1");
            Assert.Contains("正しくありません", Popup(run));
            run.Must("click _CenterButtonGroup/_CenterButton", "wait 0.5", "type _DataCopyView/_PassInput k3m9", "tap DataCopyView.OnDataCopyConfirm", "wait 0.5", "click _RightButtonGroup/_RightButton", "wait 1");
            Assert.Contains("引き継ぎが完了しました", Popup(run));

            run.Must("click _CenterButtonGroup/_CenterButton", "wait 0.5", "tap StartButton.OnClick", "until SCENE_HOME 30");
            Assert.DoesNotContain("user_tutorial_update", run.Apis);
            Assert.Equal("100001", UnityEngine.PlayerPrefs.GetString("common_user_id", ""));
        }
    }
}
