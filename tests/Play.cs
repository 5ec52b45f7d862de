/*
 * Helpers for driving the example from tests. Load registers the scenes, switches node line
 * renderers off and loads a scene by index. Run passes typed player commands to Commands.Run and
 * returns what they printed. Find and Get reach objects by path and private fields by name.
 * SolveLevelOne is the command list played before runs that are expected to win.
 */
using System;
using System.IO;
using DefaultNamespace;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>Plays the example's scenes with the player's typed commands.</summary>
    static class Play
    {
        public static readonly string[] SolveLevelOne =
        {
            "click Switch1", "wait 1", "click Seg0", "click Seg1", "click Seg2", "click Seg3", "click Blocker", "wait 1",
            "click Switch2", "wait 1", "click TurnCounterClockwise", "click Blocker", "wait 1"
        };

        public static void Load(int scene)
        {
            Scenes.Register();
            Node.useLineRenderers = false;
            Engine.Load(scene);
        }

        /// <summary>Runs the commands and returns what was printed meanwhile.</summary>
        public static string Run(params string[] lines) => Capture(() => { foreach (string line in lines) Commands.Run(line); });

        /// <summary>
        /// Console.Out is process-wide, so it is swapped for a StringWriter only while the action
        /// runs and is put back in finally, even if the action throws.
        /// </summary>
        public static string Capture(Action action)
        {
            var output = new StringWriter();
            TextWriter console = Console.Out;
            Console.SetOut(output);
            try { action(); }
            finally { Console.SetOut(console); }
            return output.ToString();
        }

        public static T Find<T>(string name) => Engine.Find(name).GetComponent<T>();

        public static T Get<T>(object target, string field) => (T)Scenes.FieldOf(target, field).GetValue(target);

        /// <summary>
        /// One character per recorded tick, '1' for on: a list of true, false, true gives "101".
        /// </summary>
        public static string States(Timeline timeline) => string.Concat(timeline.onOffStates.ConvertAll(b => b ? '1' : '0'));
    }
}
