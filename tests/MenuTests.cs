/*
 * Drives the menu side of the game through Harness and checks the results on scene objects,
 * PlayerData statics, the captured log and the command output. Each test starts a fresh game with
 * its own data folder and then issues command lines such as clicks and waits. The tests cover
 * story level selection, the garage and job board, daily rewards, interstitial and rewarded ads,
 * cross-promotion and social links. Harness state is static, and the assembly turns off test
 * parallelization, so tests run one at a time. Dispose clears the settings that single tests
 * change so they do not carry into the next test.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Heyzap;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using VALRABEX.Plugins.DailyReward;
using Xunit;
using static Harness;

public class MenuTests : IDisposable
{
    /// <summary>
    /// xUnit calls this after every test. Harness.Start resets only the debug flag, so the app
    /// identifier, the cross-promo URL and the test-only ad availability would otherwise leak into
    /// later tests.
    /// </summary>
    public void Dispose()
    {
        foreach (var setting in new[] { "UNITY_DEBUG_BUILD", "UNITY_APP_IDENTIFIER", "CROSSPROMO_URL" })
            Environment.SetEnvironmentVariable(setting, null);
        HZInterstitialAd.SetAvailableForTest(false);
        HZIncentivizedAd.SetAvailableForTest(false);
    }

    /// <summary>
    /// The garage keeps one entry per car in CarList and shows a car by activating only its object.
    /// Single throws on zero or several active entries, so this helper also checks that exactly one
    /// car is visible.
    /// </summary>
    static CarType ShownCar() => UnityEngine.Object.FindObjectOfType<GarageMenu>().CarList.Single(c => c.gameObject.activeSelf).type;

    /// <summary>Starts again on the same data folder, as a player opening the game once more.</summary>
    static void Restart()
    {
        // Unlike Harness.Start, this keeps the data folder and the PlayerData statics. Running
        // quit first lets the game take its quit path on the old engine. Clearing
        // PlayerData.instance makes the reloaded Menu build a new one, as on a second launch.
        Harness.Do("quit");
        EngineHost.Reset();
        PlayerData.instance = null;
        EngineHost.LoadScene("Menu");
        // Five frames, as in Harness.Start, let the scene's start-up code run before any
        // assertion.
        for (int i = 0; i < 5; i++)
            EngineHost.Frame();
    }

    [Fact]
    public void StoryLevelsOpenUpToHighestAndAnOpenOneStartsThatLevel()
    {
        Harness.Start();
        // This is set after Start but before the Story panel opens, so the buttons see levels 1 to
        // 3 as open.
        PlayerData.highestLevelCareer = 3;
        Harness.Do("click Story");

        var buttons = Find("Levels").GetComponentsInChildren<ButtonLevel>();
        // Names are compared in order, so the panel must hold exactly twenty buttons named 1
        // through 20.
        Assert.Equal(Enumerable.Range(1, 20).Select(i => i.ToString()), buttons.Select(b => b.name));
        foreach (var b in buttons)
        {
            // With a highest level of 3, button 3 is open. Button 4 is closed: it shows the
            // LevelClosed sprite and a disabled label whose text still holds the number.
            bool open = int.Parse(b.name) <= 3;
            Assert.Equal(open, b.btn.interactable);
            Assert.Equal(open ? "LevelOpen" : "LevelClosed", b.img.sprite.name);
            Assert.Equal(open, b.LevelText.enabled);
            Assert.Equal(b.name, b.LevelText.text);
        }

        Harness.Do("click 4");
        // A click on a button that is not interactable does nothing in the game. The command
        // writes this notice to Output instead.
        Assert.Contains("4 is not interactable", Harness.Output.ToString());
        Harness.Do("click 3", "wait 2");

        // Two seconds must be enough for the Game scene to load with the mission level and mode
        // taken from the clicked button.
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal(3, PlayerData.missionLevel);
        Assert.Equal(GameMode.Story, PlayerData.GameMode);
        Assert.Equal(2, GameManager.instance.taskController.ID);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void FreeRideGarageBrowsesWrapsBuysUpgradesAndGoes()
    {
        Harness.Start();
        Harness.Do("click FreeRide");
        // The free ride garage opens on TRACK3, the SelectedCarType that Start sets. Prew lands on
        // Havest, and two Next clicks pass back through TRACK3 to TRACK4.
        Assert.Equal(CarType.TRACK3, ShownCar());
        Harness.Do("click Prew");
        Assert.Equal(CarType.Havest, ShownCar());
        Harness.Do("click Next", "click Next");
        Assert.Equal(CarType.TRACK4, ShownCar());
        // TRACK4 is not bought, so the garage shows its 2600 cost and the buy text in place of Go.
        Assert.Equal("2600", Text("Cost"));
        Assert.NotNull(Find("BuyText"));
        Assert.Null(Find("Go"));

        // 2599 is one short of the 2600 cost, so the purchase must be refused and no gold taken.
        PlayerData.Gold = 2599;
        Harness.Do("click Buy");
        var car = PlayerData.instance.GetCarOfType(CarType.TRACK4);
        Assert.False(car.bought);
        Assert.Equal(2599, PlayerData.Gold);

        PlayerData.Gold = 3000;
        Harness.Do("click Buy");
        Assert.True(car.bought);
        // 3000 minus the 2600 cost leaves 400, both in PlayerData and in the garage money text.
        Assert.Equal(400, PlayerData.Gold);
        Assert.Equal("400", Text("GarageMoney"));
        Assert.Null(Find("BuyPanel"));
        Assert.Null(Find("Cheat"));

        // Upgrade levels are written straight into the car data before the panel opens. The
        // expected texts belong to engine level 3, brakes level 2 and untouched tires.
        car.engineUpgrade = 3;
        car.brakeUpgrade = 2;
        Harness.Do("click Upgrades");
        Assert.Equal(new[] { "140", "75", "45" }, new[] { Text("EngineText"), Text("BreaksText"), Text("TiresText") });

        Harness.Do("click CloseUpgrades", "click Go");
        Assert.NotNull(Find("Job1"));
        Assert.Null(Find("Garage"));
        // The GoldCurrent key shows that the gold after the purchase was stored in PlayerPrefs,
        // not only held in memory.
        Assert.Equal(400, PlayerPrefs.GetInt("GoldCurrent"));
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void CheatAddsGoldInDebugBuild()
    {
        // Start(true) sets the debug-build flag, which the Cheat button needs. A click adds
        // exactly 10000 and refreshes the money text.
        Harness.Start(true);
        int gold = PlayerData.Gold;
        Harness.Do("click FreeRide", "click Cheat");
        Assert.Equal(gold + 10000, PlayerData.Gold);
        Assert.Equal((gold + 10000).ToString(), Text("GarageMoney"));
    }

    [Fact]
    public void CareerGarageShowsCurrentCarWithoutBuyingOrEarning()
    {
        Harness.Start();
        // Evac becomes the only current car, so the Career garage must show it whatever
        // SelectedCarType holds.
        PlayerData.instance.playerCars.ForEach(c => c.current = c.type == CarType.Evac);
        Harness.Do("click Career");

        Assert.Equal(CarType.Evac, ShownCar());
        foreach (var hidden in new[] { "Prew", "Next", "BuyPanel", "BuyText", "Earn" })
            Assert.Null(Find(hidden));
        Harness.Do("click Go");
        Assert.NotNull(Find("Job1"));

        // Browsing to another car in free ride and backing out must neither change the career car
        // nor spend any of the 3000 gold.
        Harness.Start();
        PlayerData.Gold = 3000;
        Harness.Do("click FreeRide", "click Next", "click GarageBack", "click Career", "click Go");
        Assert.NotNull(Find("Job1"));
        Assert.Equal(3000, PlayerData.Gold);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void JobBoardOffersFreshJobsAndTheChosenOneRunsInGame()
    {
        Harness.Start();
        Harness.Do("click FreeRide", "click Prew", "click Go");
        var data = PlayerData.instance;
        var board = UnityEngine.Object.FindObjectOfType<ChooseMission>();
        string first = null;
        // On each pass the start, end and reward of the three offered jobs are joined into a
        // string, and then the board is reopened. The second string must differ from the first, so
        // the jobs are drawn anew on every visit.
        for (int pass = 0; pass < 2; pass++)
        {
            string jobs = "";
            for (int i = 0; i < 3; i++)
            {
                var e = board.elements[i];
                var end = e.GetEndPlace();
                Assert.NotEqual(e.GetStartPlace(), end);
                Assert.NotSame(data.trailers[0], e.GetTrailer());
                // A job's reward is the end place's deliveredCost plus the trailer's
                // deliveredCost.
                Assert.Equal(end.deliveredCost + e.GetTrailer().deliveredCost, e.GetReward());
                Assert.Equal(end.name, Text("Job" + (i + 1) + "To"));
                Assert.Equal(e.GetReward().ToString(), Text("Job" + (i + 1) + "Reward"));
                jobs += e.GetStartPlace().name + end.name + e.GetReward() + ";";
            }
            Assert.NotEqual(first, jobs);
            first = jobs;
            Harness.Do("click ChooseBack", "click Go");
        }

        var job = board.elements[1];
        // The job is captured before the click because the later checks compare PlayerData against
        // these objects by reference.
        var (start, finish, trailer, reward) = (job.GetStartPlace(), job.GetEndPlace(), job.GetTrailer(), job.GetReward());
        Harness.Do("click Job2", "wait 2");

        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Same(start, data.startMissionPlace);
        Assert.Same(finish, data.endMissionPlace);
        Assert.Same(trailer, data.missionTrailer);
        Assert.Equal(reward, data.missionReward);
        Assert.Equal(CarType.Havest, PlayerData.SelectedCarType);
        // Choosing a job writes the player data file into this test's persistent data folder.
        Assert.True(File.Exists(Application.persistentDataPath + "/playerDatav0_1.dat"));
        var gm = GameManager.instance;
        var task = gm.taskController.currentTask;
        // Places are matched by placeType, not by reference, because the Game scene has its own
        // LocationPlace objects.
        Assert.Equal(start.placeType, task.StartPosition.GetComponent<LocationPlace>().placeType);
        Assert.Equal(finish.placeType, task.FinishPosition.GetComponent<LocationPlace>().placeType);
        Assert.Equal(task.FinishPosition.position, Find("Finish").transform.position);
        Assert.Equal(trailer.type, task.trailerType);
        Assert.Equal(CarType.Havest, gm.playerCar.type);
        Assert.Equal(task.StartPosition.position, gm.playerTransform.position);

        Harness.Do("enter Finish");
        // Gold starts at zero, so after the finish it equals exactly the job reward.
        Assert.Equal(reward, PlayerData.Gold);
        Assert.Equal(reward.ToString(), Text("Reward"));
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void DailyRewardFirstRunPaysDayOneOnceThatDay()
    {
        Harness.Start();
        // On a fresh data folder the panel opens by itself on day one, with one star lit and 100
        // offered. The debug controls stay hidden in a release build.
        var ui = DailyRewardUIHandler.instance;
        Assert.Equal("CONGRATULATIONS, TODAY YOU HAVE WON 100!", Text("SubTitle"));
        Assert.Equal(new[] { true, false, false, false, false, false, false }, ui.stars.Select(s => s.enabled));
        Assert.Equal("rewardDaysCount: 1", Text("RewardDay"));
        Assert.Null(Find("DailyDebug"));

        Harness.Do("click Collect");
        Assert.Equal(100, PlayerData.Gold);
        Assert.Null(Find("DailyRewardPanel"));
        Assert.True(DailyRewardScript.isDailyRewardClaimed);
        Assert.Equal("rewardDaysCount: 2", Text("RewardDay"));

        // In a release build these debug handlers must not move the clock or undo the claim.
        ui.OnAddDayClick();
        ui.OnAddHourClick();
        ui.OnResetClick();
        ui.OnClearPrefs();
        Assert.Equal(DateTime.Today, DailyRewardScript.instance.now);
        Assert.True(DailyRewardScript.isDailyRewardClaimed);

        // Started again on the same day, the panel does not open, and the DailyReward button does
        // not reopen it. The saved gold is still 100.
        Restart();
        Assert.Equal(100, PlayerData.Gold);
        Assert.Null(Find("DailyRewardPanel"));
        Harness.Do("click DailyReward");
        Assert.Null(Find("DailyRewardPanel"));

        // With the last claim moved to yesterday, the streak continues, so the launch offers day
        // two at 200.
        DailyRewardScript.lastDailyReward = DateTime.Today.AddDays(-1);
        Restart();
        Restart();
        Assert.Equal("200", Text("DailyCount"));
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void DailyRewardStreakGrowsByDayAndStartsOverAfterAGapOrAWeek()
    {
        Harness.Start(true);
        int gold = PlayerData.Gold, start = gold;
        // Runs the given debug commands, opens the panel, reads the offered amount and collects
        // it. It then checks that gold rose by that amount and that RewardMoney shows the running
        // total since the test began, and returns the amount.
        int Claim(params string[] before)
        {
            Harness.Do(before.Concat(new[] { "click DailyReward" }).ToArray());
            int shown = int.Parse(Text("DailyCount"));
            Assert.Equal(string.Format("CONGRATULATIONS, TODAY YOU HAVE WON {0}!", shown), Text("SubTitle"));
            Harness.Do("click Collect");
            Assert.Equal(gold += shown, PlayerData.Gold);
            Assert.Equal("Money " + (gold - start), Text("RewardMoney"));
            return shown;
        }

        // Day one pays 100, and the next day pays 200. Two AddDay clicks skip a day, so the streak
        // starts over at 100. An extra hour on top of a day also starts it over. Days 2 to 7 then
        // pay 200 to 700, and the day after a full week drops back to 100.
        Assert.Equal(100, Claim());
        Assert.Equal(200, Claim("click AddDay"));
        Assert.Equal(100, Claim("click AddDay", "click AddDay"));
        Assert.Equal(100, Claim("click AddHour", "click AddDay"));
        for (int day = 2; day <= 7; day++)
            Assert.Equal(day * 100, Claim("click AddDay"));
        Assert.Equal(100, Claim("click AddDay"));
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void DebugBuildFakeInterstitialShowsOnTimerAndCloses()
    {
        // A debug build starts the ad SDK and shows fake ads on AdCanvas, with a message and a
        // CloseButton. The counter records each InterstitialCompleted event.
        Harness.Start(true);
        int completed = 0;
        Action count = () => completed++;
        MIBEVO_Show.InterstitialCompleted += count;
        Assert.Contains("HeyzapAds started", Harness.Log);

        MIBEVO_Show.Instance.ShowNow();
        Assert.Equal("Interstitial", Text("FakeMessageText"));
        Harness.Do("click CloseButton");
        Assert.Null(Find("AdCanvas"));
        Assert.Equal(1, completed);

        // Closing the ad restarts the timer: 239 seconds show nothing, and the 240th second shows
        // the next fake interstitial.
        Harness.Do("wait 239");
        Assert.Null(Find("AdCanvas"));
        Harness.Do("wait 1");
        Assert.Equal("Interstitial", Text("FakeMessageText"));
        Harness.Do("click CloseButton", "wait 1");
        Assert.Null(Find("AdCanvas"));
        MIBEVO_Show.InterstitialCompleted -= count;

        // Switching the object off and on runs its enable path again. With show_on_first_run set,
        // the first enable shows an ad and the second one does not.
        var ads = MIBEVO_Show.Instance;
        ads.show_on_first_run = true;
        ads.gameObject.SetActive(false);
        ads.gameObject.SetActive(true);
        Assert.NotNull(Find("AdCanvas"));
        Harness.Do("click CloseButton");
        ads.gameObject.SetActive(false);
        ads.gameObject.SetActive(true);
        Assert.Null(Find("AdCanvas"));
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void ReleaseInterstitialRestartsTimerPausesMutesAndRestores()
    {
        // In a release build, ads come from HZInterstitialAd, whose availability and callbacks are
        // driven here through its test hooks.
        Harness.Start();
        int completed = 0;
        Action count = () => completed++;
        MIBEVO_Show.InterstitialCompleted += count;

        // ShowNow shows nothing while no ad is available, but it still restarts the 240-second
        // timer. After 230 more seconds nothing is shown, and after 250 seconds the ad appears.
        Harness.Do("wait 200");
        MIBEVO_Show.Instance.ShowNow();
        Assert.Null(Find("AdCanvas"));
        HZInterstitialAd.SetAvailableForTest(true);
        Harness.Do("wait 230");
        Assert.Equal(1f, Time.timeScale);
        Harness.Do("wait 20");
        // While the ad is up, the game is paused and muted. The hide callback restores both and
        // fires the completed event once.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal(0f, AudioListener.volume);
        HZInterstitialAd.ReportForTest("hide");
        Assert.Equal((1f, 1f, 1), (Time.timeScale, AudioListener.volume, completed));

        // If the game was already paused before the ad, hiding the ad restores only the volume and
        // leaves timeScale at zero.
        Time.timeScale = 0f;
        HZInterstitialAd.SetAvailableForTest(true);
        MIBEVO_Show.Instance.ShowNow();
        Assert.Equal(0f, AudioListener.volume);
        HZInterstitialAd.ReportForTest("hide");
        Assert.Equal((0f, 1f), (Time.timeScale, AudioListener.volume));
        Assert.Null(Find("AdCanvas"));
        MIBEVO_Show.InterstitialCompleted -= count;
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void EarnPaysFifteenOncePerWatchedRewardedAd()
    {
        Harness.Start();
        // With no rewarded ad available, Earn cannot be clicked, and the command reports this.
        Harness.Do("click FreeRide", "click Earn");
        Assert.Contains("Earn is not interactable", Harness.Output.ToString());

        // Two clicks and two completion reports still pay 15 in total, not 30. One frame later
        // Earn is no longer interactable.
        HZIncentivizedAd.SetAvailableForTest(true);
        Harness.Do("wait 0.1", "click Earn");
        HZIncentivizedAd.SetAvailableForTest(true);
        Harness.Do("wait 0.1", "click Earn");
        HZIncentivizedAd.ReportForTest("incentivized_result_complete");
        HZIncentivizedAd.ReportForTest("incentivized_result_complete");
        Assert.Equal(15, PlayerData.Gold);
        Assert.Equal("15", Text("GarageMoney"));
        Harness.Do("wait 0.1");
        Assert.False(Find("Earn").GetComponent<Button>().interactable);

        // In a debug build the rewarded ad is a fake, and closing it pays the same 15.
        Harness.Start(true);
        int gold = PlayerData.Gold;
        HZIncentivizedAd.SetAvailableForTest(true);
        Harness.Do("click FreeRide", "wait 0.1", "click Earn", "click CloseButton");
        Assert.Equal(gold + 15, PlayerData.Gold);
        Assert.Null(EngineHost.lastException);
    }

    [Fact]
    public void CrossPromoBannerShowsAnotherAppFromTheServedList()
    {
        // Binding to port 0 gets a free port from the system. The port is released right away so
        // HttpListener can take it.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        string root = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
        probe.Stop();
        // The image served at /b.png; the test expects it to become a 3 by 2 sprite.
        byte[] png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAAAAAC4HznGAAAAC0lEQVR4nGNggAAAAAgAAbdYc5UAAAAASUVORK5CYII=");
        var server = new HttpListener();
        server.Prefixes.Add(root);
        server.Start();
        System.Threading.Tasks.Task.Run(async () =>
        {
            while (server.IsListening)
            {
                var ctx = await server.GetContextAsync();
                string path = ctx.Request.Url.AbsolutePath;
                // /list returns two semicolon-separated entries. The first points at x.png, which
                // gets an empty body. Every path other than /list and /b.png also gets an empty
                // body.
                byte[] body = path == "/b.png" ? png : Encoding.UTF8.GetBytes(path == "/list"
                    ? root + "x.png;com.example.trucks\r\n" + root + "b.png;com.example.other;123\r\n" : "");
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
        });
        try
        {
            // An empty list must leave the cross-promo canvas disabled.
            Environment.SetEnvironmentVariable("CROSSPROMO_URL", root + "empty");
            Harness.Start();
            Harness.Do("wait 2");
            Assert.False(Find("CrossPromo").GetComponent<Canvas>().enabled);

            Environment.SetEnvironmentVariable("CROSSPROMO_URL", root + "list");
            Harness.Start();
            Harness.Do("wait 2");
            var banner = Find("Banner").GetComponent<CrossPromoBanner>();
            // Only the entry whose image loads, the second one, ends up in tempBase.
            Assert.Equal("com.example.other", banner.tempBase.Single().bundle);
            Assert.Equal((3f, 2f), (banner.uiBannerImg.sprite.rect.width, banner.uiBannerImg.sprite.rect.height));
            Assert.True(Find("CrossPromo").GetComponent<Canvas>().enabled);
            // A click opens the store link for that bundle through the market scheme and hides the
            // canvas.
            Harness.Do("click Banner");
            Assert.Contains("OpenURL market://details?id=com.example.other", Harness.Log);
            Assert.False(Find("CrossPromo").GetComponent<Canvas>().enabled);
            Assert.Null(EngineHost.lastException);
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void SocialButtonsOpenUrlsBuiltFromTheIdentifier()
    {
        // The identifier is set before Start because the social links are built from it at
        // start-up. The expected strings also fix the exact percent-encoding of the share text.
        Environment.SetEnvironmentVariable("UNITY_APP_IDENTIFIER", "com.gamemaker.trucks");
        Harness.Start();
        Harness.Do("click Facebook", "click VK", "click Privacy");
        string store = "https://play.google.com/store/apps/details?id=com.gamemaker.trucks";
        Assert.Equal(new[]
        {
            "OpenURL http://m.facebook.com/sharer.php?u=" + store,
            "OpenURL http://vkontakte.ru/share.php?url=" + store + "&title=Offroad%20Truck%20Driver&description=Logs%2C%20barrels%20and%20tow%20jobs%20in%20the%20valley",
            "OpenURL http://studio-one.example/privacy/",
        }, Harness.Log.Where(l => l.StartsWith("OpenURL")));

        // An unknown identifier logs an Unknown account message, and Privacy then opens an empty
        // URL.
        Environment.SetEnvironmentVariable("UNITY_APP_IDENTIFIER", "org.unknown.app");
        Harness.Start();
        Harness.Do("click Privacy");
        Assert.Contains("VelneTix.Utilites.GMSocialButtons: Unknown account", Harness.Log);
        Assert.Contains("OpenURL ", Harness.Log);
        Assert.Null(EngineHost.lastException);
    }
}
