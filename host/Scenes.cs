using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

/// <summary>
/// Builds the scenes Loader, Menu and Game in code, as the Unity editor scenes held them: each component
/// gets its values from Settings/&lt;Type&gt;.json and every still-empty serialized reference a blank
/// placeholder of its type. Shapes says where a scene needs more than a blank object.
/// </summary>
public static class Scenes {
    /// <summary>
    /// "Type" (every instance, also of subclasses) or "Type.field" (that field's placeholder, or each element):
    /// a number = array/list size; "prefab" = a prefab (kept under an inactive holder); "self" = on the owner's own
    /// object; "@field" = under the object of the owner's other field; "-" = left empty; "Name:Type" or "Name:" =
    /// a named child (FindChild; the same name again is the same child); "Type" = a component (for an abstract field
    /// type, the placeholder's component); "#Tag" or "Name:#Tag" = the object's or the named child's tag.
    /// </summary>
    static readonly Dictionary<string, string> Shapes = new Dictionary<string, string> {
        ["UiScreenPromotion"] = "CanvasGroup", ["UiScreenStorage"] = "CanvasGroup", ["UiTutorial"] = "CanvasGroup",
        ["UiDragable"] = "CanvasGroup", ["UiCanvasGroupFader"] = "CanvasGroup",
        ["UiMenuBar.fader"] = "self", ["UiGameBar.fader"] = "self",
        ["UiManager.screenNotificationObject"] = "TweenPlayer", ["UiManager.screenNotificationText"] = "@screenNotificationObject",
        ["UiScreenMainMenu.characterNotifText"] = "@characterNotif", ["UiScreenMainMenu.barracksNotifText"] = "@barracksNotif",
        ["UiTutorial.tweenAlpha"] = "TweenAlpha", ["UiTutorial.tutorialPromotion"] = "HandParent:TweenAlpha",
        ["PopUpManager.background"] = "TweenAlpha",
        ["PopUpManager.prefabRateUs"] = "UiPopUpRateUs TweenAlpha TweenScale",
        ["PopUpManager.prefabNotification"] = "UiPopUpNotification TweenAlpha TweenScale",
        ["UiSub.buyButtonCoins"] = "Price:Text", ["UiSub.buyButtonMoney"] = "Price:Text",
        ["UiSub.buyButtonVideo"] = "Text:Text Icon:Image Preloader:",
        ["UiCharacterItem.buttonBuyCoins"] = "UiCanvasGroupFader Price:Text",
        ["UiCharacterItem.buttonBuyMoney"] = "UiCanvasGroupFader Price:Text",
        ["UiCharacterItem.buttonBuyFree"] = "UiCanvasGroupFader", ["UiCharacterItem.saleText"] = "@sale",
        ["UiQuestRewardCard.rewardBomb"] = "Value:Text", ["UiQuestRewardCard.rewardCoins"] = "Value:Text",
        ["UiQuestRewardCard.rewardMoney"] = "Value:Text",
        ["UiScreenCharacters.characterSprites"] = "10", ["UiScreenCharacters.characterPrefab"] = "UiCharacterItem",
        ["UiScreenPowerUps.prefab"] = "UiSubPowerUp", ["UiScreenLeaderboards.leaderboardLinePrefab"] = "UiLeaderboardLine",
        ["UiLeaderboardLine.currentTransform"] = "self",
        ["UiScreenStore.coinsRT"] = "3 UiStoreCard", ["UiScreenStore.moneyRT"] = "4 UiStoreCard",
        ["UiScreenStore.gearRT"] = "2 UiStoreCard", ["UiScreenAftermatch.cards"] = "4 UiStoreCard",
        ["UiScreenOptions.soundsRT"] = "UiCard", ["UiScreenOptions.musicRT"] = "UiCard",
        ["UiScreenOptions.controlsRT"] = "UiCard", ["UiScreenOptions.fpsRT"] = "UiCard",
        ["UiScreenQuests.questCards"] = "2 TweenPlayer", ["UiScreenQuests.cards"] = "5 Image TweenPlayer",
        ["UiScreenQuests.uiProgressCard"] = "TweenPosition", ["UiPlaceholderGrid.placeholdersInHeight1p"] = "1",
        ["UiScreenPromotion.subPowerUps"] = "3", ["UiScreenStorage.subPowerUps"] = "3",
        ["UiSubPowerUp.rewardName"] = "@reward", ["UiSubPowerUp.rewardValue"] = "@reward", ["UiScreenDebug.debugValueChanger"] = "1",
        ["UiScreenMiniGames.rewards"] = "3", ["UiGameBar.hearts"] = "5",
        ["UiScreenMiniGames.canvasGroup"] = "self", ["UiScreenMiniGames.descriptionFader"] = "CanvasGroup", ["MiniGame"] = "TweenAlpha",
        ["UiScreenMiniGames.hintCodeLock"] = "@containerHint", ["UiScreenMiniGames.hintFuses"] = "@containerHint",
        ["UiMiniGameCodeLock.codeButtons"] = "16", ["UiMiniGameFuses.sockets"] = "8", ["UiMiniGameFuses.fuses"] = "16",
        ["UiFuseSocket.fuse"] = "Image", ["UiDragable.objectTransform"] = "self",
        ["ObjectPoolManager.bombMiniGameBonusPrefab"] = "BombMiniGame BombBonus Collider #Bomb",
        ["MiniGameManager.currentBomb"] = "-", ["AudioManager.sounds"] = "18", ["AudioManager.characterSounds"] = "22",
        ["Player.playerModel"] = "10 prefab Animator", ["Player.empBombAnimationPrefab"] = "TweenScale",
        ["ObjectPoolManager.smallBombExplosionPrefab"] = "BurntGround: Light: PlaySound", ["PlaySound.sounds"] = "1",
        ["ObjectPoolManager.coinPrefab"] = "CollectableCoin Collider #Coin", ["ObjectPoolManager.timePrefab"] = "CollectableTime Collider #Time",
        ["ObjectPoolManager.magnetPrefab"] = "CollectableMagnet Collider #Magnet",
        ["ObjectPoolManager.fbBoxPrefab"] = "CollectableFriendBox Collider #FBBox", ["ObjectPoolManager.bombPrefab"] = "BaseBomb Collider #Bomb",
        ["ObjectPoolManager.carPrefabs"] = "1 prefab #Car Body:TweenPosition Body:TweenScale Body:Collider Body:#Car",
        ["GroundGeneration.groundPrefab"] = "Line Collider", ["GroundGeneration.roadPrefab"] = "Line Collider Lane:ObjectGeneration",
        ["GroundGeneration.waterPrefab"] = "Line Collider #Water Bridge:Collider Bridge:#Bridge Bridge2:Collider Bridge2:#Bridge",
        ["GroundGeneration.gatePrefab"] = "Line Collider", ["GroundGeneration.triggerPrefab"] = "TutorialTrigger Collider",
        ["ObjectGeneration.actualTweenPos"] = "-", ["UiObjectPoolManager.bombTimerPrefab"] = "Text",
        ["UiScreenGame.gateTimerText"] = "@gateTimer", ["UiScreenGame.gateTimerWarning"] = "@gateTimer",
        ["UiScreenGame.armorLostText"] = "@armorLostTween",
        ["ObjectPoolManager.sniperPrefab"] = "Sniper Collider", ["ObjectPoolManager.grenadierPrefab"] = "Grenadier Collider",
        ["ObjectPoolManager.grenadePrefab"] = "Grenade", ["ObjectPoolManager.explosionSquarePrefab"] = "ExplosionSquare Collider",
        ["Sniper.sniper"] = "TweenRotation", ["Sniper.tweenRotation"] = "-", ["Unit.fireDirection"] = "@sniper",
        ["Sniper.ACBeforeFire"] = "1", ["Sniper.ACRandom"] = "1", ["Grenadier.ACBeforeFire"] = "1", ["Grenadier.ACRandom"] = "1",
        ["Grenadier.animator"] = "GrenadierEvent", ["GrenadierEvent.g"] = "-", ["Grenadier.grenadePrefab"] = "-",
    };

