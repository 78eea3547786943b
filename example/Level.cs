// One level of the game, built in code as the scene would hold it: objects, components and their serialized fields.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using static Scene;

public partial class Level
{
    /// <summary>
    /// Builds a whole playable level in code. Build sends Create through Engine.Load, and Create
    /// makes an inactive prefab root, then runs the builders in a fixed order. Each builder stores
    /// the components it makes in public fields, which later builders and outside code read. The
    /// helper methods make named objects with a text, button, hidden panel, trigger zone, stackable
    /// item or row of points. Shared managers, the save controller, the canvas UI, the tutorial and
    /// the game controller are built first, because every later builder needs them.
    /// </summary>
    public Player Player;
    public Wallet Wallet;
    public Hands Hands;
    public Joystick Stick;
    public CinemaMap Map;
    public ClientService Tickets, ColaCounter, PopcornCounter;
    public QueueController TicketQueue;
    public Supplier Cola, Popcorn;
    public Cinema Hall;
    public TrashBin Bin;
    public ClientsSpawner Spawner;
    public SingleCafe Cafe;
    public SingleClientTable CafeTable;
    public SingleArcadeRoom Arcade;
    public ProgressionController Progression;
    public BuyObject[] Plan;
    public UpgradeController Upgrades;
    public Worker Worker;
    public ADSController Ads;
    public X2Zone X2;
    public UIController UI;
    public TutorialController Tutorial;
    public SaveController Saves;
    public GameController Game;

    /// <summary>
    /// _prefabs holds inactive templates and _canvas holds the UI; most builders parent objects to
    /// one of the two.
    /// </summary>
    Transform _prefabs, _canvas;

    /// <summary>
    /// The returned level's fields are filled only once Engine.Load runs Create.
    /// </summary>
    public static Level Build(bool tutorial = false)
    {
        var level = new Level();
        Engine.Load(() => level.Create(tutorial));
        return level;
    }

    /// <summary>
    /// The order matters: the controllers create the canvas and the tutorial; the cinema sets Map
    /// and the money pack; the café and the arcade add to Map; customers add client slots; upgrades
    /// read the cinema's parts; progression reads the worker, the arcade and the café; and the
    /// tutorial reads the hall, the bin, the upgrades and the slots.
    /// </summary>
    void Create(bool tutorial)
    {
        // Set before BuildControllers, which parents the sign particle to it; being inactive, its
        // children never act in the scene.
        var prefabs = Make("Prefabs", Vector3.zero);
        prefabs.SetActive(false);
        _prefabs = prefabs.transform;
        BuildControllers(tutorial);
        BuildPlayer();
        BuildCinema();
        BuildCafe();
        BuildArcade();
        BuildCustomers();
        BuildUpgrades();
        BuildProgression();
        BuildAds();
        BuildTutorial(tutorial);
    }

    // ---- small makers ----
    static TMP_Text Text(string name, Transform parent) => Make(name, Vector3.zero, parent).Add<TMP_Text>();
    /// <summary>
    /// The Image gives the button its graphic.
    /// </summary>
    static Button Button(string name, Transform parent) { var go = Make(name, Vector3.zero, parent); go.Add<Image>(); return go.Add<Button>(); }
    /// <summary>
    /// Hidden unless active is true.
    /// </summary>
    static GameObject Panel(string name, Transform parent, bool active = false) { var go = Make(name, Vector3.zero, parent); go.SetActive(active); return go; }
    static Sprite Blank(string name) => new Sprite { name = name };
    /// <summary>
    /// A box the player's hands enter, with a HandsTrigger on it.
    /// </summary>
    static HandsTrigger Zone(string name, Vector3 at, Vector3 size, Transform parent = null)
    {
        var go = Make(name, at, parent);
        go.Box(size);
        return go.Add<HandsTrigger>();
    }
    /// <summary>
    /// A 0.4-unit box with a Model child, typed by type.
    /// </summary>
    static T Item<T>(string name, ItemsType type, Transform parent) where T : IStack
    {
        var go = Make(name, Vector3.zero, parent);
        var box = go.Box(new Vector3(0.4f, 0.4f, 0.4f));
        var model = Make("Model", Vector3.zero, go.transform);
        return go.Add<T>().Set("_collider", box).Set("_modelTransform", model.transform).Set("type", type);
    }
    /// <summary>
    /// Names are suffixed 0 to count - 1; Points("Chair", p, (-3,0,15), (2,0,0), 4) gives Chair0 to
    /// Chair3 at x -3, -1, 1 and 3.
    /// </summary>
    static Transform[] Points(string name, Transform parent, Vector3 start, Vector3 step, int count) =>
        Enumerable.Range(0, count).Select(i => Make($"{name}{i}", start + step * i, parent).transform).ToArray();

