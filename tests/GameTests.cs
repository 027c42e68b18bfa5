/*
 * Drives the game end to end through the Game and Engine harness and checks scenes, printed
 * output, PlayerPrefs and the string from Game.State(). Each test calls Begin, which resets the
 * engine and prefs, sets the network reachability and starts from splash. It then feeds commands
 * such as button names, "wait", "tap", "escape" and "online" to Game.Run. Console output goes into
 * one StringWriter, and Said drains it so an assertion sees only what was printed since the
 * previous drain. Drop places a spawner's own shape at an exact lane and height, and Crash uses it
 * to end a run on purpose.
 */
using System.IO;
using System.Linq;
using SA.Common.Pattern;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine's objects, PlayerPrefs and the scripts' statics are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game as example/ does, from "splash", and plays it through its commands.
public class GameTests
{
    /// <summary>
    /// xUnit builds a new instance of the class per test, so each test starts with an empty writer.
    /// </summary>
    private readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Console is process-wide, so from here on every message the game prints, such as "AdMob:
        // interstitial shown", lands in this test's writer.
        System.Console.SetOut(output);
        // answersPaid is static and the Remove Ads test leaves it true, so it is reset here;
        // otherwise a purchase in a later test would go through as paid.
        AndroidInAppPurchaseManager.Client.answersPaid = false;
    }

    /// <summary>
    /// Looked up on each access, because reloading the gameplay scene replaces the GameManager; the
    /// Home and back-key tests rely on an old reference comparing equal to null after that.
    /// </summary>
    private static GameManager Manager => UnityEngine.Object.FindObjectOfType<GameManager>();

    /// <summary>
    /// The banner the gameplay scene registers under this key; its IsOnScreen tells the tests
    /// whether banner ads are showing.
    /// </summary>
    private static GoogleMobileAdBanner Banner => AdManager.registerdBanners["gameplay_AdManager"];

    /// <summary>
    /// taps switches the game to tap areas instead of the car buttons. The default wait of 3.1 s
    /// passes the 3 s splash delay so tests begin in gameplay; the splash test passes 2.9 to stop
    /// just before it.
    /// </summary>
    private static void Begin(bool taps = false, bool online = true, string wait = "3.1")
    {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        // Set before Start so splash sees it when it decides whether to sign in.
        Application.internetReachability = online ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
        Game.Start(taps);
        Game.Run("wait " + wait);
    }

    // What was printed since the last call.
    private string Said()
    {
        string said = output.ToString();
        // The builder is cleared instead of making a new writer, because Console still points at
        // this one and later output must keep arriving here.
        output.GetStringBuilder().Clear();
        return said;
    }

    // A clone of a spawner's own template (green on the left, yellow on the right) under SpawnObjects.
    private static GameObject Drop(string kind, float x, float y)
    {
        // The sign of x picks the spawner: negative x goes to GreenLeft, zero or positive to
        // YellowRight.
        Spawner spawner = GameObject.Find(x < 0 ? "GreenLeft" : "YellowRight").GetComponent<Spawner>();
        // Only "circle" takes template 0; any other kind, not just "square", takes template 1.
        GameObject shape = UnityEngine.Object.Instantiate(spawner.objects[kind == "circle" ? 0 : 1]);
        // Placed where the spawners' own shapes go, so the Play test can count it among
        // SpawnObjects' children and Retry is seen to clear it.
        shape.transform.parent = GameObject.Find("SpawnObjects").transform;
        shape.transform.position = new Vector3(x, y, 0f);
        return shape;
    }

    private static void Crash()
    {
        // A square on the right car's starting lane at the hit height; after 0.1 s the run has
        // ended if that car is still there.
        Drop("square", 4.04f, -2.5f);
        Game.Run("wait 0.1");
    }

    [Fact]
    public void SplashSignsInWhenOnlineStartsAnalyticsAndOpensGameplayAfterThreeSeconds()
    {
        // 2.9 s is still on splash; the extra 0.2 s makes 3.1 s and gameplay has loaded.
        Begin(wait: "2.9");
        Assert.True(Singleton<GooglePlayConnection>.Instance.IsConnected);
        Assert.Contains("Analytics.SetEnabled: True", Said());
        Assert.Equal("splash", SceneManager.GetActiveScene().name);
        Game.Run("wait 0.2");
        Assert.Equal("gameplay", SceneManager.GetActiveScene().name);

        // Starting again offline shows that sign-in depends on reachability at start.
        Begin(online: false);
        Assert.False(Singleton<GooglePlayConnection>.Instance.IsConnected);
    }

    [Fact]
    public void GameplayStartsOnTheTitleWithTutorialBannerBillingAndIconsFromPrefs()
    {
        Begin(wait: "2.9");
        // Drained so the rewarded-video message can only come from loading gameplay.
        Said();
        Game.Run("wait 0.2");
        Assert.Contains("AdMob: rewarded video loaded", Said());
        Assert.Contains("| StartUI HowToPlayUI |", Game.State());
        Assert.EndsWith("| sound-on music-on", Game.State());
        Assert.True(Banner.IsOnScreen);
        Assert.True(InAppPurchase.isInited);

        // All three set to 1: the tutorial HowToPlayUI is skipped, and for sound and music 1 means
        // off, as the icons and the stopped music show.
        PlayerPrefs.SetInt("IsFirstPlayAfterInstall", 1);
        PlayerPrefs.SetInt("IsSoundOn", 1);
        PlayerPrefs.SetInt("IsMusicOn", 1);
        SceneManager.LoadScene("gameplay");
        Game.Run("wait 0.1");
        Assert.Contains("| StartUI |", Game.State());
        Assert.EndsWith("| sound-off music-off", Game.State());
        Assert.False(UnityEngine.Object.FindObjectOfType<soundManager>().BackGround_Music.isPlaying);
    }

    [Fact]
    public void PlayStartsARunWhoseSpawnersDropShapesInTurns()
    {
        Begin();
        Game.Run("PlayBtn");
        Assert.Contains("| GamePlayPanel |", Game.State());
        Assert.NotNull(GameObject.Find("LeftBtn"));
        Assert.NotNull(GameObject.Find("RightBtn"));
        Assert.True(Manager.greenParticle.isPlaying && Manager.yellowParticle.isPlaying);

        Transform shapes = GameObject.Find("SpawnObjects").transform;
        // Runs single frames, at most 120, until the first shape appears, so the check doesn't
        // hang on spawn timing.
        for (int i = 0; i < 120 && shapes.childCount == 0; i++)
        {
            Engine.RunFrame();
        }
        Game.Run("wait 0.5");
        float[] lanes = Enumerable.Range(0, shapes.childCount).Select(i => shapes.GetChild(i).position.x).ToArray();
        Assert.NotEmpty(lanes);
        // The left car's lanes are -4.04 and -1.35, the right car's 1.35 and 4.04; a spawner's
        // shapes never sit in both of its lanes at once here. Exact float equality is used, so
        // shapes must spawn at exactly these x values.
        Assert.False(lanes.Contains(-4.04f) && lanes.Contains(-1.35f));
        Assert.False(lanes.Contains(1.35f) && lanes.Contains(4.04f));

        GameObject falling = Drop("square", -1.35f, 5f);
        Game.Run("wait 0.5");
        // From y 5 to 2.0 in 0.5 s means falling at 6 units per second, checked to two decimals.
        Assert.Equal(2.0, falling.transform.position.y, 2);
    }

    // The first shapes of a run reach the cars 1.4 s after Play: each test below is done sooner.
    [Fact]
    public void CarButtonsSwitchEachCarBetweenItsLanesWithATilt()
    {
        Begin();
        Game.Run("PlayBtn");
        Game.Run("LeftBtn");
        Game.Run("RightBtn");
        // After 0.05 s each car is still moving and tilted; by 0.25 s in total it has reached the
        // inner lane and the tilt is back to 0.
        Game.Run("wait 0.05");
        Assert.NotEqual(0f, Manager.LeftCar.transform.rotation.eulerAngles.z);
        Assert.NotEqual(0f, Manager.RightCar.transform.rotation.eulerAngles.z);
        Game.Run("wait 0.2");
        Assert.Contains("| cars -1.35 1.35 |", Game.State());
        Assert.Equal(0f, Manager.LeftCar.transform.rotation.eulerAngles.z);

        // A second press sends each car back to its outer lane.
        Game.Run("LeftBtn");
        Game.Run("RightBtn");
        Game.Run("wait 0.25");
        Assert.Contains("| cars -4.04 4.04 |", Game.State());
    }

    [Fact]
    public void ATapOnACarsAreaMovesThatCarSidewaysAndTheNextBack()
    {
        Begin(taps: true);
        Game.Run("PlayBtn");
        Game.Run("tap LeftArea");
        Game.Run("tap RightArea");
        Game.Run("wait 0.25");
        Assert.Contains("| cars -1.34 4.05 |", Game.State());
        Game.Run("tap LeftArea");
        Game.Run("wait 0.25");
        Assert.Contains("| cars -4.04 4.05 |", Game.State());

        // The second tap comes while the first move is still under way, and the left car ends at
        // -4.04 again.
        Game.Run("tap LeftArea");
        Game.Run("wait 0.1");
        Game.Run("tap LeftArea");
        Game.Run("wait 0.25");
        Assert.Contains("| cars -4.04 4.05 |", Game.State());
    }

    [Fact]
    public void ACaughtCircleScoresAndASquareAtTheDestroyerGoesWithoutPenalty()
    {
        Begin();
        Game.Run("PlayBtn");
        // The circle is in the left car's starting lane at car height and gets caught; the square
        // at y -6 is below the cars, where it is removed without ending the run.
        GameObject circle = Drop("circle", -4.04f, -2.5f);
        GameObject square = Drop("square", -1.35f, -6f);
        // Drained first so the coin sound can only come from the catch.
        Said();
        Game.Run("wait 0.2");
        Assert.True(circle == null);
        Assert.True(square == null);
        Assert.Contains("| score 1 |", Game.State());
        Assert.Contains("AudioSource.Play: coin", Said());
        Assert.True(GameManager.IsPlaying);
    }

    [Fact]
    public void ASquareOnACarOrAMissedCircleEndsTheRunWithPauseDisabled()
    {
        Begin();
        Game.Run("PlayBtn");
        UnityEngine.UI.Button pause = GameObject.Find("PauseBtn").GetComponent<UnityEngine.UI.Button>();
        Said();
        // Together with Crash both cars are hit at once, yet exactly one Score Submit line must be
        // printed.
        Drop("square", -4.04f, -2.5f);
        Crash();
        Assert.False(GameManager.IsPlaying);
        Assert.False(pause.interactable);
        string said = Said();
        Assert.Contains("AudioSource.Play: crash", said);
        Assert.Single(said.Split('\n'), line => line.StartsWith("Score Submit"));
        Assert.True(GameObject.Find("CrashParticle(Clone)").GetComponent<ParticleSystem>().isPlaying);

        Begin();
        Game.Run("PlayBtn");
        pause = GameObject.Find("PauseBtn").GetComponent<UnityEngine.UI.Button>();
        // The left car starts at -4.04, so a circle at -1.35 below the cars counts as missed.
        SpriteRenderer circle = Drop("circle", -1.35f, -6f).GetComponent<SpriteRenderer>();
        Said();
        Game.Run("wait 0.05");
        Assert.False(GameManager.IsPlaying);
        Assert.False(pause.interactable);
        Assert.Contains("AudioSource.Play: miss", Said());
        // The missed circle's alpha drops to 0 and comes back within the next 0.2 s.
        Assert.Equal(0f, circle.color.a);
        Game.Run("wait 0.2");
        Assert.NotEqual(0f, circle.color.a);
    }

    [Fact]
    public void DeathSendsTheScoreShowsAnAdAndAfterTwoSecondsTheRetryScreen()
    {
        // Best 0 with no catches gives an interstitial and "BEST 0 0"; best 5 beaten by six
        // catches gives a rewarded video and the new-best mark in "BEST* 6 6".
        foreach ((int best, int caught, string ad, string retry) in new[] { (0, 0, "interstitial", "| BEST 0 0"), (5, 6, "rewarded video", "| BEST* 6 6") })
        {
            Begin();
            // Set after Begin, since Begin deletes all prefs.
            PlayerPrefs.SetInt("BestScore", best);
            Game.Run("PlayBtn");
            for (int i = 0; i < caught; i++)
            {
                // All circles land on the left car's lane at once and each counts as a catch.
                Drop("circle", -4.04f, -2.5f);
            }
            Game.Run("wait 0.2");
            Said();
            Crash();
            Assert.Contains("AdMob: " + ad + " shown", Said());
            Assert.Equal(caught, Singleton<GooglePlayManager>.Instance.GetLeaderBoard("YOUR_LEADERBOARD_ID").GetCurrentPlayerScore(GPBoardTimeSpan.ALL_TIME, GPCollectionType.GLOBAL).LongScore);
            // Crash already waited 0.1 s, so this is 1.9 s after the hit and no retry screen yet;
            // at 2.1 s it is there.
            Game.Run("wait 1.8");
            Assert.DoesNotContain("RestartUI", Game.State());
            Game.Run("wait 0.2");
            Assert.Contains("| RestartUI | score", Game.State());
            Assert.EndsWith(retry, Game.State());
        }
    }

    [Fact]
    public void RetryPutsTheCarsBackClearsTheShapesAndStartsANewRun()
    {
        Begin();
        Game.Run("PlayBtn");
        // Moves the left car to -1.35 and catches a circle there, so Retry has both a moved car
        // and a score of 1 to reset.
        Game.Run("LeftBtn");
        Game.Run("wait 0.25");
        Drop("circle", -1.35f, -2.5f);
        Game.Run("wait 0.2");
        Crash();
        // A shape added after the run ended; Retry must remove it along with the rest.
        GameObject frozen = Drop("square", -4.04f, -4f);
        Game.Run("wait 2");
        Game.Run("RetryBtn");
        Assert.True(frozen == null);
        Assert.Contains("| GamePlayPanel | score 0 | cars -4.04 4.04 |", Game.State());
        Assert.True(GameManager.IsPlaying && GameManager.IsGameStart);
    }

    [Fact]
    public void PauseShowsAnInterstitialResumeGoesOnAndHomeReloadsWithoutTutorial()
    {
        Begin();
        Game.Run("PlayBtn");
        Said();
        Game.Run("PauseBtn");
        Assert.Contains("| PauseUI |", Game.State());
        Assert.Contains("AdMob: interstitial shown", Said());
        Game.Run("ResumeBtn");
        Assert.Contains("| GamePlayPanel |", Game.State());

        Game.Run("PauseBtn");
        // Kept to show that Home reloads the scene: the old manager is destroyed and compares
        // equal to null.
        GameManager before = Manager;
        Game.Run("HomeBtn");
        Game.Run("wait 0.1");
        Assert.True(before == null);
        // StartUI alone, without HowToPlayUI, after the reload.
        Assert.Contains("| StartUI |", Game.State());
    }

    [Fact]
    public void BackKeyPausesResumesReloadsFromRetryAndQuitsFromTheTitle()
    {
        Begin();
        Game.Run("PlayBtn");
        // escape pauses; a second escape resumes.
        Game.Run("escape");
        Assert.Contains("| PauseUI |", Game.State());
        Game.Run("escape");
        Assert.Contains("| GamePlayPanel |", Game.State());

        Crash();
        Game.Run("wait 2");
        GameManager before = Manager;
        // On the retry screen escape reloads the scene instead of quitting.
        Game.Run("escape");
        Game.Run("wait 0.1");
        Assert.True(before == null);
        Assert.Contains("| StartUI |", Game.State());
        Assert.False(Application.hasQuit);
        // Only on the title does escape quit.
        Game.Run("escape");
        Assert.True(Application.hasQuit);
    }

    [Fact]
    public void SoundButtonTogglesItsIconPrefAndTheEffects()
    {
        Begin();
        Game.Run("SoundBtn");
        // The first press stores 1, meaning sound off, and then MusicBtn plays no button sound.
        Assert.Equal(1, PlayerPrefs.GetInt("IsSoundOn"));
        Assert.Contains("| sound-off music-on", Game.State());
        Said();
        Game.Run("MusicBtn");
        Assert.DoesNotContain("AudioSource.Play: button", Said());

        // Pressed again it stores 0, and the button sound plays once more.
        Game.Run("SoundBtn");
        Assert.Equal(0, PlayerPrefs.GetInt("IsSoundOn"));
        Assert.Contains("| sound-on music-off", Game.State());
        Said();
        Game.Run("MusicBtn");
        Assert.Contains("AudioSource.Play: button", Said());
    }

    [Fact]
    public void MusicButtonTogglesItsIconPrefAndTheBackgroundMusic()
    {
        Begin();
        AudioSource music = UnityEngine.Object.FindObjectOfType<soundManager>().BackGround_Music;
        Assert.True(music.isPlaying);
        Game.Run("MusicBtn");
        // 1 means music off, and the background source stops at once.
        Assert.Equal(1, PlayerPrefs.GetInt("IsMusicOn"));
        Assert.EndsWith("music-off", Game.State());
        Assert.False(music.isPlaying);
        Game.Run("MusicBtn");
        Assert.Equal(0, PlayerPrefs.GetInt("IsMusicOn"));
        Assert.EndsWith("music-on", Game.State());
        Assert.True(music.isPlaying);
    }

    [Fact]
    public void RateOpensTheStorePage()
    {
        Begin();
        Said();
        Game.Run("RateBtn");
        // Only the store page prefix is checked, not the id after it.
        Assert.Contains("Application.OpenURL: https://play.google.com/store/apps/details?id=", Said());
    }

    [Fact]
    public void LeaderboardConnectsFirstThenLoadsAndShowsTheBoardsAndDoesNothingOffline()
    {
        Begin(online: false);
        Said();
        // Offline the button prints nothing about Play Games and connects nothing.
        Game.Run("LeaderboardBtn");
        Assert.False(Singleton<GooglePlayConnection>.Instance.IsConnected);
        Assert.DoesNotContain("Play Games", Said());

        Game.Run("online");
        // The first press only connects; the boards are shown on the next press.
        Game.Run("LeaderboardBtn");
        Assert.True(Singleton<GooglePlayConnection>.Instance.IsConnected);
        Assert.DoesNotContain("leaderboards shown", Said());
        Game.Run("LeaderboardBtn");
        string said = Said();
        // The game's board id isn't found among the loaded boards, yet the boards are still shown.
        Assert.Contains("YOUR_LEADERBOARD_ID not found", said);
        Assert.Contains("Play Games: leaderboards shown", said);
    }

    [Fact]
    public void RemoveAdsIsUnpaidByDefaultAndOnceAPaidPurchaseGoesThroughNoAdShows()
    {
        Begin();
        AndroidInAppPurchaseManager.Client.answersPaid = true;
        // Offline a paid answer buys nothing: ShowAdd stays 0.
        Game.Run("offline");
        Game.Run("RemoveAdsBtn");
        Assert.Equal(0, PlayerPrefs.GetInt("ShowAdd"));

        Game.Run("online");
        AndroidInAppPurchaseManager.Client.answersPaid = false;
        // Online but unpaid: still no purchase and the banner stays.
        Game.Run("RemoveAdsBtn");
        Assert.Equal(0, PlayerPrefs.GetInt("ShowAdd"));
        Assert.True(Banner.IsOnScreen);

        AndroidInAppPurchaseManager.Client.answersPaid = true;
        // A paid purchase stores ShowAdd 1, meaning ads removed, and hides the banner.
        Game.Run("RemoveAdsBtn");
        Assert.Equal(1, PlayerPrefs.GetInt("ShowAdd"));
        Assert.False(Banner.IsOnScreen);
        Game.Run("PlayBtn");
        Said();
        // Pause and a crash would both show ads otherwise; with ads removed nothing from AdMob is
        // printed.
        Game.Run("PauseBtn");
        Game.Run("ResumeBtn");
        Crash();
        Assert.DoesNotContain("AdMob", Said());
    }

    [Fact]
    public void ShareStartsTheSendIntentWithTheSubjectAndTheLink()
    {
        Begin();
        Said();
        Game.Run("ShareBtn");
        string said = Said();
        // The share is printed as one startActivity line with the action and type, then the
        // subject and the store link as extras.
        Assert.Contains("currentActivity.startActivity: setAction(android.content.Intent.ACTION_SEND) setType(text/plain)", said);
        Assert.Contains("putExtra(android.content.Intent.EXTRA_SUBJECT, ", said);
        Assert.Contains("putExtra(android.content.Intent.EXTRA_TEXT, https://play.google.com/store/apps/details?id=", said);
    }

    [Fact]
    public void AdManagerReusesTheScenesBannerHidesItAndShowsNoAdOnceAdsAreRemoved()
    {
        Begin();
        GoogleMobileAdBanner banner = Banner;
        int banners = AdManager.registerdBanners.Count;
        // Reloading gameplay reuses the banner already registered instead of adding another.
        SceneManager.LoadScene("gameplay");
        Game.Run("wait 0.1");
        Assert.Same(banner, Banner);
        Assert.Equal(banners, AdManager.registerdBanners.Count);
        AdManager.instance.HideBanner();
        Assert.False(banner.IsOnScreen);

        Said();
        // Before ads are removed this call shows an interstitial.
        AdManager.instance.ShowBannerInterstitial();
        Assert.Contains("AdMob: interstitial shown", Said());
        // With ShowAdd set to 1 none of the three show calls prints anything.
        PlayerPrefs.SetInt("ShowAdd", 1);
        AdManager.instance.ShowBannerInterstitial();
        AdManager.instance.ShowRewardedVideo();
        AdManager.instance.ShowBannerAd();
        Assert.DoesNotContain("AdMob", Said());
    }
}
