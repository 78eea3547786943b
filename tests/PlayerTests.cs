/*
 * These xUnit tests drive a level through the player. They cover stick movement and its speed
 * ramp, the camera's offsets per room, the settings buttons and their saved state, vibration and
 * sound, the tutorial's chain of steps, multi-tap timing, and several small views. Each test acts
 * through the `Level` handles and UI button clicks, then advances time with `Engine.Step`. It
 * asserts on transforms, animator values, texts or reflected private fields. `Restart` is used to
 * check what survives a reload. Tests that count events hook their handlers before stepping, so
 * nothing is missed.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class PlayerTests : LevelTest
{
    /// <summary>
    /// Searches inactive objects too, because the `true` argument includes them. `First` throws
    /// when no component has the name, so a missing object fails the test at once.
    /// </summary>
    static T Find<T>(string name) where T : Component => Object.FindObjectsOfType<T>(true).First(c => c.name == name);
    /// <summary>
    /// Reads a private instance field by reflection. It does not search base classes, so the field
    /// must be declared on the object's own type.
    /// </summary>
    static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(o);
    /// <summary>
    /// Invokes the click handlers directly rather than simulating a pointer. It then steps 0.1 so
    /// that animations or coroutines started by the click can run before the next assertion.
    /// </summary>
    static void Tap(string button) { Find<Button>(button).onClick.Invoke(); Engine.Step(0.1f); }

    [Fact]
    public void TheStickMovesThePlayerFacingItsWayAndLettingGoStops()
    {
        // The handler is attached before any movement, so the single stop later in the test is
        // counted as exactly 1.
        var stopped = 0;
        Level.Player.movement.OnPlayerStopped += () => stopped++;
        Level.Stick.Direction = new Vector3(1, 0, 0);
        // Two seconds along +x: the player should have moved in x while z stays within 0.01, and
        // the model should face right.
        Engine.Step(2);
        var player = Level.Player.transform;
        Assert.True(player.position.x > 0.1f && System.Math.Abs(player.position.z) < 0.01f);
        Assert.True(Vector3.Dot(Level.Player._character.forward, Vector3.right) > 0.99f);
        // Releasing the stick takes one short step to settle. After that, the position recorded in
        // `at` must not change over a further second.
        Level.Stick.Direction = Vector3.zero;
        Engine.Step(0.1f);
        var at = player.position;
        Engine.Step(1);
        Assert.Equal(1, stopped);
        Assert.Equal(at, player.position);
        Assert.Equal(0, Level.Player.movement.GetComponentInChildren<Animator>().GetFloat("Speed")); // the run animation stops
    }

    [Fact]
    public void TheMovementRampsUpToTwiceTheSpeed()
    {
        // Movement straight along +z, so `position.z` alone measures the distance covered.
        var player = Level.Player.transform;
        Level.Stick.Direction = new Vector3(0, 0, 1);
        Engine.Step(0.5f);
        var first = player.position.z;
        Engine.Step(0.5f);
        // Covering more than twice the first half-second's distance in the second half-second
        // shows the speed still rising, rather than starting at its final value.
        Assert.True(player.position.z - first > first * 2); // speeding up
        var before = player.position.z; // at full speed after a second
        Engine.Step(1);
        Assert.InRange(player.position.z - before, 5.9f, 6.01f); // at most 2 * _speed (3)
    }

    [Fact]
    public void AHiddenStickNoLongerMovesThePlayer()
    {
        // The stick direction is set while the joystick is disabled, and the player must not leave
        // the origin. Re-enabling the joystick with the same direction still set must then move
        // it.
        Level.Player.movement.DisableJoystick();
        Level.Stick.Direction = new Vector3(1, 0, 0);
        Engine.Step(2);
        Assert.Equal(Vector3.zero, Level.Player.transform.position);
        Level.Player.movement.EnableJoystick();
        Engine.Step(2);
        Assert.True(Level.Player.transform.position.x > 0.1f);
    }

    [Fact]
    public void TheCameraFollowsAndTheRoomsTurnIt()
    {
        var cam = Camera.main.transform;
        var pitch = cam.eulerAngles.x; // the scene's camera looks down at the player
        // `Walk` first brings the player into the main area. Two more seconds let the camera
        // settle at the main offset of (0, 9.6, -6.8) from the player.
        Walk(new Vector3(0, 0, 6));
        Engine.Step(2);
        Assert.True((cam.position - Level.Player.transform.position - new Vector3(0, 9.6f, -6.8f)).magnitude < 0.1f);
        Walk(new Vector3(12, 0, -5)); // into the café's room
        Engine.Step(3);
        // Inside the café's room the offset becomes (3, 2, -0.8). The 0.1 tolerance allows for the
        // camera still easing in after three seconds.
        Assert.True((cam.position - Level.Player.transform.position - new Vector3(3, 2, -0.8f)).magnitude < 0.1f);
        Assert.InRange(cam.eulerAngles.x, pitch - 1, pitch + 1); // the side view keeps looking down
        // The floating image's forward must point away from the camera along the ground plane.
        // Height is zeroed so that only the horizontal facing is compared.
        var sign = Find<Billboard>("FloatingImage").transform;
        var away = sign.position - cam.position; away.y = 0;
        Assert.True(Vector3.Dot(sign.forward, away.normalized) > 0.99f);
    }

    [Fact]
    public void SettingsAreChangedByTheirButtonsAndKeptAcrossRestart()
    {
        var panel = Find<Animator>("SettingsPanel");
        // Each tap already includes a 0.1 step, so the panel's `opened` flag can be read straight
        // after.
        Tap("SettingsButton");
        Assert.True(panel.GetBool("opened"));
        Tap("SoundButton");
        Tap("VibrationButton");
        Tap("PrivacyButton");
        // The privacy button opens a URL, and the test records that an https link was opened.
        Assert.StartsWith("https://", Application.lastOpenedURL);
        Tap("SettingsCloseButton");
        Assert.False(panel.GetBool("opened"));
        Assert.Equal("1.0", Find<TMP_Text>("VersionText").text);

        // The sound and vibration buttons were tapped once each, which turns both off. The restart
        // checks that the off state is loaded again: audio is paused and both buttons show the
        // `off` sprite.
        Restart();
        Assert.True(AudioListener.pause);
        Assert.Equal("off", Find<Image>("SoundButton").sprite.name);
        Assert.Equal("off", Find<Image>("VibrationButton").sprite.name);
        // With vibration off, a big vibration followed by a full second must leave the handheld
        // vibrate counter unchanged.
        var count = Handheld.vibrateCount;
        VibrationsManager.Current.MakeBigVibration();
        Engine.Step(1);
        Assert.Equal(count, Handheld.vibrateCount);
        // A single tap after the restart turns sound back on, so the saved state can be toggled
        // again.
        Tap("SoundButton");
        Assert.False(AudioListener.pause);
    }

    [Fact]
    public void VibrationLastsWhileTraumaDoesAndTheBopPlays()
    {
        var count = Handheld.vibrateCount;
        VibrationsManager.Current.MakeBigVibration(); // 0.5 trauma fading 1 a second
        Engine.Step(1);
        // A big vibration is expected to produce 20 to 26 handheld vibrations within the second
        // stepped. The range allows for small timing differences.
        Assert.InRange(Handheld.vibrateCount - count, 20, 26);
        var source = Find<AudioSource>("AudioManager");
        AudioManager.Current.MakeBopSound();
        Assert.Equal("bop", source.playedOneShots.Last().name);
        // Switching the vibration toggle on is expected to raise an alert dialog, whose name is
        // matched as it stands.
        Find<Toggle>("VibrationToggle").isOn = true;
        Engine.Step(0.1f);
        Assert.Contains(Object.FindObjectsOfType<AlertDialog>(), d => d.name == "vibation reverce True");
    }

    [Fact]
    public void TheTutorialShowsItsStepsInOrderAndCompletes()
    {
        // This level is restarted in tutorial mode, so the tutorial steps run from the beginning.
        var level = Restart(tutorial: true);
        var tutorial = level.Tutorial;
        static bool Shown(string name) => Find<TutorialAction>(name).gameObject.activeSelf;
        // After half a second only the arrow is shown, placed on the ticket step. The ticket step
        // itself appears by the two-second mark.
        Engine.Step(0.5f);
        Assert.True(Find<TutorialArrow>("TutorialArrow").gameObject.activeSelf); // the arrow goes to the animated step first
        Assert.Equal(Find<TutorialAction>("TicketTutorial").transform.position, Find<TutorialArrow>("TutorialArrow").transform.position);
        Assert.False(Shown("TicketTutorial"));
        Engine.Step(1.5f);
        Assert.True(Shown("TicketTutorial"));
        var cameraTarget = Find<Transform>("CameraTarget"); // the camera's own target stays with the player
        Assert.True(cameraTarget.gameObject.activeSelf);
        Assert.Equal(level.Player.transform.position, cameraTarget.position);
        Assert.False(Shown("TrashPickUpTutorial"));
        // The tutorial customer must not be able to get angry yet. A private flag is read by
        // reflection to check this.
        Assert.False(Field<bool>(Find<Customer>("TutorialCustomer"), "_canGetAngry")); // TutorialMapIniter's cooldown

        Walk(level.Tickets.WorkerPlace.position); // the tutorial customer is served a ticket and sits in the hall
        // Waits up to 60 half-second steps, 30 seconds in all, for the served customer to leave
        // trash in the hall. It stops early once trash exists.
        for (var t = 0; t < 60 && !level.Hall.HasTrash(); t++) Engine.Step(0.5f);
        Assert.True(Shown("TrashPickUpTutorial"));
        Assert.False(Shown("TrashBinTutorial"));
        // Picks the trash item wired to a next tutorial action. Other trash in the hall would not
        // advance the tutorial.
        var litter = level.Hall.GetTrash().First(i => Field<TutorialAction>(i, "_nextAction") != null);
        Walk(litter.transform.position);
        Engine.Step(3);
        Assert.True(Shown("TrashBinTutorial"));
        Assert.False(Shown("UpgradeTutorial"));
        Walk(level.Bin.transform.position);
        Engine.Step(3);
        Assert.True(Shown("UpgradeTutorial"));
        Assert.False(tutorial.IsTutorialComplete());
        // The upgrade step is completed by tapping the walking upgrade's buy button. Only after
        // that tap does the tutorial report complete.
        Tap("WalkingBuyButton");
        Assert.True(tutorial.IsTutorialComplete());
    }

    [Fact]
    public void MultiTapRaisesItsEventOnlyWithinTheWindow()
    {
        var taps = Find<MultiClickButton>("VersionText");
        var raised = 0;
        taps.onMultiClick.AddListener(() => raised++);
        // Five taps come 0.1 apart, each from `Tap`'s own step, so all fall inside the window and
        // the event is raised once.
        for (var i = 0; i < 5; i++) Tap("VersionButton");
        Assert.Equal(1, raised);
        // Here each tap is followed by a further 0.3, spacing the taps 0.4 apart. This is too
        // slow, so the count stays at 1.
        for (var i = 0; i < 5; i++) { Tap("VersionButton"); Engine.Step(0.3f); }
        Assert.Equal(1, raised);
    }

    [Fact]
    public void TheSmallViews()
    {
        // Passing `true` finds the timer even while it is hidden.
        var timer = Level.Cola.GetComponentInChildren<ProgressTimer>(true);
        Level.Cola.enabled = false; // a pile short of full also sets this timer's fill
        Engine.Step(0.5f); // hidden after its Awake
        Assert.False(timer.gameObject.activeSelf);
        timer.StartCountDown();
        Engine.Step(0.5f);
        Assert.True(timer.gameObject.activeSelf);
        // Half a second into the countdown, the fill is expected to be about half (0.4 to 0.6).
        // One more second hides the timer again.
        Assert.InRange(timer.GetComponent<Image>().fillAmount, 0.4f, 0.6f);
        Engine.Step(1);
        Assert.False(timer.gameObject.activeSelf);

        var sign = Find<OrderSign>("FloatingImage");
        // `ChangeSprite` first shrinks the sign, so its scale is below 1 at 0.1 s. By 0.4 s the
        // new sprite is set and the scale is back to one.
        var sprite = new Sprite { name = "new" };
        sign.ChangeSprite(sprite);
        Engine.Step(0.1f);
        Assert.True(sign.GetComponent<SpriteRenderer>().transform.localScale.x < 1);
        Engine.Step(0.3f);
        Assert.Same(sprite, sign.GetComponent<SpriteRenderer>().sprite);
        Assert.Equal(Vector3.one, sign.transform.localScale);
        sign.Disable();
        Engine.Step(0.5f);
        Assert.False(sign.gameObject.activeSelf);
        sign.Enable();
        Assert.True(sign.gameObject.activeSelf);
        // The sign is disabled and then re-enabled after only 0.1 s, while it is still shrinking.
        // It must stay active once the shrink time has passed, instead of being hidden by the
        // disable that was overtaken.
        sign.Disable();
        Engine.Step(0.1f);
        sign.Enable(); // while it still shrinks
        Engine.Step(0.6f);
        Assert.True(sign.gameObject.activeSelf);

        // The test sets its own scaling timing and start and target scales through private fields.
        // Scaling up then takes 0.5: the scale differs from one midway and returns to exactly one
        // after 0.7.
        var visual = Level.Tickets.GetComponentInChildren<VisualScale>().Set("_timeToScale", 0.5f).Set("_targetScale", Vector3.one).Set("_startScale", Vector3.one);
        visual.ScaleUp();
        Engine.Step(0.2f);
        Assert.NotEqual(Vector3.one, visual.transform.localScale);
        Engine.Step(0.5f);
        Assert.Equal(Vector3.one, visual.transform.localScale);

        var model = Level.Player._character;
        // The character must carry exactly one child whose name starts with `Skin`, and its
        // material must be named `Red` or `Blue`.
        Assert.Equal(1, model.GetComponentsInChildren<Transform>().Count(t => t.name.StartsWith("Skin")));
        Assert.Contains(model.GetComponent<MeshRenderer>().material.name, new[] { "Red", "Blue" });

        var win = Find<WinPanel>("WinPanel");
        win.Diactivate();
        Assert.Equal(0, win.GetComponent<CanvasGroup>().alpha);
        Level.UI.ShowWinPanel();
        Assert.Equal(1, win.GetComponent<CanvasGroup>().alpha);
        Assert.Equal("Player", TagManager.GetTag(TagType.Player));

        // Builds a counter canvas by hand and injects its text field, so the `"current/max"`
        // formatting can be checked on its own: 3 of 5 gives `"3/5"`.
        var counter = new GameObject("Counter").AddComponent<CounterCanvas>().Set("_countText", new GameObject("Text").AddComponent<TMP_Text>());
        counter.SetMaxCount(5);
        counter.UpdateCountText(3);
        Assert.Equal("3/5", Field<TMP_Text>(counter, "_countText").text);
    }
}
