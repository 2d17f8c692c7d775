using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SocialPlatforms.GameCenter;
using UnityEngine.UI;
using Xunit;

// The engine's state is static: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays from Menu01 through the example's scenes and clicks, on a clean save.
public class GameTests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so clearing here gives every test an empty save
    /// before it seeds its own keys.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
    }

    // A launch that keeps the save: no live objects, no manager, the stand-ins as new.
    static void Launch(RuntimePlatform platform = RuntimePlatform.LinuxPlayer)
    {
        // Resets the static state left by an earlier launch. With GameManager.instance cleared,
        // the next start does not reuse the previous manager and reads the save again.
        Engine.live.Clear();
        GameManager.instance = null;
        Time.realtimeSinceStartup = 0f;
        // A new platform and an emptied reported list mean achievement assertions see only what
        // this launch sent.
        Social.Active = new GameCenterPlatform();
        GameCenterPlatform.reported.Clear();
        Advertisement.ready = false;
        Application.openedURL = null;
        // Tests pick the platform because sign-in and store links differ between Android, iPhone
        // and the default Linux player.
        Application.platform = platform;
        Scenes.Start();
        // One second lets Menu01's start-up work finish before the test acts.
        Engine.Run(1f);
    }

    // Clicks each name, a second apart.
    static void Play(params string[] names)
    {
        // The assert message carries the name, so a failed click names the missing object. The
        // second that follows is longer than the half-second delay before a scene load.
        foreach (string name in names)
        {
            Assert.True(Scenes.Click(name), name);
            Engine.Run(1f);
        }
    }

    static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    /// <summary>
    /// Reads a named child under a track tile, e.g. Slot&lt;Text&gt;("Piste01", "Score") gives the
    /// Score text of track one.
    /// </summary>
    static T Slot<T>(string piste, string child)
    {
        return GameObject.Find(piste).transform.Find(child).GetComponent<T>();
    }

    /// <summary>
    /// Only full alpha counts as shown, so a panel caught mid-fade at 0.5 reads as hidden.
    /// </summary>
    static bool Shown(string name)
    {
        return Get<CanvasGroup>(name).alpha == 1f;
    }

    /// <summary>
    /// Builds keys the way the game names tracks, with an inclusive range. Save("p02", 1, 10, 1)
    /// writes p02p01 through p02p09 with "p0", then p02p10 with "p".
    /// </summary>
    static void Save(string prefix, int from, int to, int score)
    {
        for (int i = from; i <= to; i++)
        {
            PlayerPrefs.SetInt(prefix + (i > 9 ? "p" : "p0") + i, score);
        }
    }

    /// <summary>
    /// An empty save starts on course 1 with all 40 tracks unscored and stores version 2. The same
    /// single manager survives going to Menu02 and back.
    /// </summary>
    [Fact]
    public void StartMakesOneManagerThatSurvivesSceneLoads()
    {
        Launch();
        GameManager gm = GameManager.instance;
        Assert.Equal(1, gm.getParcours());
        Assert.Equal(40, gm.pistes.Values.Count(p => p.score == 0));
        Assert.Equal(2, PlayerPrefs.GetInt("version"));
        Play("ButtonPlay", "butBack");
        Assert.Equal("Menu01", Application.loadedLevelName);
        Assert.Same(gm, GameManager.instance);
        Assert.Single(Engine.live, o => o.GetComponent<GameManager>() != null);
    }

    [Fact]
    public void VersionOneSaveRechecksTrackTenAchievements()
    {
        // A version 1 save with track ten of course 1 at 5 gets p1A set and p1B left unset on
        // launch. Only P1A is reported.
        PlayerPrefs.SetInt("version", 1);
        PlayerPrefs.SetInt("p01p10", 5);
        Launch(RuntimePlatform.Android);
        Assert.Equal(1, PlayerPrefs.GetInt("p1A"));
        Assert.Equal(0, PlayerPrefs.GetInt("p1B"));
        Assert.Equal(new[] { "ACHIEVEMENT_ID_P1A" }, GameCenterPlatform.reported);
    }

    [Fact]
    public void SignInEnablesTheSuccessButtonAndResendsUnlocked()
    {
        // An Android launch enables the success button and re-reports the stored p2B. On Linux,
        // clicking success does not connect. On iPhone with nothing stored, the player is not
        // connected but the button is still clickable.
        PlayerPrefs.SetInt("p2B", 1);
        Launch(RuntimePlatform.Android);
        Assert.True(Get<Button>("ButtonSuccess").interactable);
        Assert.Equal(new[] { "ACHIEVEMENT_ID_P2B" }, GameCenterPlatform.reported);
        Launch();
        Play("ButtonSuccess");
        Assert.False(GameManager.instance.GPConnected);
        Launch(RuntimePlatform.IPhonePlayer);
        Assert.False(GameManager.instance.GPConnected);
        Assert.True(Get<Button>("ButtonSuccess").interactable);
    }

    [Fact]
    public void PlayLoadsTheTrackMenuAfterHalfASecond()
    {
        // The track menu loads between 0.4 and 0.6 seconds after the click.
        Launch();
        Scenes.Click("ButtonPlay");
        Engine.Run(0.4f);
        Assert.Equal("Menu01", Application.loadedLevelName);
        Engine.Run(0.2f);
        Assert.Equal("Menu02", Application.loadedLevelName);
    }

    [Fact]
    public void SuccessButtonSignsInFirstAndIsRemembered()
    {
        // On iPhone the success button signs in and stores iosConnected as 1, so the next launch
        // starts connected.
        Launch(RuntimePlatform.IPhonePlayer);
        Play("ButtonSuccess");
        Assert.True(GameManager.instance.GPConnected);
        Assert.Equal(1, PlayerPrefs.GetInt("iosConnected"));
        Launch(RuntimePlatform.IPhonePlayer);
        Assert.True(GameManager.instance.GPConnected);
    }

    [Fact]
    public void TrackMenuFirstVisit()
    {
        // On a first visit, track one is red with "-" and its ScoreCons and ScoreMax texts, track
        // two is grey, shows "#" and is locked, and track six shows the ad lock. Help is shown and
        // butG is hidden on course 1. Clicking locked track two stays on Menu02.
        Launch();
        Play("ButtonPlay");
        Assert.Equal("gradRed", Slot<Image>("Piste01", "Color").material.name);
        Assert.Equal("-", Slot<Text>("Piste01", "Score").text);
        Assert.Equal("1", Slot<Text>("Piste01", "ScoreCons").text);
        Assert.Equal("3", Slot<Text>("Piste01", "ScoreMax").text);
        Assert.Equal("gradGrey", Slot<Image>("Piste02", "Color").material.name);
        Assert.Equal("#", Slot<Text>("Piste02", "Score").text);
        Assert.Equal(1f, Slot<CanvasGroup>("Piste02", "Lock").alpha);
        Assert.Equal(1f, Slot<CanvasGroup>("Piste06", "LockAd").alpha);
        Assert.Equal("p01p07", GameObject.Find("Piste07").transform.Find("CacheImage").Find("Image")
            .GetComponent<Image>().overrideSprite.name);
        Assert.True(Shown("PanelHelp"));
        Assert.False(Shown("butG"));
        Play("Piste02");
        Assert.Equal("Menu02", Application.loadedLevelName);
    }

    [Fact]
    public void TrackColoursAndLocksFollowTheScores()
    {
        // Scores 1 and 4 give green and orange. Unscored track three is red and open, track four
        // stays grey and locked, and help stays hidden.
        PlayerPrefs.SetInt("p01p01", 1);
        PlayerPrefs.SetInt("p01p02", 4);
        PlayerPrefs.SetInt("p01p03", 4);
        Launch();
        Play("ButtonPlay");
        string[] colours = new[] { "Piste01", "Piste02", "Piste03", "Piste04" }.Select(p => Slot<Image>(p, "Color").material.name).ToArray();
        Assert.Equal(new[] { "gradGreen", "gradOrange", "gradRed", "gradGrey" }, colours);
        Assert.Equal(0f, Slot<CanvasGroup>("Piste03", "Lock").alpha);
        Assert.Equal(1f, Slot<CanvasGroup>("Piste04", "Lock").alpha);
        Assert.False(Shown("PanelHelp"));
    }

    [Fact]
    public void CourseAndTrackTenLocks()
    {
        // Course 2 stays locked while course 1 track ten holds 7 and opens at 6. With course 2
        // tracks 1–9 at 1, track ten's ad lock is open. Raising p02p09 to 4 shows that lock again.
        PlayerPrefs.SetInt("parcours", 2);
        PlayerPrefs.SetInt("p01p10", 7);
        Launch();
        Play("ButtonPlay");
        Assert.Equal(1f, Slot<CanvasGroup>("Piste01", "Lock").alpha);
        PlayerPrefs.SetInt("p01p10", 6);
        Save("p02", 1, 9, 1);
        Launch();
        Play("ButtonPlay");
        Assert.Equal(0f, Slot<CanvasGroup>("Piste01", "Lock").alpha);
        Assert.Equal(0f, Slot<CanvasGroup>("Piste10", "LockAd").alpha);
        PlayerPrefs.SetInt("p02p09", 4);
        Launch();
        Play("ButtonPlay");
        Assert.Equal(1f, Slot<CanvasGroup>("Piste10", "LockAd").alpha);
    }

    [Fact]
    public void TrackMenuNavigation()
    {
        // From course 3, butD moves to course 4, which shows BlockSoon and hides butD. gotoNext
        // does not go past 4, three butG clicks reach 1, and gotoPrev at 1 stays at 1.
        PlayerPrefs.SetInt("parcours", 3);
        PlayerPrefs.SetInt("p01p10", 6);
        Launch(RuntimePlatform.Android);
        Play("ButtonPlay", "butD");
        Assert.Equal(4, PlayerPrefs.GetInt("parcours"));
        Assert.True(Shown("BlockSoon"));
        Assert.False(Shown("butD"));
        Get<Scene02Manager>("Scene02Manager").gotoNext();
        Assert.Equal(4, GameManager.instance.getParcours());
        Play("butG", "butG", "butG");
        Assert.Equal(1, GameManager.instance.getParcours());
        Get<Scene02Manager>("Scene02Manager").gotoPrev();
        Play("butStore");
        Assert.Equal(1, GameManager.instance.getParcours());
        Assert.Equal("market://details?id=YOUR_ANDROID_PACKAGE_ID", Application.openedURL);
        // A released Escape on the track menu goes back to Menu01. Back there, the course is still
        // 1, so butD then Piste01 loads course 2's first track.
        Input.released = KeyCode.Escape;
        Engine.Run(1f);
        Assert.Equal("Menu01", Application.loadedLevelName);
        Play("ButtonPlay", "butD", "Piste01");
        Assert.Equal("p02p01", Application.loadedLevelName);
    }

    [Fact]
    public void HelpTogglesButNotWhilePartlyFaded()
    {
        // The first butHelp hides help. At half alpha the second click is ignored, so the animator
        // still holds the out state from the first click.
        Launch();
        Play("ButtonPlay", "butHelp");
        Assert.False(Shown("PanelHelp"));
        Get<CanvasGroup>("PanelHelp").alpha = 0.5f;
        Play("butHelp");
        Assert.Equal("Menu02HelpOut", Get<Animator>("PanelHelp").state);
    }

    [Fact]
    public void FinishedAdUnlocksTrackSixForGood()
    {
        // With tracks 1–5 scored, track six is behind an ad. An ad that is not ready closes
        // PanelAd and shows PanelAdFail. A finished ad removes the lock, and the track still loads
        // after a relaunch.
        Save("p01", 1, 5, 1);
        Launch();
        Play("ButtonPlay", "Piste06", "butAdShow");
        Assert.True(Shown("PanelAdFail"));
        Assert.False(Shown("PanelAd"));
        Play("butAdFailClose");
        Assert.False(Shown("PanelAdFail"));
        Advertisement.ready = true;
        Advertisement.result = ShowResult.Finished;
        Play("Piste06", "butAdShow");
        Assert.Equal(0f, Slot<CanvasGroup>("Piste06", "LockAd").alpha);
        Launch();
        Play("ButtonPlay", "Piste06");
        Assert.Equal("p01p06", Application.loadedLevelName);
    }

    [Fact]
    public void AdFailureClosesThePanelThatWasOpen()
    {
        // A skipped ad started from the end panel closes only PanelAdEnd. A failed one started
        // from PanelAd closes that panel and shows PanelAdFail.
        Launch();
        Play("ButtonPlay");
        Scene02Manager sm = Get<Scene02Manager>("Scene02Manager");
        Advertisement.ready = true;
        Advertisement.result = ShowResult.Skipped;
        sm.blockAdEnd("p10");
        sm.ShowRewardedAd();
        Assert.Equal("Menu02AdEndOut", Get<Animator>("PanelAdEnd").state);
        Assert.Null(Get<Animator>("PanelAd").state);
        Advertisement.result = ShowResult.Failed;
        sm.blockAd("p06");
        sm.ShowRewardedAd();
        Assert.Equal("Menu02AdOut", Get<Animator>("PanelAd").state);
        Assert.True(Shown("PanelAdFail"));
    }

    [Fact]
    public void RatePanelShowsOnceAndRateOpensTheStore()
    {
        // With promptRate at 1, the rate panel appears on Menu02. butRate opens the App Store link
        // and hides the panel, and it does not come back on a later visit.
        PlayerPrefs.SetInt("promptRate", 1);
        Launch(RuntimePlatform.IPhonePlayer);
        Play("ButtonPlay");
        Assert.True(Shown("PanelRate"));
        Play("butRate");
        Assert.Equal("itms-apps://itunes.apple.com/app/idYOUR_APPSTORE_ID", Application.openedURL);
        Assert.False(Shown("PanelRate"));
        Play("butBack", "ButtonPlay");
        Assert.False(Shown("PanelRate"));
    }

    [Fact]
    public void ShotPushesTheBallOnceUntilItRests()
    {
        // A shot hides the aim panel. A second shot while the ball moves is ignored, so the count
        // stays 1. After three seconds the ball rests further along z and the panel returns.
        Launch();
        Play("ButtonPlay", "Piste01");
        Assert.True(Shown("PanelDir"));
        Scenes.Shoot(50f);
        Engine.Run(0.1f);
        Assert.False(Shown("PanelDir"));
        Scenes.Shoot(50f);
        Assert.Equal("1", Get<Text>("ScoreHud").text);
        Engine.Run(3f);
        Assert.Equal(0f, Get<Rigidbody>("Ball").velocity.sqrMagnitude);
        Assert.True(Get<Rigidbody>("Ball").position.z > 0f);
        Assert.True(Shown("PanelDir"));
    }

    [Fact]
    public void ShotForceGoesFromTheCameraToTheBall()
    {
        // With no drag and the camera at x 0.6, force is 2 plus 0.35 times the value, e.g. 50
        // gives 19.5 and 100 gives 37. It points along negative x, and the velocity after one
        // frame equals force times fixedDeltaTime.
        Launch();
        Play("ButtonPlay", "Piste01");
        Rigidbody ball = Get<Rigidbody>("Ball");
        ball.drag = 0f;
        GameObject.Find("rigPov").transform.localPosition = new Vector3(0.6f, 0.3f, 0f);
        foreach ((float value, float force) in new[] { (0f, 2f), (50f, 19.5f), (100f, 37f) })
        {
            // The ball is reset and one frame runs before each shot, so every shot starts from
            // rest at the same spot.
            Get<Scene03Manager>("SceneManager").resetBall();
            Engine.Frame();
            Scenes.Shoot(value);
            Engine.Frame();
            Assert.Equal(new Vector3(-force * Time.fixedDeltaTime, 0f, 0f).ToString(), ball.velocity.ToString());
        }
    }

    [Fact]
    public void OutReturnsTheBallToItsLastRestOnTheThirtyFirstStep()
    {
        // After hitting Pout the ball is stopped and PanelOut is shown, but the ball has not moved
        // yet. On the next frame it is back at its last rest and the panel is hidden.
        Launch();
        Play("ButtonPlay", "Piste01");
        Rigidbody ball = Get<Rigidbody>("Ball");
        Scenes.Shoot(50f);
        Engine.Run(3f);
        Vector3 rest = ball.position;
        Scenes.Shoot(50f);
        Engine.Run(0.2f);
        Scenes.Hit("Pout");
        Engine.Run(0.6f);
        Assert.Equal(0f, ball.velocity.sqrMagnitude);
        Assert.True(Shown("PanelOut"));
        Assert.NotEqual(rest, ball.position);
        Engine.Frame();
        Assert.Equal(rest, ball.position);
        Assert.False(Shown("PanelOut"));
    }

    [Fact]
    public void HoleStoresTheScoreAndOpensTheNextTrack()
    {
        // Sinking the second stroke stores 2 for track one, which then shows orange. The game
        // returns to Menu02, unlocks track two and offers the rate panel.
        Launch();
        Play("ButtonPlay", "Piste01");
        Scenes.Shoot(50f);
        Engine.Run(3f);
        Scenes.Shoot(50f);
        Scenes.Hit("Pfin");
        Engine.Run(1f);
        Assert.Equal("Menu02", Application.loadedLevelName);
        Assert.Equal(2, PlayerPrefs.GetInt("p01p01"));
        Assert.Equal("gradOrange", Slot<Image>("Piste01", "Color").material.name);
        Assert.Equal(0f, Slot<CanvasGroup>("Piste02", "Lock").alpha);
        Assert.True(Shown("PanelRate"));
    }

    [Fact]
    public void HoleOfTrackTenSendsItsAchievements()
    {
        // A hole in one on course 1 track ten, with tracks 1–9 at 1, reports P1A and then P1B in
        // that order.
        Save("p01", 1, 9, 1);
        Launch(RuntimePlatform.Android);
        Play("ButtonPlay", "Piste10");
        Scenes.Shoot(50f);
        Scenes.Hit("Pfin");
        Assert.Equal(new[] { "ACHIEVEMENT_ID_P1A", "ACHIEVEMENT_ID_P1B" }, GameCenterPlatform.reported);
    }

    [Fact]
    public void PisteKeepsTheBetterScore()
    {
        // saveScore keeps the lower score: 4 after 3 leaves 3 stored, while 2 replaces it.
        Launch();
        Piste piste = GameManager.instance.pistes["p01p02"];
        piste.saveScore(3);
        piste.saveScore(4);
        Assert.Equal(3, PlayerPrefs.GetInt("p01p02"));
        piste.saveScore(2);
        Assert.Equal(2, piste.score);
    }

    [Fact]
    public void ResetPutsTheBallCameraAndCountBack()
    {
        // butReset after a shot puts the ball back at (0, 0.025, 0), straightens the rig and sets
        // the count to "0".
        Launch();
        Play("ButtonPlay", "Piste01");
        Transform rig = GameObject.Find("CameraRig").transform;
        rig.localRotation = new Quaternion { y = 0.7f, w = 0.7f };
        Scenes.Shoot(80f);
        Engine.Run(1f);
        Play("butReset");
        Assert.Equal(new Vector3(0f, 0.025f, 0f), Get<Rigidbody>("Ball").position);
        Assert.Equal(Quaternion.identity, rig.localRotation);
        Assert.Equal("0", Get<Text>("ScoreHud").text);
    }

    [Fact]
    public void CameraFollowsTheBallBelowOneAndLooksAtIt()
    {
        // The rig sits one unit below the ball, so a ball at (1, 2, 3) puts it at (1, 1, 3).
        // rigPov faces the ball.
        Launch();
        Play("ButtonPlay", "Piste01");
        Get<Transform>("Ball").position = new Vector3(1f, 2f, 3f);
        Engine.Frame();
        Assert.Equal(new Vector3(1f, 1f, 3f), GameObject.Find("CameraRig").transform.position);
        Transform pov = GameObject.Find("rigPov").transform;
        Vector3 look = new Vector3(1f, 2f, 3f) - pov.position;
        look.Normalize();
        Assert.Equal(look, pov.forward);
    }

    [Fact]
    public void EverySceneChangePlaysFadeOut()
    {
        // Each step, including the course arrows and the Pfin trigger, starts the FadeOut
        // animation. The loop ends back on Menu01.
        Launch();
        foreach (string name in new[] { "ButtonPlay", "butD", "butG", "Piste01", "Pfin", "butBack" })
        {
            Assert.True(name == "Pfin" ? Scenes.Hit(name) : Scenes.Click(name));
            Assert.Equal("FadeOut", Get<Animator>("Fade").state);
            Engine.Run(1f);
        }
        Assert.Equal("Menu01", Application.loadedLevelName);
    }
}
