/*
 * Reads commands from standard input and drives one scene at a time. Start registers the scene
 * hooks and loads the first scene, and each line then goes to Run. Run renames the balls,
 * dispatches on the first word, prints any exception and lets the host finish the frame. Objects
 * are reached by name through Find. For click, reflection calls a public method or raises a
 * delegate field on the object's components, and Arg turns each following word into an argument;
 * show prints public fields through Format.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using BubbleShooter;

namespace Example
{
    /// <summary>
    /// Starts a scene on the stand-in engine and runs typed commands, one a line, until the input
    /// ends: list, show, click, type, mouse, key, wait, scene.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            // With no argument the Map scene is loaded; otherwise the first argument names the
            // scene as Scenes.Build spells it, e.g. GameBbl.
            Start(args.Length > 0 ? args[0] : "Map");
            string line;
            // ReadLine gives null once input ends, which is the only way the loop stops; a blank
            // line reaches Run and does nothing.
            while ((line = Console.ReadLine()) != null)
            {
                Run(line);
            }
        }

        public static void Start(string scene)
        {
            // Both hooks are set before the first load, so the scene loaded below is built by
            // Scenes.Build and has its editor cells renamed by Scenes.NameCells.
            Host.SceneBuilder = Scenes.Build;
            Host.SceneLoaded = Scenes.NameCells;
            // The null check leaves level data that is already set untouched.
            if (scene == "GameBbl" && GameHandler.CurrentLevelData == null)
            {
                // Started directly, the game plays level 1 as the map's Play would.
                GameHandler.CurrentLevel = 1;
                GameHandler.CurrentLevelData = SaveAndReadFromFile.ReadFile(1);
            }
            Load(scene);
        }

        static void Load(string scene)
        {
            // Each load is followed by one host frame before any command runs.
            Host.LoadScene(scene);
            Host.Frame();
        }

        public static void Run(string line)
        {
            // Words are split on spaces with empty entries dropped, so repeated spaces between
            // words are harmless; w[0] is the command and later words are its operands.
            string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0)
            {
                return;
            }
            // Balls are renamed before every command, not only after a load, so Ball_X_Y names
            // follow the cells the balls sit in when Find looks them up.
            Scenes.NameBalls();
            try
            {
                switch (w[0])
                {
                    case "list":
                        // Only objects active in the hierarchy are printed, in Host.Objects order;
                        // hidden prefabs and panels stay out of the list but Find can still reach
                        // them.
                        foreach (GameObject go in Host.Objects)
                        {
                            if (go.activeInHierarchy)
                            {
                                Console.WriteLine(go.name);
                            }
                        }
                        break;
                    // A command short of words throws IndexOutOfRangeException on w[1] or w[2],
                    // which the catch below prints instead of ending the loop.
                    case "show": Show(Find(w[1])); break;
                    case "click": Click(Find(w[1]), w[2], w); break;
                    // The text is everything after the object name, trimmed: for "type UserInput
                    // hello world", IndexOf finds UserInput at 5, 5 + 9 = 14, and the rest trims
                    // to "hello world".
                    case "type": Find(w[1]).GetComponent<InputField>().text = line.Trim().Substring(line.Trim().IndexOf(w[1]) + w[1].Length).Trim(); break;
                    case "mouse":
                        // Coordinates are parsed with the invariant culture and z is always 0. A
                        // fourth word queues a press: true for exactly down, false for any other
                        // word, e.g. mouse 500 800 up.
                        Input.mousePosition = new Vector3(Number(w[1]), Number(w[2]), 0);
                        if (w.Length > 3)
                        {
                            Input.presses.Enqueue(w[3] == "down");
                        }
                        break;
                    case "key":
                        // The key name must match a KeyCode member exactly; an unknown name throws
                        // and is printed by the catch.
                        KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1]);
                        if (w[2] == "down")
                        {
                            Input.keys.Add(key);
                        }
                        else
                        {
                            Input.keys.Remove(key);
                        }
                        break;
                    case "wait":
                        // Seconds become a whole number of frames by dividing by Time.deltaTime
                        // and rounding: with a deltaTime of 0.02, wait 0.5 runs 25 frames, and a
                        // time under half a frame runs none.
                        for (int i = (int)Math.Round(Number(w[1]) / Time.deltaTime); i > 0; i--)
                        {
                            Host.Frame();
                        }
                        break;
                    // Unlike Start, this goes through the hooks already set and does not prepare
                    // level data for GameBbl.
                    case "scene": Load(w[1]); break;
                    default: Console.WriteLine("unknown command: " + w[0]); break;
                }
            }
            catch (Exception e)
            {
                // Invoke and DynamicInvoke wrap an exception thrown inside the called method in
                // TargetInvocationException, so the inner one is printed to show the method's own
                // error.
                Console.WriteLine("[Exception] " + (e is TargetInvocationException ? e.InnerException : e));
            }
            // A scene asked for by a click is built after it.
            Host.AfterFrame();
        }

        /// <summary>
        /// The invariant culture keeps a dot as the decimal mark, so 0.5 parses the same whatever
        /// the machine's locale.
        /// </summary>
        static float Number(string s)
        {
            return float.Parse(s, CultureInfo.InvariantCulture);
        }

        /// <summary>An object by name, active ones first.</summary>
        static GameObject Find(string name)
        {
            // GameObject.Find looks at active objects. Only when it finds none does the loop take
            // the first object of that name in Host.Objects, which may be inactive, such as a
            // hidden prefab or popup.
            GameObject found = GameObject.Find(name);
            foreach (GameObject go in Host.Objects)
            {
                if (found == null && go.name == name)
                {
                    found = go;
                }
            }
            if (found == null)
            {
                // Throwing here lets Run print the missing name instead of failing later on a null
                // object.
                throw new ArgumentException("no object " + name);
            }
            return found;
        }

        static void Show(GameObject go)
        {
            Console.WriteLine(go.name + ": active " + go.activeInHierarchy + ", position " + go.transform.position + ", scale " + go.transform.localScale);
            foreach (Component c in go.Components)
            {
                Console.WriteLine("  " + c.GetType().Name);
                // Only public instance fields are listed. Fields declared on Component itself are
                // skipped, and so are delegate fields, which Click raises by name.
                foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                {
                    if (f.DeclaringType != typeof(Component) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                    {
                        Console.WriteLine("    " + f.Name + " = " + Format(f.GetValue(c)));
                    }
                }
                // A public property named value, such as a Slider's, is printed too because it is
                // not a field.
                PropertyInfo value = c.GetType().GetProperty("value");
                if (value != null)
                {
                    Console.WriteLine("    value = " + Format(value.GetValue(c)));
                }
            }
        }

        static string Format(object v)
        {
            // Strings are enumerable as characters, so they are tested first and printed whole;
            // null prints as null, and any other non-collection prints through ToString.
            if (v is string || v == null || !(v is IEnumerable))
            {
                return v == null ? "null" : v.ToString();
            }
            List<string> items = new List<string>();
            foreach (object item in (IEnumerable)v)
            {
                // At most 12 items are shown: on the thirteenth, ... is added and the walk stops,
                // so a 20-element list prints 12 values then .... Nested collections are formatted
                // the same way through the recursive call.
                if (items.Count == 12)
                {
                    items.Add("...");
                    break;
                }
                items.Add(Format(item));
            }
            return "[" + string.Join(", ", items) + "]";
        }

        /// <summary>
        /// A UI click: calls the public method (or raises the public delegate field) of that name on
        /// the object's component, and prints its out parameters. A button that is not interactable
        /// takes no click, and an event that nobody listens to does nothing.
        /// </summary>
        static void Click(GameObject go, string method, string[] w)
        {
            // Words after the object and method names are the arguments: click Obj Method 1 2
            // gives argc 2.
            int argc = w.Length - 3;
            Button button = go.GetComponent<Button>();
            if (button != null && !button.interactable)
            {
                return;
            }
            foreach (Component c in go.Components)
            {
                // Components are tried in order, and within each the public instance methods in
                // reflection order. The first method whose name matches and whose count of non-out
                // parameters equals argc is called, so overloads are told apart by the number of
                // words given.
                foreach (MethodInfo m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public))
                {
                    ParameterInfo[] ps = m.GetParameters();
                    if (m.Name == method && Array.FindAll(ps, p => !p.IsOut).Length == argc)
                    {
                        object[] args = Args(ps, w);
                        // Out slots in args start as null and are filled by Invoke, which is why
                        // they are read back from the same array afterwards.
                        m.Invoke(c, args);
                        for (int i = 0; i < ps.Length; i++)
                        {
                            if (ps[i].IsOut)
                            {
                                Console.WriteLine(ps[i].Name + " = " + Format(args[i]));
                            }
                        }
                        return;
                    }
                }
                // The delegate field is checked only after none of this component's methods
                // matched; a field of another type is ignored and the search moves on to the next
                // component.
                FieldInfo f = c.GetType().GetField(method);
                if (f != null && typeof(Delegate).IsAssignableFrom(f.FieldType))
                {
                    Delegate d = (Delegate)f.GetValue(c);
                    if (d != null)
                    {
                        // The delegate type's Invoke method gives the parameter types, so the
                        // words are converted just as for a method call; the number of words is
                        // not checked here.
                        d.DynamicInvoke(Args(f.FieldType.GetMethod("Invoke").GetParameters(), w));
                    }
                    return;
                }
            }
            // Reached when no component had a matching method or delegate field; the message
            // includes argc to show which argument count was sought.
            throw new ArgumentException("no method " + method + " with " + argc + " arguments on " + go.name);
        }

        /// <summary>The typed words for the parameters that are not out parameters, in order.</summary>
        static object[] Args(ParameterInfo[] ps, string[] w)
        {
            object[] args = new object[ps.Length];
            // Word 3 is the first argument because w holds click, the object name and the method
            // name before it; each non-out parameter takes the next word in order.
            int word = 3;
            for (int i = 0; i < ps.Length; i++)
            {
                if (!ps[i].IsOut)
                {
                    args[i] = Arg(ps[i].ParameterType, w[word++]);
                }
            }
            return args;
        }

        /// <summary>
        /// A number, word or enum name; an object name for a GameObject or component, names joined
        /// by commas for a list; x,y for a Vector3; X_Y for GameGrid's cell; x,y;x,y;... for a
        /// shot's hit points; an Action prints that it ran.
        /// </summary>
        static object Arg(Type t, string a)
        {
            if (t == typeof(Action))
            {
                // The callback captures the word typed for it, so the printed line shows which
                // argument's callback ran.
                return (Action)(() => Console.WriteLine("[Callback] " + a));
            }
            if (t.IsEnum)
            {
                return Enum.Parse(t, a);
            }
            if (t == typeof(GameObject))
            {
                return Find(a);
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                // GetComponent gives null when the named object lacks that component type, and
                // that null is passed on as the argument.
                return Find(a).GetComponent(t);
            }
            if (t == typeof(Vector3))
            {
                string[] xy = a.Split(',');
                // Only the first two numbers are read and z is set to 0: 1.5,-2 becomes (1.5, -2,
                // 0).
                return new Vector3(Number(xy[0]), Number(xy[1]), 0);
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (string item in a.Split(','))
                {
                    // Each comma-separated item is converted through Arg with the list's element
                    // type, e.g. Ball_1_2,Ball_3_4 for a list of Ball components.
                    list.Add(Arg(t.GetGenericArguments()[0], item));
                }
                return list;
            }
            if (t == typeof(GridBallCell))
            {
                string[] xy = a.Split('_');
                // X_Y indexes GameGrid.AllCells as [x][y], so 3_4 is AllCells[3][4]; a slot the
                // grid leaves empty yields null.
                return GameGrid.instance.AllCells[int.Parse(xy[0])][int.Parse(xy[1])];
            }
            if (t == typeof(ShootBallData))
            {
                ShootBallData data = new ShootBallData();
                foreach (string point in a.Split(';'))
                {
                    // Each ;-separated point is parsed as a Vector3 and appended to HitPoints in
                    // the order typed.
                    data.HitPoints.Add((Vector3)Arg(typeof(Vector3), point));
                }
                return data;
            }
            // Everything else, such as int, float, bool or string, goes through Convert.ChangeType
            // with the invariant culture.
            return Convert.ChangeType(a, t, CultureInfo.InvariantCulture);
        }
    }
}
