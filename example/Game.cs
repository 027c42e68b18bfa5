// Does Unity's part for the game's scripts: registers the two scenes with the engine stand-in,
// builds them from the classes of src/, and turns typed commands into a player's taps and keys.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Game
{
    // Registers the scenes and plays the first frame of "splash". With taps, each car is steered
    // by a tap on its own area in place of the two buttons.
    public static void Start(bool taps)
    {
        SceneManager.AddScene("splash", BuildSplash);
        // The lambda keeps the taps choice, so every later load of gameplay rebuilds it in the
        // same mode.
        SceneManager.AddScene("gameplay", () => BuildGameplay(taps));
        // LoadScene only records the name; the RunFrame below unloads, builds splash through
        // BuildSplash and wakes its new behaviours within that one frame, so the first printed
        // state already shows splash.
        SceneManager.LoadScene("splash");
        Engine.RunFrame();
    }

    // One typed command, then the frames it takes: one, or 60 a second of a wait.
    public static void Run(string command)
    {
        // Splitting drops empty entries, so extra spaces between words are harmless; only the
        // first two words are read, except in the default case.
        string[] words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string argument = words.Length > 1 ? words[1] : "";
        // Every command but wait advances exactly one frame.
        int frames = 1;
        nextCarControl area = null;
        switch (words.FirstOrDefault())
        {
            // A blank line leaves words empty, so FirstOrDefault gives null and just one frame
            // runs.
            case null:
                break;
            case "wait":
                // A failed parse leaves seconds at 0, so a wait without a readable number runs no
                // frame; the invariant culture reads 1.5 with a dot whatever the machine's locale.
                float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds);
                // At 60 frames a second, wait 1.5 gives 90 frames and wait 0.01 gives
                // Math.Round(0.6) = 1; a negative time gives a negative count, and the loop below
                // runs none.
                frames = (int)Math.Round(seconds * 60f);
                break;
            case "escape":
                // Input clears its keys at the end of every RunFrame, so Escape is down only
                // during the first frame after the command.
                Input.PressKey(KeyCode.Escape);
                break;
            case "offline":
                // The setting stays until the next online or offline command.
                Application.internetReachability = NetworkReachability.NotReachable;
                break;
            case "online":
                Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
                break;
            case "tap":
                // GameObject.Find sees only objects active in the hierarchy, so an area under an
                // inactive parent, or an object without nextCarControl, is reported as untappable.
                area = GameObject.Find(argument)?.GetComponent<nextCarControl>();
                if (area == null)
                {
                    Console.WriteLine(argument + " can't be tapped");
                }
                else
                {
                    // The press reaches the area before any frame runs, and mouse button 0 reads
                    // as down in that first frame alone; the matching release is sent after all
                    // frames.
                    area.pointerDown();
                    Input.PressMouseButton(0);
                }
                break;
            default:
                // The whole trimmed command is the object name, so a button is pressed by typing
                // its name, e.g. PlayBtn.
                Button button = GameObject.Find(command)?.GetComponent<Button>();
                // A button under an inactive screen is not found, and a found but non-interactable
                // one is refused; listeners run at once, before the frame.
                if (button != null && button.interactable)
                {
                    button.onClick.Invoke();
                }
                else
                {
                    Console.WriteLine(command + " can't be pressed");
                }
                break;
        }
        for (int i = 0; i < frames; i++)
        {
            Engine.RunFrame();
        }
        // area is set only by a successful tap, so this release follows that command's frames and
        // does nothing after any other command.
        area?.pointerDUp();
    }

    /// <summary>
    /// Builds one status line: game time to two decimals and the active scene, e.g. t=0.02 after
    /// the first frame (1/60 rounded); the rest is added only when an active GameManager is found.
    /// </summary>
    public static string State()
    {
        string line = "t=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + " " + SceneManager.GetActiveScene().name;
        GameManager game = UnityEngine.Object.FindObjectOfType<GameManager>();
        if (game == null)
        {
            return line;
        }
        // The five screens are listed in this fixed order and only the active ones are named;
        // GamePlay_panel2 is not among them.
        GameObject[] screens = { game.startUI, game.HowToplayUI, game.GamePlay_panel, game.Pose_GameObjectUI, game.restartUI };
        // Car positions are world x to two decimals, shapes counts the direct children of
        // SpawnObjects, and a button whose Image has no sprite prints an empty name.
        line += " | " + string.Join(" ", screens.Where(s => s.activeInHierarchy).Select(s => s.name))
            + " | score " + game.Score.text
            + " | cars " + X(game.LeftCar) + " " + X(game.RightCar)
            + " | shapes " + GameObject.Find("SpawnObjects").transform.childCount
            + " | " + game.SoundBtn.GetComponent<Image>().sprite?.name
            + " " + UnityEngine.Object.FindObjectOfType<soundManager>().musicBtn.GetComponent<Image>().sprite?.name;
        // The best star and both retry texts are added only while the restart screen is active.
        if (game.restartUI.activeInHierarchy)
        {
            line += " | " + game.BestScore_star.text + " " + game.score_retry.text + " " + game.bestScore_retry.text;
        }
        return line;
    }

    private static string X(GameObject car)
    {
        return car.transform.position.x.ToString("0.00", CultureInfo.InvariantCulture);
    }

    private static void BuildSplash()
    {
        // Runs inside the frame's scene load, before that frame wakes new behaviours, so the ids
        // set below are in place when AdManager's Awake and Start run.
        Make("GameStart").AddComponent<GameStart>();
        AdManager ads = Make("AdManager").AddComponent<AdManager>();
        ads.InterstitialUnityId = "interstitial-unit-id";
        ads.BannersUnityId = "banner-unit-id";
        ads.RewardedVideoId = "rewarded-video-unit-id";
    }

    private static void BuildGameplay(bool taps)
    {
        // Runs on every load of gameplay, during the scene load, so each field set here is in
        // place before the new behaviours' Awake and Start later in the same frame.
        GameManager game = Make("GameManager").AddComponent<GameManager>();
        soundManager sound = Make("SoundManager").AddComponent<soundManager>();
        // The five sound sources are children of SoundManager, so they are destroyed along with
        // it.
        sound.coinCollect_music = Make("coin", sound.gameObject).AddComponent<AudioSource>();
        sound.carcress_music = Make("crash", sound.gameObject).AddComponent<AudioSource>();
        sound.BackGround_Music = Make("background", sound.gameObject).AddComponent<AudioSource>();
        sound.Button_Music = Make("button", sound.gameObject).AddComponent<AudioSource>();
        sound.NotCollect_Music = Make("miss", sound.gameObject).AddComponent<AudioSource>();
        Make("AdInterstitial").AddComponent<AndroidAdMobBannerInterstitial>().InterstitialUnityId = "interstitial-unit-id";

        // The spawners below stand at x -4.04, -1.35, 1.35 and 4.04; the left car starts under the
        // outer left one, the right car under the outer right one, or under the inner right one
        // with taps.
        game.LeftCar = AddCar("LeftCar", -4.04f);
        game.RightCar = AddCar("RightCar", taps ? 1.35f : 4.04f);
        game.greenParticle = Make("GreenParticle").AddComponent<ParticleSystem>();
        game.yellowParticle = Make("YellowParticle").AddComponent<ParticleSystem>();

        // The shapes' templates sit under an inactive object, so only their clones play.
        GameObject templates = Make("Shapes");
        templates.SetActive(false);
        // Each shape is tagged with its own name and gets an objectController tied to this
        // GameManager; the two green spawners share one pair of templates and the two yellow ones
        // the other.
        GameObject[] green = { AddShape("greenCircle", templates, game), AddShape("greenSquare", templates, game) };
        GameObject[] yellow = { AddShape("yellowCircle", templates, game), AddShape("yellowSquare", templates, game) };
        AddSpawner(SpawnerType.GreenLeft, -4.04f, green);
        AddSpawner(SpawnerType.GreenRight, -1.35f, green);
        AddSpawner(SpawnerType.YellowLeft, 1.35f, yellow);
        AddSpawner(SpawnerType.YellowRight, 4.04f, yellow);
        // An empty root that State reads: its child count is the shapes figure.
        Make("SpawnObjects");
        // The box is 20 wide and 1 tall at y -7, so it covers x -10 to 10 and y -7.5 to -6.5,
        // below the cars at y -4.
        GameObject destroyer = Make("Destroyer", null, 0f, -7f);
        destroyer.tag = "Destroyer";
        destroyer.AddComponent<BoxCollider2D>().size = new Vector2(20f, 1f);

        // Each screen is created active; a button on it can be pressed through Run only while that
        // screen is active.
        game.startUI = Make("StartUI");
        AddButton("PlayBtn", game.startUI, game.playBut_click);
        game.SoundBtn = AddButton("SoundBtn", game.startUI, game.SoundButton_click);
        sound.musicBtn = AddButton("MusicBtn", game.startUI, sound.musicButton_click);
        AddButton("RateBtn", game.startUI, game.rateGame);
        AddButton("LeaderboardBtn", game.startUI, game.ShowLeaderBoard);
        AddButton("RemoveAdsBtn", game.startUI, () => game.Action_RemoveAds(InAppPurchase.REMOVE_ADS));
        AddButton("ShareBtn", game.startUI, game.Share_Action);
        game.HowToplayUI = Make("HowToPlayUI");
        game.GamePlay_panel = Make("GamePlayPanel");
        AddButton("PauseBtn", game.GamePlay_panel, game.poseBtn_click);
        game.Score = Make("Score", game.GamePlay_panel).AddComponent<Text>();
        game.Score.text = "0";
        game.GamePlay_panel2 = Make("GamePlayPanel2");
        game.Pose_GameObjectUI = Make("PauseUI");
        AddButton("ResumeBtn", game.Pose_GameObjectUI, game.playBut_click);
        AddButton("HomeBtn", game.Pose_GameObjectUI, game.homeBtn_click);
        game.restartUI = Make("RestartUI");
        AddButton("RetryBtn", game.restartUI, game.reterBut_click);
        game.BestScore_star = Make("BestScore_star", game.restartUI).AddComponent<Text>();
        game.score_retry = Make("score_retry", game.restartUI).AddComponent<Text>();
        game.bestScore_retry = Make("bestScore_retry", game.restartUI).AddComponent<Text>();

        // With taps, two areas replace the buttons and each gets its car through the same LeftCar
        // field, so the right area holds the right car; without taps, one carController drives
        // both cars from two root buttons.
        if (taps)
        {
            Make("LeftArea").AddComponent<nextCarControl>().LeftCar = game.LeftCar;
            Make("RightArea").AddComponent<nextCarControl>().LeftCar = game.RightCar;
        }
        else
        {
            carController cars = Make("CarController").AddComponent<carController>();
            cars.LeftCar = game.LeftCar;
            cars.RightCar = game.RightCar;
            cars.firstBtn = AddButton("LeftBtn", null, cars.firstBtnClick);
            cars.secondBtn = AddButton("RightBtn", null, cars.secondBtnClick);
        }
    }

    private static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f)
    {
        GameObject made = new GameObject(name);
        made.transform.parent = parent?.transform;
        // Parenting comes first and the position after it, so x and y are local to the parent; the
        // parent setter keeps the world position, which this line then overwrites.
        made.transform.localPosition = new Vector3(x, y, 0f);
        return made;
    }

    // A car with its collider, its body and, as its second child, the crash particles.
    private static GameObject AddCar(string name, float x)
    {
        GameObject car = Make(name, null, x, -4f);
        // Each car is tagged with its own name, LeftCar or RightCar; its box is 1 wide and 1.5
        // tall, centred at y -4.
        car.tag = name;
        car.AddComponent<BoxCollider2D>().size = new Vector2(1f, 1.5f);
        Make("Body", car).AddComponent<SpriteRenderer>();
        Make("CrashParticle", car).AddComponent<ParticleSystem>();
        return car;
    }

    private static GameObject AddShape(string name, GameObject parent, GameManager game)
    {
        GameObject shape = Make(name, parent);
        // The tag equals the name, e.g. greenCircle, and the box keeps its default 1 by 1 size.
        shape.tag = name;
        shape.AddComponent<objectController>().GameManager_obj = game;
        shape.AddComponent<SpriteRenderer>();
        shape.AddComponent<BoxCollider2D>();
        return shape;
    }

    private static void AddSpawner(SpawnerType type, float x, GameObject[] shapes)
    {
        // Named after the enum value, e.g. GreenLeft, and placed at y 6, above the cars.
        Spawner spawner = Make(type.ToString(), null, x, 6f).AddComponent<Spawner>();
        spawner.spainerType = type;
        spawner.objects = shapes;
    }

    private static Button AddButton(string name, GameObject parent, UnityAction click)
    {
        GameObject made = Make(name, parent);
        // Every button gets an Image, which State reads for the sound and music sprites.
        made.AddComponent<Image>();
        Button button = made.AddComponent<Button>();
        button.onClick.AddListener(click);
        return button;
    }
}
