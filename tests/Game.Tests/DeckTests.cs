/*
 * Drives the deck scene through scripted PlayerRun commands and checks it three ways: the text
 * dumps of on-screen objects, the deck lists the run's server has saved, and the api names the
 * client has sent. OpenDeck brings a returning player from the title into SCENE_DECK. Text, Slots
 * and Cell parse dump output into values or click commands, Kept reads the server's saved deck,
 * and Shown tests whether an object is active. Each test owns one run and disposes it through
 * using. Within a test the steps build on each other, so later assertions expect the party or
 * storage state that the earlier edits left.
 */
using System.Linq;
using Xunit;

namespace Game.Tests
{
    /// <summary>SCENE_DECK: parties, units and weapons in a deck, reset and auto formation.</summary>
    public class DeckTests
    {
        /// <summary>A returning player from the title into the deck scene.</summary>
        static PlayerRun OpenDeck(params string[] variants)
        {
            // The caller's variants come first and "user_device=returning" is appended. For
            // example, OpenDeck("user_deck_unit_edit=refused") starts a returning player whose
            // unit edits the server refuses.
            var run = new PlayerRun(variants.Append("user_device=returning").ToArray());
            // Each menu tap is preceded by an until step for the scene before it, so the party
            // menu is only tapped once SCENE_HOME is up.
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30", "tap GlobalMenu.OnParty", "until SCENE_DECK 30");
            return run;
        }

        /// <summary>
        /// Takes the first double-quoted value in the dump. A dump reading partyNumText text="1"
        /// splits on quotes into the prefix, 1 and the rest, so the method returns "1". If the dump
        /// has no quote, indexing [1] throws.
        /// </summary>
        static string Text(PlayerRun run, string path) => run.Dump(path).Split('"')[1];

        /// <summary>The names the filled unit slots show.</summary>
        static string[] Slots(PlayerRun run) => run.Dump("deckViewController").Split("  items[").Skip(1)
            .Where(b => b.Contains("toggle toggle=")).Select(b => b.Split("unit_name text=\"")[1].Split('"')[0]).ToArray();

        /// <summary>The toggle of the cell of a grid (unitItemViewCtrl, weaponItemViewCtrl) that shows a name.</summary>
        static string Cell(PlayerRun run, string grid, string name)
        {
            // Holds the name of the most recent direct child of the grid, so that a deeper line
            // showing the name can be mapped back to the cell that owns it.
            string cell = null;
            foreach (var line in run.Dump(grid).Split('\n'))
            {
                // A line with exactly two leading spaces is a direct child of the grid in the
                // dump. Deeper lines have three or more spaces and leave the current cell
                // unchanged.
                if (line.StartsWith("  ") && !line.StartsWith("   ")) cell = line.Trim();
                // The first line showing the name returns a click on the toggle of the cell seen
                // last. If that cell's line was C, the result is "click <grid>/C/toggle".
                if (line.Contains("name text=\"" + name + "\"")) return "click " + grid + "/" + cell + "/toggle";
            }
            // When no cell shows the name, the returned command's path carries the missing name,
            // so the name appears in whatever the run reports when it executes that command.
            return "click no cell showing " + name;
        }

        /// <summary>The ids of a party's units (storage null) or of one of its weapon storages, as the server keeps them.</summary>
        static string[] Kept(PlayerRun run, int party, int? storage = null)
        {
            // Parties are indexed from 0 in the saved deck_list, so party 0 is the one the scene
            // shows as "1".
            var deck = run.Server.State.Saved["deck_list"][party];
            // With no storage, the method reads unit_id from each entry of unit_list. Otherwise it
            // reads user_weapon_id from the weapon_list of that weapon storage. Both are returned
            // as strings in the server's order.
            return storage == null ? deck["unit_list"].AsArray().Select(u => u["unit_id"].ToString()).ToArray()
                : deck["weapon_deck_list"][storage.Value]["weapon_list"].AsArray().Select(w => w["user_weapon_id"].ToString()).ToArray();
        }

        /// <summary>
        /// Any dump output other than the "no active object" answer counts as shown, including an
        /// error of another kind.
        /// </summary>
        static bool Shown(PlayerRun run, string path) => !run.Run("dump " + path).Contains("no active object");

