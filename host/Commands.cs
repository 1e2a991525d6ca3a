// The user's hand on the running scene: one action a line (click, type, call, wait, show, quit), as a player's taps would be.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Host {
    /// <summary>
    /// Each action line goes through Execute, which splits it into words and runs one verb. Paths
    /// become objects through TypeOf, SceneObject and Member. Click, Type and Call then run
    /// SettleSeconds of game time through Settle, so the next action sees the results.
    /// </summary>
    public static class Commands {
        /// <summary>Game time run after each action so that callbacks and short animations land.</summary>
        public static float SettleSeconds = 1f;
        /// <summary>
        /// Non-public is included so Member can read private serialized fields. Instance only, so
        /// static members are never found along a path.
        /// </summary>
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        const string Usage = "? click Type.field[.field…] | type Type.field text | call Type.Method [args] | wait seconds | show | quit";

        /// <summary>Runs one action line, echoed as "> line"; false when the program should end (quit, or the game quit).</summary>
        public static bool Execute(string line) {
            // Null becomes empty. Blank lines and lines starting with # are skipped without an
            // echo and keep the program running.
            line = (line ?? "").Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            Console.WriteLine("> " + line);
            // A double-quoted run becomes one word without its quotes; otherwise words split on
            // whitespace. Example: call X.Set "a b" 2 gives [call, X.Set, a b, 2].
            var words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Cast<Match>().Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToList();
            try {
                // After the empty-line check, the trimmed line always yields at least one word, so
                // words[0] exists.
                string verb = words[0].ToLowerInvariant();
                if (verb == "quit" || verb == "exit") return false;
                if (verb == "show") Show();
                else if (verb == "wait") Engine.Run(words.Count > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : SettleSeconds);
                else if (words.Count < 2) Console.WriteLine(Usage);
                else if (verb == "click") { Click(Resolve(words[1])); Settle(); }
                else if (verb == "type") { Type(Resolve(words[1]), string.Join(" ", words.Skip(2))); Settle(); }
                else if (verb == "call") { Call(words[1], words.Skip(2).ToList()); Settle(); }
                else Console.WriteLine(Usage);
            }
            catch (Exception e) {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                // Takes the first stack frame whose text lacks " System.", which usually points
                // into game code. ArgumentExceptions, this class's own errors, are printed without
                // it.
                string at = (e.StackTrace ?? "").Split('\n').Select(s => s.Trim()).FirstOrDefault(s => !s.Contains(" System.")) ?? "";
                Console.WriteLine("! " + e.GetType().Name + ": " + e.Message + (e is ArgumentException ? "" : " " + at));
            }
            if (Engine.QuitRequested) Console.WriteLine("(the game quit)");
            // A quit raised by the game during any action ends the input loop, even though the
            // action itself succeeded.
            return !Engine.QuitRequested;
        }

        public static void Settle() => Engine.Run(SettleSeconds);

        // "Type.field.field[2]": the longest prefix naming a type (short or full name), then the path after it.
        static Type TypeOf(string path, out string[] rest) {
            // Tries the longest prefix first. Example: "TorriVik.Demo.Demo.gameObject" fails on
            // all four parts, then matches "TorriVik.Demo.Demo" on three, with rest
            // ["gameObject"].
            var parts = path.Split('.');
            for (int i = parts.Length; i >= 1; i--) {
                Type t = Scene.T(string.Join(".", parts.Take(i)));
                if (t != null) { rest = parts.Skip(i).ToArray(); return t; }
            }
            throw new ArgumentException("no type in " + path);
        }

        static object SceneObject(Type t) => (object)Scene.Get(t) ?? throw new ArgumentException("no " + t.Name + " in the scene");

        /// <summary>Follows Type.field[.field…] from the scene's object of Type; [n] indexes arrays and lists (and a scene object's
        /// children), a child's name finds a child.</summary>
        public static object Resolve(string path) {
            object cur = SceneObject(TypeOf(path, out var rest));
            foreach (var part in rest) {
                // "Options[2]" splits into the name Options and the index 2.
                var m = Regex.Match(part, @"^(\w+)(?:\[(\d+)\])?$");
                object next = Member(cur, m.Groups[1].Value);
                // Arrays and lists are indexed as IList; anything else indexes the children of its
                // object. An index out of range throws.
                if (m.Groups[2].Success) next = next is IList list ? list[int.Parse(m.Groups[2].Value)] : ObjectOf(next).transform.GetChild(int.Parse(m.Groups[2].Value)).gameObject;
                // !uo also rejects destroyed Unity objects that are not reference-null.
                if (next == null || (next is UnityEngine.Object uo && !uo)) throw new ArgumentException(part + " is not set");
                cur = next;
            }
            return cur;
        }

        static object Member(object o, string name) {
            // Each class is searched with DeclaredOnly while walking up the bases, because private
            // fields of a base class are not returned for a derived type. At each level a field
            // wins over a property, and indexers are skipped.
            for (Type t = o.GetType(); t != null; t = t.BaseType) {
                var f = t.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(o);
                var p = t.GetProperty(name, Any | BindingFlags.DeclaredOnly);
                if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(o);
            }
            // If no member matches, the name is looked up as a direct child of the object's
            // transform. Non-scene objects yield null and throw.
            return ObjectOf(o)?.transform.Find(name)?.gameObject ?? throw new ArgumentException(o.GetType().Name + " has no " + name);
        }

        static GameObject ObjectOf(object o) => o as GameObject ?? (o as Component)?.gameObject;

        // A tap: pointer down, up and click on the object's handlers (Button and Toggle act on click); else a drop on a drop target.
        static void Click(object target) {
            GameObject go = ObjectOf(target);
            if (go == null) throw new ArgumentException("not a scene object");
            // Hidden objects are still clicked; only a note is printed.
            if (!go.activeInHierarchy) Console.WriteLine("(" + go.name + " is hidden: a player could not tap it)");
            Type ped = Scene.T("UnityEngine.EventSystems.PointerEventData");
            // If the event-system type is absent, data stays null and handlers receive null.
            object data = ped == null ? null : Activator.CreateInstance(ped, new object[] { Scene.Get("UnityEngine.EventSystems.EventSystem") });
            ped?.GetProperty("pointerPress")?.SetValue(data, go);
            // ToList sends all three events, in down, up, click order, before checking whether any
            // was handled.
            bool handled = new[] { "IPointerDownHandler", "IPointerUpHandler", "IPointerClickHandler" }.Select(i => Send(go, i, data)).ToList().Contains(true);
            if (!handled && !Send(go, "IDropHandler", data)) Console.WriteLine("(" + go.name + " has nothing that answers a tap)");
        }

        static bool Send(GameObject go, string iface, object data) {
            // Disabled Behaviours are skipped. Components that are not Behaviours are always
            // considered.
            var handlers = go.GetComponents<Component>().Where(c => !(c is Behaviour b && !b.enabled) && c.GetType().GetInterface(iface) != null).ToList();
            // Each of these handler interfaces declares a single method, so index 0 is it.
            foreach (var c in handlers) c.GetType().GetInterface(iface).GetMethods()[0].Invoke(c, new[] { data });
            return handlers.Count > 0;
        }

        // Typing into an input field: the stand-in's TypeText (characters through the field's validator, then end of edit),
        // else the text set and onValueChanged/onEndEdit raised.
        static void Type(object target, string text) {
            // The target itself is used if it is a component with a text property. Otherwise the
            // first component on its object that has TypeText is used.
            object field = target is Component && target.GetType().GetProperty("text") != null ? target
                : ObjectOf(target)?.GetComponents<Component>().FirstOrDefault(c => c.GetType().GetMethod("TypeText") != null);
            var typeText = field?.GetType().GetMethod("TypeText", new[] { typeof(string) });
            // TypeText handles its own events, so nothing more is raised here.
            if (typeText != null) { typeText.Invoke(field, new object[] { text }); return; }
            var prop = field?.GetType().GetProperty("text");
            if (prop == null) throw new ArgumentException("not an input field");
            prop.SetValue(field, text);
            // Each event is raised once with the whole text, not once per character. An event
            // missing as both field and property is skipped.
            foreach (var ev in new[] { "onValueChanged", "onEndEdit" }) {
                object e = field.GetType().GetField(ev)?.GetValue(field) ?? field.GetType().GetProperty(ev)?.GetValue(field);
                e?.GetType().GetMethod("Invoke", new[] { typeof(string) })?.Invoke(e, new object[] { text });
            }
        }

        // A public method of the scene's object of a type (or of the object a path leads to), as a scene button would call it.
        static void Call(string path, List<string> args) {
            // Splits at the last dot. Example: "TorriVik.Demo.Demo.gameObject.SetActive" resolves
            // to that demo's GameObject, and the method becomes GameObject.SetActive.
            int dot = path.LastIndexOf('.');
            if (dot <= 0) throw new ArgumentException("use Type.Method");
            Type t = TypeOf(path.Substring(0, dot), out var rest);
            object target = rest.Length > 0 ? Resolve(path.Substring(0, dot)) : null;
            if (target != null) t = target.GetType();
            string name = path.Substring(dot + 1);
            // Matching is public and case-insensitive. Surplus parameters must be optional. An
            // exact-case match is tried first, then fewer parameters.
            var methods = t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => m.Name.Equals(name, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length >= args.Count
                    && m.GetParameters().Skip(args.Count).All(p => p.IsOptional))
                .OrderBy(m => m.Name == name ? 0 : 1).ThenBy(m => m.GetParameters().Length).ToList();
            if (methods.Count == 0) throw new ArgumentException(t.Name + " has no public method " + name + " taking " + args.Count + " argument(s)");
            Exception last = null;
            foreach (var m in methods) {
                object[] values;
                // If an argument fails to convert, the next overload is tried, and the last error
                // is reported if none fit.
                try { values = m.GetParameters().Select((p, i) => i < args.Count ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray(); }
                catch (Exception e) { last = e; continue; }
                // Static methods get null. Instance methods use the resolved target, or the
                // scene's object of t, which throws if there is none.
                target = m.IsStatic ? null : target ?? SceneObject(t);
                object result = m.Invoke(target, values);
                // An enumerator is started only on a MonoBehaviour target. Otherwise any non-void
                // result, enumerators included, is printed.
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);   // as a button's StartCoroutine would
                else if (m.ReturnType != typeof(void)) Console.WriteLine("= " + (result ?? "null"));
                return;
            }
            throw new ArgumentException("arguments don't fit " + name + ": " + last?.Message);
        }

        static object Convert(string s, Type t) {
            // "null" gives null for reference types except string, which receives the literal
            // text.
            if (t == typeof(string) || (s == "null" && !t.IsValueType)) return t == typeof(string) ? s : null;
            if (t.IsEnum) return Enum.Parse(t, s, true);
            // Only "1" or "true", in any case, gives true; any other text is false, without an
            // error.
            if (t == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
            if (t == typeof(DateTime)) return DateTime.Parse(s, CultureInfo.InvariantCulture);   // month/day/year, as the date picker answers
            // Example: "0.5" becomes a float 0.5 whatever the machine's culture.
            if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            // Any other type is read as a scene path. A component given where a GameObject is
            // wanted yields its object.
            object o = Resolve(s);
            return t.IsInstanceOfType(o) ? o : o is Component c && t == typeof(GameObject) ? c.gameObject : throw new ArgumentException(s + " is not a " + t.Name);
        }

        /// <summary>Prints the open panels (active UIHandler objects) and the texts showing on each: label texts, and [input] field texts.</summary>
        public static void Show() {
            // Distinct removes duplicates, since a base panel class and its subclass find the same
            // component.
            var open = Scene.AllTypes.Where(t => Scene.IsPanel(t) && !t.IsAbstract).SelectMany(Scene.FindAll)
                .Where(c => c.gameObject.activeInHierarchy).Distinct().ToList();
            if (open.Count == 0) Console.WriteLine("(no panel open)");
            foreach (var p in open) {
                Console.WriteLine("[" + p.gameObject.name + "] " + p.GetType().Name);
                Texts(p.transform, p.transform, p);
            }
        }

        static void Texts(Transform panel, Transform t, Component owner) {
            // Stops at objects that are themselves inactive and at nested panels, which are listed
            // under their own heading.
            if (!t.gameObject.activeSelf || t.GetComponents<Component>().Any(c => c != owner && Scene.IsPanel(c.GetType()))) return;
            foreach (var c in t.GetComponents<Component>()) {
                string kind = c.GetType().Name;
                bool input = c.GetType().GetMethod("TypeText") != null;
                // Input fields are recognized by a TypeText method, labels by three text type
                // names.
                if (!input && kind != "TextMeshProUGUI" && kind != "TextMeshPro" && kind != "Text") continue;
                string text = c.GetType().GetProperty("text")?.GetValue(c) as string;
                if (string.IsNullOrWhiteSpace(text)) continue;
                var names = new List<string>();
                // The path is relative to the panel; "." means the panel's own object.
                for (Transform x = t; x != null && x != panel; x = x.parent) names.Insert(0, x.gameObject.name);
                Console.WriteLine("  " + (names.Count == 0 ? "." : string.Join("/", names)) + ": " + (input ? "[" + text + "]" : text.Replace("\n", " / ")));
            }
            // Depth-first, in child order.
            foreach (Transform child in t) Texts(panel, child, owner);
        }
    }
}
