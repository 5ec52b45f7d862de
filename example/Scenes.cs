// The build's scene list, built in code as the engine would load the scenes: 0 the main menu,
// 1 level one, 2 level two. Blank placeholder materials and meshes stand where art would be.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DefaultNamespace;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
    public static class Scenes
    {
        /// <summary>
        /// Scene indices follow the order of Add: MainMenu is 0, Level1 is 1 and Level2 is 2. Each
        /// entry pairs a name with a delegate that builds the scene's objects. The early return
        /// keeps a second call from adding the three scenes again.
        /// </summary>
        public static void Register()
        {
            if (Engine.Scenes.Count > 0) return;
            Engine.Scenes.Add(("MainMenu", Menu));
            // Level one: switch 2 turned once counter-clockwise, switch 1 on in ticks 0 to 3.
            Engine.Scenes.Add(("Level1", () => Level(2, new[] { 0, 2, 4, 6 }, "01010000", "11110101", "10100101", "00001111")));
            // Level two: switch 2 turned clockwise twice, switch 1 on in ticks 0 and 7.
            Engine.Scenes.Add(("Level2", () => Level(3, new[] { 0, 1 }, "00000001", "10000011", "10000010", "01111110")));
        }

        static void Menu()
        {
            Go("Main Camera", null, 0, 0, -10).AddComponent<Camera>();
            // Three logo pieces stand at x -1, 0 and 1 at height 2; MainMenu receives them as its
            // logo array, together with its speed, amount and offset values.
            var logo = Enumerable.Range(0, 3).Select(i => Rend(Go("Logo" + i, null, i - 1, 2, 0), Mat("Logo", Color.white)).transform).ToArray();
            Add<MainMenu>(Go("MainMenu"), "logo", logo, "speed", 2f, "amount", 0.2f, "offset", 0.5f);
        }

        /// <summary>One level: the power graph, its arms, timelines and the level's buttons and views.</summary>
        static void Level(int nextLevel, int[] preset, params string[] solutions)
        {
            // Every renderer of the level shares these three materials, so a change to one of them
            // reaches every object that uses it.
            Material on = Mat("On", Color.red), off = Mat("Off", Color.grey), plain = Mat("Plain", Color.white);

            var cam = Go("Main Camera", null, 0, 0, -20);
            cam.AddComponent<Camera>();
            cam.AddComponent<CameraScreenAdapter>();
            // The camera's animator gets two one-second clips, ToSystem and ToRobot, each ending
            // with a DisableAnimator message. The swipe check holds the same animator and reaches
            // the switcher's GotoRobot and GotoSystem through its two events.
            var camAnimator = cam.AddComponent<Animator>();
            var switcher = Add<ObservingSwitcher>(cam, "_cameraAnimator", camAnimator);
            Clip(camAnimator, "ToSystem", 1f, "DisableAnimator");
            Clip(camAnimator, "ToRobot", 1f, "DisableAnimator");
            var swipe = Add<SwipeCheck>(Go("SwipeCheck"), "_minXDistanceMovedInOneSwipe", 100f, "_maxTimeForSwipe", 0.5f, "_cameraAnimator", camAnimator);
            Listen(swipe, "_gotoRobot", switcher.GotoRobot);
            Listen(swipe, "_gotoSystem", switcher.GotoSystem);
            Add<ProportionalFollow>(Go("Background", null, 0, 0, 30), "goFollowThis", cam.transform, "fFollowSpeed", 2f);

            // The handler and the blocker refer to each other. The blocker is therefore made first
            // and given to the handler, then receives its own component pointing back, and only
            // then is disabled.
            var blocker = Go("Blocker", null, 0, 0, -1);
            var handler = Add<TimeSwitchStateHandler>(Go("StateHandler"), "InteractionBlocker", blocker);
            Add<InteractionBlocker>(blocker, "_switchState", handler);
            blocker.SetActive(false);

            // The power node keeps the PowerNode tag. Its wheel has two material slots, plain then
            // off, and its wire is shown with SetActive(true) when the node raises _onActivate.
            var power = Go("PowerNode", null, -8, 0, 0);
            power.tag = "PowerNode";
            var powerNode = power.AddComponent<Node>();
            var wheel = Go("Wheel", power.transform);
            Add<GeneratorWheelAnimation>(wheel, "_speed", 5f, "_activeMat", on, "_inactiveMat", off, "_meshRenderer", Rend(wheel, plain, off));
            var wire = Go("Wire", power.transform, 1, 0, 0);
            var wireVisuals = Add<WireVisuals>(wire, "_meshRenderer", Rend(wire, plain, Mat("Wire", Color.white)), "_meshFilter", Filter(wire, "Wire"));
            Listen(powerNode, "_onActivate", () => wireVisuals.SetActive(true));

            // Switch1 starts with no intervals and allows free selection. Switch2 starts from the
            // level's preset and is drag-only. The power node feeds both switches.
            var switch1 = Switch("Switch1", -4, 2, new int[0], false, on, off, plain);
            var switch2 = Switch("Switch2", -4, -2, preset, true, on, off, plain);
            Set(powerNode, "Outputs", new[] { switch1, switch2 });

            var onPrefab = Engine.Prefab(Rend(Go("OnIndicator"), on).gameObject);
            var offPrefab = Engine.Prefab(Rend(Go("OffIndicator"), off).gameObject);
            var neutralPrefab = Engine.Prefab(Rend(Go("NeutralIndicator"), plain).gameObject);
            // Builds a seven-slot timeline at x 8, with its slots from x -3 to 3 around it. A
            // solution string makes a fixed timeline: each '1' becomes true and any other
            // character false, so "01010000" gives false, true, false, true, then four false.
            // Without a solution, the timeline resets at start and gets begin-drag, drag and
            // end-drag entries on an EventTrigger.
            Timeline MakeTimeline(string name, float y, string solution)
            {
                var g = Go(name, null, 8, y, 0);
                var slots = Enumerable.Range(0, 7).Select(i => Go("Slot" + i, g.transform, i - 3, 0, 0).transform).ToList();
                var timeline = Add<Timeline>(g, "indicatorSlots", slots, "onIndicatorPrefab", onPrefab, "offIndicatorPrefab", offPrefab,
                    "neutralIndicatorPrefab", neutralPrefab, "_lerpTime", 0.2f, "_lerpTimeFast", 0.05f, "resetAtStart", solution == null);
                if (solution != null)
                {
                    var levelSolution = ScriptableObject.CreateInstance<LevelSolution>();
                    levelSolution.solutionSequence = solution.Select(c => c == '1').ToList();
                    Set(timeline, "levelSolution", levelSolution);
                    return timeline;
                }
                var trigger = g.AddComponent<EventTrigger>();
                Entry(trigger, EventTriggerType.BeginDrag, timeline.BeginDrag);
                Entry(trigger, EventTriggerType.Drag, timeline.Dragging);
                Entry(trigger, EventTriggerType.EndDrag, timeline.OnEndDrag);
                return timeline;
            }

            // Index i ties together an arm name, a gate type, a result and solution timeline, an
            // output node and a comparer pair. The later cast (OutputNode.RoboArmName)i takes enum
            // value i, so that enum must list the arms in the same order as armNames.
            var armNames = new[] { "ULArm", "URArm", "LLArm", "LRArm" };
            var gates = new[] { LogicTypes.AND, LogicTypes.OR, LogicTypes.XOR, LogicTypes.INVERT };
            var results = new Timeline[4];
            var solutionTimelines = new Timeline[4];
            var gateNodes = new LogicNode[4];
            // ToCompare is a non-public nested type of TimeLineComparer, so it is found and
            // created through reflection. Each pair gets its solution and result timeline and is
            // appended to the comparer's _timelinePairs list, which must already exist.
            var pairType = typeof(TimeLineComparer).GetNestedType("ToCompare", BindingFlags.NonPublic);
            var comparer = Go("TimeLineComparer").AddComponent<TimeLineComparer>();
            for (int i = 0; i < 4; i++)
            {
                // Rows sit at y 3, 1, -1 and -3, with each solution timeline 0.5 below its result.
                // Arms land at (-3, 3), (3, 3), (-3, -3) and (3, -3) for UL, UR, LL and LR, and
                // only the two upper arms (i < 2) get a rotating hand.
                float y = 3 - 2 * i;
                Arm(armNames[i], i % 2 * 6 - 3, i / 2 * -6 + 3, i < 2);
                results[i] = MakeTimeline("Result" + i, y, null);
                solutionTimelines[i] = MakeTimeline("Solution" + i, y - 0.5f, solutions[i]);
                object pair = Activator.CreateInstance(pairType);
                Set(pair, "timelineSolution", solutionTimelines[i], "timelineResult", results[i]);
                ((IList)Get(comparer, "_timelinePairs")).Add(pair);

                var output = Go("Output" + i, null, 4, y, 0);
                var visuals = Enumerable.Range(0, 4).Select(v => Go("Visual" + v, output.transform)).ToArray();
                var outputNode = Add<OutputNode>(output, "timeline", results[i], "roboArmName", (OutputNode.RoboArmName)i, "_active", on,
                    "_inactive", off, "_inputRenderer", new[] { Rend(Go("In", output.transform), plain, off) }, "goVisuals", visuals);

                var gate = Go(gates[i].ToString(), null, 0, y, 0);
                // The fourth gate, INVERT, takes only switch1, while the other three take both
                // switches; this is why switch2 later feeds only the first three gates.
                var inputs = i < 3 ? new Node[] { switch1, switch2 } : new Node[] { switch1 };
                gateNodes[i] = Add<LogicNode>(gate, "_logicType", gates[i], "_inputs", inputs, "_active", on, "_inactive", off,
                    "_inputRenderer", inputs.Select((n, k) => Rend(Go("In" + k, gate.transform), plain, off)).ToArray(),
                    "_outputRenderer", new[] { Rend(Go("Out", gate.transform), plain, off) }, "Outputs", new Node[] { outputNode });
                // The output node's input is set only once its gate exists; the gate already lists
                // this output node among its Outputs.
                Set(outputNode, "_inputs", new Node[] { gateNodes[i] });
            }

            var debug = Go("DebugNode", null, -2, -6, 0);
            var debugNode = debug.AddComponent<DebugNode>();
            var dot = Rend(Go("Dot"), Mat("Dot", Color.white)).gameObject;
            dot.AddComponent<DebugTimelineDot>();
            var debugTimeline = Add<DebugTimeline>(Go("DebugTimeline", null, 0, -8, 0), "node", debugNode, "timelineDotPrefab", Engine.Prefab(dot), "lifeTime", 5f);
            Add<NodeVisualizer>(Rend(Go("Visualizer", debug.transform, 0, 1, 0), Mat("Visualizer", Color.white)).gameObject, "debugTimeline", debugTimeline);
            var lamp = Rend(Go("Lamp", null, -2, 4, 0), Mat("Lamp", Color.white)).gameObject.AddComponent<ChangeColor>();
            Listen(switch1, "_onActivate", lamp.MakeRed);
            Listen(switch1, "_onDeactivate", lamp.MakeInitialColor);
            // Switch outputs are assigned last, once every gate exists, and mirror the gates'
            // inputs: switch1 feeds all four gates and the debug node, and switch2 feeds the first
            // three gates.
            Set(switch1, "Outputs", gateNodes.Concat(new Node[] { debugNode }).ToArray());
            Set(switch2, "Outputs", gateNodes.Take(3).ToArray());

            var fullBlocker = Go("FullBlocker", null, 0, 0, -2);
            fullBlocker.AddComponent<Collider>();
            fullBlocker.SetActive(false);
            // _timelines gets only the four result timelines, while _allTimelines holds the
            // results followed by the four solutions, eight in all.
            var tickManager = Add<TickManager>(Go("TickManager"), "_secondsPerTick", 1f, "_timelines", results,
                "_allTimelines", results.Concat(solutionTimelines).ToArray(), "_fullBlocker", fullBlocker, "_nextLevelSceneIndex", nextLevel);

            var startStop = Go("StartStop", null, -6, -8, 0).AddComponent<StartStopButton>();
            Button(startStop.gameObject, startStop.PressButton);
            // Starting and stopping play reach the tick manager through the button's two events.
            Listen(startStop, "_onStartPlay", tickManager.StartTicking);
            Listen(startStop, "_onStopPlay", tickManager.StopTicking);
            var simulate = Go("Simulate", null, -4, -8, 0);
            Button(simulate, Add<SimluateButton>(simulate, "ButtonTop", Go("ButtonTop", simulate.transform)).PressButton);
            Button(Go("PrintButton", null, -2, -8, 0), tickManager.PrintSavedStates);

            var debugUI = Go("DebugUI", null, 6, -8, 0);
            var lights = Enumerable.Range(0, 3).Select(i => Go("SpeedLight" + i, debugUI.transform, i, 1, 0)).ToArray();
            // Only the first of the three speed lights starts visible.
            lights[1].SetActive(false);
            lights[2].SetActive(false);
            var ui = Add<DebugUI>(debugUI, "tickManager", tickManager, "arSpeedButtonVis", lights);
            Button(Go("SpeedButton", debugUI.transform), ui.ToggleSpeed);
            Button(Go("ResetButton", debugUI.transform, 1, 0, 0), ui.Reset);
            var fps = Go("FPS", null, 6, 9, 0);
            Add<FPSCounter>(fps, "_fpsText", Go("FPSText", fps.transform).AddComponent<TMP_Text>());
            Go("VideoControl").AddComponent<VideoControl>();

            var cupcake = Rend(Go("Cupcake", null, 0, 0, 5), Mat("Cupcake", Color.white)).gameObject;
            var cupcakeAnimator = cupcake.AddComponent<Animator>();
            Add<Cupcake>(cupcake, "animator", cupcakeAnimator);
            Clip(cupcakeAnimator, "Appear", 1f, "OnAnimationEnd");
            // There are 7200 keys, half a second apart, alternating between 0 and 0.2 and covering
            // times 0 to 3599.5. The same curve drives both wobble axes.
            var wobble = new AnimationCurve(Enumerable.Range(0, 7200).Select(i => new Keyframe(i * 0.5f, i % 2 * 0.2f)).ToArray());
            Add<WobbleMeSoftly>(cupcake, "wobbleX", wobble, "wobbleY", wobble);
            var fade = Go("FadeScreen");
            var fadeAnimator = fade.AddComponent<Animator>();
            Add<FadeScreen>(fade, "_animator", fadeAnimator);
            Clip(fadeAnimator, "Fadeout", 1f, "OnFadeComplete");
        }

        /// <summary>A time switch with its 8-segment ring, tick visualizer and nothing and inspecting states.</summary>
        static TimeSwitchNode Switch(string name, float x, float y, int[] preset, bool dragOnly, Material on, Material off, Material plain)
        {
            var g = Go(name, null, x, y, 0);
            var node = g.AddComponent<TimeSwitchNode>();
            var collider = g.AddComponent<Collider>();
            var animator = g.AddComponent<Animator>();
            var inspecting = Add<TimeSwitchInspectingState>(g, "_animator", animator);
            Add<TimeSwitchNothingState>(g, "_inspectingState", inspecting, "_interactionCollider", collider);
            var ring = Go("Ring", g.transform);
            // Eight segments sit 0.5 apart on the ring, from x 0 to 3.5, and all start with the
            // off material. Each gets an EventTrigger that has no entries here.
            var segments = Enumerable.Range(0, 8).Select(i => Rend(Go("Seg" + i, ring.transform, i * 0.5f, 0, 0), off).gameObject).ToArray();
            foreach (var segment in segments) segment.AddComponent<EventTrigger>();
            var selection = Add<TimeSwitchIntervalSelection>(ring, "_timeSwitchNode", node, "_intervals", segments, "_inactiveMaterial", off,
                "_activeMaterial", on, "DragOnlySelection", dragOnly, "_dragOnlyMesh", new Mesh { name = "DragOnly" }, "_meshFilter", Filter(ring, "Ring"));
            var visualizer = Add<TimeSwitchTickVisualizer>(Go("Ticker", g.transform), "_intervalSelection", selection,
                "_rotatingPoints", Go("Points", g.transform).transform, "_lerpTime", 0.2f);
            // Each preset tick i becomes an interval from i to i + 1, so the preset {0, 2, 4, 6}
            // gives [0,1], [2,3], [4,5] and [6,7].
            Set(node, "_timeIntervals", preset.Select(i => new TimeInterval { Start = i, End = i + 1 }).ToList(), "_selection", selection,
                "_timeSwitcherVisualizer", visualizer, "_meshRendererInput", Rend(Go("In", g.transform), plain, off),
                "_meshRendererOutput", Rend(Go("Out", g.transform), plain, off), "_active", on, "_inActive", off);

            // Inspecting=True lasts 0.5 s and moves Percentage from 0 to 1, while IsLerping and
            // the selection's Active stay at 1. Inspecting=False lasts 0.6 s: Percentage falls
            // from 1 to 0 by 0.5 s, and IsLerping and Active hold 1 until 0.55 s and reach 0 at
            // the clip's end.
            Clip(animator, "Inspecting=True", 0.5f, null, (inspecting, "Percentage", AnimationCurve.Linear(0, 0, 0.5f, 1)),
                (inspecting, "IsLerping", AnimationCurve.Linear(0, 1, 1, 1)), (selection, "Active", AnimationCurve.Linear(0, 1, 1, 1)));
            var onUntilEnd = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.55f, 1), new Keyframe(0.6f, 0));
            Clip(animator, "Inspecting=False", 0.6f, null, (inspecting, "Percentage", AnimationCurve.Linear(0, 1, 0.5f, 0)),
                (inspecting, "IsLerping", onUntilEnd), (selection, "Active", onUntilEnd));

            // Drag-only switches get two turn buttons that start hidden; they are shown when the
            // selection raises _onDragOnlyInit.
            if (dragOnly)
            {
                var clockwise = Go("TurnClockwise", g.transform, -1, -1, 0);
                var counterClockwise = Go("TurnCounterClockwise", g.transform, 1, -1, 0);
                Button(clockwise, selection.MoveClockwise);
                Button(counterClockwise, selection.MoveCounterClockwise);
                clockwise.SetActive(false);
                counterClockwise.SetActive(false);
                Listen(selection, "_onDragOnlyInit", () => { clockwise.SetActive(true); counterClockwise.SetActive(true); });
            }
            return node;
        }

        /// <summary>An arm under an object tagged with its name: a curve mesh, a mid point and a hand.</summary>
        static void Arm(string tag, float x, float y, bool rotatingHand)
        {
            var holder = Go(tag, null, x, y, 10);
            holder.tag = tag;
            // The chain of Arm, Mid and Hand steps one unit up at each level, so the hand rests
            // two units above the holder. The targets sit elsewhere: EndTarget at (1, 2), turned
            // -45 degrees about z, and MidTarget at (0.5, 1.5).
            var arm = Go("Arm", holder.transform);
            var mid = Go("Mid", arm.transform, 0, 1, 0);
            var hand = Go("Hand", mid.transform, 0, 1, 0);
            var endTarget = Go("EndTarget", holder.transform, 1, 2, 0);
            endTarget.transform.localRotation = Quaternion.Euler(0, 0, -45);
            var curve = Add<CurveMesh>(arm, "start", arm.transform, "mid", mid.transform, "end", hand.transform,
                "renderer", Rend(arm, Mat("Arm", Color.white)), "length", 2f, "thickness", 0.2f);
            // Upper arms get a RotateHand. The others get a ShakeHand, whose particle system is
            // added to the same hand object.
            RoboHand roboHand = rotatingHand ? hand.AddComponent<RotateHand>() : Add<ShakeHand>(hand, "shakeParticles", hand.AddComponent<ParticleSystem>());
            Add<RoboArm>(arm, "curveMesh", curve, "hand", roboHand, "MidPoint", mid.transform, "EndTarget", endTarget.transform,
                "MidTarget", Go("MidTarget", holder.transform, 0.5f, 1.5f, 0).transform);
        }

        static GameObject Go(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
        {
            var g = new GameObject(name);
            // The parent is set before the position, so x, y and z are local to the parent; with
            // no parent, they are world coordinates.
            g.transform.parent = parent;
            g.transform.localPosition = new Vector3(x, y, z);
            return g;
        }

        static Material Mat(string name, Color color) => new Material(Shader.Find("Standard")) { name = name, color = color };

        static MeshRenderer Rend(GameObject g, params Material[] materials)
        {
            var renderer = g.AddComponent<MeshRenderer>();
            // Material order is slot order: Rend(wheel, plain, off) puts plain in slot 0 and off
            // in slot 1.
            renderer.sharedMaterials = materials;
            return renderer;
        }

        static MeshFilter Filter(GameObject g, string mesh)
        {
            var filter = g.AddComponent<MeshFilter>();
            filter.mesh = new Mesh { name = mesh };
            return filter;
        }

        static void Button(GameObject g, UnityAction onClick) => g.AddComponent<Button>().onClick.AddListener(onClick);
        /// <summary>
        /// The named field must already hold a non-generic UnityEvent, because the listener is
        /// added to that existing instance.
        /// </summary>
        static void Listen(object target, string field, UnityAction call) => ((UnityEvent)Get(target, field)).AddListener(call);

        static void Entry(EventTrigger trigger, EventTriggerType id, UnityAction<BaseEventData> call)
        {
            var entry = new EventTrigger.Entry { eventID = id };
            entry.callback.AddListener(call);
            // Entries are appended, so several entries for one event type all stay on the trigger.
            trigger.triggers.Add(entry);
        }

        /// <summary>
        /// Each tuple names a component, one of its fields and the curve meant for that field;
        /// endMessage may be null when the clip sends nothing at its end.
        /// </summary>
        static void Clip(Animator animator, string key, float length, string endMessage, params (Component, string, AnimationCurve)[] curves) =>
            animator.AddClip(key, new AnimationClip { length = length, endMessage = endMessage, curves = curves.ToList() });

        static T Add<T>(GameObject g, params object[] fields) where T : Component
        {
            var c = g.AddComponent<T>();
            Set(c, fields);
            return c;
        }

        /// <summary>A field of the object's type or its bases, private ones too; null where there is none.</summary>
        public static FieldInfo FieldOf(object target, string name) => Engine.Fields(target?.GetType()).FirstOrDefault(f => f.Name == name);

        static FieldInfo Field(object target, string name) =>
            FieldOf(target, name) ?? throw new ArgumentException($"{target.GetType().Name} has no field {name}");

        static object Get(object target, string name) => Field(target, name).GetValue(target);

        /// <summary>Sets serialized fields by name, as the scene file does; arrays and lists take the field's element type.</summary>
        static void Set(object target, params object[] fields)
        {
            // fields alternates names and values, so its length must be even; a lone name at the
            // end makes fields[i + 1] throw IndexOutOfRangeException.
            for (int i = 0; i < fields.Length; i += 2)
            {
                FieldInfo f = Field(target, (string)fields[i]);
                object value = fields[i + 1];
                // An array whose type differs from the field's array type is copied into a new
                // array of the field's element type. For example, Set(powerNode, "Outputs", new[]
                // { switch1, switch2 }) passes a TimeSwitchNode[] that is copied element by
                // element. Only arrays are converted; a list value, such as the timeline slots, is
                // set as given.
                if (value is Array items && f.FieldType.IsArray && value.GetType() != f.FieldType)
                {
                    var typed = Array.CreateInstance(f.FieldType.GetElementType(), items.Length);
                    Array.Copy(items, typed, items.Length);
                    value = typed;
                }
                f.SetValue(target, value);
            }
        }
    }
}
