// The host's part: the scenes laid out in code the way the editor's inspector would, in build order.
// Clips and sprites are blank placeholders. The tests load the same scenes.
using System;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Indexed by mission index, which is also the MissionType value each mission gets below.
    /// </summary>
    static readonly string[] instructions =
    {
        "Pick up the pizza and deliver it to the parking point before time runs out!",
        "Follow the blue arrow through every checkpoint!",
        "Collect every gift pack on the way!",
        "Find the black box hidden in the city!",
        "Collect all the tires!",
    };

    public static void Register()
    {
        // List order is build order: SceneManager.LoadScene(int) indexes this list, so 0 is
        // MainMenu and 1 is LevelSelection; those two have no builder, so loading either leaves an
        // empty scene.
        Engine.Scenes = new() { ("MainMenu", null), ("LevelSelection", null), ("Loading", Loading), ("MainScene", MainScene) };
    }

    /// <summary>
    /// The object starts at the origin and gets its parent afterwards; the parent setter keeps
    /// world position, so a child also stays at the origin until it is placed. A null parent makes
    /// a root.
    /// </summary>
    static GameObject Obj(string name, GameObject parent, params Type[] components)
    {
        var o = new GameObject(name, components);
        o.transform.parent = parent?.transform;
        return o;
    }

    static GameObject Off(GameObject o)
    {
        o.SetActive(false);
        return o;
    }

    static Text Label(string name, GameObject parent) => Obj(name, parent, typeof(Text)).GetComponent<Text>();

    static Transform Point(string name, GameObject parent, float x, float z)
    {
        var point = Obj(name, parent).transform;
        point.position = new Vector3(x, 0, z);
        return point;
    }

    /// <summary>
    /// The tag is the name with trailing 1, 2 and 3 characters trimmed, so CheckPoint2 is tagged
    /// CheckPoint and BlackBox keeps its name; TaxiController tells the entries apart by these
    /// tags.
    /// </summary>
    static GameObject Trigger(string name, GameObject parent, float x, float z, bool active)
    {
        var o = Obj(name, parent, typeof(Collider));
        o.tag = name.TrimEnd('1', '2', '3');
        o.transform.position = new Vector3(x, 0, z);
        o.SetActive(active);
        return o;
    }

    static void Loading()
    {
        // The only field of the Loading script set here is a Bicycle child.
        var loading = Obj("Loading", null, typeof(Loading)).GetComponent<Loading>();
        loading.Bicycle = Obj("Bicycle", loading.gameObject);
    }

    static void MainScene()
    {
        // The tests expect this AudioSource on GamePlay to play one of the two tracks.
        var g = Obj("GamePlay", null, typeof(GamePlay), typeof(AudioSource)).GetComponent<GamePlay>();
        g.tracks = new[] { new AudioClip { name = "Track1" }, new AudioClip { name = "Track2" } };
        // These scripts set their static instance in Awake, which runs once the builder has
        // finished and Load wakes every object.
        Obj("LevelManger", null, typeof(LevelManger));
        Obj("firebase", null, typeof(firebase));
        Obj("Dashboard", null, typeof(RCC_DashboardInputs));
        // Both cameras start inactive, as do the taxis and most panels, through Off.
        g.carCamera = Off(Obj("CarCamera", null, typeof(RCC_Camera)));
        g.carActionCamera = Off(Obj("CarActionCamera", null));
        // The side point sits at (6, 0, 0); the action-camera test measures the camera's approach
        // to it.
        g.TaxiSideLerpPosition = Point("TaxiSide", null, 6, 0);
        g.Taxi = new GameObject[2];
        for (int i = 0; i < 2; i++)
        {
            // Taxi1 and Taxi2 fill indexes 0 and 1, which CarSelected chooses between; both start
            // inactive.
            var taxi = g.Taxi[i] = Off(Obj("Taxi" + (i + 1), null, typeof(TaxiController), typeof(RCC_CarControllerV3), typeof(Rigidbody), typeof(Collider), typeof(AudioSource)));
            var t = taxi.GetComponent<TaxiController>();
            t.dirctionalArrow = Off(Obj("Arrow", taxi));
            t.door_R = Obj("DoorR", taxi, typeof(Animator));
            t.carryDropInCarPoint = Off(Obj("DropPoint", taxi)).transform;
            t.actionCamera = Off(Obj("ActionCamera", taxi));
            t.LevelUpStars = Off(Obj("Stars", taxi));
        }
        g.driver = Obj("Driver", null, typeof(Character), typeof(Animator));
        var c = g.driver.GetComponent<Character>();
        c.deliveryBox = Obj("DeliveryBox", g.driver);
        c.cameraController = Obj("DriverCamera", g.driver).transform;

        var ui = Obj("Canvas", null);
        g.carControls = Obj("CarControls", ui);
        g.driverControls = Off(Obj("DriverControls", ui));
        g.driverWalkPad = Off(Obj("WalkPad", ui));
        g.getInCar_btn = Off(Obj("GetInCar", ui, typeof(Button)));
        g.getOutCar_btn = Off(Obj("GetOutCar", ui, typeof(Button)));
        g.timerTxt = Label("Timer", ui);
        g.loadingBar_img = Obj("LoadingBar", ui, typeof(Image)).GetComponent<Image>();
        g.volumeBtn = Obj("Volume", ui, typeof(Button), typeof(Image)).GetComponent<Button>();
        g.volImg = new[] { new Sprite { name = "SoundOff" }, new Sprite { name = "SoundOn" } };
        g.steering = Obj("Steering", ui, typeof(Button)).GetComponent<Button>();
        g.buttons = Obj("Buttons", ui, typeof(Button)).GetComponent<Button>();
        g.humanControlTutorial_pnl = Off(Obj("HumanTutorial", ui));
        g.carControlTutorial_pnl = Off(Obj("CarTutorial", ui));
        g.instruction_pnl = Off(Obj("Instruction", ui));
        g.instruction_txt = Obj("InstructionText", g.instruction_pnl, typeof(Text), typeof(AudioSource)).GetComponent<Text>();
        g.guide_pnl = Off(Obj("Guide", ui));
        g.guide_txt = Label("GuideText", g.guide_pnl);
        g.Pause_pnl = Off(Obj("Pause", ui));
        g.rate_pnl = Off(Obj("Rate", ui));
        g.revivePanel = Off(Obj("Revive", ui));
        g.LevelFail_pnl = Off(Obj("LevelFail", ui));
        g.LevelUp_pnl = Off(Obj("LevelUp", ui, typeof(PanelController)));
        var panel = g.LevelUp_pnl.GetComponent<PanelController>();
        panel.btn1 = Obj("NextLevel", g.LevelUp_pnl, typeof(Button));
        panel.btn2 = Obj("Restart", g.LevelUp_pnl, typeof(Button));
        panel.btn3 = Obj("MainMenu", g.LevelUp_pnl, typeof(Button));
        g.reward_txt = Label("Reward", g.LevelUp_pnl);
        g.timeBonus_txt = Label("TimeBonus", g.LevelUp_pnl);
        g.checkPointBouns_txt = Label("CheckPointBonus", g.LevelUp_pnl);
        g.totalScore_txt = Label("TotalScore", g.LevelUp_pnl);

        // There are five missions, one per level: level n uses index n-1, and mission i is cast
        // from i, so the enum order decides each level's type.
        g._Missions = new GamePlay.Missions[5];
        for (int i = 0; i < 5; i++)
        {
            // Each level root starts inactive, which makes every trigger under it inactive in the
            // hierarchy, so Engine.Trigger and lookups by active name ignore it.
            var level = Off(Obj("Level" + (i + 1), null));
            // Mission i puts the taxi at x = 20i, z = 5 and the driver 3 lower in x; index 1 gives
            // (20, 0, 5) and (17, 0, 5).
            var m = g._Missions[i] = new GamePlay.Missions
            {
                missionType = (GamePlay.MissionType)i,
                levelToActivate = level,
                playerPosition = Point("TaxiStart", level, 20 * i, 5),
                driverPosition = Point("DriverStart", level, 20 * i - 3, 5),
                myTimer = 90,
                instruction = instructions[i],
            };
            // Only the PakageDilevery mission gets a parking trigger, at (0, 0, 100) and active
            // from the start.
            if (m.missionType == GamePlay.MissionType.PakageDilevery)
                m.parkingPosition = Trigger("Parking", level, 0, 100, true);
            else if (m.missionType == GamePlay.MissionType.FindBlackBox)
            {
                // Both boxes start inactive at the origin, beside two candidate positions at (40,
                // 0, 60) and (-40, 0, 60); the tests expect exactly one box to be switched on and
                // moved to one of them.
                m.Boxes = new[] { Trigger("BlackBox", level, 0, 0, false), Trigger("Box", level, 0, 0, false) };
                m.boxPosition = new[] { Point("BoxPosition1", level, 40, 60), Point("BoxPosition2", level, -40, 60) };
            }
            else
            {
                // Every other mission gets three checkpoints at (0, 0, 40), (10, 0, 80) and (20,
                // 0, 120); only the first starts active, and for GiftPack none does.
                m.checkPoints = new GameObject[3];
                for (int j = 0; j < 3; j++)
                    m.checkPoints[j] = Trigger("CheckPoint" + (j + 1), level, 10 * j, 40 * (j + 1), j == 0 && m.missionType != GamePlay.MissionType.GiftPack);
            }
        }
    }
}
