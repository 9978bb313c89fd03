/*
 * Drives the game's scripts through the engine below and checks what a player would see or keep:
 * panels, texts, facing, saved PlayerPrefs, currency, audio, time scale and log lines. Every test
 * starts with Level, which resets the static state left by earlier tests, loads MainScene as the
 * host lays it out and runs one frame. Time passes only inside Run, in 0.02 s frames, so a check
 * between two Run calls pins an event to a window, such as after 0.96 s but by 1.06 s. Triggers,
 * button methods and ad results are fed in directly instead of coming from physics or taps.
 */
using System;
using System.IO;
using System.Linq;
using SIS;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Xunit;

// The engine stand-in's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>
    /// Captures everything written to the console, where Debug.Log and the ad, store and analytics
    /// classes print; Level redirects the console here.
    /// </summary>
    readonly StringWriter log = new StringWriter();
    string Log => log.ToString();

    // MainScene as the Loading scene hands on to it, with the level and taxi the selection screens save.
    GamePlay Level(int level, int car = 0)
    {
        // Static state survives from earlier tests, so it is reset here; RCC_Settings and
        // Time.time are not reset, and waits are measured from Time.time, so its running on causes
        // no harm.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("CurrentLevel", level);
        PlayerPrefs.SetInt("CarSelected", car);
        Time.timeScale = AudioListener.volume = 1;
        Engine.HasQuit = false;
        DBManager.bought.Clear();
        Advertisement.result = ShowResult.Finished;
        Console.SetOut(log);
        Scenes.Register();
        Engine.Load("MainScene");
        // One frame, so every active script has had Start before the test looks; Load on its own
        // only runs Awake.
        Run(0.02f);
        return GamePlay.ins;
    }

    static void Run(float seconds) => Engine.Run(seconds);

    /// <summary>
    /// Names repeat across levels, for example CheckPoint1 in each checkpoint level, but only the
    /// current level's copy is active, so the first active match is the right one.
    /// </summary>
    static void Enter(GamePlay g, string name) =>
        Engine.Trigger(g.Taxi[g.taxiIndex], Engine.Objects.First(o => o.name == name && o.activeInHierarchy));

    static GameObject Arrow(GamePlay g) => g.Taxi[g.taxiIndex].GetComponent<TaxiController>().dirctionalArrow;

    /// <summary>
    /// Passes when the arrow faces the target: its facing and the unit vector from arrow to target
    /// differ by less than 0.001.
    /// </summary>
    static void AssertAims(GameObject arrow, GameObject target) =>
        Assert.True((arrow.transform.forward - (target.transform.position - arrow.transform.position).normalized).magnitude < 0.001f);

    [Fact]
    public void LoadingLoadsMainSceneAfterATenthAndSwitchesAtThreeSeconds()
    {
        Level(1);
        // Level(1) only resets state here; loading Loading discards MainScene's objects.
        Engine.Load("Loading");
        // 3 frames end at 0.06 s, 148 at 2.96 s and 153 at 3.06 s: the background load must start
        // between the first two, and the switch must land before the third.
        Run(0.06f);
        Assert.DoesNotContain("Loading MainScene", Log);
        Run(2.9f);
        Assert.Contains("Loading MainScene in the background", Log);
        Assert.Equal("Loading", Engine.Scene);
        Run(0.1f);
        Assert.Equal("MainScene", Engine.Scene);
    }

    [Fact]
    public void LevelUpPanelShowsItsButtonsInTurn()
    {
        var g = Level(1);
        var panel = g.LevelUp_pnl.GetComponent<PanelController>();
        g.LevelUp_pnl.SetActive(true);
        // Checked at 0.96, 1.06, 1.56 and 2.06 s after the panel opens: btn1 appears after about
        // one second, then btn2 and btn3 each follow about half a second later.
        Run(0.96f);
        Assert.False(panel.btn1.activeSelf);
        Run(0.1f);
        Assert.True(panel.btn1.activeSelf && !panel.btn2.activeSelf);
        Run(0.5f);
        Assert.True(panel.btn2.activeSelf && !panel.btn3.activeSelf);
        Run(0.5f);
        Assert.True(panel.btn3.activeSelf);
    }

    [Fact]
    public void LevelStartsWithTheSavedMissionAndTaxiAndStartsItAfterTheInstruction()
    {
        var g = Level(2, 1);
        var mission = g._Missions[1];
        Assert.True(mission.levelToActivate.activeSelf && !g._Missions[0].levelToActivate.activeSelf);
        Assert.Equal(mission.playerPosition.position, g.Taxi[1].transform.position);
        Assert.Equal(mission.driverPosition.position, g.driver.transform.position);
        Assert.Same(g.Taxi[1], g.carCamera.GetComponent<RCC_Camera>().playerCar);
        Assert.Contains(g.GetComponent<AudioSource>().clip, g.tracks);
        Assert.True(g.GetComponent<AudioSource>().isPlaying && g.instruction_txt.GetComponent<AudioSource>().isPlaying);
        // After one frame only part of the instruction shows; by 10 s all of it does, and by 11.2
        // s the panel has closed, the walk controls are up and the timer is running.
        Assert.True(g.instruction_txt.text.Length < mission.instruction.Length);
        Run(10);
        Assert.Equal(mission.instruction, g.instruction_txt.text);
        Assert.False(g.driverControls.activeSelf);
        Run(1.2f);
        Assert.False(g.instruction_pnl.activeSelf);
        Assert.True(g.driverControls.activeSelf && mission.myTimer < 90);
    }

    [Fact]
    public void BlackBoxMissionPutsABoxAtAPositionAndAimsTheArrowAtIt()
    {
        var g = Level(4);
        // Single throws unless exactly one of the two boxes is active.
        var box = g._Missions[3].Boxes.Single(b => b.activeSelf);
        Assert.Contains(g._Missions[3].boxPosition, p => p.position.Equals(box.transform.position));
        Assert.True(Arrow(g).activeSelf);
        AssertAims(Arrow(g), box);
    }

    [Fact]
    public void DeliveryMissionOpensTheDoorRunsTheTimerAtOnceAndKeepsTheWalkControlsHidden()
    {
        var g = Level(1);
        var taxi = g.Taxi[0].GetComponent<TaxiController>();
        // Level 1's timer is already running within the first second without Play, whereas the
        // checkpoint test still reads 90 one frame after load.
        Run(1);
        Assert.True(g._Missions[0].myTimer < 90);
        Assert.True(taxi.door_R.GetComponent<Animator>().GetBool("isOpen"));
        Assert.True(taxi.carryDropInCarPoint.gameObject.activeSelf && !Arrow(g).activeSelf);
        g.Play();
        Assert.True(g.driverControls.activeSelf);
        Assert.False(g.driverWalkPad.activeSelf || g.getInCar_btn.activeSelf || g.getOutCar_btn.activeSelf);
    }

    [Theory]
    [InlineData(2)]
    [InlineData(3)]
    [InlineData(5)]
    public void CheckpointMissionsShowTheFirstCheckpointAndAimTheArrowAtItEachFrame(int level)
    {
        var g = Level(level);
        var first = g._Missions[level - 1].checkPoints[0];
        Assert.True(first.activeSelf);
        Assert.False(g.driver.GetComponent<Character>().deliveryBox.activeSelf);
        // Moving the taxi and running one frame proves the aim is worked out again each frame, not
        // set once at the start.
        g.Taxi[0].transform.position = new Vector3(-30, 0, 7);
        Run(0.02f);
        AssertAims(Arrow(g), first);
        Assert.Equal(90, g._Missions[level - 1].myTimer);
    }

    [Fact]
    public void PlayClosesTheInstructionShowsTheControlsAndAnAdOnEveryThirdLevel()
    {
        var g = Level(3);
        g.Play();
        Assert.False(g.instruction_pnl.activeSelf);
        Assert.True(g.driverWalkPad.activeSelf && g.getInCar_btn.activeSelf);
        Run(1);
        Assert.True(g._Missions[2].myTimer < 90);
        Assert.Contains("Interstitial ad 0", Log);
    }

    [Fact]
    public void NoInterstitialOnOtherLevelsOrOnceNoAdsIsBought()
    {
        // Level's reset leaves the log alone, so the final check also covers level 2's Play.
        Level(2).Play();
        var g = Level(3);
        DBManager.bought.Add("no_ads");
        g.Play();
        g.NextLevel();
        g.Restart();
        Assert.DoesNotContain("Interstitial", Log);
    }

    [Fact]
    public void PressingPlayDuringTheInstructionIsNotFollowedByASecondStart()
    {
        var g = Level(3);
        g.Play();
        // Play has already started the level, so the instruction's own later start must not repeat
        // it: 12 s on, the walk controls stay hidden and a single interstitial line is logged.
        g.StartDriving();
        Run(12);
        Assert.False(g.driverControls.activeSelf);
        Assert.Single(Log.Split('\n'), l => l.StartsWith("Interstitial"));
    }

    [Fact]
    public void TimerCountsDownAsMinutesAndSecondsAndOpensReviveAtZero()
    {
        var g = Level(2);
        g.Play();
        // Two frames leave about 89.96, shown as 01:29; 61.4 less one frame is 61.38, shown as
        // 01:01, so the seconds are cut, not rounded.
        Run(0.04f);
        Assert.Equal("01:29", g.timerTxt.text);
        g._Missions[1].myTimer = 61.4f;
        Run(0.02f);
        Assert.Equal("01:01", g.timerTxt.text);
        g._Missions[1].myTimer = 0.5f;
        // From 0.5 s, 0.4 s leaves 0.1 and no revive; 0.2 s more crosses zero, the panel opens and
        // the timer is held at exactly 0 rather than going negative.
        Run(0.4f);
        Assert.False(g.revivePanel.activeSelf);
        Run(0.2f);
        Assert.True(g.revivePanel.activeSelf);
        Assert.Equal(0, g._Missions[1].myTimer);
    }

    [Fact]
    public void WatchedVideoGivesTwentySecondsAndNoReviveFailsTheLevel()
    {
        var g = Level(2);
        g.Play();
        g._Missions[1].myTimer = 0;
        Run(0.02f);
        // With Advertisement's default Finished result, the watched video adds 20 s to the empty
        // timer and closes the panel.
        g.Revive();
        Assert.False(g.revivePanel.activeSelf);
        Assert.Equal(20, g._Missions[1].myTimer);
        g.NoRevive();
        // The fail panel and the Lose animation come after about 6 s: not by 5.9 s, but by 6.1 s.
        Run(5.9f);
        Assert.False(g.LevelFail_pnl.activeSelf);
        Run(0.2f);
        Assert.True(g.LevelFail_pnl.activeSelf && g.driver.GetComponent<Animator>().GetBool("Lose"));
    }

    [Theory]
    [InlineData(ShowResult.Skipped)]
    [InlineData(ShowResult.Failed)]
    public void SkippedOrFailedVideoGivesNothing(ShowResult result)
    {
        var g = Level(2);
        g.Play();
        g._Missions[1].myTimer = 0;
        Run(0.02f);
        Advertisement.result = result;
        g.Revive();
        Assert.True(g.revivePanel.activeSelf);
        Assert.Equal(0, g._Missions[1].myTimer);
    }

    [Fact]
    public void FirstGetInShowsTheCarTutorialAndFreesTheTaxiUntilStopDriving()
    {
        var g = Level(2);
        var taxi = g.Taxi[0];
        // StopDriving first puts the driver on foot; CarControlTU is 0 after the reset, so the
        // first StartDriving shows the tutorial instead of the controls until CarControlOn.
        g.StopDriving();
        g.StartDriving();
        Assert.True(g.carControlTutorial_pnl.activeSelf && !g.carControls.activeSelf);
        g.CarControlOn();
        Assert.True(g.carControls.activeSelf && g.carCamera.activeSelf);
        Assert.False(g.driver.GetComponent<Character>().cameraController.gameObject.activeSelf || g.driverControls.activeSelf);
        Assert.True(taxi.GetComponent<RCC_CarControllerV3>().canControl && taxi.GetComponent<TaxiController>().isDriverInCar);
        Assert.Equal(RigidbodyConstraints.None, taxi.GetComponent<Rigidbody>().constraints);
        // The guide is still up at 9.9 s and gone by 10.1 s, so it shows for about ten seconds.
        Run(9.9f);
        Assert.True(g.guide_pnl.activeSelf);
        Run(0.2f);
        Assert.False(g.guide_pnl.activeSelf);
        g.StopDriving();
        Assert.False(taxi.GetComponent<TaxiController>().isDriverInCar);
        Assert.Equal(RigidbodyConstraints.FreezeAll, taxi.GetComponent<Rigidbody>().constraints);
    }

    [Fact]
    public void LaterGetInsOpenTheCarControlsAtOnce()
    {
        var g = Level(2);
        PlayerPrefs.SetInt("CarControlTU", 1);
        g.StartDriving();
        Assert.True(g.carControls.activeSelf && !g.carControlTutorial_pnl.activeSelf);
    }

    [Theory]
    [InlineData(1, "Follow The Arrow Point To Reach Where To Deliver Pizza!")]
    [InlineData(4, "Find Black Box, If You Luck!")]
    [InlineData(2, "Collect Points As Much You Can!")]
    public void GuideLineFollowsTheMissionType(int level, string guide)
    {
        var g = Level(level);
        g.StartDriving();
        Assert.Equal(guide, g.guide_txt.text);
    }

    [Theory]
    [InlineData(2, "ArrowBlue")]
    [InlineData(3, "GiftPacks")]
    [InlineData(5, "TireCollected")]
    public void CheckpointsLeadOnAndTheLastSavesTheCountCollectedAndLevelsUp(int level, string stat)
    {
        var g = Level(level);
        var points = g._Missions[level - 1].checkPoints;
        // Entering a checkpoint hides it and shows the next one, and one frame later the arrow has
        // turned to the new one; no Level Up is logged before the third, and after it the stat key
        // holds 3.
        Enter(g, "CheckPoint1");
        Assert.True(!points[0].activeSelf && points[1].activeSelf);
        Run(0.02f);
        AssertAims(Arrow(g), points[1]);
        Enter(g, "CheckPoint2");
        Assert.DoesNotContain("Level Up", Log);
        Enter(g, "CheckPoint3");
        Assert.Equal(3, PlayerPrefs.GetInt(stat));
        Assert.Contains("Level Up", Log);
    }

    [Theory]
    [InlineData("BlackBox", "350X1", 350)]
    [InlineData("Box", "75X0", 0)]
    public void EitherBoxLevelsUpAndOnlyTheBlackBoxCountsAndPays(string name, string label, int bonus)
    {
        var g = Level(4);
        g.Play();
        g._Missions[3].Boxes.Single(b => b.name == name).SetActive(true);
        Enter(g, name);
        Assert.Equal(bonus / 350, PlayerPrefs.GetInt("BlackBox"));
        Assert.False(Arrow(g).activeSelf);
        Run(6.1f);
        Assert.Equal(label, g.checkPointBouns_txt.text);
        // Pay is 120 plus the time left, rounded, plus the bonus; with 84.6 s left the black box
        // pays 120 + 85 + 350 = 555.
        Assert.Equal(120 + Mathf.RoundToInt(g._Missions[3].myTimer) + bonus, PlayerData.GetCurrency());
    }

    [Fact]
    public void ParkingCompletesTheDeliveryForAHundredPlusTimeLeft()
    {
        var g = Level(1);
        Run(1);
        Enter(g, "Parking");
        Run(2.1f);
        Assert.True(g.LevelUp_pnl.activeSelf);
        Assert.Equal(100 + Mathf.RoundToInt(g._Missions[0].myTimer), PlayerData.GetCurrency());
    }

    [Fact]
    public void LevelUpPaysPerCheckpointShowsPanelAndStarsAndKeepsOnlyTheMusic()
    {
        var g = Level(2);
        PlayerData.AddCurrency(10);
        g.Play();
        Run(1);
        foreach (var point in new[] { "CheckPoint1", "CheckPoint2", "CheckPoint3" }) Enter(g, point);
        Run(6.1f);
        Assert.True(g.LevelUp_pnl.activeSelf && g.driver.GetComponent<Animator>().GetBool("WinCheer"));
        Assert.Equal("75X3", g.checkPointBouns_txt.text);
        // The total includes the 10 already held: with 82.6 s left it is 10 + 50 + 83 + 225 = 368.
        Assert.Equal((10 + 50 + Mathf.RoundToInt(g._Missions[1].myTimer) + 75 * 3).ToString(), g.totalScore_txt.text);
        Assert.False(g.Taxi[0].GetComponent<AudioSource>().enabled);
        Assert.True(g.GetComponent<AudioSource>().enabled);
        // Level up disables the taxi's sound and turns the music down to 0.25 rather than off; the
        // stars are up 1.5 s later.
        Assert.Equal(0.25f, g.GetComponent<AudioSource>().volume);
        Run(1.5f);
        Assert.True(g.Taxi[0].GetComponent<TaxiController>().LevelUpStars.activeSelf);
        Assert.Contains("Analytics event level_up", Log);
    }

    [Fact]
    public void AFailedLevelPaysNothingAndLogsNoLevelUp()
    {
        var g = Level(1);
        g.NoRevive();
        Enter(g, "Parking");
        Run(8);
        Assert.False(g.LevelUp_pnl.activeSelf);
        Assert.Equal(0, PlayerData.GetCurrency());
        Assert.DoesNotContain("level_up", Log);
    }

    [Fact]
    public void PauseStopsTimeAfterASecondAndPressingAgainResumes()
    {
        var g = Level(2);
        g.PauseUnPause();
        Assert.True(g.Pause_pnl.activeSelf);
        Assert.Equal(0.2f, g.GetComponent<AudioSource>().volume);
        // Pause takes hold only after about a second: the scale is still 1 at 0.9 s and 0 by 1.1
        // s. At scale 0 a frame adds no time, so no wait with a positive time can finish until
        // play resumes.
        Run(0.9f);
        Assert.Equal(1, Time.timeScale);
        Run(0.2f);
        Assert.Equal(0, Time.timeScale);
        g.PauseUnPause();
        Assert.False(g.Pause_pnl.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0.5f, g.GetComponent<AudioSource>().volume);
        // On foot the car controls stay hidden after resuming; in the car they come back.
        Assert.False(g.carControls.activeSelf);
        g.StartDriving();
        g.CarControlOn();
        g.PauseUnPause();
        g.PauseUnPause();
        Assert.True(g.carControls.activeSelf);
    }

    [Fact]
    public void ResumingWithinTheFirstSecondKeepsTimeRunning()
    {
        var g = Level(2);
        g.PauseUnPause();
        Run(0.5f);
        // Resuming at 0.5 s, before the pause takes hold, must cancel it: a second later the scale
        // is still 1.
        g.PauseUnPause();
        Run(1);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void NextLevelSavesStarsAndUnlocksMainMenuLoadsSceneZeroRestartReloads()
    {
        Level(2).NextLevel();
        // SceneManager only queues a scene load, and the next frame performs it, so a frame runs
        // before each check.
        Run(0.02f);
        // The saved values are what LevelManger.LevelCompleted(3) gives at level 2: UnlockedLevels
        // 0 is not above 2, so it becomes 3.
        Assert.Equal("LevelSelection", Engine.Scene);
        Assert.Equal(3, PlayerPrefs.GetInt("Level2Stars"));
        Assert.Equal(3, PlayerPrefs.GetInt("UnlockedLevels"));
        Assert.Contains("Interstitial ad 1", Log);
        Level(2).MainMenu();
        Run(0.02f);
        Assert.Equal("MainMenu", Engine.Scene);
        var g = Level(2);
        // Restart from a stopped time scale must leave the new scene running at 1 with a fresh
        // GamePlay.
        Time.timeScale = 0;
        g.Restart();
        Run(0.02f);
        Assert.NotSame(g, GamePlay.ins);
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("Interstitial ad 2", Log);
    }

    [Fact]
    public void ResetPutsTheTaxiBackAtTheMissionStart()
    {
        var g = Level(2);
        var taxi = g.Taxi[0].transform;
        taxi.position = new Vector3(50, 0, 50);
        // Looking at the origin from (50, 0, 50) gives a diagonal facing, so the reset must
        // restore the start point's default facing (0, 0, 1) as well as its position.
        taxi.LookAt(new Vector3(0, 0, 0));
        g.ResetPosition();
        Assert.Equal(g._Missions[1].playerPosition.position, taxi.position);
        Assert.Equal(g._Missions[1].playerPosition.forward, taxi.forward);
    }

    [Fact]
    public void MuteTogglesTheSoundAndTheButtonsSprite()
    {
        var g = Level(1);
        var image = g.volumeBtn.GetComponent<Image>();
        g.triggerAudio();
        Assert.Equal(0, AudioListener.volume);
        Assert.Same(g.volImg[0], image.sprite);
        g.triggerAudio();
        Assert.Equal(1, AudioListener.volume);
        Assert.Same(g.volImg[1], image.sprite);
    }

    [Fact]
    public void SteeringModesSetTheCarControllerAndTheButtons()
    {
        var g = Level(1);
        // RCC_Settings.Instance is not reset by Level and carries over from earlier tests; Tilt
        // comes first so the checks do not depend on that.
        var settings = RCC_Settings.Instance;
        g.Tilt();
        Assert.True(settings.useAccelerometerForSteering && !settings.useSteeringWheelForSteering);
        Assert.True(g.steering.interactable && g.buttons.interactable);
        g.Stearing();
        Assert.True(!settings.useAccelerometerForSteering && settings.useSteeringWheelForSteering);
        Assert.True(!g.steering.interactable && g.buttons.interactable);
        g.Buttons();
        Assert.True(!settings.useAccelerometerForSteering && !settings.useSteeringWheelForSteering);
        Assert.True(g.steering.interactable && !g.buttons.interactable);
    }

    [Fact]
    public void RemoveAdsAsksTheStoreWhichLeavesItUnpaid()
    {
        Level(1).RemoveAds();
        Assert.Contains("Store: no_ads not paid", Log);
        Assert.False(DBManager.isPurchased("no_ads"));
    }

    [Fact]
    public void QuitEndsTheProgramAndRateAndMoreGamesOpenTheStorePages()
    {
        var g = Level(1);
        g.rateUrl();
        g.moregames();
        Assert.Contains("Open URL itms-apps://itunes.apple.com/app/idYOUR_APP_ID", Log);
        Assert.Contains("Open URL itms://itunes.com/apps/exampledeveloper", Log);
        g.QuitGame();
        Assert.True(Engine.HasQuit);
    }

    [Fact]
    public void ActionCameraSwingsInSlowMotionThenBackToNormal()
    {
        var g = Level(2);
        var side = g.TaxiSideLerpPosition.position;
        var camera = g.carActionCamera.transform;
        var before = (side - camera.position).magnitude;
        g.TaxiCamRotate = true;
        Run(0.1f);
        // While the scale is 0.4, each 0.02 s frame advances game time by only 0.008 s, so each
        // timed step of the swing takes 2.5 times as many frames.
        Assert.Equal(0.4f, Time.timeScale);
        Assert.True(g.carActionCamera.activeSelf && !g.carCamera.activeSelf);
        Assert.True((side - camera.position).magnitude < before);
        Run(2.2f);
        Assert.True(!g.TaxiCamRotate && g.carCamera.activeSelf && !g.carActionCamera.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void LoadingBarFillsAtAFifthPerSecond()
    {
        var g = Level(1);
        g.isLoading = true;
        Run(1);
        // 50 frames of 0.02 s at a fifth per second add 0.2; the range allows for float rounding.
        Assert.InRange(g.loadingBar_img.fillAmount, 0.19f, 0.21f);
    }
}