        /// <summary>
        /// J1 shows that the party index wraps around. Starting on 1, +1 gives 2, and two steps of
        /// -1 go 2 to 1 to 3. The deck menu then reopens on that last party, 3. Closing the
        /// tutorial stores tutorial_party = 1, and the tutorial stays hidden on the second visit.
        /// </summary>
        [Fact]
        public void J1_OpensOnThePartyLastChosenWithItsUnitsWeaponsAndTotals()
        {
            using var run = OpenDeck();
            Assert.Equal("1", Text(run, "partyNumText"));
            Assert.Equal(new[] { "アオイ", "ハルト", "ソラ", "ミナト", "ユウキ" }, Slots(run));
            Assert.Equal("ゲイルボウ", Text(run, "deckType2[0]/Weapon/name"));
            Assert.Equal(("1950", "1550"), (Text(run, "totalHpText"), Text(run, "totalAtkText")));
            run.Must("tap tutorialParent/tutorialPrefab(Clone):TutorialViewController.Close");
            Assert.Equal(1, UnityEngine.PlayerPrefs.GetInt("tutorial_party", 0));

            // Party 2 holds only two units, so its total HP drops from 1950 to 750.
            run.Must("tap DeckSceneManager.CurrentDeckChange 1");
            Assert.Equal(("2", "750"), (Text(run, "partyNumText"), Text(run, "totalHpText")));
            Assert.Equal(new[] { "ミナト", "ユウキ" }, Slots(run));
            run.Must("tap DeckSceneManager.CurrentDeckChange -1", "tap DeckSceneManager.CurrentDeckChange -1");
            Assert.Equal(new[] { "ヒナタ" }, Slots(run));

            run.Must("tap GlobalMenu.OnParty", "until SCENE_DECK 30");
            Assert.Equal("3", Text(run, "partyNumText"));
            Assert.False(Shown(run, "tutorialPrefab(Clone)"));
        }

        /// <summary>
        /// J2 covers both ways a chosen unit lands in a slot. ヒナタ, who is not in the party,
        /// overwrites ハルト in slot 1. ソラ, already in slot 2, swaps with アオイ in slot 0. Ejecting slot
        /// 1 then leaves four ids, which maps ソラ to 100301, アオイ to 100101, ミナト to 100401 and ユウキ to
        /// 100501. The reset keeps only the leader, 100301.
        /// </summary>
        [Fact]
        public void J2_ChosenUnitsOverwriteOrSwapEjectNeedsTwoAndTheResetKeepsTheLeader()
        {
            using var run = OpenDeck();
            // The argument is the slot index that the list opens for, 0 being the leader.
            run.Must("tap DeckView.OnOpneListView 1");
            // Eject is offered here because the party still has five units.
            Assert.True(Shown(run, "unitListController/ejectButton"));
            run.Must(Cell(run, "unitItemViewCtrl", "ヒナタ"), "tap DeckSceneManager.SetUnit", "wait 1");
            Assert.Equal("user_deck_unit_edit", run.Apis.Last());
            Assert.Equal(new[] { "アオイ", "ヒナタ", "ソラ", "ミナト", "ユウキ" }, Slots(run));

            run.Must("tap DeckView.OnOpneListView 0");
            run.Must(Cell(run, "unitItemViewCtrl", "ソラ"), "tap DeckSceneManager.SetUnit", "wait 1");
            Assert.Equal(new[] { "ソラ", "ヒナタ", "アオイ", "ミナト", "ユウキ" }, Slots(run));
            // Opening slot 1 and ejecting at once removes ヒナタ without choosing anything. The saved
            // order closes the gap.
            run.Must("tap DeckView.OnOpneListView 1", "tap DeckSceneManager.EjectUnit", "wait 1");
            Assert.Equal(new[] { "100301", "100101", "100401", "100501" }, Kept(run, 0));

            // Reset asks first. Only the right button of the popup confirms it.
            run.Must("tap DeckView.OnResetSetting", "wait 0.5");
            Assert.Contains("先頭のキャラクター以外を", run.Dump("_SystemPopup"));
            run.Must("click _RightButtonGroup/_RightButton", "wait 1");
            Assert.Equal(new[] { "ソラ" }, Slots(run));
            Assert.Equal(new[] { "100301" }, Kept(run, 0));

            Assert.False(Shown(run, "items[1]/Unit"));
            run.Must("tap DeckView.OnOpneListView 0");
            Assert.False(Shown(run, "unitListController/ejectButton") || Shown(run, "unitListController/setButton"));
            run.Must("click CommonMenuView/_BackButton");
            Assert.True(Shown(run, "deckViewController") && !Shown(run, "unitListController"));
        }

