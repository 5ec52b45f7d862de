// The engine's part: starts in scene 0, reads typed commands, one a line, until the end of input.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        /// <summary>
        /// Scenes.Register fills Engine.Scenes before scene 0 is loaded; the loop then runs one
        /// command per line and stops when ReadLine returns null at the end of input.
        /// </summary>
        public static void Main()
        {
            Scenes.Register();
            Engine.Load(0);
            string line;
            while ((line = Console.ReadLine()) != null) Commands.Run(line);
        }
    }

    public static class Commands
    {
        public static void Run(string line)
        {
            // Splitting drops empty entries, so repeated spaces never yield empty words, and a
            // blank line or one whose first word starts with # is skipped. Each case reads its
            // arguments by position, so every command needs all of its words present; with too
            // few, the index throws IndexOutOfRangeException.
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return;
            switch (words[0])
            {
                case "click":
                    if (Named(words[1]) is GameObject clicked) Engine.Point(clicked);
                    // The frame runs even when no object matched, so a click always advances
                    // exactly one frame.
                    Engine.Frame();
                    break;
                case "drag":
                    // Unlike click, drag advances no frame here.
                    if (Named(words[1]) is GameObject dragged) Engine.Drag(dragged, Number(words[2]));
                    break;
                case "swipe":
                    // A swipe takes seven frames: Began at the origin, five Moved touches that
                    // each carry a fifth of the distance, then Ended. For "swipe 500", each Moved
                    // touch carries (100, 0).
                    Engine.Touch(TouchPhase.Began, new Vector2(0, 0));
                    Engine.Frame();
                    for (int i = 0; i < 5; i++)
                    {
                        Engine.Touch(TouchPhase.Moved, new Vector2(Number(words[1]) / 5, 0));
                        Engine.Frame();
                    }
                    Engine.Touch(TouchPhase.Ended, new Vector2(0, 0));
                    Engine.Frame();
                    break;
                case "wait":
                    // Seconds become a frame count by dividing by Engine.Step and rounding to the
                    // nearest whole number; with a Step of 0.02, "wait 1" runs 50 frames.
                    Engine.Frames((int)Math.Round(Number(words[1]) / Engine.Step));
                    break;
                case "set":
                    Set(words[1], words[2], words[3], words[4]);
                    break;
                case "look":
                    Look(words.Length > 1 ? words[1] : null);
                    break;
                default:
                    // Any other word is tried as a KeyCode name, case-sensitive, and if it parses,
                    // the key is pressed for one frame. Enum.TryParse also accepts a number, so
                    // "7" becomes KeyCode 7 even when no named key has that value.
                    if (Enum.TryParse(words[0], out KeyCode key)) { Engine.Press(key); Engine.Frame(); }
                    else Console.WriteLine($"Unknown command: {line}");
                    break;
            }
        }

        /// <summary>
        /// The invariant culture makes "0.5" parse the same way under any machine locale; text that
        /// is not a number throws FormatException.
        /// </summary>
        static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

        static GameObject Named(string name)
        {
            // Prints a message and returns null when no active object has the name; click and drag
            // then skip their action.
            GameObject found = Engine.Find(name);
            if (found == null) Console.WriteLine($"No active object {name}");
            return found;
        }

        /// <summary>The inspector: sets a serialized field of a component.</summary>
        static void Set(string name, string component, string field, string value)
        {
            // The component is matched by its exact runtime type name, not the name of a base
            // type, and the first match wins; target is null when either the object or the
            // component is missing.
            var target = Named(name)?.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name == component);
            FieldInfo f = Scenes.FieldOf(target, field);
            if (f == null) { Console.WriteLine($"No field {component}.{field} on {name}"); return; }
            // Enum fields take a member name through Enum.Parse. Other fields go through
            // Convert.ChangeType with the invariant culture, so "set Result0 Timeline _lerpTime
            // 0.5" stores 0.5f, and a bool field takes "true" or "false".
            f.SetValue(target, f.FieldType.IsEnum ? Enum.Parse(f.FieldType, value) : Convert.ChangeType(value, f.FieldType, CultureInfo.InvariantCulture));
        }

        /// <summary>The screen: each active object with its place, materials, text, camera and animator.</summary>
        static void Look(string name)
        {
            // The filter is a substring test on the object's path, so "look Slot" lists every slot
            // object, and a bare "look" lists every active object.
            foreach (var g in Engine.ActiveObjects().Where(g => name == null || Engine.PathOf(g).Contains(name)))
            {
                Transform t = g.transform;
                string line = $"{Engine.PathOf(g)} pos {t.position} rot {t.rotation.eulerAngles} scale {t.localScale}";
                // Components are appended in GetComponents order. A component of any other kind
                // adds nothing, and a null material slot prints as empty text between the
                // separators.
                foreach (var c in g.GetComponents<Component>())
                    line += c switch
                    {
                        Renderer r => $" materials [{string.Join("; ", r.sharedMaterials.Select(m => m?.ToString()))}]",
                        TMP_Text text => $" text \"{text.text}\"",
                        Camera cam => $" fov {cam.fieldOfView.ToString(CultureInfo.InvariantCulture)}",
                        Animator a => $" animator{(a.enabled ? "" : " (disabled)")} [{a}]",
                        _ => ""
                    };
                Console.WriteLine(line);
            }
        }
    }
}
