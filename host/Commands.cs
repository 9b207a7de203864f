using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Turns one typed command into input and frames, as a player on the phone would give it:
/// wait S | tap Type[#N].Method [arg] | key KeyCode | swipe up|down|left|right | drag TypeA[#N] TypeB[#M] |
/// text Type[#N].field value | toggle Type[#N].field Method | show | pause | resume | quit | net on|off. #N counts the active components of that type from 1.
/// </summary>
public static class Commands {
    public static void Execute(string line) {
        var parts = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0 || parts[0].StartsWith("#")) return;
        Console.WriteLine("> " + line.Trim());
        try { Run(parts); } catch (Exception e) { Console.WriteLine("bad command: " + e.Message); }
    }

    static void Run(string[] parts) {
        string a = parts.Length > 1 ? parts[1] : null, b = parts.Length > 2 ? parts[2] : null;
        switch (parts[0]) {
            case "wait": Engine.Run(float.Parse(a, CultureInfo.InvariantCulture)); break;
            case "tap": Tap(a, b); Engine.Run(0.5f); break;
            case "key": Input.PressKey(Enum.Parse<KeyCode>(a, true)); Engine.Step(); Engine.Run(0.5f); break;
            case "swipe": Swipe(a); break;
            case "drag": Drag(Find(a), Find(b)); Engine.Run(0.5f); break;
            case "text": Text(a, b ?? ""); Engine.Run(0.5f); break;
            case "toggle": Flip(a, b); Engine.Run(0.5f); break;
            case "show": Show(); break;
            case "pause": Engine.Pause(true); Engine.Step(); break;
            case "resume": Engine.Pause(false); Engine.Step(); break;
            case "quit": Engine.Quit(); break;
            case "net": Application.internetReachability = a == "off" ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork; Engine.Run(0.5f); break;
            default: Console.WriteLine("unknown command: " + parts[0]); break;
        }
    }

    /// <summary>The N-th (from 1) active and enabled component of a type named "Type#N", or null.</summary>
    static Component Find(string spec) {
        var s = spec.Split('#');
        var t = Scenes.T(s[0]);
        int n = s.Length > 1 ? int.Parse(s[1]) : 1;
        var c = Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Component>())
            .Where(x => t.IsInstanceOfType(x) && (!(x is Behaviour bh) || bh.enabled)).Skip(n - 1).FirstOrDefault();
        if (c == null) Console.WriteLine("no active " + spec);
        return c;
    }

    /// <summary>A tap reaches a UI object only with its canvas's raycaster on and no CanvasGroup above it blocking,
    /// and an offer card's handler only while its button is interactable.</summary>
    static bool Reachable(Component c) {
        if (c is UiSub sub && !sub.button.interactable) return false;
        for (var t = c.transform; t != null; t = t.parent) {
            if (t.GetComponents<Component>().OfType<CanvasGroup>().Any(g => !g.blocksRaycasts)) return false;
            var r = t.GetComponents<Component>().OfType<GraphicRaycaster>().FirstOrDefault();
            if (r != null && !r.enabled) return false;
        }
        return true;
    }

    static void Tap(string target, string arg) {
        int dot = target.LastIndexOf('.');
        var c = Find(target.Substring(0, dot));
        if (c == null) return;
        if (!Reachable(c)) { Console.WriteLine("tap blocked: " + target); return; }
        int n = arg == null ? 0 : 1;
        // A pointer handler (OnPointerDown) gets the touch's event data, as the event system gives it.
        bool Ev(ParameterInfo p) => p.ParameterType == typeof(PointerEventData);
        var m = c.GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
            .FirstOrDefault(x => x.Name == target.Substring(dot + 1) && x.GetParameters().Count(p => !p.IsOptional && !Ev(p)) <= n && n <= x.GetParameters().Count(p => !Ev(p)));
        if (m == null) { Console.WriteLine("no handler " + target); return; }
        var args = m.GetParameters().Select((p, i) => Ev(p) ? new PointerEventData() : i == 0 && arg != null ? Parse(arg, p.ParameterType) : p.DefaultValue).ToArray();
        Call(() => m.Invoke(c, args));
    }

    static object Parse(string s, Type t) => t.IsEnum ? Enum.Parse(t, s, true) : Convert.ChangeType(s, t, CultureInfo.InvariantCulture);

    /// <summary>An exception in a handler is printed as the engine prints one from a message; the run goes on.</summary>
    static void Call(Action a) {
        try { a(); } catch (Exception e) { Console.WriteLine("EXCEPTION: " + (e is TargetInvocationException t ? t.InnerException : e)); }
    }

    /// <summary>One finger: down in the middle of the screen, moved 300 px over a few frames, lifted.</summary>
    static void Swipe(string dir) {
        float dx = dir == "left" ? -300 : dir == "right" ? 300 : 0, dy = dir == "up" ? 300 : dir == "down" ? -300 : 0;
        for (int i = 0; i <= 4; i++) {
            var phase = i == 0 ? TouchPhase.Began : i == 4 ? TouchPhase.Ended : TouchPhase.Moved;
            Input.SetTouches(new Touch { fingerId = 0, position = new Vector2(540 + dx * i / 4, 960 + dy * i / 4), phase = phase });
            Engine.Step();
        }
        Engine.Run(0.5f);
    }

    /// <summary>Drags one UI object onto another through the EventSystems handlers.</summary>
    static void Drag(Component from, Component to) {
        if (from == null || to == null) return;
        if (!Reachable(from)) { Console.WriteLine("drag blocked: " + from.name); return; }
        var e = new PointerEventData { position = new Vector2(from.transform.position.x, from.transform.position.y) };
        Call(() => {
            foreach (var h in from.GetComponents<Component>().OfType<IBeginDragHandler>()) h.OnBeginDrag(e);
            Engine.Step();
            e.position = new Vector2(to.transform.position.x, to.transform.position.y);
            foreach (var h in from.GetComponents<Component>().OfType<IDragHandler>()) h.OnDrag(e);
            Engine.Step();
            foreach (var h in to.GetComponents<Component>().OfType<IDropHandler>()) h.OnDrop(e);
            foreach (var h in from.GetComponents<Component>().OfType<IEndDragHandler>()) h.OnEndDrag(e);
        });
    }

    /// <summary>Flips a Toggle field of a component, then taps the handler its value-changed event calls.</summary>
    static void Flip(string target, string handler) {
        int dot = target.LastIndexOf('.');
        var c = Find(target.Substring(0, dot));
        if (c == null || !Reachable(c)) return;
        var t = (Toggle)c.GetType().GetField(target.Substring(dot + 1)).GetValue(c);
        t.isOn = !t.isOn;
        Tap(target.Substring(0, dot) + "." + handler, null);
    }

    /// <summary>Types into an InputField field of a component and ends the edit as the field's end-edit event would.</summary>
    static void Text(string target, string value) {
        int dot = target.LastIndexOf('.');
        var c = Find(target.Substring(0, dot));
        if (c == null) return;
        ((InputField)c.GetType().GetField(target.Substring(dot + 1)).GetValue(c)).text = value;
        var end = c.GetType().GetMethod("OnInputEndEdit", Type.EmptyTypes);
        if (end != null) Call(() => end.Invoke(c, null));
    }

    /// <summary>Prints the current screen, every shown non-empty Text and input field under the UI canvas, and the save's totals.</summary>
    static void Show() {
        var ui = UiManager.Instance;
        Console.WriteLine("screen: " + (ui == null ? "none" : ui.currentScreen.ToString()));
        if (ui != null)
            foreach (var t in Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<Component>()).OfType<MonoBehaviour>())
                if (t.enabled && !string.IsNullOrEmpty(Str(t)) && Under(t.transform, ui.transform) && Visible(t.transform))
                    Console.WriteLine(Path(t.transform, ui.transform) + ": " + Str(t) + Body(t.transform.parent));
        var gs = GameSettings.Instance;
        if (gs != null && gs.data != null)
            Console.WriteLine("coins " + gs.data.coins + ", money " + gs.data.money + ", rank " + gs.data.rank + ", highscore " + gs.data.highscore);
        if (ui != null && ui.currentScreen == UiManager.Screens.Game) ShowRun(GameMaster.Instance);
    }

    /// <summary>During a run: level, armor, the run's counters, EMPs and flashes, the player's tile, the bombs, the tagged things
    /// within 3 lines of it, the units (a sniper's aim, a grenadier's shells) and the tiles of coming explosions.</summary>
    static void ShowRun(GameMaster gm) {
        var p = gm.player.transform.position;
        var d = GameSettings.Instance.data;
        Console.WriteLine($"run: level {gm.level}, armor {gm.health}, defused {gm.totalDefusedBombs}, coins {gm.coins}, emp {d.empCount}, flash {d.flashCount}, player at x {p.x:0.#} z {p.z:0.#}");
        foreach (var u in UnityEngine.Object.FindObjectsOfType<BaseUnit>())
            Console.WriteLine($"  {u.GetType().Name} at x {u.transform.position.x:0.#} z {u.transform.position.z:0.#}" + (u is Sniper s
                ? $", aiming {s.sniper.localRotation.eulerAngles.y:0}" : $", shells {((Grenadier)u).currentShells}") + (u.isStunned ? ", stunned" : ""));
        foreach (var e in UnityEngine.Object.FindObjectsOfType<ExplosionSquare>())
            Console.WriteLine($"  explosion due at x {e.transform.position.x:0.#} z {e.transform.position.z:0.#}");
        foreach (var go in Engine.Objects.Where(g => g.activeInHierarchy && g.tag != "Untagged" && g.GetComponent<Collider>() != null && g != gm.player.gameObject))
            if (go.tag == "Bomb" || Math.Abs(go.transform.position.z - p.z) <= 3)
                Console.WriteLine($"  {go.tag} at x {go.transform.position.x:0.#} z {go.transform.position.z:0.#}");
    }

    /// <summary>What a Text or an input field (the nickname) shows.</summary>
    static string Str(Component c) => c is Text t ? t.text : (c as InputField)?.text;

    /// <summary>A fuse's or socket's colour, which must match as well as its letter; a leaderboard line's highlight (own line).</summary>
    static string Body(Transform t) {
        if (t != null && t.GetComponent<UiLeaderboardLine>()?.background.activeSelf == true) return " (highlighted)";
        var i = t == null ? null : t.GetComponent<UiFuse>()?.bodyImage ?? t.GetComponent<UiFuseSocket>()?.bodyImage;
        return i == null ? "" : $" (colour {i.color.r:0.#} {i.color.g:0.#} {i.color.b:0.#})";
    }

    static bool Visible(Transform t) {
        for (; t != null; t = t.parent) if (t.GetComponents<Component>().OfType<CanvasGroup>().Any(g => g.alpha == 0)) return false;
        return true;
    }

    static bool Under(Transform t, Transform root) {
        for (; t != null; t = t.parent) if (t == root) return true;
        return false;
    }

    static string Path(Transform t, Transform root) => t.parent == null || t.parent == root ? t.name : Path(t.parent, root) + "/" + t.name;
}