    static readonly string Persistent = "Analytics BuildPreferences TutorialManager QuestManager DatabaseHandler SocialManager " +
        "LootManager AdsController Purchaser FacebookController LeaderboardData AudioManager FxPreloader SceneFunctions " +
        "CharacterPreferences RankPreferences HQPreferences CollectablePreferences PowerUpManager MiniGamePreferences " +
        "MGCodeLockPreferences MGFusesPreferences GameSettings";

    /// <summary>Settings given as "Type.field=json value" (host arguments), applied after the json files.</summary>
    public static readonly List<string> Overrides = new List<string>();

    const int MaxDepth = 6;
    static readonly Assembly Game = typeof(UiScreen).Assembly, Unity = typeof(GameObject).Assembly;
    static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
    static readonly JsonSerializerSettings Json = new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace };
    static List<Component> made, roots;
    static GameObject holder;

    public static void Register() {
        SceneManager.Register("Loader", () => Build(() => {
            foreach (var n in Persistent.Split(' ')) Root(n).gameObject.AddComponent(T("DontDestroyOnLoad"));
        }, persistent: true));
        SceneManager.Register("Menu", () => Build(() => {
            var canvas = Root("UiManager", ui: true);
            canvas.gameObject.AddComponent(T("GraphicRaycaster"));
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(1080, 1920);
            foreach (var n in "PopUpManager UiObjectPoolManager MiniGameManager".Split(' ')) Root(n, canvas.transform);
        }));
        SceneManager.Register("Game", () => Build(() => {
            var player = Root("Player", name: "PlayerObject", extras: "Collider AnimationController Bounce").gameObject;
            player.tag = "Player"; player.layer = 8;
            Root("Camera", name: "GameCamera", extras: "CameraFollow CameraZoom").GetComponent<CameraFollow>().player = player;
            foreach (var n in "GameMaster GroundGeneration BombManager ObjectPoolManager ExplosionManager GraphicsManager ParticleManager".Split(' '))
                Root(n);
        }));
    }

    /// <summary>Runs a scene's code, then fills every component it made (first the roots' own fields).</summary>
    static void Build(Action build, bool persistent = false) {
        made = new List<Component>(); roots = new List<Component>(); holder = null;
        build();
        foreach (var c in roots.ToList()) Fill(c, 0);
        if (persistent && holder != null) Object.DontDestroyOnLoad(holder);
        SetCardKeys();
        foreach (var l in made.OfType<UiLeaderboardLine>()) l.background.SetActive(false);   // the highlight: own line only
        // The code lock's buttons carry its numbers, then its specials; its hint's text is in its hint.
        foreach (var l in made.OfType<UiMiniGameCodeLock>())
            for (int i = 0; i < l.codeButtons.Length; i++) l.codeButtons[i].label.text = l.numbers.Concat(l.specials).ElementAt(i);
        foreach (var s in made.OfType<UiScreenMiniGames>()) s.hintCodeLockText.transform.SetParent(s.hintCodeLock.transform, false);
        foreach (var g in made.OfType<GroundGeneration>().ToList()) Ground(g, made.OfType<ObjectPoolManager>().First());
        foreach (var p in made.OfType<ObjectPoolManager>().ToList()) Units(p);
    }

    /// <summary>
    /// A new object of the scene holding a component of that type (and the extras), its settings applied; fields
    /// of these types elsewhere in the scene point at them.
    /// </summary>
    static Component Root(string type, Transform parent = null, bool ui = false, string name = null, string extras = "") {
        var go = new GameObject(name ?? type);
        if (ui || parent != null) go.AddComponent<RectTransform>();
        if (parent != null) go.transform.SetParent(parent, false);
        if (type == "GameSettings") go.tag = "GameSettings";
        var c = Add(go, T(type));
        foreach (var e in extras.Split(' ', StringSplitOptions.RemoveEmptyEntries)) roots.Add(Add(go, T(e)));
        roots.Add(c);
        return c;
    }

    /// <summary>Adds a component as the editor did (Reset of tweens), applies its Settings json and its type's shape.</summary>
    static Component Add(GameObject go, Type t) {
        if (t == typeof(Transform)) return go.transform;
        if (t == typeof(RectTransform)) return go.transform as RectTransform ?? go.AddComponent<RectTransform>();
        var c = go.AddComponent(t);
        made.Add(c);
        if (c is Tween tw) tw.Reset();
        if (c is TweenPlayer tp) tp.Reset();
        if (c is UiScreen) go.AddComponent<Animator>().AddEvent("Visible", false, 0.3f, "AnimationDeactivated");
        var file = Path.Combine(AppContext.BaseDirectory, "Settings", t.Name + ".json");
        if (File.Exists(file)) JsonConvert.PopulateObject(File.ReadAllText(file), c, Json);
        foreach (var kv in Overrides.Where(o => o.StartsWith(t.Name + ".")).Select(o => o.Substring(t.Name.Length + 1).Split('=', 2)))
            JsonConvert.PopulateObject("{\"" + kv[0] + "\":" + kv[1] + "}", c, Json);
        for (var b = t; b != null && b.Assembly == Game; b = b.BaseType)
            if (Shapes.TryGetValue(b.Name, out var s)) Shape(go, s);
        return c;
    }

    /// <summary>Adds the shape's components and named children to an object.</summary>
    static void Shape(GameObject go, string shape) {
        foreach (var tok in (shape ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries)) {
            if (char.IsDigit(tok[0]) || tok[0] == '@' || tok == "prefab" || tok == "self" || tok == "-") continue;
            int i = tok.IndexOf(':');
            var on = i < 0 ? go : go.transform.FindChild(tok.Substring(0, i))?.gameObject ?? Child(go.transform, tok.Substring(0, i));
            var s = tok.Substring(i + 1);
            if (s.StartsWith("#")) on.tag = s.Substring(1);
            else if (s != "" && Get(on, T(s)) == null && !T(s).IsAbstract) Add(on, T(s));
        }
    }

    static GameObject Child(Transform parent, string name) {
        var go = new GameObject(name);
        if (parent is RectTransform) go.AddComponent<RectTransform>();
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Gives each still-empty serialized field of a game component its editor value: "" for strings, empty
    /// arrays/lists (or the shape's count of placeholders), new [Serializable] objects, and a placeholder for
    /// every UnityEngine.Object reference; then fills the placeholders' own components one level deeper.
    /// </summary>
    static void Fill(Component c, int depth) {
        if (c.GetType().Assembly != Game || depth > MaxDepth) return;
        int first = made.Count;
        foreach (var f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
            string shape = null;
            for (var b = c.GetType(); shape == null && b != null; b = b.BaseType) Shapes.TryGetValue(b.Name + "." + f.Name, out shape);
            if (shape == "-") continue;
            var ft = f.FieldType; var v = f.GetValue(c);
            bool hidden = f.IsDefined(typeof(HideInInspector));
            if (typeof(Object).IsAssignableFrom(ft)) {
                var at = shape?.StartsWith("@") == true ? c.GetType().GetField(shape.Substring(1)).GetValue(c) : null;
                var parent = at is GameObject g ? g.transform : at is Component p ? p.transform : c.transform;
                if (!hidden && v as Object == null) f.SetValue(c, shape == "self" ? Get(c.gameObject, ft) ?? Add(c.gameObject, ft) : Make(ft, parent, f.Name, shape, depth));
            } else f.SetValue(c, Plain(ft, v, hidden ? null : c.transform, f.Name, shape, depth));
        }
        foreach (var p in made.Skip(first).ToList()) Fill(p, depth + 1);
    }

    /// <summary>A serialized value that is not a UnityEngine.Object, as the editor keeps it (never null).</summary>
    static object Plain(Type t, object v, Transform owner, string name, string shape, int depth) {
        if (t == typeof(string)) return v ?? "";
        var et = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
        if (et != null && Serialized(et)) {
            var list = (IList)(v ?? (t.IsArray ? Array.CreateInstance(et, 0) : Activator.CreateInstance(t)));
            int n = (shape ?? "").Split(' ').Select(s => int.TryParse(s, out var k) ? k : 0).Max();
            if (list.Count == 0 && n > 0 && owner != null) {
                var items = Enumerable.Range(0, n).Select(i => typeof(Object).IsAssignableFrom(et)
                    ? Make(et, owner, name + "[" + i + "]", shape, depth) : Plain(et, null, owner, name, null, depth)).ToList();
                if (t.IsArray) { var a = Array.CreateInstance(et, n); for (int i = 0; i < n; i++) a.SetValue(items[i], i); return a; }
                list = (IList)Activator.CreateInstance(t); foreach (var x in items) list.Add(x);
            }
            foreach (var x in list) if (x != null && !(x is Object)) Plain(x.GetType(), x, owner, name, null, depth);
            return list;
        }
        if (!t.IsClass || t.IsAbstract || t.IsGenericType || !t.IsDefined(typeof(SerializableAttribute)) || t.GetConstructor(Type.EmptyTypes) == null) return v;
        v ??= Activator.CreateInstance(t);
        foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.Instance)) {
            var ft = f.FieldType;
            if (f.IsInitOnly || depth >= MaxDepth || ft == t) continue;
            if (!typeof(Object).IsAssignableFrom(ft)) f.SetValue(v, Plain(ft, f.GetValue(v), owner, f.Name, null, depth + 1));
            else if (owner != null && ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft) && f.GetValue(v) as Object == null)
                f.SetValue(v, Make(ft, owner, f.Name, null, depth));
        }
        return v;
    }

    static bool Serialized(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
        || t.IsDefined(typeof(SerializableAttribute)) || t.Namespace == "UnityEngine";

    /// <summary>
    /// A blank placeholder of a field's type: a component the scene already holds for a screen or singleton type,
    /// else a child object (under the prefab holder for prefabs) with that component and the shape's extras;
    /// for other assets (Sprite, Material, AudioClip ...) a blank one.
    /// </summary>
    static Object Make(Type ft, Transform owner, string name, string shape, int depth) {
        if (depth >= MaxDepth) return null;
        if (ft != typeof(GameObject) && !typeof(Component).IsAssignableFrom(ft)) {
            var asset = (Object)Activator.CreateInstance(ft, true);
            asset.name = name;
            return asset;
        }
        bool shared = typeof(UiScreen).IsAssignableFrom(ft) || IsSingleton(ft);
        var found = roots.FirstOrDefault(ft.IsInstanceOfType) ?? (shared ? made.FirstOrDefault(ft.IsInstanceOfType) : null);
        if (found != null || IsSingleton(ft)) return found;
        var t = ft == typeof(GameObject) ? null : ft;
        var tokens = (shape ?? "").Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (t != null && t.IsAbstract)
            t = tokens.Select(TryT).FirstOrDefault(x => x != null && ft.IsAssignableFrom(x) && !x.IsAbstract);
        if (ft != typeof(GameObject) && t == null) return null;
        bool prefab = tokens.Contains("prefab") || name.Contains("prefab", StringComparison.OrdinalIgnoreCase);
        var go = Child(prefab ? Holder() : owner, name);
        var main = t == null ? null : Add(go, t);
        Shape(go, shape);
        return main ?? (Object)go;
    }

    static Component Get(GameObject go, Type t) => go.GetComponents<Component>().FirstOrDefault(t.IsInstanceOfType);

    static bool IsSingleton(Type t) {
        for (var b = t; b != null; b = b.BaseType) if (b.IsGenericType && b.GetGenericTypeDefinition().Name.StartsWith("Singleton")) return true;
        return false;
    }

    /// <summary>The inactive holder of this scene's prefabs: their copies come out active.</summary>
    static Transform Holder() {
        if (holder == null) { holder = new GameObject("Prefabs"); holder.AddComponent<RectTransform>(); holder.SetActive(false); }
        return holder.transform;
    }

    /// <summary>Store and aftermatch cards carry the product keys of Purchaser's lists (coins1.., money1.., gear1..).</summary>
    static void SetCardKeys() {
        foreach (var s in made.OfType<UiScreenStore>()) {
            Keys(s.coinsRT, "coins"); Keys(s.moneyRT, "money"); Keys(s.gearRT, "gear");
        }
        foreach (var s in made.OfType<UiScreenAftermatch>()) s.cards[3].GetComponent<UiStoreCard>().key = "coins1";   // its coin offer
    }

    /// <summary>
    /// The Game scene's line prefabs: a line-wide box at ground level (the trigger's a bit higher, so that no pickup
    /// goes on its line), plain ground with tiles, the road's lane driving the pool's car, water's bridges standing out
    /// of it, and on the gate line a Checkpoint two levels below the Line with a door (Obstacle) rising out of the way.
    /// </summary>
    static void Ground(GroundGeneration g, ObjectPoolManager pools) {
        foreach (var line in new[] { g.groundPrefab, g.roadPrefab, g.waterPrefab, g.gatePrefab }) Box(line, -0.5f);
        Box(g.triggerPrefab, 0f);
        g.groundPrefab.GetComponent<Line>().tiles = true;
        g.roadPrefab.transform.FindChild("Lane").GetComponent<ObjectGeneration>().prefab = new List<GameObject> { pools.carPrefabs[0] };
        foreach (Transform bridge in g.waterPrefab.transform) bridge.GetComponent<Collider>().center = new Vector3(0, -0.4f, 0);
        var checkpoint = Child(Child(g.gatePrefab.transform, "Gate").transform, "Checkpoint");
        Box(checkpoint, 0f);
        var door = ((Checkpoint)Add(checkpoint, typeof(Checkpoint))).door = Child(checkpoint.transform, "Door");
        door.tag = "Obstacle";
        Box(door, 0f);
        var tween = (TweenPosition)Add(door, typeof(TweenPosition));
        tween.from = new Vector3(0, 0.5f, 0); tween.to = new Vector3(0, 4, 0);
    }

    /// <summary>
    /// The units' prefabs: the sniper's firing point (its ray goes along the point's local up) turns with its body, at
    /// chest height; the grenadier's model plays its throw and reload clips (GrenadierClip), whose events reach
    /// GrenadierEvent; explosion squares are triggers the raycasts pass through (layer Ignore Raycast).
    /// </summary>
    static void Units(ObjectPoolManager pools) {
        var s = pools.sniperPrefab.GetComponent<Sniper>();
        s.tweenRotation = s.sniper.GetComponent<TweenRotation>();
        s.fireDirection.localPosition = new Vector3(0, 0.3f, 0);
        s.fireDirection.localRotation = Quaternion.Euler(90, 0, 0);
        var g = pools.grenadierPrefab.GetComponent<Grenadier>();
        g.animator.GetComponent<GrenadierEvent>().g = g;
        g.animator.gameObject.AddComponent<GrenadierClip>();
        g.animator.AddEvent("Reload", null, 0f, "PlayReload");
        pools.explosionSquarePrefab.layer = 2;
    }

    /// <summary>The object's collider (added if missing) made line-wide, one unit high around y.</summary>
    static void Box(GameObject go, float y) {
        var c = go.GetComponent<Collider>() ?? (Collider)Add(go, typeof(Collider));
        c.size = new Vector3(14, 1, 1); c.center = new Vector3(0, y, 0);
    }

    static void Keys(List<RectTransform> cards, string key) {
        for (int i = 0; i < cards.Count; i++) cards[i].GetComponent<UiStoreCard>().key = key + (i + 1);
    }

    static Type TryT(string name) {
        if (!types.TryGetValue(name, out var t)) {
            t = Game.GetTypes().Concat(Unity.GetTypes()).FirstOrDefault(x => x.IsPublic && (x.Name == name || x.FullName == name));
            types[name] = t;
        }
        return t;
    }

    /// <summary>A game or engine type by its name.</summary>
    public static Type T(string name) => TryT(name) ?? throw new ArgumentException("No type " + name);
}