        /// <summary>
        /// J3 sets, ejects and resets weapons. Setting into an empty slot sends
        /// user_deck_weapon_edit_all, while ejecting sends user_deck_weapon_edit. The server's
        /// storages show each result, and the weapon reset empties all three storages and brings
        /// both totals to 0.
        /// </summary>
        [Fact]
        public void J3_WeaponsAreSetEjectedAndResetAndTheDeckShowsThem()
        {
            using var run = OpenDeck();
            // The argument to SelectWeaponDeck picks the storage (2 here) and the argument to
            // OnOpneListView picks the slot (0). Eject is not offered because that slot is empty.
            run.Must("tap DeckSceneManager.SelectWeaponDeck 2", "tap DeckWeaponView.OnOpneListView 0");
            run.Must(Cell(run, "weaponItemViewCtrl", "ライトスピア"));
            Assert.False(Shown(run, "weaponListController/ejectButton"));
            run.Must("tap DeckSceneManager.SetWeapon", "wait 1");
            Assert.Equal("user_deck_weapon_edit_all", run.Apis.Last());
            // Storage 2 now holds only weapon id 5, and total HP goes from 1950 to 2700 once the
            // deck shows it again.
            Assert.Equal(new[] { "5" }, Kept(run, 0, 2));
            Assert.True(Shown(run, "weaponSetFinishWindow"));
            run.Must("click weaponSetFinishWindow");
            Assert.False(Shown(run, "weaponSetFinishWindow"));

            run.Must("click CommonMenuView/_BackButton");
            Assert.True(Shown(run, "deckWeaponViewController") && !Shown(run, "weaponListController"));
            Assert.Equal(("ライトスピア", "2700"), (Text(run, "deckType3[0]/Weapon/name"), Text(run, "totalHpText")));
            run.Must("tap DeckSceneManager.SelectWeaponDeck 0", "tap DeckWeaponView.OnOpneListView 1");
            Assert.True(Shown(run, "weaponListController/ejectButton"));
            // Slot 1 of storage 0 held a weapon, so eject is offered. Afterwards storage 0 keeps
            // only weapon 1.
            run.Must("tap DeckSceneManager.EjectWeapon", "wait 1", "click CommonMenuView/_BackButton");
            Assert.Equal("user_deck_weapon_edit", run.Apis.Last());
            Assert.Equal(new[] { "1" }, Kept(run, 0, 0));
            Assert.False(Shown(run, "deckType1[1]/Weapon"));

            // The list is opened and closed before the reset, so the reset is issued from the deck
            // weapon view after a trip through the list.
            run.Must("tap DeckWeaponView.OnOpneListView 0", "click CommonMenuView/_BackButton", "tap DeckWeaponView.OnResetSetting", "wait 0.5");
            Assert.Contains("デッキからギアを", run.Dump("_SystemPopup"));
            run.Must("click _RightButtonGroup/_RightButton", "wait 1");
            Assert.Equal(("0", "0"), (Text(run, "totalHpText"), Text(run, "totalAtkText")));
            Assert.Empty(Kept(run, 0, 0).Concat(Kept(run, 0, 1)).Concat(Kept(run, 0, 2)));
        }

        /// <summary>
        /// Slot 1 of storage 0 holds a weapon, yet choosing a different one and then submitting the
        /// filter dialog must still show set rather than eject.
        /// </summary>
        [Fact]
        public void J3_AnotherWeaponChosenStillOffersSetAfterTheFilterDialog()
        {
            using var run = OpenDeck();
            run.Must("tap DeckSceneManager.SelectWeaponDeck 0", "tap DeckWeaponView.OnOpneListView 1");
            run.Must(Cell(run, "weaponItemViewCtrl", "ストームソード"), "tap WeaponListController.OpenFilterDialog", "tap WeaponFilterController/filterController:FilterController.Submit");
            Assert.True(Shown(run, "weaponListController/setButton") && !Shown(run, "weaponListController/ejectButton"));
        }

        /// <summary>
        /// Reaches the deck from a quest's party slider instead of the menu. One right arrow brings
        /// up the card tapped as _UnitList(Clone)#3, and confirming the popup opens the deck on
        /// party 2 with the same 750 HP and two units that J1 found there.
        /// </summary>
        [Fact]
        public void J5_TheQuestsPartyCardOpensTheDeckOnThatParty()
        {
            using var run = new PlayerRun("user_device=returning");
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30", "tap GlobalMenu.OnQuest", "until SCENE_QUEST 30", "wait 1",
                "tap _QuestMapPointerButton(Clone)#1:QuestMapPointerButton.OnClickButton", "wait 1", "tap _QuestListButton(Clone)#1:QuestListButton.OnClickButton",
                "wait 0.5", "tap QuestSupportSelectView.OnClickNonSupport", "wait 0.5", "tap QuestPartySlider.OnClickRightArrow", "tap _UnitList(Clone)#3:QuestPartySliderDeck.OnClickDeck", "wait 0.5");
            Assert.Contains("デッキ編成画面へ遷移しますか？", run.Dump("_SystemPopup"));
            run.Must("click _RightButtonGroup/_RightButton", "until SCENE_DECK 30");
            Assert.Equal(("2", "750"), (Text(run, "partyNumText"), Text(run, "totalHpText")));
            Assert.Equal(new[] { "ミナト", "ユウキ" }, Slots(run));
        }

