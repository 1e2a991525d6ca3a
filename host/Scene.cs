// The Unity player's part that a scene file would have done: builds the one scene the game's code expects.
// Types are found by reflection over the game assembly, so a class not yet in the build is simply skipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host
{
    public static class Scene
    {
        public static readonly Assembly Game = typeof(GameObject).Assembly;
        static Type[] allTypes;
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

        // The scene's one object of each singleton-like type, and the holders.
        static Dictionary<Type, Component> one = new Dictionary<Type, Component>();
        static Queue<KeyValuePair<object, int>> toWire = new Queue<KeyValuePair<object, int>>();
        static HashSet<object> wired = new HashSet<object>();
        static readonly List<Component> prefabParts = new List<Component>(), panels = new List<Component>();
        static readonly HashSet<object> libMade = new HashSet<object>();
        public static GameObject Canvas, Prefabs, PoolHolder;
        public static readonly List<GameObject> Roots = new List<GameObject>();
        const int MaxDepth = 4;

        // Services each on a root object of its own, woken in this order (GameController first, as others read it).
        static readonly string[] Services = { "TorriVik.JalmeLin.GameController", "TorriVik.JalmeLin.UIController", "PlayFabManager",
            "CommonFunctions", "WebApiManager", "UserDeviceInfo", "MobileNativeManager", "AudioManager", "PoolManager",
            "TorriVik.JalmeLin.MirrorManager", "Mirror.NetworkManager", "UnityEngine.EventSystems.EventSystem" };

        // A UIHandler field gets the concrete panel class its name and the code's use imply (lower-case field name → class).
        static readonly Dictionary<string, string> PanelFor = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            {"login","LoginHandler"}, {"loading","LodingHandiler"}, {"BlurLoad","LodingHandiler"}, {"reconnectionPanel","LodingHandiler"},
            {"mainmenu","MainMenuHandler"}, {"rummygame","RummyGameUIHandler"}, {"avathar","AvatharHandelar"}, {"profileSelector","AvatharHandelar"},
            {"profile","ProfileHandeler"}, {"MultipleLoginAlert","MultipleLoginDetectionHandler"}, {"InfoPanel","InfoPanelhandler"},
            {"AutoLoginLoading","AutoLoginLoader"}, {"TransactionHistory","TransacHistoryPanelHandler"}, {"HistoryPanel","TransacHistoryPanelHandlerRG"},
            {"NotifiactionPanel","Notificationpanel"}, {"ServerMaintenance","ServerMaintainanceHandler"}, {"KycPanel","KycVerificationHandler"},
            {"kyc","KycVerificationHandler"}, {"bankPanel","BankHandeler"}, {"Bank","BankHandeler"}, {"BankDeatils","BankHandeler"},
            {"WithdrawPanel","WithdrawHandeler"}, {"Withdraw","WithdrawHandeler"}, {"withdrawHandeler","WithdrawHandeler"},
            {"DepositPanel","DepositHandeler"}, {"Deposit","DepositHandeler"},
            {"WalletScreen","WalletHandeler"}, {"WalletPanel","WalletHandeler"}, {"wallletPanel","WalletHandeler"},
            {"homePanel","HomePanel"}, {"GameModeSelectionPanel","GameModeSelection"}, {"updateAppPopup","UpdateVersionPopup"},
            {"Settings","SettingsHandler"}, {"practiceRummySelectionHandler","PracticeHandler"}, {"cityBottomTab",""},
        };
        // UIController fields whose panel is an object of its own although its class is shared (LodingHandiler tells them apart).
        static readonly string[] OwnPanel = { "BlurLoad", "reconnectionPanel" };
        // Abstract library types and the concrete class a scene would hold.
        static readonly Dictionary<string, string> ConcreteFor = new Dictionary<string, string>
        {
            {"TMP_Text","TMPro.TextMeshProUGUI"}, {"Graphic","UnityEngine.UI.Image"}, {"MaskableGraphic","UnityEngine.UI.Image"},
            {"Selectable","UnityEngine.UI.Button"}, {"TMP_InputField",""},
        };
        // Objects that live inside a panel rather than beside it (static-instance helpers the panel's code calls).
        static readonly Dictionary<string, string> HomeOf = new Dictionary<string, string>
        {
            {"GameTypeSelectionClubRummy","mainmenu"}, {"MenuTab","mainmenu"}, {"BottomTabRummyportrait","mainmenu"},
            {"ChangeBottomAnimation","mainmenu"}, {"GameHUD","rummygame"}, {"HandCardManager","rummygame"},
        };
        // Fields that hold prefabs (templates the code instantiates), with the components each template carries.
        static readonly Dictionary<string, string[]> PrefabFields = new Dictionary<string, string[]>
        {
            {"MirrorManager.gameManagerPrefab", new[] {"TorriVik.JalmeLin.GameManager"}},
            {"MirrorManager.botPlayerManager", new[] {"TorriVik.JalmeLin.PlayerManager", "TorriVik.JalmeLin.BotBehaviour"}},
            {"NetworkManager.playerPrefab", new[] {"TorriVik.JalmeLin.PlayerManager"}},
            {"TransacHistoryPanelHandler.transacHistoryRowItem", null}, {"TransacHistoryPanelHandlerRG.transacHistoryRowItem", null},
            {"BulletSpawner.bulletPrefab", null}, {"TouchDetection.particleEffect", null},
        };
        // The pools the code asks PoolManager for, and the component its code takes from each pooled object.
        static readonly string[,] Pools = { {"Cards","CardDesign"}, {"CardDesign","CardDesign"}, {"ScoreCardRow","PlayerScore"},
            {"GrpLayout","RummyGroupLayout"}, {"BotCards",""}, {"SplitAmountRow","SplitPlayerAmount"} };
        // Array/list sizes the code indexes (literal indices, seat counts, avatar count); others start empty.
        static readonly Dictionary<string, int> Sizes = new Dictionary<string, int>
        {
            {"GameHUD.playerUIDetails",6}, {"GameManager.playerUiPosition",6}, {"DiscardCardList.playerToggle",6}, {"DiscardCardList.playerName",6},
            {"BottomTabRummyportrait.Buttons",5}, {"BottomTabRummyportrait.ButtonClips",5}, {"BottomTabRummyportrait.text",5},
            {"BottomTabRummyportrait.AniamtionObj",5}, {"BottomTabRummyportrait.Bg",5}, {"BankTabSoftRummy.togs",3},
            {"DepositHandeler.Amount",6}, {"WithdrawHandeler.Amount",6}, {"SubPanelSciFi._pic",2}, {"SoftRummyTabsHandler.pics",6},
            {"SoftRummyTabsHandler.BottomIcons",3}, {"GameTypeSelectionClubRummy.Options",3}, {"GameTypeSelectionClubRummy.OptionsAmount",3},
            {"GameTypeSelectionClubRummy.text",3}, {"GameTypeSelectionClubRummy.PlayersCount",2}, {"GameTypeSelectionClubRummy.PoolRummyMode",2},
            {"PlayerSelectionManager.buttons",3}, {"PlayerSelectionManager.position",3}, {"AvatharHandelar.listToggle",8},
            {"AvatharPortrait.listToggle",8}, {"GameController.avatharPicture",8}, {"GameController.avatharColourCode",8},
            {"GameController.IngamePlayerProfiles",8}, {"PlayerUI.PlayerStatusimg",3}, {"GameHUD.PingMeter",4},
            {"PointRummySelectionHandler.val",3}, {"PoolRummySelectionHandler.val",3}, {"DealRummySelectionHandler.val",3},
        };
        // Inspector numbers the code reads as table data (stakes offered by the selection screens).
        static readonly Dictionary<string, float[]> Numbers = new Dictionary<string, float[]>
        {
            {"PointRummySelectionHandler.ValuePoint", new[] {0.5f, 1f, 2f, 5f, 10f}}, {"GameModeSelection.ValuePoint", new[] {0.5f, 1f, 2f, 5f, 10f}},
            {"DealRummySelectionHandler.ValueDealPool", new[] {80f, 160f, 400f, 800f}}, {"PoolRummySelectionHandler.ValueDealPool", new[] {80f, 160f, 400f, 800f}},
            {"GameModeSelection.ValueDealPool", new[] {80f, 160f, 400f, 800f}},
        };

        // ---------------- types ----------------
        public static Type T(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            Type t;
            if (typeCache.TryGetValue(name, out t)) return t;
            if (allTypes == null)
            {
                try { allTypes = Game.GetTypes(); }
                catch (ReflectionTypeLoadException e) { allTypes = e.Types.Where(x => x != null).ToArray(); }
            }
            t = Game.GetType(name) ?? allTypes.Where(x => x.Name == name && !x.IsNested)
                .OrderBy(x => x.Namespace == "TorriVik.JalmeLin" ? 0 : x.Namespace == null ? 1 : 2).FirstOrDefault()
                ?? allTypes.FirstOrDefault(x => x.Name == name);
            typeCache[name] = t;
            return t;
        }

        public static IEnumerable<Type> AllTypes { get { T("UnityEngine.GameObject"); return allTypes; } }

        static bool Is(Type t, string baseName)
        {
            for (; t != null; t = t.BaseType) if (t.Name == baseName || t.FullName == baseName) return true;
            return false;
        }

        public static bool IsProject(Type t)
        {
            if (t.Namespace == null) return !t.Name.StartsWith("UniWebView") && !t.Name.StartsWith("Native") && !t.Name.StartsWith("WebService");
            return t.Namespace.StartsWith("TorriVik");
        }

        public static bool IsPanel(Type t) { return Is(t, "UIHandler"); }

        static bool SingletonLike(Type t)
        {
            if (IsPanel(t) || Is(t, "SingletonMonoBehaviour`1") || one.ContainsKey(t)) return true;
            return t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Any(f => f.FieldType == t);
        }

        // Spawned at run time by the networking code only; a scene object of these would be a stray player.
        static bool RuntimeOnly(Type t) { return t.Name == "PlayerManager" || t.Name == "BotBehaviour"; }

        static bool Has<T2>(Dictionary<string, T2> table, Type owner, FieldInfo f)
        {
            for (Type t = owner; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                if (table.ContainsKey(t.Name + "." + f.Name)) return true;
            return false;
        }

        static T2 Lookup<T2>(Dictionary<string, T2> table, Type owner, FieldInfo f)
        {
            T2 v;
            for (Type t = owner; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                if (table.TryGetValue(t.Name + "." + f.Name, out v)) return v;
            return default(T2);
        }

        // ---------------- objects ----------------
        static GameObject Child(string name, Transform parent)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }

        static GameObject Root(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            Roots.Add(go);
            return go;
        }

        static Component Add(GameObject go, Type t)
        {
            if (t == null || t.IsAbstract || !typeof(Component).IsAssignableFrom(t)) return null;
            if (typeof(MonoBehaviour).IsAssignableFrom(t) && Is(t, "NetworkBehaviour"))
                foreach (var n in new[] { "Mirror.NetworkIdentity", "Mirror.NetworkMatch" })
                    if (T(n) != null && go.GetComponent(T(n)) == null) go.AddComponent(T(n));
            var c = go.GetComponent(t) ?? go.AddComponent(t);
            if (t.Name == "Button" || t.Name == "Toggle")
            {
                if (T("UnityEngine.UI.Image") != null && go.GetComponent(T("UnityEngine.UI.Image")) == null) go.AddComponent(T("UnityEngine.UI.Image"));
                if (T("TMPro.TextMeshProUGUI") != null) Child("Text", go.transform).AddComponent(T("TMPro.TextMeshProUGUI"));
            }
            return c;
        }

        static Component Place(Type t, Transform parent, string name, int depth)
        {
            var c = Add(Child(name ?? t.Name, parent), t);
            if (c != null) { if (SingletonLike(t) && !one.ContainsKey(t)) one[t] = c; Queue(c, depth); }
            return c;
        }

        static void Queue(object o, int depth) { if (o != null && wired.Add(o)) toWire.Enqueue(new KeyValuePair<object, int>(o, depth)); }

        /// <summary>The scene's object of a component type (the one registered, else any live or hidden one outside the prefabs).</summary>
        public static Component Get(Type t)
        {
            Component c;
            if (t == null) return null;
            if (one.TryGetValue(t, out c) && c) return c;
            var found = FindAll(t).ToList();
            return found.FirstOrDefault(x => x.gameObject.activeInHierarchy) ?? found.FirstOrDefault();
        }

        public static Component Get(string typeName) { return Get(T(typeName)); }

        public static IEnumerable<Component> FindAll(Type t)
        {
            var m = typeof(Object).GetMethods().First(x => x.Name == "FindObjectsOfType" && x.IsGenericMethod && x.GetParameters().Length == 1);
            foreach (Object o in (Array)m.MakeGenericMethod(t).Invoke(null, new object[] { true }))
                if (o is Component c && !(Prefabs && c.transform.IsChildOf(Prefabs.transform))) yield return c;
        }

        // ---------------- build ----------------
        /// <summary>Builds the scene, wakes it, starts the server half in process and runs the first frame.</summary>
        public static void Build()
        {
            Engine.Reset();
            one = new Dictionary<Type, Component>();
            toWire = new Queue<KeyValuePair<object, int>>();
            wired = new HashSet<object>();
            prefabParts.Clear();
            panels.Clear();
            libMade.Clear();
            Roots.Clear();

            foreach (var name in Services)
                if (T(name) != null && typeof(Component).IsAssignableFrom(T(name)))
                    Place(T(name), Root(T(name).Name).transform, T(name).Name, 0);
            Canvas = Root("Canvas");
            Add(Canvas, T("UnityEngine.Canvas"));
            Prefabs = Root("Prefabs");
            PoolHolder = Child("Pool", Canvas.transform);

            // Every UIController panel, then one object of each other concrete panel class.
            Type uic = T("TorriVik.JalmeLin.UIController");
            Component ui = uic != null ? Get(uic) : null;
            if (ui != null)
                foreach (var f in Fields(uic).Where(f => IsPanel(f.FieldType)))
                {
                    Type pt = PanelType(f.FieldType, f.Name);
                    if (pt == null) continue;
                    bool own = OwnPanel.Contains(f.Name) || !one.ContainsKey(pt);
                    Component p = own ? Panel(pt, f.Name) : one[pt];
                    f.SetValue(ui, p);
                }
            foreach (var t in AllTypes.Where(x => IsPanel(x) && !x.IsAbstract && IsProject(x) && !one.ContainsKey(x)).OrderBy(x => x.FullName))
                Panel(t, t.Name);
            Component game = one.Values.FirstOrDefault(c => c.GetType().FullName == "TorriVik.JalmeLin.RummyGameUIHandler");
            if (game != null)
            {
                game.gameObject.name = "RummyInGame";
                if (T("TorriVik.JalmeLin.GameManager") != null) Place(T("TorriVik.JalmeLin.GameManager"), game.transform, "GameManager", 1);
                if (ui != null) { Set(ui, "rummyInGame", game.gameObject); Set(ui, "gameSceanParent", Canvas.transform); }
            }
            foreach (var h in HomeOf)
                if (T(h.Key) != null && !one.ContainsKey(T(h.Key)))
                {
                    Component home = ui != null ? Fields(uic).Where(f => f.Name == h.Value).Select(f => f.GetValue(ui) as Component).FirstOrDefault() : null;
                    Place(T(h.Key), home ? home.transform : Canvas.transform, h.Key, 1);
                }
            MakePools();

            while (toWire.Count > 0) { var w = toWire.Dequeue(); Wire(w.Key, w.Value); }
            AfterWire();

            foreach (var c in panels) c.gameObject.SetActive(c.GetType().FullName == "TorriVik.JalmeLin.LoginHandler");
            foreach (var r in Roots) if (r != Prefabs) r.SetActive(true);

            StartServer();
            Engine.Step();
            Engine.SendApplicationMessage("OnApplicationFocus", true);
        }

        static Component Panel(Type t, string name)
        {
            var c = Place(t, Canvas.transform, name, 0);
            if (c != null) panels.Add(c);
            return c;
        }

        static Type PanelType(Type fieldType, string field)
        {
            string name;
            if (PanelFor.TryGetValue(field, out name))
                return name == "" ? null : AllTypes.FirstOrDefault(x => x.Name == name && fieldType.IsAssignableFrom(x) && !x.IsAbstract);
            return Concrete(fieldType, field);
        }

        // The concrete class for an abstract field type: a known pair, else the subclass whose name fits the field best.
        static Type Concrete(Type ft, string field)
        {
            if (!ft.IsAbstract && !ft.IsInterface) return ft;
            string name;
            if (ConcreteFor.TryGetValue(ft.Name, out name)) return T(name);
            var cands = AllTypes.Where(x => ft.IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition && IsProject(x) == IsProject(ft)).ToList();
            if (cands.Count == 0) return null;
            if (!IsPanel(ft)) return cands[0];
            string lf = field.ToLowerInvariant();
            var best = cands.Select(x => new { x, s = Common(lf, x.Name.ToLowerInvariant()) })
                .OrderByDescending(p => p.s).ThenBy(p => p.x.Namespace == "TorriVik.JalmeLin" ? 0 : 1).ThenBy(p => p.x.Name.Length).First();
            return best.s >= 5 ? best.x : null;
        }

        static int Common(string a, string b)
        {
            int best = 0;
            for (int i = 0; i < a.Length; i++)
                for (int j = 0; j < b.Length; j++)
                {
                    int k = 0;
                    while (i + k < a.Length && j + k < b.Length && a[i + k] == b[j + k]) k++;
                    if (k > best) best = k;
                }
            return best;
        }

        static void MakePools()
        {
            Component pool = Get(T("PoolManager"));
            FieldInfo items = pool != null ? pool.GetType().GetField("itemsToPool") : null;
            Type itemType = items != null && items.FieldType.IsGenericType ? items.FieldType.GetGenericArguments()[0] : null;
            Type po = T("PoolObjects");
            if (itemType == null || po == null) return;
            var list = (IList)(items.GetValue(pool) ?? Activator.CreateInstance(items.FieldType));
            for (int i = 0; i < Pools.GetLength(0); i++)
            {
                var go = Child(Pools[i, 0], Prefabs.transform);
                var item = Activator.CreateInstance(itemType);
                Set(item, "itemName", Pools[i, 0]);
                Set(item, "objectToPool", Add(go, po));
                Set(item, "poolAmount", Pools[i, 0] == "CardDesign" ? 20 : 4);
                Set(item, "parentHolder", PoolHolder.transform);
                if (T(Pools[i, 1]) != null) Add(go, T(Pools[i, 1]));
                foreach (var c in go.GetComponents<Component>()) if (!(c is Transform)) { prefabParts.Add(c); Queue(c, 1); }
                list.Add(item);
            }
            items.SetValue(pool, list);
            Set(pool, "parentGameObject", PoolHolder.transform);
        }

        // ---------------- wiring ----------------
        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var attrs = f.GetCustomAttributes(true).Select(a => a.GetType().Name).ToList();
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || attrs.Contains("HideInInspector")) continue;
                    if (!f.IsPublic && !attrs.Contains("SerializeField")) continue;
                    if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    yield return f;
                }
        }

        static bool InPrefab(Component c) { return Prefabs && c.transform.IsChildOf(Prefabs.transform); }

        static void Wire(object target, int depth)
        {
            var comp = target as Component;
            if (comp != null && !comp) return;
            bool lib = !IsProject(target.GetType());
            foreach (var f in Fields(target.GetType()))
            {
                try
                {
                    object v = f.GetValue(target);
                    Type ft = f.FieldType;
                    if (typeof(Object).IsAssignableFrom(ft))
                    {
                        if (v as Object) continue;
                        if (comp == null) continue;
                        var made = Make(ft, comp, f, depth, lib);
                        if (made != null) f.SetValue(target, made);
                    }
                    else if (ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                        f.SetValue(target, Collection(ft, v, comp, target.GetType(), f, depth, lib));
                    else if (ft == typeof(string)) { if (v == null) f.SetValue(target, ""); }
                    else if (v == null && ft.IsClass && !ft.IsAbstract && Serializable(ft) && ft.GetConstructor(Type.EmptyTypes) != null)
                        f.SetValue(target, Activator.CreateInstance(ft));
                }
                catch (Exception e) { Console.WriteLine("host: could not wire " + target.GetType().Name + "." + f.Name + ": " + e.Message); }
            }
        }

        static bool Serializable(Type t) { return t.IsDefined(typeof(SerializableAttribute), false) || (t.Namespace ?? "").StartsWith("UnityEngine.Events"); }

        static object Collection(Type ft, object v, Component owner, Type ownerType, FieldInfo f, int depth, bool lib)
        {
            Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
            int count = v == null ? 0 : ((ICollection)v).Count;
            int n = owner == null || lib ? 0 : Lookup(Sizes, ownerType, f);
            float[] numbers = owner == null ? null : Lookup(Numbers, ownerType, f);
            if (numbers != null) n = numbers.Length;
            if (count > 0 || (v != null && n == 0)) return v;
            var items = new List<object>();
            for (int i = 0; i < n; i++)
            {
                object item = null;
                if (numbers != null) item = Convert.ChangeType(numbers[i], et);
                else if (typeof(Object).IsAssignableFrom(et)) item = Make(et, owner, f, depth, lib, f.Name + i, true);
                else if (et.Name == "Color") item = Activator.CreateInstance(et, 1f, 1f, 1f, 1f);
                else if (et.IsValueType) item = Activator.CreateInstance(et);
                else if (et == typeof(string)) item = "";
                else if (et.GetConstructor(Type.EmptyTypes) != null) item = Activator.CreateInstance(et);
                items.Add(item);
            }
            if (ft.IsArray)
            {
                var arr = Array.CreateInstance(et, n);
                for (int i = 0; i < n; i++) arr.SetValue(items[i], i);
                return arr;
            }
            var list = (IList)Activator.CreateInstance(ft);
            foreach (var it in items) list.Add(it);
            return list;
        }

        // A value for an unset reference field, as the scene would have assigned it.
        static object Make(Type ft, Component owner, FieldInfo f, int depth, bool lib, string name = null, bool element = false)
        {
            name = name ?? f.Name;
            string[] prefab;
            bool listed = Has(PrefabFields, owner.GetType(), f);
            prefab = Lookup(PrefabFields, owner.GetType(), f);
            if (listed || (!lib && f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0))
            {
                var go = Child(owner.GetType().Name + "." + f.Name, Prefabs.transform);
                Component main = null;
                if (prefab != null) foreach (var n in prefab) if (T(n) != null) main = main ?? Add(go, T(n));
                if (typeof(Component).IsAssignableFrom(ft) && Concrete(ft, name) != null) main = Add(go, Concrete(ft, name));
                foreach (var c in go.GetComponents<Component>()) if (!(c is Transform)) { prefabParts.Add(c); Queue(c, depth + 1); }
                return ft == typeof(GameObject) ? (object)go : typeof(Transform).IsAssignableFrom(ft) ? go.transform : main;
            }
            if (depth >= MaxDepth) return null;
            bool inPrefab = InPrefab(owner);
            if (lib && libMade.Contains(owner)) return null;
            if (ft == typeof(GameObject)) return Child(name, owner.transform);
            if (ft == typeof(Transform) || ft.Name == "RectTransform") return Child(name, owner.transform).transform;
            if (typeof(Component).IsAssignableFrom(ft))
            {
                Type ct = IsPanel(ft) ? PanelType(ft, name) : Concrete(ft, name);
                if (ct == null || ct.IsAbstract || RuntimeOnly(ct)) return null;
                if (IsProject(ct))
                {
                    Component existing;
                    if (SingletonLike(ct) && !element)
                    {
                        if (one.TryGetValue(ct, out existing)) return inPrefab ? null : existing;
                        if (inPrefab || Is(ct, "NetworkBehaviour")) return null;
                    }
                    return Place(ct, owner.transform, name, depth + 1);
                }
                // Library components: the match and transport, and the graphic behind a control, sit on the same object;
                // other networking parts are set at run time.
                if (ct.Name == "NetworkMatch" || Is(ct, "Transport")) return owner.GetComponent(ct) ?? Add(owner.gameObject, ct);
                if (ct.Namespace == "Mirror") return null;
                if (lib && owner.GetComponent(ct) != null) return owner.GetComponent(ct);
                if (lib && (ct.Name == "ToggleGroup" || libMade.Contains(owner))) return null;
                var w = Add(Child(name, owner.transform), ct);
                if (lib) libMade.Add(w);
                Queue(w, depth + 1);
                return w;
            }
            // Assets (sprites, clips, materials, fonts) are blank placeholders.
            if (lib || ft.IsAbstract) return null;
            try
            {
                var asset = Is(ft, "ScriptableObject") ? ft.GetMethod("CreateInstance", new[] { typeof(Type) }).Invoke(null, new object[] { ft })
                    : Activator.CreateInstance(ft, true);
                ((Object)asset).name = name;
                return asset;
            }
            catch { return null; }
        }

        static void Set(object target, string field, object value)
        {
            var f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null && (value == null || f.FieldType.IsInstanceOfType(value))) f.SetValue(target, value);
        }

        // Scene data that a generic rule can't guess: the seat map, the sounds, the networked prefabs, the controller's table.
        static void AfterWire()
        {
            foreach (var gm in FindAllIncludingPrefabs("TorriVik.JalmeLin.GameManager"))
            {
                var f = gm.GetType().GetField("playerUiPosition");
                if (f == null || !f.FieldType.IsArray) continue;
                Type et = f.FieldType.GetElementType();
                var arr = Array.CreateInstance(et, 6);
                for (int mine = 0; mine < 6; mine++)
                {
                    object d = Activator.CreateInstance(et);
                    var idx = new int[6];
                    for (int target = 0; target < 6; target++) idx[target] = (target - mine + 6) % 6;
                    var pf = et.GetField("playerIndex");
                    if (pf != null) pf.SetValue(d, idx);
                    arr.SetValue(d, mine);
                }
                f.SetValue(gm, arr);
            }
            Component audio = Get(T("AudioManager"));
            var al = audio != null ? audio.GetType().GetField("audioList") : null;
            if (al != null && al.FieldType.IsGenericType && ((IList)(al.GetValue(audio) ?? new object[0])).Count == 0)
            {
                Type et = al.FieldType.GetGenericArguments()[0];
                FieldInfo src = et.GetField("audio"), kind = et.GetField("audioType");
                var list = (IList)Activator.CreateInstance(al.FieldType);
                if (src != null && kind != null && kind.FieldType.IsEnum && T("UnityEngine.AudioSource") != null)
                    foreach (var v in Enum.GetValues(kind.FieldType))
                    {
                        var go = Child("Audio_" + v, audio.transform);
                        go.SetActive(false);
                        object d = Activator.CreateInstance(et);
                        src.SetValue(d, go.AddComponent(T("UnityEngine.AudioSource")));
                        kind.SetValue(d, v);
                        list.Add(d);
                    }
                al.SetValue(audio, list);
            }
            Type es = T("UnityEngine.EventSystems.EventSystem");
            var cur = es != null ? es.GetProperty("current", BindingFlags.Static | BindingFlags.Public) : null;
            if (cur != null && cur.CanWrite && cur.GetValue(null) == null) cur.SetValue(null, Get(es));
            Component nm = Get(T("Mirror.NetworkManager"));
            var sp = nm != null ? nm.GetType().GetField("spawnPrefabs") : null;
            if (sp != null && sp.GetValue(nm) is IList spawn)
                foreach (Transform t in Prefabs.transform)
                    if (t.GetComponent(T("Mirror.NetworkIdentity") ?? typeof(Transform)) != null && !spawn.Contains(t.gameObject)) spawn.Add(t.gameObject);
        }

        static IEnumerable<Component> FindAllIncludingPrefabs(string typeName)
        {
            Type t = T(typeName);
            if (t == null) return new Component[0];
            return FindAll(t).Concat(prefabParts.Where(c => c && t.IsInstanceOfType(c))).ToList();
        }

        // Host mode in one process: the server half runs here; the game's own code starts the client when it joins a table.
        static void StartServer()
        {
            Type nmt = T("Mirror.NetworkManager");
            if (nmt == null) return;
            var single = nmt.GetProperty("singleton", BindingFlags.Static | BindingFlags.Public)?.GetValue(null)
                ?? nmt.GetField("singleton", BindingFlags.Static | BindingFlags.Public)?.GetValue(null) ?? Get(nmt);
            var start = nmt.GetMethod("StartServer", Type.EmptyTypes);
            if (single != null && start != null)
            {
                try { start.Invoke(single, null); Console.WriteLine("host: server started"); }
                catch (TargetInvocationException e) { Console.WriteLine("host: StartServer failed: " + e.InnerException?.Message); }
            }
        }
    }
}
