// The host: builds the level (Level.cs) and runs the engine's loop on the player's input, a line at a time:
//   move X Z SECONDS | goto NAME | wait SECONDS | tap NAME | quit
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Program
{
    /// <summary>
    /// Show's record of what it last printed per object, so each report lists only what changed.
    /// </summary>
    static readonly Dictionary<TMP_Text, string> Texts = new Dictionary<TMP_Text, string>();
    static readonly Dictionary<GameObject, bool> Panels = new Dictionary<GameObject, bool>();
    static readonly Dictionary<Object, string> Views = new Dictionary<Object, string>();
    static readonly Dictionary<Animator, string> States = new Dictionary<Animator, string>();

    /// <summary>
    /// Unknown words print the usage and skip the report; quit returns without one.
    /// </summary>
    public static int Main(string[] args)
    {
        var level = Level.Build(tutorial: args.Contains("tutorial"));
        Engine.Step(0.1f);
        Show(level);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            // Repeated spaces are dropped, so blank lines give no words and are skipped.
            var word = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (word.Length == 0) continue;
            // Numbers parse with the invariant culture, so '1.5' works in any locale; a missing or
            // malformed number throws and is not caught.
            float F(int i) => float.Parse(word[i], CultureInfo.InvariantCulture);
            switch (word[0])
            {
                case "move": Hold(level, new Vector3(F(1), 0, F(2)), F(3)); break;
                case "wait": Engine.Step(F(1)); break;
                case "goto": GoTo(level, string.Join(' ', word.Skip(1))); break;
                case "tap": Tap(string.Join(' ', word.Skip(1))); break;
                case "quit": Engine.Quit(); return 0;
                default: Console.WriteLine("? move X Z SECONDS | goto NAME | wait SECONDS | tap NAME | quit"); continue;
            }
            Show(level);
        }
        Engine.Quit();
        return 0;
    }

    /// <summary>
    /// Releasing the stick and stepping a further 0.1 s lets the stop show in the report; 'move 1 0
    /// 2' pushes along +X for two seconds.
    /// </summary>
    static void Hold(Level level, Vector3 direction, float seconds)
    {
        level.Stick.Direction = direction;
        Engine.Step(seconds);
        level.Stick.Direction = Vector3.zero;
        Engine.Step(0.1f);
    }

    static void GoTo(Level level, string name)
    {
        // First active Transform with exactly this name; inactive objects are not found.
        var target = Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name);
        if (target == null) { Console.WriteLine($"no object '{name}'"); return; }
        var player = level.Player.transform;
        // At most 30 simulated seconds, about 300 steps of 0.1 s; a target not reached within that
        // is given up.
        for (var t = 0f; t < 30; t += 0.1f)
        {
            var to = target.position - player.position;
            // Only the horizontal offset counts, so a target above or below the player can still
            // be reached within 0.3.
            to.y = 0;
            if (to.magnitude < 0.3f) break;
            // Beyond 1 unit the stick is a unit vector; nearer it is the offset itself, so at 0.6
            // away its magnitude is 0.6.
            level.Stick.Direction = to.magnitude > 1 ? to.normalized : to;
            Engine.Step(0.1f);
        }
        level.Stick.Direction = Vector3.zero;
        Engine.Step(0.1f);
    }

    public static void Tap(string name)
    {
        // Only a button whose whole parent chain passes OnScreen counts; the first such match by
        // name is clicked.
        var button = Object.FindObjectsOfType<Button>().FirstOrDefault(b => b.name == name && OnScreen(b.transform));
        if (button == null) { Console.WriteLine($"'{name}' is not on screen"); return; }
        button.onClick.Invoke();
        Engine.Step(0.1f);
    }

    /// <summary>A panel shows while its object is active, its CanvasGroup not transparent and its animator set to show it.</summary>
    public static bool Shown(GameObject panel)
    {
        var group = panel.GetComponent<CanvasGroup>();
        var animator = panel.GetComponent<Animator>();
        // && binds tighter than ||, so the Open state counts only together with a positive Speed.
        return panel.activeInHierarchy && (group == null || group.alpha > 0) && (animator == null || animator.GetBool("active")
            || animator.GetBool("opened") || animator.currentState == "Open" && animator.GetFloat("Speed") > 0);
    }

    /// <summary>
    /// Walks up to the root: any object on the way whose name contains Panel, the button itself
    /// included, must be Shown.
    /// </summary>
    static bool OnScreen(Transform t) => t == null || (!t.name.Contains("Panel") || Shown(t.gameObject)) && OnScreen(t.parent);

    static void Show(Level level)
    {
        // Inactive texts are included; a change to an empty string is recorded but not printed.
        foreach (var text in Object.FindObjectsOfType<TMP_Text>(true))
            if (!Texts.TryGetValue(text, out var old) || old != text.text)
            {
                Texts[text] = text.text;
                if (!string.IsNullOrEmpty(text.text)) Console.WriteLine($"  text {text.name}: {text.text}");
            }
        // Panels destroyed on closing are still known here, and close.
        foreach (var (panel, shown) in Object.FindObjectsOfType<Transform>(true).Select(t => t.gameObject).Where(g => g.name.Contains("Panel"))
                     .Union(Panels.Keys).Select(g => (g, Shown(g))).ToList())
            if (!Panels.TryGetValue(panel, out var was) || was != shown)
            {
                // A panel seen for the first time is printed only if open; after that every change
                // is printed.
                if (Panels.ContainsKey(panel) || shown)
                    Console.WriteLine($"  panel {panel.name}: {(shown ? "open" : "closed")}");
                Panels[panel] = shown;
            }
        // The interpolation stores the new state and Speed in States as it prints them, so an
        // unchanged animator prints once.
        foreach (var animator in Object.FindObjectsOfType<Animator>(true).Where(a => a.currentState != null))
            if (!States.TryGetValue(animator, out var was) || was != $"{animator.currentState} {animator.GetFloat("Speed")}")
                Console.WriteLine($"  animator {animator.name}: {States[animator] = $"{animator.currentState} {animator.GetFloat("Speed")}"}");
        if (level.Worker != null && level.Worker.gameObject.activeInHierarchy) Console.WriteLine($"  worker at {level.Worker.transform.position}");
        // The buttons show their state by sprite; the tutorial shows its steps.
        var views = Object.FindObjectsOfType<Image>(true).Where(i => i.sprite != null && i.GetComponent<Button>() != null)
            .Select(i => ((Object)i, $"button {i.name}: {i.sprite.name}"))
            .Concat(level.Player.GetComponentsInChildren<OrderSign>(true).Select(s => ((Object)s,
                $"over the player: {(s.gameObject.activeSelf ? s.GetComponent<SpriteRenderer>().sprite?.name : null) ?? "nothing"}")))
            .Concat(Object.FindObjectsOfType<TutorialAction>(true).Select(a => ((Object)a, $"tutorial step {a.name}: {(a.gameObject.activeInHierarchy ? "shown" : "hidden")}")))
            .Append(((Object)level.Tutorial, $"tutorial: {(level.Tutorial.IsTutorialComplete() ? "complete" : "on")}"));
        // Buttons, the player's order sign, tutorial steps and the tutorial itself are printed
        // only when their line differs from the last one.
        foreach (var (view, said) in views)
            if (!Views.TryGetValue(view, out var was) || was != said)
            {
                Views[view] = said;
                Console.WriteLine("  " + said);
            }
        Console.WriteLine($"  player at {level.Player.transform.position}, camera at {Camera.main.transform.position}, balance {level.Wallet.GetMoneyAmount()}");
    }
}
