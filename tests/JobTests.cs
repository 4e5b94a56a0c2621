/*
 * Plays a scene through an Engine harness that steps frames and logs native calls in Engine.calls,
 * checking enemy spawning, ad calls for each ad type, grabbing and throwing, falling, winning,
 * skin offers and rewards, the struggle meter, the back key and popup hints. The constructor gives
 * each test the same start: cleared prefs, an empty call log, random seed 1 and a fresh scene
 * load. Tests that need other prefs set them and load again. Find, Send, Wait, Grab and ShowResult
 * are the shared steps the tests combine.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of ../shared/JOBS.md, then the rules they rest on, on the scene that the example
// builds. The stand-in's state is static: the tests of this one class run one at a time, each on
// the scene loaded afresh.
public class JobTests
{
    /// <summary>
    /// Both read the singleton fields on every access, so after a reload they give the new
    /// instances; tests keep an old M to prove a reload with NotSame.
    /// </summary>
    static Manager M => Manager._instance;
    static PlayerControler Player => PlayerControler.instence;

    public JobTests()
    {
        // Prefs, log and seed are reset before the load, so calls made while loading, such as
        // getGtp(), start the log and random rolls repeat from run to run.
        PlayerPrefs.DeleteAll();
        Engine.calls.Clear();
        UnityEngine.Random.InitState(1);
        PlayScene.Load();
    }

    /// <summary>
    /// First throws if no object in Engine.objects has the name and otherwise returns the earliest
    /// match.
    /// </summary>
    static GameObject Find(string name) => Engine.objects.First(o => o.name == name);

    /// <summary>
    /// Unlike Find, this goes through GameObject.Find; arg stays null when omitted and is passed as
    /// the message value.
    /// </summary>
    static void Send(string name, string method, string arg = null) => GameObject.Find(name).SendMessage(method, arg);

    static void Wait(float seconds)
    {
        // Frames run at 60 per second, rounded, e.g. Wait(0.1f) is 6 frames, Wait(1.7f) is 102 and
        // Wait(120) is 7200.
        for (int i = (int)Math.Round(seconds * 60); i > 0; i--)
        {
            Engine.Frame();
        }
    }

    // A tap with the enemy of spawn position 5 right in front of the player.
    static Transform Grab()
    {
        // Child 5 is the sixth spawn, whose position OpenScene ties to enemyPosList[5]; the player
        // is set one unit further along z.
        Transform enemy = Find("enemys").transform.GetChild(5);
        Player.transform.position = enemy.position + new Vector3(0, 0, 1);
        // One tapped frame; a grab can still miss on the catch roll, so callers check the enemy's
        // parent.
        Engine.Frame(tap: true);
        return enemy;
    }

    static void ShowResult(string type)
    {
        // The ad type is set before the panel is shown, so the panel's activation sees it; the
        // frame lets that activation run.
        Send("Manager", "setGGtype", type);
        Find("ResultPanel").SetActive(true);
        Engine.Frame();
    }

    [Fact]
    public void OpenScene()
    {
        // The constructor already loaded with empty prefs, so the scene is loaded again to read
        // this value.
        PlayerPrefs.SetString("skinUnLockStr", "jj23456789ABC");
        PlayScene.Load();
        Transform enemys = Find("enemys").transform;
        Assert.Equal(8, enemys.childCount);
        for (int i = 0; i < 8; i++)
        {
            Assert.Equal("enemy(Clone)", enemys.GetChild(i).name);
            Assert.Equal(M.enemyPosList[i], enemys.GetChild(i).position);
        }
        Assert.Equal(8, M.enemyNum);
        Assert.Contains("getGtp()", Engine.calls);
        Assert.Equal("jj23456789ABC", SDKManager._instance.skinUnLockStr);
    }

    [Fact]
    public void AdTypeFromNativeLayer()
    {
        GameObject button = Find("JlButton");
        // Type 2 shows the button and type 1 hides it.
        Send("Manager", "setGGtype", "2");
        Assert.Equal(2, M.ggType);
        Assert.True(button.activeSelf);
        Send("Manager", "setGGtype", "1");
        Assert.False(button.activeSelf);
        // A non-number throws and refreshes nothing.
        Assert.Throws<FormatException>(() => M.setGGtype("x"));
        Assert.Equal(1, M.ggType);
    }

    // The opening ad and banner (job 3), and the ad of each panel, for each ad type.
    [Theory]
    [InlineData(0, false, false, "", "")]
    [InlineData(1, true, true, "ShowVideoAd(1)", "")]
    [InlineData(2, true, true, "ShowVideoAd(1)", "setInterstitial(1)")]
    [InlineData(3, false, true, "setInterstitial(1)", "setInterstitial(1)")]
    public void AdsOfEachType(int type, bool opening, bool banner, string panelAd, string returnAd)
    {
        Send("Manager", "setGGtype", type.ToString());
        // At 24 frames no opening ad has been shown; by 126 frames it has for types 1 and 2,
        // alongside one banner call, and after 7326 frames a second banner call for types 1 to 3.
        Wait(0.4f);
        Assert.DoesNotContain("setInterstitial(1)", Engine.calls);
        Wait(1.7f);
        Assert.Equal(opening, Engine.calls.Contains("setInterstitial(1)"));
        Assert.Equal(banner ? 1 : 0, Engine.calls.Count(c => c == "setBunnerAd()"));
        Wait(120);
        Assert.Equal(banner ? 2 : 0, Engine.calls.Count(c => c == "setBunnerAd()"));
        foreach (string panel in new[] { "FailPanel", "ResultPanel" })
        {
            // The log is cleared per panel so the joined string holds only that panel's calls; an
            // empty string means none.
            Engine.calls.Clear();
            Find(panel).SetActive(true);
            Assert.Equal(panelAd, string.Concat(Engine.calls));
        }
        Send("UIControler", "OnStart");
        // Starting and pressing back brings up ReturnPanel, whose return button is then checked
        // for its ad.
        Engine.Frame(back: true);
        Engine.calls.Clear();
        Send("ReturnPanel", "OnReturnMainPanel");
        Assert.Equal(returnAd, string.Concat(Engine.calls));
    }

    [Fact]
    public void StartRound()
    {
        Send("UIControler", "OnStart");
        Assert.False(Find("StartButton").activeSelf);
        Assert.True(M.isPlay);
        Assert.Equal(1, Player.animator.GetInteger("isrun"));
        Wait(1);
        // After 60 frames of running the player is at z = -3 to three decimal places.
        Assert.Equal(-3f, Player.transform.position.z, 3);
    }

    [Fact]
    public void GrabAnEnemy()
    {
        Transform enemy = Grab();
        Assert.Same(Player.transform, enemy.parent);
        Assert.False(enemy.GetComponent<CapsuleCollider>().enabled);
        Assert.Null(enemy.GetComponent<Rigidbody>());
        Assert.Contains("Vibrate()", Engine.calls);
        Wait(1);
        // One second after the grab the held enemy sits at this local position.
        Assert.Equal(new Vector3(0.769f, 2.063f, -0.643f), enemy.localPosition);
    }

    [Fact]
    public void Throw()
    {
        Transform enemy = Grab();
        // Second tap 6 frames after the grab, then 15 frames for the throw to leave the enemy
        // loose with z velocity -10 and upward y velocity.
        Engine.Frame(tap: true);
        Wait(0.1f);
        Engine.Frame(tap: true);
        Wait(0.25f);
        Assert.Null(enemy.parent);
        Rigidbody body = enemy.GetComponent<Rigidbody>();
        Assert.Equal(-10f, body.velocity.z, 3);
        Assert.True(body.velocity.y > 0);
        // Within 180 frames the thrown enemy is destroyed and the count drops from 8 to 7.
        Wait(3);
        Assert.DoesNotContain(enemy.gameObject, Engine.objects);
        Assert.Equal(7, M.enemyNum);
    }

    [Fact]
    public void HeldEnemyEscapes()
    {
        Transform enemy = Grab();
        // At most 5000 frames, so a hold that never ends fails the test instead of hanging.
        for (int i = 0; i < 5000 && enemy.parent == Player.transform; i++)
        {
            Engine.Frame();
        }
        Assert.Same(Find("enemys").transform, enemy.parent);
        Assert.NotNull(enemy.GetComponent<Rigidbody>());
        Assert.True(enemy.GetComponent<CapsuleCollider>().enabled);
        Assert.True(enemy.GetComponent<EnemyControl>().isRun);
    }

    [Fact]
    public void EmptyGrab()
    {
        Send("UIControler", "OnStart");
        Engine.Frame(tap: true);
        // A tap with nobody in reach sets isrun to 3.
        Assert.Equal(3, Player.animator.GetInteger("isrun"));
        // The clip's end calls PlayRun; taps grab again 0.5 s later.
        Wait(0.6f);
        Assert.Equal(0, Player.animator.GetInteger("isrun"));
        Engine.Frame(tap: true);
        Assert.Equal(0, Player.animator.GetInteger("isrun"));
        Wait(0.5f);
        // 67 frames after the first tap, more than 0.5 s, so this tap grabs again.
        Engine.Frame(tap: true);
        Assert.Equal(3, Player.animator.GetInteger("isrun"));
    }

    [Fact]
    public void FallAndLose()
    {
        Send("UIControler", "OnStart");
        // At 2 s the player has not yet failed; by 4 s the player is below y = -2 and the fail
        // panel has replaced the game panel.
        Wait(2);
        Assert.False(Find("FailPanel").activeSelf);
        Wait(2);
        Assert.True(Player.transform.position.y < -2);
        Assert.True(Find("FailPanel").activeSelf);
        Assert.False(Find("GamePanel").activeSelf);
    }

    [Fact]
    public void Win()
    {
        Transform enemys = Find("enemys").transform;
        Transform[] all = Enumerable.Range(0, 8).Select(enemys.GetChild).ToArray();
        foreach (Transform enemy in all.Skip(1))
        {
            // Moving seven enemies below y = -3 removes them from the count, leaving 1 and no
            // result panel until the last one drops.
            enemy.position = new Vector3(0, -3, 0);
        }
        Engine.Frame();
        Assert.Equal(1, M.enemyNum);
        Assert.False(Find("ResultPanel").activeSelf);
        all[0].position = new Vector3(0, -3, 0);
        Engine.Frame();
        Assert.Equal(0, M.enemyNum);
        Assert.True(Find("ResultPanel").activeSelf);
        Assert.False(Find("GamePanel").activeSelf);
    }

    [Theory]
    [InlineData("2", "j123456789ABC", 1)]
    [InlineData("2", "jjjjjjjjjjjjj", -1)]
    [InlineData("1", "j123456789ABC", -1)]
    public void SkinOffer(string type, string skins, int offered)
    {
        PlayerPrefs.SetString("skinUnLockStr", skins);
        PlayScene.Load();
        ShowResult(type);
        Transform heads = Find("HeadParent").transform;
        Assert.Equal(1, heads.childCount);
        // offered is the skin index, named by offered + 1, e.g. 1 gives "head_2(Clone)"; -1 keeps
        // the plain "head".
        Assert.Equal(offered < 0 ? "head" : "head_" + (offered + 1) + "(Clone)", heads.GetChild(0).name);
        Assert.Equal(offered >= 0, Find("HeadContainer").activeSelf);
        Assert.Equal(offered >= 0, Find("JlPanel").activeSelf);
        // Math.Max turns -1 into 0, the lock number when nothing is offered.
        Assert.Equal(Math.Max(offered, 0), SDKManager._instance.skinLockNum);
    }

    [Fact]
    public void SkinOfferWithNoHeadYet()
    {
        Transform heads = Find("HeadParent").transform;
        // With its only head detached, HeadParent is empty before the result is shown, and
        // afterwards holds one head again.
        heads.GetChild(0).SetParent(null);
        ShowResult("2");
        Assert.Equal(1, heads.childCount);
        Assert.Equal(1, SDKManager._instance.skinLockNum);
    }

    [Theory]
    [InlineData("2", "ShowVideoAd(4)")]
    [InlineData("3", "setInterstitial(4)")]
    public void FreeSkin(string type, string ad)
    {
        ShowResult(type);
        // Only the call made by the free-skin button remains, with code 4.
        Engine.calls.Clear();
        Send("ResultPanel", "OnFreeGetSkin");
        Assert.Equal(new[] { ad }, Engine.calls);
    }

    [Fact]
    public void SkinReward()
    {
        ShowResult("2");
        // The reward for "1" changes the skin string both in SDKManager and in prefs and hides the
        // offer panel.
        Send("SDKManager", "unLockSkinCall", "1");
        Assert.Equal("jj23456789ABC", SDKManager._instance.skinUnLockStr);
        Assert.Equal("jj23456789ABC", PlayerPrefs.GetString("skinUnLockStr"));
        Assert.False(Find("JlPanel").activeSelf);
        Manager before = M;
        // Within 3.1 s a new Manager exists, and the next offer moves on to head_3.
        Wait(3.1f);
        Assert.NotSame(before, M);
        ShowResult("2");
        Assert.Equal("head_3(Clone)", Find("HeadParent").transform.GetChild(0).name);
    }

    [Fact]
    public void CatchRateReward()
    {
        // With this seed the roll is 9: a miss at the start, a grab after the reward.
        UnityEngine.Random.InitState(4);
        Assert.NotSame(Player.transform, Grab().parent);
        // Reseeding repeats the same roll, so only the raised hitProbability of 11 turns the miss
        // into a grab.
        UnityEngine.Random.InitState(4);
        Send("SDKManager", "AddLevelCall", "1");
        Assert.Equal(11, Player.hitProbability);
        Assert.Same(Player.transform, Grab().parent);
    }

    [Fact]
    public void BreakFreeMeter()
    {
        GameObject meter = Find("StruggleImg");
        Image image = meter.GetComponent<Image>();
        meter.SetActive(true);
        float start = image.fillAmount;
        Engine.Frame(tap: true);
        // Each tap adds 0.15 to the fill; three taps and 12 frames get the player out and hide the
        // meter.
        Assert.Equal(start + 0.15f, image.fillAmount, 3);
        Engine.Frame(tap: true);
        Engine.Frame(tap: true);
        Wait(0.2f);
        Assert.True(Player.isMustGetOut);
        Assert.False(meter.activeSelf);
        meter.SetActive(true);
        // Shown again with no taps, the meter has not failed the player at 96 frames but has by
        // 120.
        Wait(1.6f);
        Assert.False(Player.isFail);
        Wait(0.4f);
        Assert.True(Player.isFail);
        Assert.False(meter.activeSelf);
    }

    [Fact]
    public void BreakFree()
    {
        // These are changed first so the test can see BreakFree restore the collider and, later,
        // the rotation and etc.
        Player.etc.enabled = false;
        Player.GetComponent<CapsuleCollider>().enabled = false;
        Player.transform.localEulerAngles = Vector3.zero;
        Send("player", "BreakFree");
        Assert.True(Player.GetComponent<CapsuleCollider>().enabled);
        Assert.NotNull(Player.GetComponent<Rigidbody>());
        // Play stops during the first 2.9 s and has resumed by 3.1 s with the player turned to 180
        // and running.
        Wait(2.9f);
        Assert.False(M.isPlay);
        Wait(0.2f);
        Assert.Equal(new Vector3(0, 180, 0), Player.transform.localEulerAngles);
        Assert.True(M.isPlay && Player.isRun && Player.etc.enabled);
        Assert.Equal(1, Player.animator.GetInteger("isrun"));
    }

    [Fact]
    public void BackKey()
    {
        Engine.Frame(back: true);
        // Before a round starts, back asks to quit.
        Assert.Equal("JavaQuit()", Engine.calls.Last());
        Send("UIControler", "OnStart");
        Engine.Frame(back: true);
        // During a round, back creates ReturnPanel under Canvas; further presses toggle that one
        // panel instead of making more.
        GameObject panel = GameObject.Find("ReturnPanel");
        Assert.Same(Find("Canvas").transform, panel.transform.parent);
        Engine.Frame(back: true);
        Assert.False(panel.activeSelf);
        Engine.Frame(back: true);
        Assert.True(panel.activeSelf);
        Assert.Single(Engine.objects, o => o.name == "ReturnPanel");
    }

    [Fact]
    public void ReturnPanelButtons()
    {
        Send("UIControler", "OnStart");
        Engine.Frame(back: true);
        Send("ReturnPanel", "OnClose");
        Assert.False(Find("ReturnPanel").activeSelf);
        Engine.Frame(back: true);
        Manager before = M;
        Send("ReturnPanel", "OnReturnMainPanel");
        // One frame after returning, a new Manager exists and the start button shows again.
        Engine.Frame();
        Assert.NotSame(before, M);
        Assert.True(Find("StartButton").activeSelf);
    }

    [Fact]
    public void PopupHint()
    {
        Send("Manager", "ShowPopupHint", "hello");
        // A second hint while one is shown neither replaces its text nor vibrates again; the hint
        // is removed within 3.2 s.
        Send("Manager", "ShowPopupHint", "again");
        Transform hint = Find("Canvas").transform.Find("PopupHint");
        Assert.Equal("hello", hint.Find("Text").GetComponent<Text>().text);
        Assert.Single(Engine.objects, o => o.name == "PopupHint");
        Assert.Single(Engine.calls, "Vibrate()");
        Wait(3.2f);
        Assert.Null(Find("Canvas").transform.Find("PopupHint"));
    }

    [Fact]
    public void Exit()
    {
        Send("Manager", "exitGame");
        Assert.Equal("exit()", Engine.calls.Last());
    }

    [Fact]
    public void VibrationSetting()
    {
        // isShake 0 is read on reload, so hints still appear but no Vibrate() call is made.
        PlayerPrefs.SetInt("isShake", 0);
        PlayScene.Load();
        Send("Manager", "ShowPopupHint", "hello");
        Assert.NotNull(Find("Canvas").transform.Find("PopupHint"));
        Assert.DoesNotContain("Vibrate()", Engine.calls);
    }
}
