/*
 * Builds the objects for build index 0, named MainMenu, and build index 1, named Game, in code,
 * and wires each component's fields to the objects it works with. Engine.Load runs a builder while
 * loading is set, so nothing gets Awake or OnEnable until the whole scene exists. Prefab makes an
 * inactive template with a box collider and a PlatformDestroyer, and Pool wraps one in an
 * ObjectPooler with a starting count. The camera's children move with it, and its generation point
 * is shared by the platform generator and the bush spawner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the two scenes with the objects, tags, layers and values that the Unity scenes hold.
/// Prefabs are inactive objects that only their pools copy. The art is left out.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These are layer numbers. Masks use them as bits, so ground is 1 &lt;&lt; 8 = 256 and pickups
    /// are 1 &lt;&lt; 9 = 512.
    /// </summary>
    public const int GroundLayer = 8;
    public const int PickupLayer = 9;

    public static void Register()
    {
        // The names must match the level names the menus load, since Engine.Request(string) finds
        // the index by name and throws when none matches.
        Engine.Register(0, "MainMenu", BuildMainMenu);
        Engine.Register(1, "Game", BuildGame);
    }

    static void BuildMainMenu()
    {
        new GameObject("GooglePlayManager").AddComponent<GooglePlayManager>();
        new GameObject("State").AddComponent<Text>();
        GameObject menu = new GameObject("MainMenu");
        MainMenu mainMenu = menu.AddComponent<MainMenu>();
        GameObject foxes = Make("FoxSelection", default, menu);
        mainMenu.foxSelection = foxes.AddComponent<FoxSelection>();
        // One inactive marker per FoxType name, in enum order, so marker i stands for fox number
        // i; for example, "Crystal selected" is index 2.
        mainMenu.foxSelection.selectedMarkers = Enum.GetNames(typeof(FoxType)).Select(fox => Make(fox + " selected", default, foxes, false)).ToArray();
    }

    static void BuildGame()
    {
        GameObject cameraObject = Make("Main Camera", new Vector3(0f, 0f, -10f));
        cameraObject.tag = "MainCamera";
        cameraObject.AddComponent<Camera>();
        CameraController cameraController = cameraObject.AddComponent<CameraController>();
        // A child of the camera at y -8, so this 100-wide trigger tagged killbox follows the
        // camera.
        GameObject killbox = Make("Killbox", new Vector3(0f, -8f), cameraObject);
        killbox.tag = "killbox";
        Box(killbox, 100f, 1f, true);
        // These sit 20 units ahead of and behind the camera and move with it.
        Transform generationPoint = Make("PlatformGenerationPoint", new Vector3(20f, 0f), cameraObject).transform;
        Transform destructionPoint = Make("PlatformDestructionPoint", new Vector3(-20f, 0f), cameraObject).transform;

        GameObject fox = Make("Player", new Vector3(-6f, -1.5f));
        fox.AddComponent<Rigidbody2D>().gravityScale = 3f;
        Box(fox, 1f, 1f, false).offset = new Vector2(0f, 0.5f);
        fox.AddComponent<SkeletonAnimation>();
        PlayerController player = fox.AddComponent<PlayerController>();
        player.moveSpeed = 6f;
        player.maxMoveSpeed = 12f;
        player.speedIncreaseInterval = 5f;
        player.speedIncreaseAmount = 0.5f;
        player.jumpForce = 9f;
        player.jumpTime = 0.25f;
        player.whatIsGround = 1 << GroundLayer;
        // A child placed at the fox's own position, so the ground check starts at the fox's
        // origin.
        player.groundCheck = Make("GroundCheck", new Vector3(-6f, -1.5f), fox).transform;
        player.groundCheckRadius = 0.1f;
        player.jumpSound = Make("JumpSound", default, fox).AddComponent<AudioSource>();
        player.deathSound = Make("DeathSound", default, fox).AddComponent<AudioSource>();
        Magnet magnet = fox.AddComponent<Magnet>();
        magnet.radius = 4f;
        magnet.magnetized = 1 << PickupLayer;
        cameraController.thePlayer = player;

        // A root object rather than a child of the fox, so it can stay active while the fox is
        // inactive; Spirit.Update turns the fox back on when it arrives.
        player.spirit = Make("Spirit", default, null, false).AddComponent<Spirit>();
        player.spirit.speed = 12f;
        player.spirit.thePlayer = player;

        // The start platform has no PlatformDestroyer, so a restart finds it in place.
        GameObject startPlatform = Make("Start platform", new Vector3(-4f, -2f));
        startPlatform.tag = "platform";
        startPlatform.layer = GroundLayer;
        // At 14 wide and centred at x -4, it spans x -11 to 3, which is where the generator below
        // starts.
        Box(startPlatform, 14f, 1f, false);

        PlatformGenerator generator = Make("PlatformGenerator", new Vector3(3f, -2f)).AddComponent<PlatformGenerator>();
        generator.generationPoint = generationPoint;
        generator.destructionPoint = destructionPoint;
        generator.distanceBetweenMin = 1.5f;
        generator.distanceBetweenMax = 3.5f;
        generator.maxHeightPoint = Make("MaxHeightPoint", new Vector3(0f, 0.5f)).transform;
        // Three pools of three solid platforms, each 1 high and 10, 6 or 3 wide, all tagged
        // platform and on the ground layer.
        generator.theObjectPools = new[] { ("platform large", 10f), ("platform medium", 6f), ("platform small", 3f) }
            .Select(p => Pool(Prefab(p.Item1, p.Item2, 1f, "platform", GroundLayer, false), 3)).ToArray();
        // Spikes are triggers tagged killbox on the default layer; the Renderer gives them 1 by 1
        // bounds.
        GameObject spike = Prefab("spike", 1f, 1f, "killbox", 0, true);
        spike.AddComponent<Renderer>().bounds = new Bounds { size = new Vector3(1f, 1f) };
        generator.spikePool = Pool(spike, 3);
        generator.randomSpikeThreshold = 40f;
        generator.randomCoinThreshold = 50f;
        // Power-ups and coins sit on the pickup layer, so the fox's Magnet mask of 512 covers
        // them; both carry Magnetized.
        GameObject powerup = Prefab("powerup", 1f, 1f, "Untagged", PickupLayer, true);
        powerup.AddComponent<Powerups>();
        powerup.AddComponent<Magnetized>().speed = 15f;
        generator.powerupPool = Pool(powerup, 2);
        generator.powerupThreshold = 20f;
        generator.powerupMinimumCooldown = 10;
        GameObject coin = Prefab("coin", 0.5f, 0.5f, "Untagged", PickupLayer, true);
        coin.AddComponent<Coin>().scoreToGive = 10;
        coin.AddComponent<Magnetized>().speed = 15f;
        CoinGenerator coins = Make("CoinGenerator").AddComponent<CoinGenerator>();
        // Nine copies, enough for three rows of CoinGenerator's three coins.
        coins.coinPool = Pool(coin, 9);
        // A row centred at x puts coins at x - 1, x and x + 1.
        coins.distanceBetweenCoins = 1f;

        GameObject managers = Make("GameManager");
        GameManager gameManager = managers.AddComponent<GameManager>();
        ScoreManager score = managers.AddComponent<ScoreManager>();
        // ScoreManager adds the rate times deltaTime and raises the rate by 0.1 per second. After
        // 10 s the rate is 6 and the score is about 5 × 10 + 0.05 × 100 = 55.
        score.pointsPerSecond = 5f;
        score.pointsPerSecondIncrease = 0.1f;
        score.scoreText = Make("Score").AddComponent<Text>();
        score.highScoreText = Make("High Score").AddComponent<Text>();
        managers.AddComponent<AchievementManager>();
        PowerupManager powerups = managers.AddComponent<PowerupManager>();
        powerups.powerupLength = 8f;
        powerups.playerMagnet = magnet;
        gameManager.backgroundMusic = Make("BackgroundMusic");
        gameManager.platformGenerator = generator.transform;
        gameManager.thePlayer = player;
        gameManager.theScoreManager = score;
        gameManager.powerupManager = powerups;
        player.theGameManager = gameManager;

        GameObject pauseButton = Make("PauseButton");
        GameObject helpButton = Make("HelpButton");
        // Built inactive so that its OnEnable, which freezes time, runs only when the game turns
        // it on.
        GameObject countdownObject = Make("Countdown", default, null, false);
        Countdown countdown = countdownObject.AddComponent<Countdown>();
        countdown.countdownText = countdownObject.AddComponent<Text>();
        countdown.pauseButton = pauseButton;
        countdown.helpButton = helpButton;
        GameObject helpObject = Make("HelpMenu", default, null, false);
        HelpMenu help = helpObject.AddComponent<HelpMenu>();
        help.pauseButton = pauseButton;
        help.helpButton = helpButton;
        help.pages = Enumerable.Range(1, 3).Select(i => Make("Page " + i, default, helpObject)).ToArray();
        GameObject pauseObject = Make("PauseMenu", default, null, false);
        PauseMenu pause = pauseObject.AddComponent<PauseMenu>();
        // Matches the name registered for build index 0.
        pause.mainMenuLevel = "MainMenu";
        pause.pauseButton = pauseButton;
        pause.helpButton = helpButton;
        pause.countdown = countdownObject;
        pause.helpMenu = helpObject;
        pause.musicToggle = Make("MusicToggle", default, pauseObject).AddComponent<Toggle>();
        pause.soundToggle = Make("SoundToggle", default, pauseObject).AddComponent<Toggle>();
        gameManager.pauseMenu = pause;
        gameManager.countDown = countdownObject;
        gameManager.helpMenu = helpObject;
        // Stays inactive until shown; DeathMenu.OnEnable then sets the time scale to 0.
        gameManager.theDeathScreen = Make("DeathMenu", default, null, false).AddComponent<DeathMenu>();
        gameManager.theDeathScreen.mainMenuLevel = "MainMenu";

        Make("Background", new Vector3(0f, 0f, 10f)).AddComponent<ParallaxLayer>().distance = 90f;
        GameObject bushes = Make("Bushes", new Vector3(0f, 0f, 5f));
        bushes.AddComponent<ParallaxLayer>().distance = 30f;
        ParallaxObjectSpawner spawner = bushes.AddComponent<ParallaxObjectSpawner>();
        spawner.spawnObjectPrefabs = new List<PlatformDestroyer> { Make("bush", default, null, false).AddComponent<PlatformDestroyer>() };
        spawner.objectPool = new List<PlatformDestroyer>();
        spawner.generationPoint = generationPoint;
        spawner.positionOffset = new Vector3(5f, -3f);
        spawner.requiredDistanceFromSpawn = 8f;
    }

    /// <summary>
    /// The parent is set before the position, so position is in world space even for a child. An
    /// object that is already active is left as it is, and SetActive(false) during a load sends
    /// nothing, because Engine.Changed returns early while loading.
    /// </summary>
    static GameObject Make(string name, Vector3 position = default, GameObject parent = null, bool active = true)
    {
        var made = new GameObject(name);
        made.transform.parent = parent?.transform;
        made.transform.position = position;
        made.SetActive(active);
        return made;
    }

    static BoxCollider2D Box(GameObject owner, float width, float height, bool trigger)
    {
        BoxCollider2D box = owner.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// An inactive template with a box collider and a PlatformDestroyer, with the given tag and
    /// layer.
    /// </summary>
    static GameObject Prefab(string name, float width, float height, string tag, int layer, bool trigger)
    {
        GameObject prefab = Make(name, default, null, false);
        prefab.tag = tag;
        prefab.layer = layer;
        Box(prefab, width, height, trigger);
        prefab.AddComponent<PlatformDestroyer>();
        return prefab;
    }

    static ObjectPooler Pool(GameObject prefab, int amount)
    {
        ObjectPooler pool = Make(prefab.name + " pool").AddComponent<ObjectPooler>();
        pool.pooledObject = prefab;
        pool.pooledAmount = amount;
        return pool;
    }
}