    void BuildControllers(bool tutorial)
    {
        var game = Make("GameController", Vector3.zero);
        // The controller's private nested SaveDict type is reached by reflection; GetNestedType
        // returns null if no such type exists.
        var saveType = typeof(SaveController).GetNestedType("SaveDict", System.Reflection.BindingFlags.NonPublic);
        // One entry per SaveType value, each stored at the index equal to its value and turned on
        // for saving.
        var dicts = Array.CreateInstance(saveType, Enum.GetValues(typeof(SaveType)).Length);
        foreach (SaveType type in Enum.GetValues(typeof(SaveType)))
            dicts.SetValue(Activator.CreateInstance(saveType).Set("type", type).Set("save", true), (int)type);
        Saves = Make("SaveController", Vector3.zero).Add<SaveController>().Set("_saveControllsList", dicts);
        Make("SettingsManager", Vector3.zero).Add<SettingsManager>();
        var audio = Make("AudioManager", Vector3.zero);
        audio.Add<AudioManager>().Set("_audioSource", audio.Add<AudioSource>()).Set("_bopClip", new AudioClip { name = "bop" })
            .Set("_hasSounds", true).Set("_takePackageClip", new AudioClip { name = "take" }).Set("_trashClip", new AudioClip { name = "trash" })
            .Set("_getTrashClip", new AudioClip { name = "getTrash" });
        var vibrations = Make("VibrationsManager", Vector3.zero).Add<VibrationsManager>();
        // Trauma is capped at 1; a single hit adds 0.2, a big one 0.5, and continuous vibration
        // 0.1, fading at 1.
        vibrations.MaxTrauma = 1; vibrations.SingleTrauma = 0.2f; vibrations.SingleBigTrauma = 0.5f; vibrations.ContiniousVibrationTrauma = 0.1f; vibrations.FadeSpeed = 1;
        Make("MoneyMovementManager", Vector3.zero).Add<MoneyMovementManager>();
        Make("ObjectPooler", Vector3.zero).Add<ObjectPooler>();
        var pools = Make("PoolsHolder", Vector3.zero).Add<PoolsHolder>();
        pools.signParticle = Make("SignParticle", Vector3.zero, _prefabs).Add<ParticleSystem>();
        // The scenes the changer moves between.
        Make("SceneChanger", Vector3.zero).Add<SceneChanger>().Set("_scenes", new[] { "Level1", "Level2" });

        // Made before the panels below and before BuildPlayer, which both use it.
        _canvas = Make("Canvas", Vector3.zero).transform;
        var winPanel = Panel("WinPanel", _canvas, true);
        var winGroup = winPanel.Add<CanvasGroup>();
        winGroup.alpha = 0; winGroup.interactable = winGroup.blocksRaycasts = false; // hidden until a win
        var win = winPanel.Add<WinPanel>().Set("_group", winGroup).Set("_text", Text("WinText", winPanel.transform));
        win.next = Button("NextButton", winPanel.transform);
        var settings = Panel("SettingsPanel", _canvas, true);
        // The vibration toggle sits on the settings panel.
        Make("OldUIController", Vector3.zero, settings.transform).Add<OldUIController>()
            .Set("_vibrationToggle", Make("VibrationToggle", Vector3.zero, settings.transform).Add<Toggle>());
        var rewarded = Panel("RewardedPanel", _canvas, true);
        UI = Make("UIController", Vector3.zero, _canvas).Add<UIController>()
            .Set("_settingsButton", Button("SettingsButton", _canvas)).Set("_settingsCloseButton", Button("SettingsCloseButton", settings.transform))
            .Set("_soundButton", Button("SoundButton", settings.transform)).Set("_vibrationButton", Button("VibrationButton", settings.transform))
            .Set("_privacyPolicyButton", Button("PrivacyButton", settings.transform)).Set("_settingsAnimator", settings.Add<Animator>())
            .Set("_activeSettingButtonImage", Blank("on")).Set("_notActiveSettingButtonImage", Blank("off"))
            .Set("_rewardedUIAnimator", rewarded.Add<Animator>()).Set("_rewardedAcceptButton", Button("RewardedAcceptButton", rewarded.transform))
            .Set("_rewardedCloseButton", Button("RewardedCloseButton", rewarded.transform)).Set("_rewardedNameText", Text("RewardedName", rewarded.transform))
            .Set("_rewardText", Text("RewardText", rewarded.transform)).Set("_rewardedItemImage", Make("RewardedItem", Vector3.zero, rewarded.transform).Add<Image>())
            .Set("_rewardedSliderAnimator", Make("RewardedSlider", Vector3.zero, rewarded.transform).Add<Animator>())
            .Set("_rewardedSlider", Make("Slider", Vector3.zero, rewarded.transform).Add<Slider>()).Set("_rewardedSliderImage", Make("SliderImage", Vector3.zero, rewarded.transform).Add<Image>())
            .Set("_rewardedSliderText", Text("SliderText", rewarded.transform)).Set("_versionText", Version())
            .Set("_nitroButtonAnimator", Make("NitroButton", Vector3.zero, _canvas).Add<Animator>()).Set("_winPanel", win);
        UI.CanvasStat = _canvas.gameObject;
        // A version text that fires its button after 5 clicks within 1.
        TMP_Text Version()
        {
            var text = Text("VersionText", _canvas);
            text.gameObject.Add<MultiClickButton>().Set("_timeForclick", 1f).Set("_neededClicks", 5).actionButton = Button("VersionButton", text.transform);
            return text;
        }

        var tip = Make("TipController", Vector3.zero, _canvas);
        // Two tips to show.
        var tips = tip.Add<TipController>().Set("_tipAnimator", tip.Add<Animator>()).Set("_tipText", Text("TipText", tip.transform))
            .Set("_tips", new[] { "Serve the customers", "Keep the hall clean" });
        var shopPanel = Panel("ShopPanel", _canvas);
        var shop = Make("ShopController", Vector3.zero).Add<ShopController>().Set("_shopPanel", shopPanel);
        var popup = Make("PopupController", Vector3.zero, _canvas);
        popup.Add<PopupController>().Set("_popupAnimator", popup.Add<Animator>()).Set("_popupText", Text("PopupText", popup.transform))
            .Set("_textColorSchemes", new[] { Color.white });

        // The arrow has no parent and starts hidden.
        var arrow = Panel("TutorialArrow", null).Add<TutorialArrow>();
        // Starts on its own only in tutorial mode, after 0.5.
        Tutorial = Make("TutorialController", Vector3.zero).Add<TutorialController>().Set("_arrow", arrow)
            .Set("_activateOnStart", tutorial).Set("_startDelay", 0.5f).Set("_timeToWait", 1f).Set("_delayToShowNextAction", 1f);
        Progression = Make("ProgressionController", Vector3.zero).Add<ProgressionController>();
        // Ties the tutorial, tips, UI and shop into the single game controller that BuildPlayer
        // then gives the player.
        Game = game.Add<GameController>().Set("TutorialController", Tutorial).Set("TipController", tips).Set("UIController", UI).Set("ShopController", shop);
    }
}
