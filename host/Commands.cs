// The user's hand on the running scene: one action a line (click, type, call, wait, show, quit), as a player's taps would be.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host
{
    public static class Commands
    {
        /// <summary>Game time run after each action so that callbacks and short animations land.</summary>
        public static float SettleSeconds = 1f;
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Runs one action line; false when the program should end (quit, or the game asked to quit).</summary>
        public static bool Execute(string line)
        {
            line = (line ?? "").Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            Console.WriteLine("> " + line);
            var words = Split(line);
            string verb = words[0].ToLowerInvariant();
            try
            {
                switch (verb)
                {
                    case "quit": case "exit": return false;
                    case "wait": Engine.Run(words.Count > 1 ? float.Parse(words[1], CultureInfo.InvariantCulture) : SettleSeconds); break;
                    case "show": Show(); return !Engine.QuitRequested;
                    case "click": Click(Resolve(Arg(words, 1))); Settle(); break;
                    case "type": Type(Resolve(Arg(words, 1)), string.Join(" ", words.Skip(2))); Settle(); break;
                    case "call": Call(Arg(words, 1), words.Skip(2).ToList()); Settle(); break;
                    default: Console.WriteLine("? commands: click Type.field[.field...] | type Type.field text | call Type.Method [args] | wait seconds | show | quit"); break;
                }
            }
            catch (Exception e)
            {
                while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
                Console.WriteLine("! " + e.GetType().Name + ": " + e.Message);
            }
            if (Engine.QuitRequested) Console.WriteLine("(the game quit)");
            return !Engine.QuitRequested;
        }

        public static void Settle() { Engine.Run(SettleSeconds); }

        static string Arg(List<string> words, int i)
        {
            if (words.Count <= i) throw new ArgumentException("missing argument");
            return words[i];
        }

        // Words split on spaces; "quoted text" stays one word.
        static List<string> Split(string line)
        {
            var words = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char c in line)
            {
                if (c == '"') { quoted = !quoted; any = true; continue; }
                if (c == ' ' && !quoted) { if (any) words.Add(sb.ToString()); sb.Clear(); any = false; continue; }
                sb.Append(c);
                any = true;
            }
            if (any) words.Add(sb.ToString());
            return words;
        }

        // "Type.field.field[2]" → the type (short or full name) and the rest of the path.
        static Type TypeOf(string path, out string[] rest)
        {
            var parts = path.Split('.');
            for (int i = parts.Length; i >= 1; i--)
            {
                Type t = Scene.T(string.Join(".", parts.Take(i)));
                if (t != null) { rest = parts.Skip(i).ToArray(); return t; }
            }
            throw new ArgumentException("no type in " + path);
        }

        static object SceneObject(Type t)
        {
            var c = Scene.Get(t);
            if (c == null) throw new ArgumentException("no " + t.Name + " in the scene");
            return c;
        }

        /// <summary>Follows Type.field[.field…] from the scene's object of Type; [n] indexes arrays and lists.</summary>
        public static object Resolve(string path)
        {
            string[] rest;
            object cur = SceneObject(TypeOf(path, out rest));
            foreach (var part in rest)
            {
                string name = part;
                int index = -1, b = part.IndexOf('[');
                if (b > 0) { name = part.Substring(0, b); index = int.Parse(part.Substring(b + 1).TrimEnd(']')); }
                object next = Member(cur, name);
                if (index >= 0) next = ((IList)next)[index];
                if (next == null || (next is UnityEngine.Object uo && !uo)) throw new ArgumentException(part + " is not set");
                cur = next;
            }
            return cur;
        }

        static object Member(object o, string name)
        {
            for (System.Type t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, Any | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(o);
                var p = t.GetProperty(name, Any | BindingFlags.DeclaredOnly);
                if (p != null && p.GetIndexParameters().Length == 0) return p.GetValue(o);
            }
            if (o is Component c)
            {
                var child = c.transform.Find(name);
                if (child != null) return child.gameObject;
            }
            throw new ArgumentException(o.GetType().Name + " has no " + name);
        }

        static GameObject ObjectOf(object o) { return o is GameObject g ? g : (o as Component)?.gameObject; }

        // A tap: pointer down, up and click on the object's handlers (Button and Toggle act on click); a drop target gets a drop.
        static void Click(object target)
        {
            GameObject go = ObjectOf(target);
            if (go == null) throw new ArgumentException("not a scene object");
            if (!go.activeInHierarchy) Console.WriteLine("(" + go.name + " is hidden: a player could not tap it)");
            Type ped = Scene.T("UnityEngine.EventSystems.PointerEventData");
            object data = ped == null ? null : Activator.CreateInstance(ped, new object[] { null });
            if (data != null) ped.GetProperty("pointerPress")?.SetValue(data, go);
            bool handled = false;
            foreach (var step in new[] { "IPointerDownHandler", "IPointerUpHandler", "IPointerClickHandler" })
                handled |= Send(go, step, data);
            if (!handled) handled = Send(go, "IDropHandler", data);
            if (!handled) Console.WriteLine("(" + go.name + " has nothing that answers a tap)");
        }

        static bool Send(GameObject go, string iface, object data)
        {
            bool any = false;
            foreach (var c in go.GetComponents<Component>())
            {
                var it = c.GetType().GetInterfaces().FirstOrDefault(i => i.Name == iface);
                if (it == null || !(c as Behaviour ? ((Behaviour)c).enabled : true)) continue;
                it.GetMethods()[0].Invoke(c, new[] { data });
                any = true;
            }
            return any;
        }

        // Typing into an input field: the stand-in's TypeText (characters through the field's validator, then end-edit).
        static void Type(object target, string text)
        {
            GameObject go = ObjectOf(target);
            object field = target is Component ? target : null;
            if (go != null && (field == null || field.GetType().GetMethod("TypeText") == null))
                field = go.GetComponents<Component>().FirstOrDefault(c => c.GetType().GetMethod("TypeText") != null) ?? field;
            var typeText = field?.GetType().GetMethod("TypeText", new[] { typeof(string) });
            if (typeText != null) { typeText.Invoke(field, new object[] { text }); return; }
            var prop = field?.GetType().GetProperty("text");
            if (prop == null) throw new ArgumentException("not an input field");
            prop.SetValue(field, text);
            foreach (var ev in new[] { "onValueChanged", "onEndEdit" })
            {
                object e = Member(field, ev);
                e?.GetType().GetMethod("Invoke", new[] { typeof(string) })?.Invoke(e, new object[] { text });
            }
        }

        // A public method of the scene's object of a type, as a scene button would have been wired to it.
        static void Call(string path, List<string> args)
        {
            int dot = path.LastIndexOf('.');
            if (dot <= 0) throw new ArgumentException("use Type.Method");
            string[] rest;
            Type t = TypeOf(path.Substring(0, dot), out rest);
            string name = path.Substring(dot + 1);
            var methods = t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                .Where(m => string.Equals(m.Name, name, rest.Length == 0 ? StringComparison.Ordinal : StringComparison.Ordinal))
                .Where(m => m.GetParameters().Length >= args.Count && m.GetParameters().Skip(args.Count).All(p => p.IsOptional))
                .OrderBy(m => m.GetParameters().Length).ToList();
            if (methods.Count == 0)
                methods = t.GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
                    .Where(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length >= args.Count).ToList();
            if (methods.Count == 0) throw new ArgumentException(t.Name + " has no public method " + name + " taking " + args.Count + " argument(s)");
            Exception last = null;
            foreach (var m in methods)
            {
                object[] values;
                try { values = m.GetParameters().Select((p, i) => i < args.Count ? Convert(args[i], p.ParameterType) : p.DefaultValue).ToArray(); }
                catch (Exception e) { last = e; continue; }
                object target = m.IsStatic ? null : rest.Length > 0 ? Resolve(path.Substring(0, dot)) : SceneObject(t);
                object result = m.Invoke(target, values);
                if (result is IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
                else if (m.ReturnType != typeof(void)) Console.WriteLine("= " + (result ?? "null"));
                return;
            }
            throw new ArgumentException("arguments don't fit " + name + ": " + last?.Message);
        }

        static object Convert(string s, System.Type t)
        {
            if (t == typeof(string)) return s;
            if (t.IsEnum) return Enum.Parse(t, s, true);
            if (t == typeof(bool)) return s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase);
            if (t.IsPrimitive || t == typeof(decimal)) return System.Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
            if (s == "null") return null;
            if (typeof(UnityEngine.Object).IsAssignableFrom(t) || s.Contains(".")) return Resolve(s);
            throw new ArgumentException("can't make a " + t.Name + " from " + s);
        }

        /// <summary>The open panels (active UIHandler objects) and the texts that show on each.</summary>
        public static void Show()
        {
            var panels = Scene.AllTypes.Where(t => Scene.IsPanel(t) && !t.IsAbstract)
                .SelectMany(Scene.FindAll).Where(c => c.gameObject.activeInHierarchy).Distinct().ToList();
            if (panels.Count == 0) Console.WriteLine("(no panel open)");
            foreach (var p in panels)
            {
                Console.WriteLine("[" + p.gameObject.name + "] " + p.GetType().Name);
                Texts(p.transform, p.transform, p);
            }
        }

        static void Texts(Transform panel, Transform t, Component owner)
        {
            if (!t.gameObject.activeSelf) return;
            foreach (var c in t.GetComponents<Component>())
            {
                if (c != owner && Scene.IsPanel(c.GetType())) return;
                string kind = c.GetType().Name;
                if (kind != "TextMeshProUGUI" && kind != "TextMeshPro" && kind != "Text" && kind != "TMP_Text") continue;
                string text = c.GetType().GetProperty("text")?.GetValue(c) as string;
                if (!string.IsNullOrEmpty(text)) Console.WriteLine("  " + PathOf(panel, t) + ": " + text.Replace("\n", " / "));
            }
            foreach (Transform child in t) Texts(panel, child, owner);
        }

        static string PathOf(Transform panel, Transform t)
        {
            var names = new List<string>();
            for (; t != null && t != panel; t = t.parent) names.Insert(0, t.gameObject.name);
            return names.Count == 0 ? "." : string.Join("/", names);
        }
    }
}
