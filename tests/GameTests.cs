/*
 * Drives the game the way a player would: each test loads a scene through Game.Load, sends the
 * typed lines that Main reads through Game.Command, and then inspects the fields the example
 * wired, the prefs and what Engine recorded. Every command also runs at least one 0.1 s frame, so
 * each wait is chosen to land just before and then just after a timed change. Board holds the
 * steps shared by the three level tests, which differ only in the drive, the expected states and
 * the clear delay.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The tests share the prefs, the loaded scene and GamePlay.stopTimer, so they stay in one class and run
// one at a time; each loads its scene through the example and sets the prefs it relies on.
public class GameTests
{
    /// <summary>
    /// Returns the first component of that type on an active object in the loaded scene, or null
    /// when none exists.
    /// </summary>
    static T Find<T>() where T : UnityEngine.Object
    {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// Each line runs as a command followed by its own frame, so even a click moves time on by 0.1
    /// s.
    /// </summary>
    static void Play(params string[] lines)
    {
        foreach (var line in lines)
        {
            Game.Command(line);
        }
    }

    static MenuCode Menu(int score = 0)
    {
        // The Score pref is set before the load, so the new menu already sees it.
        PlayerPrefs.SetInt("Score", score);
        Game.Load(0);
        return Find<MenuCode>();
    }

    static GamePlay Level(int index)
    {
        Game.Load(index);
        return Find<GamePlay>();
    }

    // Menu

    [Fact]
    public void MenuFunctionalityShowsThatPanelAlone()
    {
        var menu = Menu();
        Play("MenuCode.MenuFunctionality 3");
        // MenuFunctionality 3 leaves only panel index 3, the settings panel, active.
        Assert.Equal(new[] { false, false, false, true, false, false }, menu.menu_items.Select(p => p.activeSelf));
    }

    [Fact]
    public void BusChoiceStepsThroughBusesAndTheLevelShowsTheSavedOne()
    {
        var menu = Menu();
        Assert.False(menu.bus_left.activeSelf);
        // Five right clicks step from bus 0 to bus 5, the last one, which hides the right arrow;
        // one left click then returns to bus 4 and shows both arrows.
        Play(Enumerable.Repeat("MenuCode.rightButton", 5).ToArray());
        Assert.False(menu.bus_right.activeSelf);
        Play("MenuCode.leftButton");
        Assert.True(menu.bus_left.activeSelf && menu.bus_right.activeSelf);
        Assert.Equal(new[] { "bus 4", "team name 4" }, menu.busses.Concat(menu.team_name).Where(b => b.activeSelf).Select(b => b.name));
        Assert.Equal(4, PlayerPrefs.GetInt("BusesValues"));

        var play = Level(1);
        // The level reads the saved choice of 4, so it shows bus 4 and takes index 4 of each
        // material array.
        Assert.Equal(new[] { "bus 4" }, play.buses.Where(b => b.activeSelf).Select(b => b.name));
        Assert.Equal("door paint 4", play.doors[0].GetComponent<Renderer>().material.name);
        Assert.Equal("shirt5 colour 4", play.player5.GetComponent<Renderer>().material.name);
    }

    [Fact]
    public void BuyingABusTakes300ElseShowsNotEnoughCashFor2Seconds()
    {
        PlayerPrefs.SetInt("unlock_bus1", 0);
        var menu = Menu(299);
        Assert.False(menu.lock_img1.activeSelf);
        // The buy happens on the click; its frame plus the 16 frames of 'wait 1.5' make 1.7 s, so
        // the message is still shown.
        Play("MenuCode.rightButton", "MenuCode.onclick_buy", "wait 1.5");
        Assert.True(menu.not_enough_cash.activeSelf && menu.lock_img1.activeSelf && menu.price_box1.activeSelf);
        Assert.False(menu.next_btn1.GetComponent<Button>().interactable);
        // Four more frames bring the total to 2.1 s, past the 2-second mark, so the message is now
        // hidden.
        Play("wait 0.3");
        Assert.False(menu.not_enough_cash.activeSelf);
        Assert.Equal(299, PlayerPrefs.GetInt("Score"));

        PlayerPrefs.SetInt("Score", 450);
        Play("MenuCode.onclick_buy");
        // With 450 in the pref, the purchase succeeds: 450 - 300 leaves 150.
        Assert.Equal(150, PlayerPrefs.GetInt("Score"));
        Assert.False(menu.lock_img1.activeSelf || menu.price_box1.activeSelf);
        Assert.True(menu.next_btn1.GetComponent<Button>().interactable);
    }

    [Fact]
    public void LevelChoiceShowsThePlayButtonAndLoadsTheLevel4SecondsAfterPanel4()
    {
        var menu = Menu();
        Play("MenuCode.Levels 2");
        Assert.True(menu.nextLevelButton.activeSelf);
        Play("MenuCode.MenuFunctionality 2");
        Assert.False(menu.nextLevelButton.activeSelf);
        // After the panel 4 click, its frame and 'wait 3.5' account for 3.7 s, so the menu is
        // still loaded; the next 0.6 s passes the 4-second mark.
        Play("MenuCode.Levels 2", "MenuCode.MenuFunctionality 4", "wait 3.5");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Play("wait 0.5");
        Assert.Equal("Level2", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ClearingALevelUnlocksTheNextOnesButton()
    {
        PlayerPrefs.SetInt("Lock1", 0);
        PlayerPrefs.SetInt("Lock2", 0);
        Level(2);
        // Clearing level 2 and returning to the menu leaves the level 2 button locked but makes
        // the level 3 button interactable.
        Play("GamePlay.Lvl_Functionality 3", "GamePlay.ResumeToMeenu");
        var buttons = Find<MenuCode>().IntractableBtn;
        Assert.False(buttons[0].interactable);
        Assert.True(buttons[1].interactable);
    }

    [Fact]
    public void SoundAndMusicSetTheirTickSourceAndPrefAndTheNextStartRestoresThem()
    {
        void Check(MenuCode menu, bool sound, bool music)
        {
            // The tick, the enabled state of the source and the 1 or 0 in the pref must all agree.
            Assert.Equal((sound, sound, sound ? 1 : 0), (menu.tick1.activeSelf, menu.music_sound.enabled, PlayerPrefs.GetInt("Sound_pref")));
            Assert.Equal((music, music, music ? 1 : 0), (menu.tick2.activeSelf, menu.music.enabled, PlayerPrefs.GetInt("Music_pref")));
        }
        Menu();
        Play("MenuCode.Sound_on", "MenuCode.music_off");
        // Menu reloads the scene, so this check runs against a fresh menu that takes its settings
        // from the saved prefs.
        Check(Menu(), true, false);
        Play("MenuCode.Sound_off", "MenuCode.music_on");
        Check(Find<MenuCode>(), false, true);
        Check(Menu(), false, true);
    }

    [Fact]
    public void RateUsOpensTheStoreAndExitQuits()
    {
        var output = new StringWriter();
        // Console output is captured so that what OpenURL printed can be read back.
        System.Console.SetOut(output);
        Menu();
        Play("MenuCode.Rate_us");
        Assert.Contains("Opening https://play.google.com/store/apps/details?id=YOUR_APP_ID", output.ToString());
        Play("MenuCode.Exit_yes");
        Assert.True(Engine.quit);
        // Engine.quit is static, so it is reset for the tests that follow.
        Engine.quit = false;
    }

    [Fact]
    public void AnUnreadableCommandGetsTheUsage()
    {
        var output = new StringWriter();
        System.Console.SetOut(output);
        Menu();
        // Three lines that each print the usage: a drive with no car in the menu, a word that is
        // not a number, and a type that does not exist.
        Play("drive 1 2", "MenuCode.Levels x", "Nothing.Here");
        Assert.Equal(3, output.ToString().Split('\n').Count(l => l.StartsWith("usage:")));
    }

    // Gameplay

    [Fact]
    public void LevelStatesStartPauseClearOnceAndFail()
    {
        PlayerPrefs.SetInt("Score", 0);
        PlayerPrefs.SetInt("Lock1", 0);
        var play = Level(1);
        Play("GamePlay.Lvl_Functionality 1");
        Assert.True(GamePlay.stopTimer == 1 && play.Mini_map.activeSelf && play.background.enabled && play.lvl_items[1].activeSelf);
        Play("GamePlay.Lvl_Functionality 2");
        Assert.True(GamePlay.stopTimer == 0 && !play.Mini_map.activeSelf && !play.background.enabled && play.lvl_items[2].activeSelf);
        // Clearing twice adds 100 only once, taking the score from 0 to 100 and setting Lock1 to
        // 1.
        Play("GamePlay.Lvl_Functionality 3", "GamePlay.Lvl_Functionality 3");
        Assert.Equal(100, PlayerPrefs.GetInt("Score"));
        Assert.Equal(1, PlayerPrefs.GetInt("Lock1"));
        Play("GamePlay.Lvl_Functionality 4");
        Assert.True(play.lvl_items[4].activeSelf);
    }

    [Fact]
    public void CountdownShowsMinutesAndSecondsAndFailsTheLevelAtZero()
    {
        var play = Level(1);
        Play("GamePlay.Lvl_Functionality 1", "wait 1");
        // The start click's frame plus 'wait 1' make 1.2 s, so 118.8 of the 120 seconds remain.
        Assert.Equal("01:58", play.TimeTxt.text);
        // A further 119.1 s takes the total past 120 s, which fails the level and stops the timer.
        Play("wait 119");
        Assert.Equal("00:00", play.TimeTxt.text);
        Assert.True(play.lvl_items[4].activeSelf);
        Assert.Equal(0, GamePlay.stopTimer);
    }

    [Fact]
    public void NextRestartAndResumeToMenuLoadTheirScenes()
    {
        var play = Level(2);
        Play("GamePlay.Restart");
        Assert.NotSame(play, Find<GamePlay>());
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Play("GamePlay.Next");
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        // Level 3 is the last build index, so Next called there leaves the scene at 3.
        Play("GamePlay.Next");
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
        Play("GamePlay.ResumeToMeenu");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void PedalsSetTheCarsMassAndTheAcceleratorWins()
    {
        Level(1);
        var body = GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>();
        Play("ControllerCar.brakePressedpointerdown");
        Assert.Equal(4000, body.mass);
        Play("ControllerCar.RacePressedpointerdown");
        Assert.Equal((2000f, 0.05f), (body.mass, body.drag));
        // Braking alone gives mass 4000. The accelerator then sets 2000 with drag 0.05 even while
        // the brake is held, and releasing both pedals leaves 5000.
        Play("ControllerCar.RacePressedpointerup", "ControllerCar.brakePressedpointerup");
        Assert.Equal(5000, body.mass);
    }

    [Fact]
    public void DoorOpensAndCloses()
    {
        Level(1);
        Play("DoorAnimation.Open");
        Assert.True(Find<Animation>().IsPlaying("DoorOpen"));
        Play("DoorAnimation.Close");
        Assert.True(Find<Animation>().IsPlaying("doorClose"));
    }

    // Levels: the members stand until the car reaches the spot, then board, and the level is cleared later.

    static void Board(int level, string drive, int state, RigidbodyConstraints frozen, int clearDelay)
    {
        var play = Level(level);
        var members = GameObject.FindGameObjectsWithTag("Members");
        var spot = Find<MeshCollider>().gameObject;
        // z 34 is 6 units from the spot at z 40, beyond both the 1.5-unit trigger reach and the
        // 5-unit range, so the members stay still.
        Play("GamePlay.Lvl_Functionality 1", "wait 1", "drive 0 34");
        Assert.All(members, m => Assert.False(m.GetComponent<PatrolBehavior>().enabled));
        Assert.True(spot.GetComponent<MeshCollider>().enabled);

        Play(drive);
        Assert.Equal(frozen, GameObject.FindGameObjectWithTag("Player").GetComponent<Rigidbody>().constraints);
        Assert.Contains(Engine.objects, o => o.name == "env cam" && o.activeSelf);
        Assert.True(Find<Animation>().IsPlaying("DoorOpen"));
        Assert.All(members, m => Assert.True(m.GetComponent<PatrolBehavior>().enabled));
        Assert.False(spot.GetComponent<MeshRenderer>().enabled || spot.GetComponent<MeshCollider>().enabled);
        Assert.Equal(state, play.lvl_number);

        Play("wait 6");
        Assert.All(members, m => Assert.False(m.activeSelf));
        // The drive's frame, 'wait 6' and this wait add up to clearDelay - 0.7 s (14.3 s for 15),
        // just short of the clear; the final 'wait 1' brings the total to clearDelay + 0.4 s.
        Play("wait " + (clearDelay - 7));
        Assert.Equal(state, play.lvl_number);
        Play("wait 1");
        Assert.Equal(3, play.lvl_number);
    }

    [Fact]
    public void Level1ClearsFifteenSecondsAfterTheCarEntersTheSpot()
    {
        // In level 1, 'drive 0 40' puts the car on the spot itself, inside the 1.5-unit trigger
        // reach.
        Board(1, "drive 0 40", 1, RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation, 15);
    }

    [Fact]
    public void Level2ClearsFifteenSecondsAfterTheCarComesWithin5Units()
    {
        // z 36 is 4 units from the spot: within 5, but beyond the 1.5-unit trigger reach.
        Board(2, "drive 0 36", 5, RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation, 15);
    }

    [Fact]
    public void Level3ClearsTwelveSecondsAfterTheCarComesWithin5Units()
    {
        Board(3, "drive 0 36", 5, RigidbodyConstraints.FreezeAll, 12);
    }

    [Fact]
    public void FadeGoesFromOpaqueToClearInAboutTenSeconds()
    {
        Level(3);
        // Loading ran one frame of the new scene, so the fade has only just begun; only the fade
        // texture is drawn.
        Assert.InRange(Engine.drawn.Single().alpha, 0.97f, 1f);
        Play("wait 5");
        Assert.InRange(Engine.drawn.Single().alpha, 0.4f, 0.55f);
        Play("wait 5");
        Assert.Equal(0f, Engine.drawn.Single().alpha);
    }
}
