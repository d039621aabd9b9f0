// The scenes and assets that the Unity editor would hold, built in code from blank placeholders: the
// objects that the scripts find by name or tag, with the inspector fields that they read set. Sizes
// and places are chosen so that the jobs happen: the town's ground is at height 10, where the dragons
// fly, so their colliders and kill points reach the villagers beside them and the houses ahead, and a
// house stands before each start.
using System;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Each builder below runs when Host loads its scene by name. Other scripts later find these
/// objects by the exact names and tags given here, so a renamed object breaks a GameObject.Find or
/// tag lookup elsewhere. Examples are the Unity Ad Manager and Wheel Manager lookups.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Main Menu and Game Scene hand these same arrays to their UnlockManager, so colour number i
    /// is one colour in both scenes. Each array's length also sets how many swatches Swatches
    /// builds: six for the team.
    /// </summary>
    private static readonly Color[] teamColours =
    {
        new Color(0.9f, 0.1f, 0.1f), new Color(0.1f, 0.3f, 0.9f), new Color(0.1f, 0.8f, 0.2f),
        new Color(0.9f, 0.9f, 0.1f), new Color(0.6f, 0.2f, 0.8f), new Color(1f, 0.5f, 0f)
    };
    /// <summary>
    /// Four wool colours give the swatches Wool Colour 0 to Wool Colour 3; the head colours below
    /// give four more.
    /// </summary>
    private static readonly Color[] woolColours = { Color.white, new Color(0.5f, 0.5f, 0.5f), Color.black, new Color(0.5f, 0.3f, 0.1f) };
    private static readonly Color[] headColours = { Color.black, Color.white, new Color(0.5f, 0.3f, 0.1f), new Color(1f, 0.8f, 0.6f) };

    /// <summary>
    /// One shader is shared by the exclamation, tree and leaves materials.
    /// </summary>
    private static readonly Shader standard = new Shader("Standard");

    /// <summary>
    /// Registers every scene, the avatars and the reward sprites, and names the Environment layer.
    /// </summary>
    public static void Register()
    {
        // The tree in Game Scene is put on layer 8, the number named here.
        Host.NameLayer(8, "Environment");
        // These names are the strings that load commands and scene changes must use exactly;
        // Program.Main loads Splash first.
        Host.AddScene("Splash", Splash);
        Host.AddScene("Splash Ad", SplashAd);
        Host.AddScene("Main Menu", MainMenu);
        Host.AddScene("Game Scene", GameScene);
        Host.AddScene("Wheel", Wheel);

        // One avatar resource is made per avatar number, at Avatars/Avatar0, Avatars/Avatar1 and
        // so on.
        for (int i = 0; i < UnlockManager.NUM_AVATARS; i++)
        {
            GameObject avatar = new GameObject("Avatar" + i);
            Host.AddResource("Avatars/Avatar" + i, avatar);
            GameObject fire = Make("Fire", avatar);
            // The Fire child carries both the DragonFire and the single particle system it is
            // given, set by name through With.
            DragonFire dragonFire = fire.AddComponent<DragonFire>().With("particleSystems", new[] { fire.AddComponent<ParticleSystem>() });
            Animator animator = avatar.AddComponent<Animator>();
            // The attack clip calls StarFire a quarter second in and StopAttack at 2.5 seconds, so
            // the fire runs for about 2.25 seconds of each attack.
            Host.AddAnimationEvent(animator, "attack", 0.25f, "StarFire");
            Host.AddAnimationEvent(animator, "attack", 2.5f, "StopAttack");
            avatar.AddComponent<AudioSource>();
            // Fire links the customiser to the DragonFire made on this avatar's Fire child.
            avatar.AddComponent<AvatarCustomiser>().Fire = dragonFire;
        }

        // Every Reward value gets a sprite, so any segment the wheel lands on can be shown;
        // HAT_PARTY_RED, for example, becomes Rewards/reward_hat_party_red.
        foreach (Reward reward in Enum.GetValues(typeof(Reward)))
        {
            string name = "reward_" + reward.ToString().ToLower();
            Host.AddResource("Rewards/" + name, new Sprite(name));
        }
    }

    /// <summary>
    /// The position is set after the parent. So x, y and z are relative to the parent when there is
    /// one, and world coordinates when there is none. A dragon's kill point, for example, stays 12
    /// ahead of its dragon wherever the dragon is moved.
    /// </summary>
    private static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f, string tag = "Untagged")
    {
        GameObject go = new GameObject(name) { tag = tag };
        go.transform.parent = parent?.transform;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    private static TextMeshProUGUI Label(string name, GameObject parent, string text = "")
    {
        TextMeshProUGUI label = Make(name, parent).AddComponent<TextMeshProUGUI>();
        label.text = text;
        return label;
    }

    private static GameObject Button(string name, GameObject parent)
    {
        GameObject button = Make(name, parent);
        button.AddComponent<Button>();
        return button;
    }

    /// <summary>
    /// The Panel prefix is what Program.Show matches when it lists panels, so the name Main becomes
    /// Panel Main.
    /// </summary>
    private static GameObject Panel(string name, GameObject canvas)
    {
        return Make("Panel " + name, canvas);
    }

    private static AudioClip Clip(string name, float length = 1f)
    {
        return new AudioClip(name, length);
    }

    /// <summary>
    /// An existing BoxCollider is reused rather than a second one added, so calling Box twice on
    /// one object reshapes its single collider.
    /// </summary>
    private static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool isTrigger = false)
    {
        BoxCollider box = go.GetComponent<BoxCollider>() ?? go.AddComponent<BoxCollider>();
        box.center = center;
        box.size = size;
        box.isTrigger = isTrigger;
        return box;
    }

    /// <summary>
    /// Main Menu, Game Scene and Wheel each call this, so each gets a Level Changer for fading to
    /// the next scene and an EventSystem for its UI.
    /// </summary>
    private static void Common()
    {
        Make("Level Changer").AddComponent<LevelChanger>();
        Make("EventSystem").AddComponent<EventSystem>();
    }

    private static void Splash()
    {
        // The ad scene name must match the one registered in Register, or the splash has no scene
        // to go to.
        Make("Splash").AddComponent<SplashScreenScript>().AdScenes = new[] { "Splash Ad" };
    }

    private static void SplashAd()
    {
        SplashAd splashAd = Make("Splash Ad").AddComponent<SplashAd>();
        splashAd.GoogleURL = "https://play.google.com/store/apps/details?id=com.example.dragons";
        splashAd.AmazonURL = "https://www.amazon.com/gp/mas/dl/android?p=com.example.dragons";
        splashAd.IOSURL = "https://apps.apple.com/app/id0000000000";

        StreamVideo video = Make("Video").AddComponent<StreamVideo>();
        video.image = video.gameObject.AddComponent<RawImage>();
        video.videoToPlay = new UnityEngine.Video.VideoClip("splash video", 5.0);

        GameObject countdown = Make("Countdown");
        countdown.AddComponent<Image>();
        // The countdown's 5 seconds match the 5-second video. Its notify fields point it at the
        // Splash Ad object and its NextScene method.
        countdown.AddComponent<RadialCountdown>().With("timeToActivate", 5f, "notifyObject", splashAd.gameObject, "notifyMethod", "NextScene");
    }

    /// <summary>
    /// A swatch for each colour, with its lock image and price label.
    /// </summary>
    private static void Swatches(GameObject panel, ColourButton.ColourKind kind, string prefix, int count)
    {
        // For the prefix Team Colour and i = 2, this makes the button Team Colour 2. It gets a
        // child Team Colour 2 Lock and a child label Team Colour 2 Cost. ColourButton.SetUp later
        // shows or hides the last two by whether that colour is unlocked.
        for (int i = 0; i < count; i++)
        {
            GameObject button = Button(prefix + " " + i, panel);
            GameObject imageLock = Make(prefix + " " + i + " Lock", button);
            imageLock.AddComponent<Image>();
            button.AddComponent<ColourButton>().With("kind", kind, "colourNumber", i, "imageLock", imageLock, "labelCost", Label(prefix + " " + i + " Cost", button));
        }
    }

    private static void MainMenu()
    {
        GameObject canvas = Make("Canvas");
        TextMeshProUGUI labelGems = Label("Label Gems", canvas);

        GameObject main = Panel("Main", canvas);
        TextMeshProUGUI labelStart = Label("Label Start", main);
        // The avatar cost label is a child of Avatar Cost, and the UnlockManager is handed both
        // the group and the label.
        GameObject avatarCost = Make("Avatar Cost", main);
        TextMeshProUGUI labelAvatarCost = Label("Label Avatar Cost", avatarCost);
        Button("Button No Ads", main);

        GameObject teamColour = Panel("Team Colour", canvas);
        Swatches(teamColour, ColourButton.ColourKind.TEAM, "Team Colour", teamColours.Length);

        GameObject customise = Panel("Customise", canvas);
        GameObject hatLock = Make("Image Hat Lock", customise);
        hatLock.AddComponent<Image>();
        TextMeshProUGUI labelHatCost = Label("Label Hat Cost", customise);
        TextMeshProUGUI labelChooseHat = Label("Label Choose Hat", customise);

        GameObject options = Panel("Options", canvas);
        // Options Manager is a root object outside the Options panel; its three labels are set
        // straight on its public fields.
        OptionsManager optionsManager = Make("Options Manager").AddComponent<OptionsManager>();
        optionsManager.labelAudio = Label("Label Audio", options);
        optionsManager.labelControls = Label("Label Controls", options);
        optionsManager.labelQuality = Label("Label Quality", options);

        GameObject help = Panel("Help", canvas);
        Label("Label Help", help, "FLY OVER VILLAGERS TO GATHER THEM AND BURN THE HOUSES FOR POINTS");

        GameObject woolColour = Panel("Wool Colour", canvas);
        Swatches(woolColour, ColourButton.ColourKind.WOOL, "Wool Colour", woolColours.Length);
        GameObject headColour = Panel("Head Colour", canvas);
        Swatches(headColour, ColourButton.ColourKind.HEAD, "Head Colour", headColours.Length);

        GameObject mainMenuManager = Make("Main Menu Manager");
        mainMenuManager.AddComponent<AudioSource>();
        mainMenuManager.AddComponent<MainMenuManager>().With(
            "panelMain", main, "panelTeamColour", teamColour, "panelCustomise", customise, "panelOptions", options,
            "panelHelp", help, "panelWoolColour", woolColour, "panelHeadColour", headColour,
            "audioError", Clip("error"), "audioUnlock", Clip("unlock"), "labelTotalGems", labelGems);

        // Unlike Game Scene's UnlockManager, this one also gets the hat lock, the hat and start
        // labels, the avatar spawn point and the avatar cost objects.
        Make("Unlock Manager").AddComponent<UnlockManager>().With(
            "TeamColours", teamColours, "WoolColours", woolColours, "HeadAndFeetColours", headColours,
            "imageLock", hatLock, "labelGemCostHat", labelHatCost, "labelChooseHat", labelChooseHat, "labelStart", labelStart,
            "spawnPoint", Make("Avatar Spawn Point"), "avatarCost", avatarCost, "labelAvatarCost", labelAvatarCost);

        // UnityIAP and WheelOfFortune find this object by this exact name and skip their call when
        // it is not found.
        GameObject adManager = Make("Unity Ad Manager");
        adManager.AddComponent<UnityAdManager>();
        adManager.AddComponent<UnityBannerAd>();
        Make("Store Manager").AddComponent<UnityIAP>();
        Common();
    }

    private static void GameScene()
    {
        // The villager is built as a prefab and handed to GameManager as followerPrefab.
        GameObject villager = Host.Prefab("Villager");
        villager.tag = "Walker";
        GameObject villagerAvatar = Make("Villager Avatar", villager);
        villagerAvatar.AddComponent<Animator>();
        // The exclamation sits 3 above the villager's origin, just over the top of its 2-tall
        // collider.
        GameObject exclamation = Make("Exclamation", villager, 0f, 3f);
        exclamation.AddComponent<Renderer>().material = new Material(standard);
        exclamation.AddComponent<LookAtCamera>();
        villager.AddComponent<NavMeshAgent>();
        villager.AddComponent<AudioSource>().clip = Clip("villager shout", 0.5f);
        // The box is centred 1 up and 2 tall, so it spans heights 0 to 2 from the villager's feet.
        // It is 1 wide, reaching 0.5 to each side. Being a trigger, it lets Runner.OnTriggerEnter
        // claim the villager without blocking the dragon.
        Box(villager, new Vector3(0f, 1f, 0f), new Vector3(1f, 2f, 1f), true);
        villager.AddComponent<Follower>().With("avatar", villagerAvatar, "exclamation", exclamation);

        GameManager gameManager = Make("Game Manager").AddComponent<GameManager>().With("followerPrefab", villager);
        gameManager.AlphaShader = new Shader("Transparent");

        GameObject canvas = Make("Canvas");
        GameObject gameUI = Panel("Game UI", canvas);
        TextMeshProUGUI labelTime = Label("Label Time", gameUI);
        TextMeshProUGUI labelScore = Label("Label Score", gameUI);
        TextMeshProUGUI labelPlace = Label("Label Place", gameUI);
        GameObject buttonAttack = Button("Button Attack", gameUI);
        Button("Boost", gameUI);
        GameObject menu = Panel("Menu", canvas);
        GameObject buttonResume = Button("Button Resume", menu);
        GameObject gameOver = Panel("Game Over", canvas);
        GameObject buttonAgain = Button("Button Again", gameOver);
        GameObject help = Panel("Help", canvas);
        Label("Label Help", help, "SWIPE TO FLY, FIRE TO BURN THE HOUSES");

        UIManager uiManager = Make("UI Manager").AddComponent<UIManager>().With(
            "labelTime", labelTime, "labelScore", labelScore, "labelPlace", labelPlace,
            "panelGameUI", gameUI, "panelMenu", menu, "panelGameOver", gameOver, "panelHelp", help,
            "labelScoreTotal", Label("Label Score Total", gameOver), "labelScoreBest", Label("Label Score Best", gameOver),
            "labelScoreAverage", Label("Label Score Average", gameOver), "labelPlaceFinal", Label("Label Place Final", gameOver),
            "labelNextScene", Label("Label Next Scene", gameOver, "SPIN THE WHEEL"),
            "firstButtonMenu", buttonResume, "firstButtonGameOver", buttonAgain, "buttonNoAds", Button("Button No Ads", gameOver),
            "canvas", canvas);
        uiManager.ButtonAttack = buttonAttack;

        Make("Sound Manager").AddComponent<SoundManager>().With("audioCountdownTick", Clip("countdown tick", 0.2f));
        Make("Unlock Manager").AddComponent<UnlockManager>().With("TeamColours", teamColours, "WoolColours", woolColours, "HeadAndFeetColours", headColours);

        GameObject fire = Host.Prefab("Fire");
        fire.AddComponent<ParticleSystem>();
        GameObject[] explosions = { Host.Prefab("Explosion Small"), Host.Prefab("Explosion Large") };

        foreach (GameObject explosion in explosions)
        {
            explosion.AddComponent<ParticleSystem>();
            explosion.AddComponent<ParticleAutoDestroy>().Duration = 1.5f;
        }

        ExplosionManager explosionManager = Make("Explosion Manager").AddComponent<ExplosionManager>().With(
            "explosionParticles", explosions, "explosionSounds", new[] { Clip("explosion 1", 2f), Clip("explosion 2", 2f) });
        explosionManager.fire = fire;
        explosionManager.audioFire = Clip("fire crackle", 3f);

        // The box is 1 thick and centred half a unit below an object at height 10, so its top face
        // is at exactly 10, where houses and spawns stand. Its 300 by 300 size runs from -150 to
        // 150 on x and z.
        Box(Make("Ground", null, 0f, 10f), new Vector3(0f, -0.5f, 0f), new Vector3(300f, 1f, 300f));

        // A town of houses on a grid with streets between; each start has a house 12 ahead along z.
        for (int column = 0; column < 8; column++)
        {
            for (int row = 0; row < 5; row++)
            {
                // Columns give x = -70, -50 and so on up to 70, and rows give z = -40 to 40 in
                // steps of 20. With 6-wide houses, that leaves 14-wide streets. House 1-0, for
                // example, is at x -50, z -40.
                GameObject house = Make("House " + column + "-" + row, null, -70f + 20f * column, 10f, -40f + 20f * row, "Destructible");
                house.AddComponent<Destructible>();
                // The collider is raised by half its height, so each house stands on the ground
                // and spans heights 10 to 20.
                Box(house, new Vector3(0f, 5f, 0f), new Vector3(6f, 10f, 6f));
            }
        }

        for (int i = 0; i < 6; i++)
        {
            // Starts 0 to 2 are at z -52 with x -50, 10 and 70. Starts 3 to 5 are at z 28 with x
            // -70, -10 and 50, the -20 shift coming from i / 3 = 1. Spawn Point 0 at (-50, -52),
            // for example, faces House 1-0 at (-50, -40).
            Make("Spawn Point " + i, null, -50f + 60f * (i % 3) - 20f * (i / 3), 10f, i < 3 ? -52f : 28f, "SpawnPointPlayer");
            // Waypoints step 24 along x from -60 to 60 and alternate between z -10 and 30; both
            // lines run along streets between house rows.
            Make("Waypoint " + i, null, -60f + 24f * i, 10f, i % 2 == 0 ? -10f : 30f, "Waypoint");
        }

        for (int i = 0; i < 12; i++)
        {
            // Villager spawns 0 to 6 line the street at z -30 with x -60 to 60. Spawns 7 to 11
            // line the street at z 10 with x -60 to 20, because i % 7 restarts at 0 for i = 7.
            Make("Villager Spawn " + i, null, -60f + 20f * (i % 7), 10f, i < 7 ? -30f : 10f, "SpawnPointFollower");
        }

        // Stands between the camera and a dragon at the first start.
        GameObject tree = Make("Tree", null, -50f, 20f, -57f, "SeeThrough");
        // Layer 8 is the one named Environment in Register.
        tree.layer = 8;
        tree.AddComponent<Renderer>().material = new Material(standard);
        // The box is centred on the tree's origin at height 20, so its 20 height spans 10 to 30
        // and it stands on the ground. At z -57, it is 5 behind Spawn Point 0.
        Box(tree, Vector3.zero, new Vector3(4f, 20f, 4f));
        Make("Leaves", tree, 0f, 8f).AddComponent<Renderer>().material = new Material(standard);
        tree.AddComponent<AutoTransparent>();

        // Only Player is controllable. It is also the target ClearSight is given, and the object
        // whose position Program.Show prints.
        GameObject player = Dragon("Player", true);
        Dragon("Dragon Blue", false);
        Dragon("Dragon Green", false);
        Dragon("Dragon Yellow", false);

        GameObject camera = Make("Main Camera", null, 0f, 40f, 0f, "MainCamera");
        camera.AddComponent<Camera>();
        // The offset is -25 on z, so the tree, 5 behind Spawn Point 0 in z, falls inside that span
        // for a dragon starting there.
        camera.AddComponent<FollowPlayer>().With("offSet", new Vector3(0f, 0f, -25f));
        camera.AddComponent<FOVZoom>();
        camera.AddComponent<ClearSight>().target = player.transform;
        camera.AddComponent<ScreenShotter>();

        GameObject ambience = Make("Ambience");
        // The birdsong clip lasts 4 seconds against a 10-second delay.
        ambience.AddComponent<AudioRepeater>().With("delay", 10f);
        ambience.GetComponent<AudioSource>().clip = Clip("birdsong", 4f);

        Make("Store Manager").AddComponent<UnityIAP>();
        Common();
    }

    /// <summary>
    /// A dragon: its collider reaches the villagers beside it, its kill point the house ahead.
    /// </summary>
    private static GameObject Dragon(string name, bool controllable)
    {
        // Each dragon is tagged Runner and made at the origin. Its kill point child is 12 ahead on
        // local z, the same distance as from each start to its house.
        GameObject go = Make(name, null, 0f, 0f, 0f, "Runner");
        Dragon dragon = go.AddComponent<Dragon>().With("killPoint", Make(name + " Kill Point", go, 0f, 0f, 12f).transform);
        dragon.Controllable = controllable;
        go.GetComponent<AudioSource>().clip = Clip("fire breath");
        // The solid 4-unit cube reaches 2 each way from the dragon's centre. Adding a villager
        // trigger's 0.5 half-width, a villager whose centre is within 2.5 on x overlaps it.
        Box(go, Vector3.zero, new Vector3(4f, 4f, 4f));
        return go;
    }

    private static void Wheel()
    {
        GameObject canvas = Make("Canvas");
        GameObject panelWheel = Panel("Wheel", canvas);
        GameObject buttonSpin = Button("Button Spin", panelWheel);
        TextMeshProUGUI labelSpin = Label("Label Spin", buttonSpin);
        Image iconSpin = Make("Icon Spin", buttonSpin).AddComponent<Image>();
        GameObject buttonPass = Button("Button Pass", panelWheel);
        GameObject labelHelp = Label("Label Help", panelWheel, "WATCH AN AD FOR A FREE SPIN").gameObject;
        GameObject labelWait = Label("Label Wait", panelWheel, "WAITING FOR THE AD").gameObject;
        // The wait label starts hidden; WheelOfFortune.Spin asks Wheel Manager to show the wait
        // when no won spin is stored.
        labelWait.SetActive(false);

        GameObject panelReward = Panel("Reward", canvas);
        Image imageReward = Make("Image Reward", panelReward).AddComponent<Image>();
        Button("Button Claim", panelReward);

        // Thirteen segments share the circle, about 27.7 degrees each. GEM5 and GEM10 appear
        // twice, so under WheelOfFortune's uniform pick each has a 2 in 13 chance, against 1 in 13
        // for GEM100. Segment 8, GEM50, ends at 1800 + 8 × 27.7 ≈ 2021.5 degrees after five turns.
        Reward[] segments =
        {
            Reward.GEM5, Reward.HAT_PARTY_RED, Reward.GEM10, Reward.HAT_PARTY_GREEN, Reward.GEM25, Reward.HAT_PARTY_BLUE,
            Reward.GEM5, Reward.HAT_CAP_RED, Reward.GEM50, Reward.HAT_CAP_GREEN, Reward.GEM10, Reward.HAT_CAP_BLUE, Reward.GEM100
        };
        WheelOfFortune wheel = Make("Wheel").AddComponent<WheelOfFortune>().With("segments", segments);

        // Wheel Manager is the name WheelOfFortune finds to show the reward panel and the wait
        // label.
        Make("Wheel Manager").AddComponent<WheelManager>().With(
            "panelWheel", panelWheel, "panelReward", panelReward, "imageReward", imageReward, "audioPrize", Clip("prize"),
            "labelSpinButton", labelSpin, "wheel", wheel, "iconSpin", iconSpin, "spriteWheel", new Sprite("icon_wheel"),
            "spriteMovie", new Sprite("icon_movie"), "buttonSpin", buttonSpin, "buttonPass", buttonPass,
            "labelWait", labelWait, "labelHelp", labelHelp);
        Common();
    }
}
