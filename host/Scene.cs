// The Unity player's part that a scene file would have done: builds the one scene the game's code expects.
// Types are found by reflection over the game assembly, so a class not yet in the build is simply skipped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Host {
    public static class Scene {
        public static readonly Assembly Game = typeof(GameObject).Assembly;
        public static GameObject Canvas, Prefabs, PoolHolder;
        public static readonly List<GameObject> Roots = new List<GameObject>();
        static Type[] allTypes;
        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        static readonly Dictionary<Type, Component> one = new Dictionary<Type, Component>();   // the scene's one object of a type
        static readonly Queue<KeyValuePair<object, int>> toWire = new Queue<KeyValuePair<object, int>>();
        static readonly HashSet<object> queued = new HashSet<object>(), libMade = new HashSet<object>();
        static readonly List<Component> prefabParts = new List<Component>(), panels = new List<Component>();
        const int MaxDepth = 4;

        // Services, each on a root object of its own, woken in this order (the others read GameController).
        static readonly string[] Services = { "TorriVik.JalmeLin.GameController", "TorriVik.JalmeLin.UIController", "PlayFabManager",
            "CommonFunctions", "WebApiManager", "UserDeviceInfo", "MobileNativeManager", "AudioManager", "PoolManager",
            "TorriVik.JalmeLin.MirrorManager", "Mirror.NetworkManager", "UnityEngine.EventSystems.EventSystem" };
        // A UIHandler field gets the panel class its name and the code's use imply ("" = unused, left empty).
        static readonly Dictionary<string, string> PanelFor = Pairs(StringComparer.OrdinalIgnoreCase,
            "login:LoginHandler loading:LodingHandiler BlurLoad:LodingHandiler reconnectionPanel:LodingHandiler mainmenu:MainMenuHandler " +
            "rummygame:RummyGameUIHandler avathar:AvatharHandelar profileSelector:AvatharHandelar profile:ProfileHandeler " +
            "MultipleLoginAlert:MultipleLoginDetectionHandler InfoPanel:InfoPanelhandler AutoLoginLoading:AutoLoginLoader " +
            "TransactionHistory:TransacHistoryPanelHandler HistoryPanel:TransacHistoryPanelHandlerRG NotifiactionPanel:Notificationpanel " +
            "ServerMaintenance:ServerMaintainanceHandler KycPanel:KycVerificationHandler kyc:KycVerificationHandler bankPanel:BankHandeler " +
            "Bank:BankHandeler BankDeatils:BankHandeler WithdrawPanel:WithdrawHandeler Withdraw:WithdrawHandeler withdrawHandeler:WithdrawHandeler " +
            "DepositPanel:DepositHandeler Deposit:DepositHandeler WalletScreen:WalletHandeler WalletPanel:WalletHandeler wallletPanel:WalletHandeler " +
            "homePanel:HomePanel GameModeSelectionPanel:GameModeSelection updateAppPopup:UpdateVersionPopup Settings:SettingsHandler " +
            "practiceRummySelectionHandler:PracticeHandler cityBottomTab:");
        static readonly string[] Demos = { "TorriVik.Demo.Demo", "TorriVik.Demo.PaymentDemo", "TorriVik.PoolManager_Demo.BulletSpawner", "UniWebViewSafeBrowingComponent" };
        // UIController fields with a panel object of their own although the class is shared (LodingHandiler tells them apart).
        static readonly string[] OwnPanel = { "BlurLoad", "reconnectionPanel" };
        static readonly Dictionary<string, string> ConcreteFor = Pairs(null, "TMP_Text:TMPro.TextMeshProUGUI Graphic:UnityEngine.UI.Image " +
            "MaskableGraphic:UnityEngine.UI.Image Selectable:UnityEngine.UI.Button");
        // Static-instance helpers that live inside a panel (the panel's code calls them while it shows).
        static readonly Dictionary<string, string> HomeOf = Pairs(null, "GameTypeSelectionClubRummy:mainmenu MenuTab:mainmenu " +
            "BottomTabRummyportrait:mainmenu ChangeBottomAnimation:mainmenu OTPPanel:login LoginPannel:login RegisterPannel:login GameHUD:rummygame HandCardManager:rummygame " +
            // The skins' helpers, each in the panel (field or class) it serves, else on the canvas.
            "OrientationManager: SafeAreaDetection: Safearea: TouchDetection: InvertedMaskUI: SceneInGameManager: WelcomeScreenHandler: audioplay: " +
            "SoftRummyTabsHandler: ScrollbarSnappingManager:mainmenu DotweenMovements:mainmenu DoTweenMoves:mainmenu DoTweenTransitionRMP9:mainmenu " +
            "PortraitToggleGroupFade:mainmenu ColorRummyAnimation:mainmenu ShineEffectHorizontal:mainmenu ShineRotation:mainmenu " +
            "KYCInfoDisplayRMP9:KycPanel BankDetailsDisplayRMP9:bankPanel BankDropdown:bankPanel GameModeControllerRMP9:GameModeSelectionPanel " +
            "Transacationhistory52:TransacNewHandler TransacRowItemRMP2:TransacNewHandler ChatListItemRow:ChatHandler VolumeController:SettingsHandler " +
            "PanelAnimationController:walletShieldRummy ResultScreenReset:rummygame ReconnectionAutoLoginCheck:reconnectionPanel");
        // Fields holding prefabs (templates the code instantiates) beside those named "...Prefab".
        static readonly string[] PrefabFields = { "MirrorManager.gameManagerPrefab", "MirrorManager.botPlayerManager", "NetworkManager.playerPrefab",
            "TransacHistoryPanelHandler.transacHistoryRowItem", "TransacHistoryPanelHandlerRG.transacHistoryRowItem", "TouchDetection.particleEffect" };
        // Fields a scene leaves empty: the code fills them at run time, or tests them for null (GameHUD.testingPannel, the debug card panel).
        static readonly string[] RunTimeFields = { "PlayerUI._tempDealCard", "BaseDraggable.draggingHandlerParent", "FinishSlotBehaviour.rummyCardInGroup",
            "GameHUD.testingPannel" };
        // Objects that sit beside their owner, not under it: a card pile's children are its cards (GetTopCard, childCount).
        static readonly string[] BesideFields = { "OpenDeckSlotBehaviour.highlightImage", "FinishSlotBehaviour.highlightImage", "ClosedDeckBehaviour.highlightImage" };
        // Components on the owner's own object: a card group's children are its cards (the group's image is its background).
        static readonly string[] OnSelfFields = { "RummyGroupLayout.grpImage" };
        // What the object behind a field carries, as the code's GetComponent calls on it expect (a panel class: that panel's object);
        // the room template's bot limit fills a six-player table beside one player (deal rummy starts only with a full table).
        static readonly Dictionary<string, string> Parts = Pairs(null, "MirrorManager.gameManagerPrefab:TorriVik.JalmeLin.GameManager/botLimit=5 " +
            "HandCardManager.groupLayoutParentTrans:UnityEngine.CanvasGroup DiscardCardList.DiscardCards:CardDesign " +
            "MirrorManager.botPlayerManager:TorriVik.JalmeLin.PlayerManager,TorriVik.JalmeLin.BotBehaviour NetworkManager.playerPrefab:TorriVik.JalmeLin.PlayerManager " +
            "LoginHandler.OTP:OTPVerificationHandler ScrollSnapping.PointValues:ScrollSnapping/Type=Value ScrollSnapping.PoolValues:ScrollSnapping/Type=Value " +
            "ScrollSnapping.DealValues:ScrollSnapping/Type=Value PlayerScore.cardHolder:UnityEngine.UI.HorizontalLayoutGroup ProfileHandeler.bankBtn:UnityEngine.UI.Button " +
            "UpdateVersionPopup.buttonHolder:UnityEngine.UI.ContentSizeFitter ToggleBehaviour.OtherToggle:ToggleBehaviour " +
            "PointRummySelectionHandler.scrollSnapping:ScrollSnapping/Type=Value PoolRummySelectionHandler.scrollSnapping:ScrollSnapping/Type=Value " +
            "DealRummySelectionHandler.scrollSnapping:ScrollSnapping/Type=Value PlayerSelectionManager.buttons:UnityEngine.UI.Button " +
            "MainMenuHandler.SpinButton:TorriVik.JalmeLin.SpinButton WithdrawHandeler.submitGo:ButtonTextDisable GameModeControllerRMP9.amount:TMPro.TextMeshProUGUI " +
            "LoginHandler.emailField:HighlightCheck LoginHandler.passwordField:HighlightCheck LoginHandler.usernameFieldRegister:HighlightCheck " +
            "LoginHandler.passwordFieldRegister:HighlightCheck LoginHandler.emailFieldRegister:HighlightCheck,InputFieldHandler " +
            "LoginHandler.mobileFieldRegister:HighlightCheck,InputFieldSpriteManager OTPPanel.register_OtpValEnterField:OTPLengthManager");
        // Components beside a class on its object, as the class's own GetComponent calls expect.
        static readonly Dictionary<string, string> Companions = Pairs(null, "RummyCardBehaviour:CardDesign,UnityEngine.CanvasGroup GameTypeSelectionClubRummy:ScrollSnapping " +
            "CardDesign:PoolObjects,UnityEngine.UI.LayoutElement RummyGroupLayout:PoolObjects,UnityEngine.UI.HorizontalLayoutGroup,UnityEngine.UI.LayoutElement " +
            "PlayerScore:UnityEngine.UI.Image Button:UnityEngine.UI.Image Toggle:UnityEngine.UI.Image OpenDeckSlotBehaviour:UnityEngine.CanvasGroup " +
            "FinishSlotBehaviour:UnityEngine.CanvasGroup ClosedDeckBehaviour:UnityEngine.CanvasGroup ChangeBottomAnimation:UnityEngine.Animator " +
            "SoftRummyTabsHandler:TorriVik.JalmeLin.SwipeDetector AlertPopuphandler:PopUpAnimation AlertDialogPopupAction:AnimateNDisablePopup " +
            "UpdateVersionPopup:UnityEngine.UI.Image");
        // The pools the code asks PoolManager for, and the component its code takes from each pooled object.
        static readonly Dictionary<string, string> Pools = Pairs(null, "Cards:RummyCardBehaviour CardDesign:CardDesign ScoreCardRow:PlayerScore " +
            "GrpLayout:RummyGroupLayout BotCards:UnityEngine.UI.Image SplitAmountRow:SplitPlayerAmount");
        // Array/list sizes the code indexes (literal indices, six seats, eight avatars, the discard history's card slots); others start empty.
        static readonly Dictionary<string, string> Sizes = Pairs(null, "GameHUD.playerUIDetails:6 DiscardCardList.playerToggle:6 DiscardCardList.DiscardCards:40 " +
            "DiscardCardList.playerName:6 BottomTabRummyportrait.Buttons:5 BottomTabRummyportrait.ButtonClips:5 BottomTabRummyportrait.text:5 " +
            "BottomTabRummyportrait.AniamtionObj:5 BottomTabRummyportrait.Bg:5 BankTabSoftRummy.togs:3 DepositHandeler.Amount:6 WithdrawHandeler.Amount:6 " +
            "SubPanelSciFi._pic:2 SoftRummyTabsHandler.pics:6 SoftRummyTabsHandler.BottomIcons:3 GameTypeSelectionClubRummy.Options:3 " +
            "GameTypeSelectionClubRummy.OptionsAmount:3 GameTypeSelectionClubRummy.text:3 GameTypeSelectionClubRummy.PlayersCount:2 " +
            "GameTypeSelectionClubRummy.PoolRummyMode:2 PlayerSelectionManager.buttons:3 PlayerSelectionManager.position:3 AvatharHandelar.listToggle:8 " +
            "AvatharPortrait.listToggle:8 GameController.avatharPicture:8 GameController.avatharColourCode:8 GameController.IngamePlayerProfiles:8 " +
            "PlayerUI.PlayerStatusimg:3 GameHUD.PingMeter:4 PointRummySelectionHandler.val:3 PoolRummySelectionHandler.val:3 DealRummySelectionHandler.val:3 " +
            "VolumeController.Controls:8 PortraitToggleGroupFade.toggleElement:3 GameModeControllerRMP9.amount:4 GameModeControllerRMP9.panels:3 " +
            // Inspector numbers the code reads as table data: the stakes the selection screens offer.
            "PointRummySelectionHandler.ValuePoint:1,2,5,10 GameModeSelection.ValuePoint:1,2,5,10 DealRummySelectionHandler.ValueDealPool:80,160,400,800 " +
            "PoolRummySelectionHandler.ValueDealPool:80,160,400,800 GameModeSelection.ValueDealPool:80,160,400,800");
        // The listeners the inspector gave controls whose handler is a public method of their owner that no code adds: a Button's
        // onClick, a Toggle's or Slider's onValueChanged, an input field's onEndEdit ([n]: one element of an array; =v: a fixed argument).
        static readonly Dictionary<string, string> Handlers = Pairs(null, "WithdrawHandeler.amountInput:OnEndEditInput WithdrawHandeler.AddBtn:OnAddBtnClick " +
            "WithdrawHandeler.SubBtn:OnSubBtnClick SettingsHandler._toggleSound:Toggle_Sound_On_Off SettingsHandler._toggleVibrate:Toggle_Vibrate_On_Off " +
            "SettingsHandler._volumeSlider:OnSliderValueChanged ProfileHandeler.Dob:OnDOBBtnClicked KYCInfoDisplayRMP9.Dob:OnDOBBtnClicked " +
            "AvatharHandelar.listToggle:SelectPicture AvatharPortrait.listToggle:SelectPicture GameModeSelection.pointRummyToggle:OnValueChangePoint " +
            "GameModeSelection.dealRummyToggle:OnValueChangeDeal GameModeSelection.poolRummyToggle:OnValueChangePool GameModeSelection.miniPoolToggle:OnValueChangePool " +
            "GameModeSelection.amountSelectorSlider:OnSliderValueChanged GameModeSelection.addValueButton:AddPoint GameModeSelection.reduceValueButton:ReducePoint " +
            "PointRummySelectionHandler.pointRummySlider:OnSliderValueChanged PointRummySelectionHandler.addValueButton:AddPoint " +
            "PointRummySelectionHandler.reduceValueButton:ReducePoint PoolRummySelectionHandler.poolRummySlider:OnSliderValueChanged " +
            "PoolRummySelectionHandler.addValueButton:AddPoint PoolRummySelectionHandler.reduceValueButton:ReducePoint DealRummySelectionHandler.dealRummySlider:OnSliderValueChanged " +
            "DealRummySelectionHandler.addValueButton:AddPoint DealRummySelectionHandler.reduceValueButton:ReducePoint AmountSelectionSlider.plusButton:OnPlusButtonPressed " +
            "AmountSelectionSlider.minusButton:OnMinusButtonPressed GameModeControllerRMP9.rightBtn:OnRightBtnPressed GameModeControllerRMP9.leftBtn:OnLeftBtnPressed " +
            "GameTypeSelectionClubRummy.Options[0]:onClickToggle1 GameTypeSelectionClubRummy.Options[1]:onClickToggle2 GameTypeSelectionClubRummy.Options[2]:onClickToggle3 " +
            "PortraitToggleGroupFade.toggleElement:ToggleClicked DiscardCardList.playerToggle:onPlayerChange TransacHistoryPanelHandlerRG.GameTog:ShowPanel " +
            "GameHUD.exitButton:ExitGame GameHUD.leaveButton_ScoreBoard:ExitGame UpdateVersionPopup.update:OnUpdateAppBtnClicked VolumeController.Volumeslider:Onvaluechange " +
            "LoginHandler.loginBtn:OnLoginBtnClick LoginHandler.ForgotPasswordBtn:OnForgotPasswordBtnClicked LoginHandler.emailField:CheckForgotPasswordBtnState " +
            "OTPPanel.resendOtpBtn:OnResendOtpBtnClicked MainMenuHandler.CashToggle:CurrentMode=true MainMenuHandler.PracticeToggle:CurrentMode=false");

        static Dictionary<string, string> Pairs(StringComparer cmp, string text) {
            var d = new Dictionary<string, string>(cmp ?? StringComparer.Ordinal);
            foreach (var p in text.Split(' ')) d[p.Substring(0, p.IndexOf(':'))] = p.Substring(p.IndexOf(':') + 1);
            return d;
        }
        /// <summary>A type of the game assembly by full name, or by short name preferring TorriVik.JalmeLin then global (global::X for that one).</summary>
        public static Type T(string name) {
            if (string.IsNullOrEmpty(name)) return null;
            if (typeCache.TryGetValue(name, out var t)) return t;
            if (name.StartsWith("global::") || name.Contains(".")) return typeCache[name] = Game.GetType(name.Replace("global::", ""));
            return typeCache[name] = AllTypes.Where(x => x.Name == name)
                .OrderBy(x => x.IsNested ? 3 : x.Namespace == "TorriVik.JalmeLin" ? 0 : x.Namespace == null ? 1 : 2).FirstOrDefault();
        }
        public static Type[] AllTypes {
            get {
                try { return allTypes = allTypes ?? Game.GetTypes(); }
                catch (ReflectionTypeLoadException e) { return allTypes = e.Types.Where(x => x != null).ToArray(); }
            }
        }

        static bool Is(Type t, string baseName) => t != null && (t.Name == baseName || t.FullName == baseName || Is(t.BaseType, baseName));
        public static bool IsPanel(Type t) => Is(t, "UIHandler");
        public static bool IsProject(Type t) => t.Namespace != null ? t.Namespace.StartsWith("TorriVik")
            : !t.Name.StartsWith("UniWebView") && !t.Name.StartsWith("Native") && !t.Name.StartsWith("WebService");
        static bool SingletonLike(Type t) => IsPanel(t) || Is(t, "SingletonMonoBehaviour`1") || one.ContainsKey(t)
            || t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Any(f => f.FieldType == t);
        static bool InPrefab(Component c) => Prefabs && c.transform.IsChildOf(Prefabs.transform);
        static void Queue(object o, int depth) { if (o != null && queued.Add(o)) toWire.Enqueue(new KeyValuePair<object, int>(o, depth)); }

        static string Lookup(Dictionary<string, string> table, Type owner, FieldInfo f) {
            for (Type t = owner; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                if (table.TryGetValue(t.Name + "." + f.Name, out var v)) return v;
            return null;
        }
        static GameObject Child(string name, Transform parent) {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false); else { go.SetActive(false); Roots.Add(go); }   // roots wake at the end
            return go;
        }

        // Adds a component with what sits beside it (a NetworkBehaviour's identity and match, a class's companions, a control's label).
        static Component Add(GameObject go, Type t) {
            if (t == null || t.IsAbstract || !typeof(Component).IsAssignableFrom(t)) return null;
            if (Is(t, "NetworkBehaviour") && t.Namespace != "Mirror") { Add(go, T("Mirror.NetworkIdentity")); Add(go, T("Mirror.NetworkMatch")); }
            var c = go.GetComponent(t) ?? go.AddComponent(t);
            if (Companions.TryGetValue(t.Name, out var with)) foreach (var n in with.Split(',')) if (T(n) != t) Add(go, T(n));
            if ((t.Name == "Button" || t.Name == "Toggle") && T("TMPro.TextMeshProUGUI") != null) Child("Text", go.transform).AddComponent(T("TMPro.TextMeshProUGUI"));
            return c;
        }

        // "Type/field=value": a component with an inspector value set (an enum by name).
        static Component Add(GameObject go, string spec) {
            var bits = spec.Split('/');
            var c = Add(go, T(bits[0]));
            foreach (var kv in bits.Skip(1).Select(b => b.Split('=')).Where(kv => c != null && c.GetType().GetField(kv[0]) != null)) {
                var f = c.GetType().GetField(kv[0]);
                f.SetValue(c, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, kv[1]) : Convert.ChangeType(kv[1], f.FieldType));
            }
            return c;
        }

        static Component Place(Type t, Transform parent, string name, int depth) {
            var c = Add(Child(name ?? t.Name, parent), t);
            if (c != null && SingletonLike(t) && !one.ContainsKey(t)) one[t] = c;
            QueueAll(c, depth);
            return c;
        }

        // Wires the new object's own component and the project components beside it.
        static void QueueAll(Component c, int depth) {
            if (c) foreach (var x in c.GetComponents<Component>().Where(x => x == c || IsProject(x.GetType()))) Queue(x, depth);
        }

        /// <summary>The scene's object of a component type: the one the scene holds, else any live or hidden one outside the prefabs.</summary>
        public static Component Get(Type t) {
            if (t == null || !typeof(Component).IsAssignableFrom(t)) return null;
            if (one.TryGetValue(t, out var c) && c) return c;
            var found = FindAll(t).ToList();
            return found.FirstOrDefault(x => x.gameObject.activeInHierarchy) ?? found.FirstOrDefault();
        }
        public static Component Get(string typeName) => Get(T(typeName));

        public static IEnumerable<Component> FindAll(Type t) {
            var m = typeof(Object).GetMethods().First(x => x.Name == "FindObjectsOfType" && x.IsGenericMethod && x.GetParameters().Length == 1);
            foreach (Object o in (Array)m.MakeGenericMethod(t).Invoke(null, new object[] { true }))
                if (o is Component c && !InPrefab(c)) yield return c;
        }
        /// <summary>Builds the scene, wakes it, starts the server half in process (host mode) and runs the first frame.</summary>
        public static void Build() {
            // The scene before ends here, as its program would: what its teardown awaits (an async OnDisable) is dropped.
            SynchronizationContext.SetSynchronizationContext(new FrameContext());
            Engine.Reset();
            SynchronizationContext.SetSynchronizationContext(new FrameContext());
            one.Clear(); toWire.Clear(); queued.Clear(); libMade.Clear(); prefabParts.Clear(); panels.Clear(); Roots.Clear();
            foreach (var t in Services.Select(T).Where(x => x != null)) Place(t, null, t.Name, 0);
            Canvas = Child("Canvas", null);
            Add(Canvas, T("UnityEngine.Canvas"));
            Prefabs = Child("Prefabs", null);
            PoolHolder = Child("Pool", Canvas.transform);

            // Every UIController panel, then one object of each other concrete panel class (hidden until shown).
            Type uic = T("TorriVik.JalmeLin.UIController");
            Component ui = Get(uic);
            if (ui != null)
                foreach (var f in Fields(uic).Where(f => IsPanel(f.FieldType))) {
                    Type pt = PanelType(f.FieldType, f.Name);
                    if (pt != null) f.SetValue(ui, OwnPanel.Contains(f.Name) || !one.ContainsKey(pt) ? Panel(pt, f.Name) : one[pt]);
                }
            foreach (var t in AllTypes.Where(x => IsPanel(x) && !x.IsAbstract && IsProject(x) && !one.ContainsKey(x)).OrderBy(x => x.FullName))
                Panel(t, t.Name);
            // The demos, each on an object of its own, hidden with the panels until the host shows one
            // (`call TorriVik.Demo.Demo.gameObject.SetActive true`); the inspector values a scene would have given them.
            foreach (var d in Demos.Select(T).Where(x => x != null)) Panel(d, d.Name);
            if (Get(T("TorriVik.PoolManager_Demo.BulletSpawner")) is Component spawner) Set(spawner, "fireRate", 0.5f);
            if (Get(T("UniWebViewSafeBrowingComponent")) is Component browse) Set(browse, "url", "https://www.gameportal.example/");
            // The table: the in-game panel holding the client's GameManager, the HUD and the hand (UIController.rummyInGame).
            Component game = Field(ui, "rummygame") as Component;
            if (game) {
                game.gameObject.name = "RummyInGame";
                // A networked scene object stays disabled on the client until the server spawns it (as Mirror keeps it); the
                // table's live GameManager is the one MirrorManager spawns for the room, so this copy stays off and unnamed.
                Type gm = T("TorriVik.JalmeLin.GameManager");
                if (gm != null) { Place(gm, game.transform, "GameManager", 1).gameObject.SetActive(false); one.Remove(gm); }
                Set(ui, "rummyInGame", game.gameObject);
                Set(ui, "gameSceanParent", Canvas.transform);
            }
            foreach (var h in HomeOf.Where(h => T(h.Key) != null && !one.ContainsKey(T(h.Key)))) {
                var home = (Field(ui, h.Value) ?? Get(T(h.Value))) as Component;
                Place(T(h.Key), home ? home.transform : Canvas.transform, h.Key, 1);
            }
            MakePools();

            while (toWire.Count > 0) { var w = toWire.Dequeue(); Wire(w.Key, w.Value); }
            AfterWire();
            while (toWire.Count > 0) { var w = toWire.Dequeue(); Wire(w.Key, w.Value); }
            HelperData();

            foreach (var c in panels.Where(c => c)) c.gameObject.SetActive(c.GetType().FullName == "TorriVik.JalmeLin.LoginHandler");
            foreach (var r in Roots) if (r != Prefabs) r.SetActive(true);
            StartServer();
            Engine.Step();
            Engine.SendApplicationMessage("OnApplicationFocus", true);
        }

        static Component Panel(Type t, string name) { var c = Place(t, Canvas.transform, name, 0); panels.Add(c); return c; }

        // A panel field: the class the table names, else the panel class named like the field (e.g. GameInfoHandler).
        static Type PanelType(Type ft, string field) {
            if (!ft.IsAbstract) return ft;
            if (!PanelFor.TryGetValue(field, out var name)) name = field;
            return AllTypes.Where(x => x.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && ft.IsAssignableFrom(x) && !x.IsAbstract)
                .OrderBy(x => x.Namespace == "TorriVik.JalmeLin" ? 0 : 1).FirstOrDefault();
        }

        // The concrete class for an abstract library field type: a known pair, else the first concrete subclass.
        static Type Concrete(Type ft) {
            if (!ft.IsAbstract && !ft.IsInterface) return ft;
            if (ConcreteFor.TryGetValue(ft.Name, out var name)) return T(name);
            return AllTypes.FirstOrDefault(x => ft.IsAssignableFrom(x) && !x.IsAbstract && !x.IsGenericTypeDefinition && IsProject(x) == IsProject(ft));
        }

        static void MakePools() {
            Component pool = Get(T("PoolManager"));
            FieldInfo items = pool != null ? pool.GetType().GetField("itemsToPool") : null;
            if (items == null || !items.FieldType.IsGenericType || T("PoolObjects") == null) return;
            var list = (IList)(items.GetValue(pool) ?? Activator.CreateInstance(items.FieldType));
            foreach (var p in Pools) {
                var go = Child(p.Key, Prefabs.transform);
                var item = Activator.CreateInstance(items.FieldType.GetGenericArguments()[0]);
                Set(item, "itemName", p.Key);
                Set(item, "objectToPool", Add(go, T("PoolObjects")));
                Set(item, "poolAmount", p.Key == "CardDesign" ? 20 : 4);
                Set(item, "parentHolder", PoolHolder.transform);
                Add(go, T(p.Value));
                foreach (var c in go.GetComponents<Component>().Where(c => !(c is Transform))) { prefabParts.Add(c); Queue(c, 1); }
                list.Add(item);
            }
            items.SetValue(pool, list);
            Set(pool, "parentGameObject", PoolHolder.transform);
        }
        // The fields a scene would have serialized: public or [SerializeField], not static, readonly, [NonSerialized] or hidden.
        static IEnumerable<FieldInfo> Fields(Type type) {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    var attrs = f.GetCustomAttributes(true).Select(a => a.GetType().Name).ToList();
                    if (f.IsInitOnly || attrs.Contains("NonSerializedAttribute") || attrs.Contains("HideInInspector") || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (f.IsPublic || attrs.Contains("SerializeField")) yield return f;
                }
        }

        static void Wire(object target, int depth) {
            var comp = target as Component;
            bool lib = !IsProject(target.GetType());
            foreach (var f in Fields(target.GetType())) {
                try {
                    object v = f.GetValue(target);
                    Type ft = f.FieldType;
                    if (typeof(Object).IsAssignableFrom(ft)) { if (!(v as Object)) f.SetValue(target, Make(ft, comp, f, depth, lib, f.Name, false)); }
                    else if (ft.IsArray || (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)))
                        f.SetValue(target, Collection(ft, v, comp, f, depth, lib));
                    else if (ft == typeof(string)) { if (v == null) f.SetValue(target, ""); }
                    // Unity makes every [Serializable] field's object (and UnityEvents); it is never null in a scene.
                    else if (v == null && ft.IsClass && !ft.IsAbstract && ft.GetConstructor(Type.EmptyTypes) != null
                        && (ft.IsDefined(typeof(SerializableAttribute), false) || (ft.Namespace ?? "").StartsWith("UnityEngine.Events")))
                        f.SetValue(target, Activator.CreateInstance(ft));
                }
                catch (Exception e) { Console.WriteLine("host: could not wire " + target.GetType().Name + "." + f.Name + ": " + e.Message); }
            }
        }

        static object Collection(Type ft, object v, Component owner, FieldInfo f, int depth, bool lib) {
            Type et = ft.IsArray ? ft.GetElementType() : ft.GetGenericArguments()[0];
            string size = owner == null || lib ? null : Lookup(Sizes, owner.GetType(), f);
            string[] numbers = size != null && size.Contains(",") ? size.Split(',') : null;
            int n = numbers != null ? numbers.Length : size != null ? int.Parse(size) : 0;
            if (v != null && (n == 0 || ((ICollection)v).Count > 0)) return v;
            var items = new List<object>();
            for (int i = 0; i < n; i++)
                items.Add(numbers != null ? Convert.ChangeType(double.Parse(numbers[i], System.Globalization.CultureInfo.InvariantCulture), et)
                    : typeof(Object).IsAssignableFrom(et) ? Make(et, owner, f, depth, lib, f.Name + i, true)
                    : et.Name == "Color" ? Activator.CreateInstance(et, 1f, 1f, 1f, 1f)
                    : et.IsValueType ? Activator.CreateInstance(et) : et == typeof(string) ? ""
                    : et.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(et) : null);
            var list = (IList)(ft.IsArray ? Array.CreateInstance(et, n) : Activator.CreateInstance(ft));
            for (int i = 0; i < n; i++) if (ft.IsArray) list[i] = items[i]; else list.Add(items[i]);
            return list;
        }

        // A value for an unset reference field, as the scene would have assigned it.
        static object Make(Type ft, Component owner, FieldInfo f, int depth, bool lib, string name, bool element) {
            if (owner == null || RunTimeFields.Contains(f.DeclaringType.Name + "." + f.Name)) return null;
            string parts = Lookup(Parts, owner.GetType(), f);
            Type pt = parts == null ? null : T(parts.Split(',', '/')[0]);
            if (!element && (PrefabFields.Any(p => p == owner.GetType().Name + "." + f.Name) || (!lib && f.Name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0))) {
                var go = Child(owner.GetType().Name + "." + f.Name, Prefabs.transform);
                if (parts != null) foreach (var n in parts.Split(',')) Add(go, n);
                Component main = typeof(Component).IsAssignableFrom(ft) ? Add(go, Concrete(ft)) : null;
                foreach (var c in go.GetComponents<Component>().Where(c => !(c is Transform))) { prefabParts.Add(c); Queue(c, depth + 1); }
                return ft == typeof(GameObject) ? go : typeof(Transform).IsAssignableFrom(ft) ? go.transform : (object)main;
            }
            if (depth >= MaxDepth || (lib && libMade.Contains(owner))) return null;
            bool inPrefab = InPrefab(owner);
            if (pt != null && IsPanel(pt) && one.ContainsKey(pt) && !inPrefab)
                return ft == typeof(GameObject) ? one[pt].gameObject : typeof(Transform).IsAssignableFrom(ft) ? one[pt].transform : (object)one[pt];
            bool plain = ft == typeof(GameObject) || typeof(Transform).IsAssignableFrom(ft);
            Type ct = plain ? null : IsPanel(ft) ? PanelType(ft, name) : Concrete(ft);
            if (ct == null && !plain) return null;
            if (ct != null && OnSelfFields.Contains(f.DeclaringType.Name + "." + f.Name)) return owner.GetComponent(ct) ?? Add(owner.gameObject, ct);
            if (ct != null && !typeof(Component).IsAssignableFrom(ct)) return Asset(ct, name, lib);
            if (ct != null && IsProject(ct)) {
                // A prefab refers only to its own parts; the code links it to other objects when it makes a copy.
                if (inPrefab) { var r = owner.transform; while (r.parent != Prefabs.transform) r = r.parent; return r.GetComponentInChildren(ct, true); }
                if (SingletonLike(ct) && !element && one.TryGetValue(ct, out var existing)) return existing;
                if (ct.Name == "PlayerManager" || ct.Name == "BotBehaviour" || (SingletonLike(ct) && Is(ct, "NetworkBehaviour"))) return null;   // spawned at run time
            }
            else if (ct != null) {
                // Library parts: the match and transport (and a control's own graphic) sit on the same object; other networking is made at run time.
                if (ct.Name == "NetworkMatch" || Is(ct, "Transport")) return owner.GetComponent(ct) ?? Add(owner.gameObject, ct);
                if (ct.Namespace == "Mirror" || (lib && ct.Name == "ToggleGroup")) return null;
                if (lib && owner.GetComponent(ct) != null) return owner.GetComponent(ct);
            }
            var child = Child(name, BesideFields.Contains(f.DeclaringType.Name + "." + f.Name) ? owner.transform.parent : owner.transform);
            if (parts != null) foreach (var n in parts.Split(',')) Add(child, n);
            if (lib) libMade.Add(child);
            if (ct == null) { QueueAll(child.transform, depth + 1); return ft == typeof(GameObject) ? (object)child : child.transform; }
            var made = Add(child, ct);
            if (made != null && SingletonLike(ct) && !one.ContainsKey(ct)) one[ct] = made;
            if (lib) libMade.Add(made);
            QueueAll(made, depth + 1);
            return made;
        }

        // Sprites, clips, materials and fonts: blank placeholders (library fields keep their own).
        static object Asset(Type t, string name, bool lib) {
            try { return lib || t.IsAbstract ? null : Named((Object)(Is(t, "ScriptableObject") ? t.GetMethod("CreateInstance", new[] { typeof(Type) }).Invoke(null, new object[] { t }) : Activator.CreateInstance(t, true)), name); }
            catch (Exception) { return null; }
        }

        static Object Named(Object o, string name) { o.name = name; return o; }
        static object Field(object target, string field) => target?.GetType().GetField(field)?.GetValue(target);

        static void Set(object target, string field, object value) {
            var f = target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            if (f != null && (value == null || f.FieldType.IsInstanceOfType(value))) f.SetValue(target, value);
        }

        // Scene data no generic rule can guess: the seat map, one sound per Audio value, the networked prefabs, the event system.
        static void AfterWire() {
            // A seat's status badge holds its icon as its first child (PlayerUI.InitUI sets GetChild(0)'s sprite); the first seat
            // is the local player's (playerUiPosition puts "mine" at slot 0), whose cards go to the hand (isMine).
            foreach (var ui in T("PlayerUI") == null ? new Component[0] : FindAll(T("PlayerUI")))
                if (Field(ui, "playerstatus") is Component badge && badge && badge.transform.childCount == 0) Add(Child("icon", badge.transform), T("UnityEngine.UI.Image"));
            if (Field(Get(T("GameHUD")), "playerUIDetails") is IList seats && seats.Count > 0 && seats[0] != null) Set(seats[0], "isMine", true);
            // The hand's dummy cards for the deal animation: one per slot of a hand with a drawn card (cardCount + 1).
            Component hand = Get(T("HandCardManager")), gc = Get(T("TorriVik.JalmeLin.GameController"));
            if (hand != null && gc != null && Field(hand, "dummyGrpForAnimGo") is GameObject dummies && dummies.transform.childCount == 0)
                for (int i = 0; i <= (int)Field(gc, "cardCount"); i++) Add(Place(T("CardDesign"), dummies.transform, "dummyCard" + i, 1).gameObject, T("UnityEngine.CanvasGroup"));
            Type gmt = T("TorriVik.JalmeLin.GameManager");
            foreach (var gm in gmt == null ? new Component[0] : FindAll(gmt).Concat(prefabParts.Where(c => gmt.IsInstanceOfType(c)))) {
                var f = gm.GetType().GetField("playerUiPosition");
                Type et = f != null && f.FieldType.IsArray ? f.FieldType.GetElementType() : null;
                if (et == null || et.GetField("playerIndex") == null) continue;
                var arr = Array.CreateInstance(et, 6);
                // Seen from seat `mine`, seat `target` shows at slot (target - mine) mod 6: the local player at slot 0, the others round the table.
                for (int mine = 0; mine < 6; mine++) {
                    object d = Activator.CreateInstance(et);
                    et.GetField("playerIndex").SetValue(d, Enumerable.Range(0, 6).Select(target => (target - mine + 6) % 6).ToArray());
                    arr.SetValue(d, mine);
                }
                f.SetValue(gm, arr);
            }
            Component audio = Get(T("AudioManager"));
            var al = audio != null ? audio.GetType().GetField("audioList") : null;
            Type at = al != null && al.FieldType.IsGenericType ? al.FieldType.GetGenericArguments()[0] : null;
            if (at != null && at.GetField("audioType") != null && at.GetField("audioType").FieldType.IsEnum && T("UnityEngine.AudioSource") != null) {
                var list = (IList)Activator.CreateInstance(al.FieldType);
                foreach (var v in Enum.GetValues(at.GetField("audioType").FieldType)) {
                    var go = Child("Audio_" + v, audio.transform);
                    go.SetActive(false);
                    object d = Activator.CreateInstance(at);
                    at.GetField("audio").SetValue(d, go.AddComponent(T("UnityEngine.AudioSource")));
                    at.GetField("audioType").SetValue(d, v);
                    list.Add(d);
                }
                al.SetValue(audio, list);
            }
            Component nm = Get(T("Mirror.NetworkManager"));
            if (nm != null && nm.GetType().GetField("spawnPrefabs")?.GetValue(nm) is IList spawn)
                foreach (Transform t in Prefabs.transform)
                    if (T("Mirror.NetworkIdentity") != null && t.GetComponent(T("Mirror.NetworkIdentity")) != null) spawn.Add(t.gameObject);
            var cur = T("UnityEngine.EventSystems.EventSystem")?.GetProperty("current", BindingFlags.Static | BindingFlags.Public);
            if (cur != null && cur.CanWrite && cur.GetValue(null) == null) cur.SetValue(null, Get(cur.DeclaringType));
        }

        // The skins' helpers' scene data: the carousels' snap points, cards and value labels, the wallet's header tabs, the
        // mode panels, toggle groups, and the listeners their controls called in the scene; then their new parts are wired.
        static void HelperData() {
            foreach (Component s in FindAll(T("ScrollSnapping")).ToList().Where(s => s)) {
                string at = s.name + "/" + s.transform.parent.name;
                bool value = Field(s, "Type").ToString() == "Value", pool = at.Contains("Pool") || at.Contains("Deal");
                foreach (var f in value ? new[] { "PointValues", "PoolValues", "DealValues" } : new string[0]) {   // only Selection and Option carousels hold the value lists
                    if (Field(s, f) is GameObject g) Object.DestroyImmediate(g);
                    Set(s, f, null);
                }
                Set(s, "SnapPoints", new List<float> { 0f, 1f / 3, 2f / 3, 1f });
                if (value && pool && Field(s, "PointPrice") is Component price) { Object.DestroyImmediate(price.gameObject); Set(s, "PointPrice", null); }   // a buy-in has no point price
                var values = new List<Transform>();
                var cards = (IList)Activator.CreateInstance(s.GetType().GetField("SelectionCardsData").FieldType);
                for (int i = 0; i < 4; i++) {
                    if (value) { var label = Child("Value" + i, s.transform); values.Add(label.transform); label.AddComponent<TMPro.TextMeshProUGUI>().text = (pool ? new[] { "80", "160", "400", "800" } : new[] { "1", "2", "5", "10" })[i]; continue; }
                    object card = Fill(cards.GetType().GetGenericArguments()[0], s, "Card" + i);
                    Set(card, "Type", Enum.ToObject(card.GetType().GetField("Type").FieldType, i));   // Practice, Point, Pool, Deal
                    ((TMPro.TMP_Text)Field(card, "GameOption")).text = Field(card, "Type").ToString();
                    var cardObject = ((Transform)Field(card, "Card")).gameObject;
                    var control = cardObject.AddComponent(T("GameModeControl"));   // the card's button: focus, else play its mode
                    ((UnityEngine.UI.Button)Add(cardObject, typeof(UnityEngine.UI.Button))).onClick.AddListener(() => control.GetType().GetMethod("ButtonStateCheck").Invoke(control, null));
                    Set(control, "ButtonIndex", i);
                    Set(control, new[] { "PracticeController", "PointController", "PoolController", "DealController" }[i],
                        Get(new[] { "GameModeSelection", "PointRummySelectionHandler", "PoolRummySelectionHandler", "DealRummySelectionHandler" }[i]));
                    cards.Add(card);
                }
                Set(s, "Values", values);
                Set(s, "SelectionCardsData", cards);
                foreach (var f in value ? new string[0] : new[] { "OtherOptions", "PoolOptions" })
                    if (Field(s, f) is Transform options) Add(Child("Option", options), typeof(UnityEngine.UI.Toggle));
            }
            // walletShieldRummy's header tabs in the order its ResetPanels names: deposit, bank, withdraw, history.
            if (Get("walletShieldRummy") is Component wallet) {
                var tabs = (IList)Activator.CreateInstance(wallet.GetType().GetField("HeaderToggleData").FieldType);
                foreach (var p in new[] { "DepositHandeler", "BankHandeler", "WithdrawHandeler", "TransacHistoryPanelHandlerRG" }) {
                    object tab = Fill(tabs.GetType().GetGenericArguments()[0], wallet, p + "Tab");
                    Set(tab, "wallletPanel", Get(p));
                    var toggle = (UnityEngine.UI.Toggle)Field(tab, "headerToggle");
                    Set(toggle.gameObject.AddComponent(T("ToggleBGManager")), "ToggleBG", toggle.GetComponent<UnityEngine.UI.Image>());
                    Set(toggle.gameObject.AddComponent(T("ToggleTextManager")), "ToggleText", toggle.GetComponentInChildren<TMPro.TMP_Text>(true));
                    Listen(toggle, "ToggleBGManager.ToggleState ToggleTextManager.ToggleState");
                    tabs.Add(tab);
                }
                Set(wallet, "HeaderToggleData", tabs);
            }
            if (Get("ScrollbarSnappingManager") is Component modes)
                foreach (var f in new[] { "PointPanelData", "PoolPanelData", "DealPanelData" }) Set(modes, f, Fill(modes.GetType().GetField(f).FieldType, modes, f));
            if (Get("MainMenuHandler") is Component menu)   // the cash and chip counters that the cash and practice toggles fade
                foreach (var f in new[] { "CashCounter", "ChipCounter" }) Set(menu, f, Fill(menu.GetType().GetField(f).FieldType, menu, f));
            // Toggle groups: the owner's own group field, else a new group (the player count, the pool size, the mode, cash or practice).
            foreach (var g in Pairs(null, "Toggle_RummyKnight.toggroup:Deposit,Withdraw,TransactionHistory SoftRummyTabsHandler.val:Deposit,Withdraw,History " +
                    "GameTypeSelectionClubRummy.playerCountGroup:PlayersCount GameTypeSelectionClubRummy.PoolRummyModeGroup:PoolRummyMode " +
                    "PoolRummySelectionHandler.players:twoPlayerSelectionToggle,sixPlayerSelectionToggle PoolRummySelectionHandler.pool:miniPoolSelectionToggle,largePoolSelectionToggle " +
                    "PointRummySelectionHandler.players:twoPlayerSelectionToggle,sixPlayerSelectionToggle DealRummySelectionHandler.players:twoDealSelectionToggle,sixDealSelectionToggle " +
                    "GameModeSelection.players:twoPlayerSelectionToggle,sixPlayerSelectionToggle GameModeSelection.modes:pointRummyToggle,dealRummyToggle,poolRummyToggle " +
                    "MainMenuHandler.cash:CashToggle,PracticeToggle")) {
                var owner = Get(g.Key.Split('.')[0]);
                var group = Field(owner, g.Key.Split('.')[1]) as UnityEngine.UI.ToggleGroup ?? Child(g.Key.Split('.')[1], owner.transform).AddComponent<UnityEngine.UI.ToggleGroup>();
                foreach (var f in g.Value.Split(','))
                    foreach (var toggle in Field(owner, f) is Array a ? a.Cast<UnityEngine.UI.Toggle>() : new[] { (UnityEngine.UI.Toggle)Field(owner, f) })
                        toggle.group = group;
            }
            // The stake sliders step through the four stakes (slider value n reads the n-th); then the handlers' listeners.
            foreach (var f in new[] { "GameModeSelection.amountSelectorSlider", "PointRummySelectionHandler.pointRummySlider", "PoolRummySelectionHandler.poolRummySlider", "DealRummySelectionHandler.dealRummySlider" })
                if (Field(Get(f.Split('.')[0]), f.Split('.')[1]) is UnityEngine.UI.Slider slider) { slider.wholeNumbers = true; slider.maxValue = 4; slider.minValue = 1; }
            foreach (var h in Handlers.Where(h => T(h.Key.Split('.')[0]) != null))
                foreach (var owner in FindAll(T(h.Key.Split('.')[0])).ToList()) {
                    var at = System.Text.RegularExpressions.Regex.Match(h.Key.Split('.')[1], @"^(\w+)(?:\[(\d+)\])?$");
                    object value = owner.GetType().GetField(at.Groups[1].Value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.GetValue(owner);
                    var controls = value is IList l ? l : new[] { value };
                    for (int i = 0; i < controls.Count; i++)
                        if (!at.Groups[2].Success || i == int.Parse(at.Groups[2].Value)) Handle(owner, controls[i] as Component, owner.GetType().GetMethod(h.Value.Split('=')[0]), i, h.Value.Split('=').Skip(1).FirstOrDefault());
                }
            // The input fields' helpers read the field they sit on and follow its typing.
            foreach (var h in FindAll(T("HighlightCheck")).Concat(FindAll(T("InputFieldSpriteManager"))))
                Set(h, h.GetType().GetField("TextInput") != null ? "TextInput" : "MyInputField", h.GetComponent<TMPro.TMP_InputField>());
            foreach (var field in new[] { "LoginHandler.emailFieldRegister", "LoginHandler.mobileFieldRegister", "OTPPanel.register_OtpValEnterField" })
                if (Field(Get(field.Split('.')[0]), field.Split('.')[1]) is Component c)
                    Listen(c, "InputFieldHandler.MailIDErrorCheck InputFieldSpriteManager.CheckMobileNo OTPLengthManager.OnOTPValueChange");
            if (Get("SoftRummyTabsHandler") is Component sheet) { Set(sheet, "Bank", Get("BankTabSoftRummy")); Set(sheet.GetComponent(T("SwipeDetector")), "discard", null); sheet.gameObject.SetActive(false); }
            if (Get("TouchDetection") is Component touch) Set(touch, "canvas", Canvas.GetComponent<Canvas>());
            // The confirm dialog's title pictures from the sprite atlas, one for each header word its code looks for.
            if (Get("AlertDialogPopupAction") is Component dialog && Field(dialog, "SpriteData") is IList titles)
                foreach (var word in new[] { "alert", "exit", "logout", "previous" }) {
                    object title = Fill(titles.GetType().GetGenericArguments()[0], dialog, word);
                    Set(title, "SpriteName", word);
                    titles.Add(title);
                }
            // Each selection panel holds an amount slider of its own (the one whose Awake runs last is AmountSelectionSlider.Instance).
            foreach (var sel in new[] { "PointRummySelectionHandler", "PoolRummySelectionHandler", "DealRummySelectionHandler" }.Select(Get).Where(c => c))
                if (Field(sel, "AmountSelection") is Component slider && !slider.transform.IsChildOf(sel.transform)) {
                    var own = Add(Child("AmountSelection", sel.transform), slider.GetType());
                    Set(sel, "AmountSelection", own);
                    Queue(own, 1);
                }
            // The sci-fi wallet's KYC-and-bank strip sits in the wallet page, which its buttons hide (transform.parent's UIHandler).
            if (Get("SubPanelSciFi") is Component strip && Get("WalletHandeler") is Component walletPage) strip.transform.SetParent(walletPage.transform, false);
            while (toWire.Count > 0) { var w = toWire.Dequeue(); Wire(w.Key, w.Value); }
        }

        // A [Serializable] data object whose scene references each get a child of the owner holding that part (panels are set by the caller).
        static object Fill(Type type, Component owner, string name) {
            object data = Activator.CreateInstance(type);
            foreach (var f in type.GetFields().Where(f => typeof(Object).IsAssignableFrom(f.FieldType) && !IsPanel(f.FieldType))) {
                var go = Child(name + "." + f.Name, owner.transform);
                f.SetValue(data, typeof(Transform).IsAssignableFrom(f.FieldType) ? go.transform : f.FieldType == typeof(GameObject) ? go : (object)Add(go, Concrete(f.FieldType)));
            }
            return data;
        }

        // The scene's listeners on a control's onValueChanged: each "Helper.Method" whose helper sits on the control's object
        // (a method taking the control gets the control, else the new value).
        static void Listen(Component control, string methods) {
            foreach (var hm in methods.Split(' ')) {
                var helper = T(hm.Split('.')[0]) == null ? null : control.GetComponent(T(hm.Split('.')[0]));
                var m = helper?.GetType().GetMethod(hm.Split('.')[1]);
                if (m == null) continue;
                Func<object, object> arg = v => m.GetParameters()[0].ParameterType.IsInstanceOfType(control) ? control : v;
                if (control is UnityEngine.UI.Toggle t) t.onValueChanged.AddListener(v => m.Invoke(helper, new[] { arg(v) }));
                else if (control is TMPro.TMP_InputField i) i.onValueChanged.AddListener(v => m.Invoke(helper, new[] { arg(v) }));
            }
        }

        // A control's listener calling its owner's method: with no argument, the fixed one, the element's index (an int parameter),
        // the control, or the new value.
        static void Handle(Component owner, Component control, MethodInfo m, int index, string fixedArg) {
            if (!control || m == null) return;
            var p = m.GetParameters();
            Action<object> call = v => m.Invoke(owner, p.Length == 0 ? new object[0] : new[] { fixedArg != null ? Convert.ChangeType(fixedArg, p[0].ParameterType)
                : p[0].ParameterType == typeof(int) ? index : p[0].ParameterType.IsInstanceOfType(control) ? control : v });
            if (control is UnityEngine.UI.Button b) b.onClick.AddListener(() => call(null));
            else if (control is UnityEngine.UI.Toggle t) t.onValueChanged.AddListener(v => call(v));
            else if (control is UnityEngine.UI.Slider s) s.onValueChanged.AddListener(v => call(v));
            else if (control is TMPro.TMP_InputField i) i.onEndEdit.AddListener(v => call(v));
        }

        // Unity runs `await` continuations on the main thread between frames: here they join the frame loop's queue.
        // Unity's frames take real time, so a Task.Delay the game awaits ends within as many frames as its seconds:
        // for a few seconds after an async method of the game starts, while it is in flight, each frame here takes its game
        // time in real time too (the game's delays are of a second or two; a method that polls without end is not paced).
        sealed class FrameContext : SynchronizationContext {
            const float PacedSeconds = 3f;
            static int inFlight;
            static float startedAt;
            static FrameContext live;
            public FrameContext() { live = this; inFlight = 0; startedAt = -PacedSeconds; Engine.OnFrame -= Pace; Engine.OnFrame += Pace; }
            public override void Post(SendOrPostCallback d, object state) { if (live == this) Engine.Post(() => d(state)); }
            public override SynchronizationContext CreateCopy() => this;
            public override void OperationStarted() { Interlocked.Increment(ref inFlight); startedAt = Time.time; }
            public override void OperationCompleted() { if (Interlocked.Decrement(ref inFlight) < 0) Interlocked.Exchange(ref inFlight, 0); }   // one of a scene before
            static void Pace() {
                if (Volatile.Read(ref inFlight) > 0 && Time.time - startedAt < PacedSeconds) Thread.Sleep((int)Math.Ceiling(Engine.FrameStep * 1000));
            }
        }

        // Host mode in one process: the server half runs here; the game's own code starts the client when it joins a table.
        static void StartServer() {
            Component nm = Get(T("Mirror.NetworkManager"));
            var start = nm != null ? nm.GetType().GetMethod("StartServer", Type.EmptyTypes) : null;
            if (start == null) return;
            try { start.Invoke(nm, null); Console.WriteLine("host: server started"); }
            catch (TargetInvocationException e) { Console.WriteLine("host: StartServer failed: " + e.InnerException?.Message); }
        }
    }
}