        /// <summary>
        /// With the weapon toggle on, auto formation sends the unit edit and then the weapon edit,
        /// in that order. It reorders all five slots, fills storage 0 with five weapons and storage
        /// 1 with two, and raises the totals to 3950 HP and 3200 ATK.
        /// </summary>
        [Fact]
        public void J4_AutoFormationTakesTheStrongestOfTheAttributeThenFillsTheStorages()
        {
            using var run = OpenDeck();
            run.Must("tap AutoFormationController.OpenWindowUnit", "click weaponToggle", "tap AutoFormationController.Submit", "wait 2");
            Assert.Equal(new[] { "user_deck_unit_edit", "user_deck_weapon_edit_all" }, run.Apis.TakeLast(2));
            Assert.Equal(new[] { "ヒナタ", "アオイ", "ミナト", "ハルト", "ソラ" }, Slots(run));
            Assert.Equal(new[] { "1", "6", "5", "3", "2" }, Kept(run, 0, 0));
            Assert.Equal(new[] { "4", "8" }, Kept(run, 0, 1));
            Assert.Equal(("3950", "3200"), (Text(run, "totalHpText"), Text(run, "totalAtkText")));
        }

        /// <summary>
        /// Choosing attribute toggle 2 and leaving the weapon toggle off sends only the unit edit.
        /// The new unit order starts with 100401 and 100201.
        /// </summary>
        [Fact]
        public void AutoFormationOfUnitsAloneRanksTheChosenAttributeFirstAndSendsNoWeapons()
        {
            using var run = OpenDeck();
            run.Must("tap AutoFormationController.OpenWindowUnit", "click attributeToggle/2", "tap AutoFormationController.Submit", "wait 2");
            Assert.Equal("user_deck_unit_edit", run.Apis.Last());
            Assert.Equal(new[] { "100401", "100201", "100601", "100101", "100301" }, Kept(run, 0));
        }

        /// <summary>
        /// Party 2 has two units, so picking カイ for slot 4 appends him as the third unit rather
        /// than leaving gaps. The weapon list opened afterwards for storage 0, slot 0 must not
        /// offer set.
        /// </summary>
        [Fact]
        public void UnitChosenPastThePartyIsAppendedAndAnEquippedWeaponIsStillRecognised()
        {
            using var run = OpenDeck();
            run.Must("tap DeckSceneManager.CurrentDeckChange 1", "tap DeckView.OnOpneListView 4");
            run.Must(Cell(run, "unitItemViewCtrl", "カイ"), "tap DeckSceneManager.SetUnit", "wait 1");
            Assert.Equal(new[] { "ミナト", "ユウキ", "カイ" }, Slots(run));
            run.Must("tap DeckSceneManager.SelectWeaponDeck 0", "tap DeckWeaponView.OnOpneListView 0");
            Assert.False(Shown(run, "weaponListController/setButton"));
        }

        /// <summary>
        /// The refused variant makes the deck request fail. The test expects the error popup and,
        /// after its center button, a return to SCENE_HOME.
        /// </summary>
        [Fact]
        public void RefusedDeckShowsTheServerMessageAndStaysHome()
        {
            using var run = new PlayerRun("user_device=returning", "user_deck=refused");
            run.Must("wait 3", "tap StartButton.OnClick", "until SCENE_HOME 30", "tap GlobalMenu.OnParty", "wait 2");
            Assert.Contains("デッキ情報を取得できませんでした", run.Dump("_SystemPopup"));
            run.Must("click _CenterButtonGroup/_CenterButton", "until SCENE_HOME 5");
        }

        /// <summary>
        /// When the unit edit is refused, the list stays open and the deck view stays hidden. The
        /// server never gets a deck_list key at all, so nothing was saved.
        /// </summary>
        [Fact]
        public void RefusedUnitEditShowsTheServerMessageAndTheListStaysOpen()
        {
            using var run = OpenDeck("user_deck_unit_edit=refused");
            run.Must("tap DeckView.OnOpneListView 1");
            run.Must(Cell(run, "unitItemViewCtrl", "ミナト"), "tap DeckSceneManager.SetUnit", "wait 1");
            Assert.Contains("このユニットは編成できません", run.Dump("_SystemPopup"));
            Assert.True(Shown(run, "unitItemViewCtrl") && !Shown(run, "deckViewController"));
            Assert.False(run.Server.State.Saved.ContainsKey("deck_list"));
        }
    }
}
