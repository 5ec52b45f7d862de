/*
 * Plays level scenes end to end through typed commands: clicks, waits, keys, swipes, drags and
 * field sets. The tests check what a player would meet, such as the active scene, which objects
 * exist, material names, animator clips, transforms and the printed log. Each test loads its scene
 * first with Play.Load. Tests run one at a time because they share the static Engine, Screen and
 * the process-wide console.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DefaultNamespace;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>What a player does, played through the example's scenes with the player's inputs.</summary>
    public class PlayTests
    {
        /// <summary>
        /// Looked up again on every read, so after a reload it gives the new scene's TickManager,
        /// which is what the reset check compares against.
        /// </summary>
        static TickManager Ticks => Object.FindObjectOfType<TickManager>();

        [Fact]
        public void AnyKeyLeavesTheMenuForLevelOne()
        {
            Play.Load(0);
            Play.Run("wait 0.5");
            // Waiting alone leaves the menu up; only the key press loads scene 1.
            Assert.Equal(0, Engine.ActiveScene);
            Assert.Contains("loading next scene", Play.Run("Return"));
            Assert.Equal(1, Engine.ActiveScene);
            Assert.NotNull(Engine.Find("Switch1"));
        }

        [Fact]
        public void InspectingASwitchTogglesAndTurnsItsIntervals()
        {
            Play.Load(1);
            Transform camera = Engine.Find("Main Camera").transform;
            var switch1 = Play.Find<TimeSwitchNode>("Switch1");
            Play.Run("click Switch1", "wait 1");
            Assert.Equal(10, camera.position.z, 3);
            Assert.NotNull(Engine.Find("Blocker"));
            // Seg2 is clicked twice, so its second click removes what the first added, leaving
            // only the interval from 0 to 1.
            Play.Run("click Seg0", "click Seg2", "click Seg2");
            Assert.Equal(new[] { new TimeInterval { Start = 0, End = 1 } }, switch1._timeIntervals);
            Assert.Equal("On", Play.Find<MeshRenderer>("Switch1/Ring/Seg0").sharedMaterials[0].name);
            // After Blocker ends the inspection, clicking Seg5 adds nothing, the camera is back at
            // z -20 and Blocker is gone.
            Play.Run("click Blocker", "wait 1", "click Seg5");
            Assert.Single(switch1._timeIntervals);
            Assert.Equal(-20, camera.position.z, 3);
            Assert.Null(Engine.Find("Blocker"));
            Object.FindObjectOfType<TimeSwitchStateHandler>().SwitchState(null);

            // The single counter-clockwise turn moves every start up by one, as the turning rule
            // test shows, so Switch2's starts end on the odd segments.
            Play.Run("click Switch2", "wait 1", "click TurnCounterClockwise", "click Blocker", "wait 1");
            Assert.Equal(new[] { 1, 3, 5, 7 }, Play.Find<TimeSwitchNode>("Switch2")._timeIntervals.Select(i => i.Start));
        }

        [Fact]
        public void ALiveRunDrivesGatesOutputsArmsAndTimelinesUntilStopped()
        {
            Play.Load(1);
            Play.Run(Play.SolveLevelOne);
            string log = Play.Run("click StartStop", "wait 3.5");
            // "wait 3.5" lets ticks up to 3 run, so each Result timeline below holds four states,
            // one per tick.
            Assert.Contains("Tick 3", log);
            Assert.Equal(new[] { "0101", "1111", "1010", "0000" }, Enumerable.Range(0, 4).Select(i => Play.States(Play.Find<Timeline>("Result" + i))));
            Assert.Equal("On", Play.Find<MeshRenderer>("AND/Out").sharedMaterials[1].name);
            Assert.Equal("Off", Play.Find<MeshRenderer>("INVERT/Out").sharedMaterials[1].name);
            Assert.True(Engine.Find("ULArm").GetComponentInChildren<RoboArm>().toggle);
            Assert.False(Engine.Find("LRArm").GetComponentInChildren<RoboArm>().toggle);
            Assert.Equal(Engine.Find("ULArm/EndTarget").transform.position.x, Engine.Find("ULArm/Arm").transform.position.x, 1);
            // Material.ToString lists every value set through SetFloat or SetVector, so the wire's
            // second material shows _Active as 1 while running and 0 after the stop.
            Assert.Contains("_Active=1", Play.Find<MeshRenderer>("PowerNode/Wire").sharedMaterials[1].ToString());

            log = Play.Run("click StartStop", "wait 2");
            Assert.DoesNotContain("Tick", log);
            Assert.False(Play.Find<GeneratorWheelAnimation>("PowerNode/Wheel")._active);
            Assert.Contains("_Active=0", Play.Find<MeshRenderer>("PowerNode/Wire").sharedMaterials[1].ToString());
        }

        [Fact]
        public void TwoMatchingRunsWinAndLoadTheNextLevel()
        {
            Play.Load(1);
            Play.Run(Play.SolveLevelOne);
            string log = Play.Run("click StartStop", "wait 14.5");
            // "Tick 7" printed twice within 14.5 seconds means two full passes through the level's
            // ticks before the win message.
            Assert.Equal(2, Regex.Matches(log, "Tick 7").Count);
            Assert.Contains("You won, I guess.", log);
            Assert.NotNull(Engine.Find("FullBlocker"));
            // The Animator's ToString ends with "playing" and the key of the clip in progress, so
            // this checks which trigger fired.
            Assert.Contains("playing Appear", Play.Find<Animator>("Cupcake").ToString());
            Play.Run("wait 1");
            Assert.Contains("playing Fadeout", Play.Find<Animator>("FadeScreen").ToString());
            Play.Run("wait 1.5");
            Assert.Equal(2, Engine.ActiveScene);
        }

        [Fact]
        public void ReplayStepsThroughTheRecordedTicks()
        {
            Play.Load(1);
            Play.Run("click StartStop", "wait 2.5", "click StartStop");
            Transform buttonTop = Engine.Find("Simulate/ButtonTop").transform;
            string log = Play.Run("UpArrow", "wait 1.5", "DownArrow", "wait 2");
            // The arrow keys step through recorded ticks: Up then Down reaches tick 1 and never
            // tick 2.
            Assert.Contains("Loading Tick: 1", log);
            Assert.DoesNotContain("Loading Tick: 2", log);

            // Simulate plays the recording forward from tick 1. The 2.5-second run recorded ticks
            // 0 to 2, so playback stops at tick 2, and the later wait loads nothing more.
            log = Play.Run("click Simulate", "wait 0.5");
            Assert.Contains("Loading Tick: 2", log);
            // The button top sits 0.2 lower while playback runs and returns to 0 when it ends.
            Assert.Equal(-0.2f, buttonTop.localPosition.z, 3);
            log = Play.Run("wait 2");
            Assert.DoesNotContain("Loading Tick", log);
            Assert.Equal(2, Ticks.replayTick);
            Assert.Equal(0, buttonTop.localPosition.z, 3);
            // The printed line lists each node's recorded value at tick 2; switches show a second
            // value after the slash.
            Assert.Contains("Tick: 2 => PowerNode=True, Switch1=False/2, Switch2=True/2", Play.Run("click PrintButton"));
        }

        [Fact]
        public void DraggingAResultTimelineScrubsTheRecording()
        {
            Play.Load(1);
            Play.Run("click StartStop", "wait 4.5", "click StartStop");
            string log = Play.Run("drag Result0 20");
            Assert.Contains("Loading Tick: 2", log);
            Assert.Equal(2, Ticks.replayTick);
            // Result3 was never dragged yet also sits at index 2, so dragging one timeline moves
            // every timeline with the recording.
            Assert.Equal(2, Play.Find<Timeline>("Result3")._onOffIndex);
            Assert.False(Object.FindObjectOfType<SwipeCheck>().Locked);
        }

        [Fact]
        public void KeysAndSwipesSwitchTheViewUnlessASwitchIsInspected()
        {
            Play.Load(1);
            var animator = Play.Find<Animator>("Main Camera");
            Play.Run("S");
            Assert.Contains("playing ToSystem", animator.ToString());
            Play.Run("wait 1.1");
            // The camera's Animator is disabled once the one-second move is over.
            Assert.False(animator.enabled);
            Play.Run("swipe 200");
            Assert.Contains("playing ToRobot", animator.ToString());
            // With Switch1 inspected, neither Space nor a left swipe starts the camera animator,
            // and the view flag still says robot.
            Play.Run("wait 1.1", "click Switch1", "wait 1", "Space", "swipe -200");
            Assert.False(animator.enabled);
            Assert.True(Play.Get<bool>(Object.FindObjectOfType<SwipeCheck>(), "_currentViewRobot"));
        }

        [Fact]
        public void DebugButtonsChangeTheSpeedAndReloadTheLevel()
        {
            Play.Load(1);
            TickManager before = Ticks;
            Play.Run("click SpeedButton");
            // Successive clicks step through speeds: one click gives 1 second per tick, three give
            // 1.5. The speed lights show which step is active.
            Assert.Equal(1f, before.GetSecondsPerTick());
            Assert.NotNull(Engine.Find("SpeedLight1"));
            Assert.Null(Engine.Find("SpeedLight2"));
            Play.Run("click SpeedButton", "click SpeedButton");
            Assert.Equal(1.5f, before.GetSecondsPerTick());
            Assert.Null(Engine.Find("SpeedLight1"));
            Play.Run("click ResetButton");
            Assert.Equal(1, Engine.ActiveScene);
            Assert.NotSame(before, Ticks);
        }

        [Fact]
        public void NumberKeysToggleTheArmsAndTheirHands()
        {
            Play.Load(1);
            Transform rotating = Engine.Find("ULArm/Arm/Mid/Hand").transform, shaking = Engine.Find("LLArm/Arm/Mid/Hand").transform;
            var particles = shaking.GetComponent<ParticleSystem>();
            // Euler angles come back between 0 and 360, so this folds them into the distance from
            // 0: 350 degrees gives 10 and 10 gives 10.
            float Swing() => System.Math.Min(shaking.localEulerAngles.y, 360 - shaking.localEulerAngles.y);
            Play.Run("Alpha1", "Alpha3", "wait 1");
            Assert.True(Object.FindObjectsOfType<RoboArm>()[0].toggle);
            // The hand's grandparent is the arm, which reaches the end target's height.
            Assert.Equal(Engine.Find("ULArm/EndTarget").transform.position.y, rotating.parent.parent.position.y, 2);
            Assert.NotEqual(0, rotating.localEulerAngles.y, 1);
            Assert.True(particles.emission.enabled);
            // Five single frames are stepped, and any swing above one degree shows the shaking
            // hand moves while its arm is on.
            Assert.True(Enumerable.Range(0, 5).Max(i => { Engine.Frame(); return Swing(); }) > 1);
            // A second Alpha3 turns that arm off, which stops its particles and brings the hand
            // back to zero swing.
            Play.Run("Alpha3", "wait 0.1");
            Assert.False(particles.emission.enabled);
            Assert.Equal(0, Swing(), 3);
        }

        [Fact]
        public void CameraFieldOfViewFollowAndWobbleFollowTheScreenAndTime()
        {
            Screen.height = 2400;
            Play.Load(1);
            Play.Run("wait 0.1");
            // The camera's 37.5 was computed while the height was 2400. Screen is static, so the
            // height is set to 1920 before the remaining checks and tests.
            Screen.height = 1920;
            Assert.Equal(37.5f, Play.Find<Camera>("Main Camera").fieldOfView, 2);
            Engine.Find("Main Camera").transform.position += new Vector3(5, 0, 0);
            Play.Run("wait 3.25");
            Vector3 background = Engine.Find("Background").transform.position;
            // The camera was moved 5 along x, and after 3.25 seconds the background sits at that
            // x.
            Assert.Equal((5, 30), (System.Math.Round(background.x, 1), System.Math.Round(background.z, 1)));
            Transform cupcake = Engine.Find("Cupcake").transform;
            float scale = cupcake.localScale.y;
            Play.Run("wait 0.5");
            // The cupcake's height scale changes over half a second, so it keeps wobbling with
            // time.
            Assert.NotEqual(scale, cupcake.localScale.y, 3);
        }

        [Fact]
        public void NodeViewsShowTheStateOfEachTick()
        {
            Play.Load(1);
            // Play.Load turns line renderers off, so the scene is loaded again after turning them
            // on to get the line holders.
            Node.useLineRenderers = true;
            Engine.Load(1);
            Play.Run("click Switch1", "wait 1", "click Seg0", "click Blocker", "wait 1", "click StartStop", "wait 0.1");
            Assert.Equal(Color.red, Play.Find<MeshRenderer>("Lamp").material.color);
            Assert.Equal(Color.red, Play.Find<MeshRenderer>("DebugNode/Visualizer").material.color);
            Transform switch1 = Engine.Find("Switch1").transform;
            Assert.Equal(5, Enumerable.Range(0, switch1.childCount).Count(i => switch1.GetChild(i).name == "LineHolder"));
            Assert.Equal(Color.red, Engine.Find("Switch1/LineHolder").GetComponent<LineRenderer>().material.color);
            Play.Run("wait 1");
            // The lamp is red on the first tick and white one second later, once Switch1's
            // interval from 0 to 1 has passed.
            Assert.Equal(Color.white, Play.Find<MeshRenderer>("Lamp").material.color);
            Assert.Equal(2, Engine.ActiveObjects().Count(g => g.name == "Dot(Clone)"));
            Assert.StartsWith("FPS: 3", Play.Find<TMPro.TMP_Text>("FPSText").text);
        }

        [Fact]
        public void TheInspectorSavesAResultTimelineAsASolution()
        {
            Play.Load(1);
            Play.Run("click StartStop", "wait 2.5", "click StartStop");
            // The folder is removed first so the asset path and the file count below start from
            // nothing.
            if (Directory.Exists("Assets")) Directory.Delete("Assets", true);
            Play.Run("set Result1 Timeline safeSolution true", "wait 0.1");
            // The run recorded three ticks, so Result1's three states are written as the sequence
            // 1, 0, 1.
            Assert.Contains("solutionSequence:\n  - 1\n  - 0\n  - 1\n", File.ReadAllText("Assets/New LevelSolution.asset"));
            var saved = (LevelSolution)UnityEditor.Selection.activeObject;
            Play.Run("R", "wait 0.1");
            Assert.Equal(new[] { true, false, true }, saved.solutionSequence);
            ScriptableObjectUtility.CreateAsset<LevelSolution>();
            // Two files after the second CreateAsset means the new asset did not overwrite the
            // first.
            Assert.Equal(2, Directory.GetFiles("Assets").Length);
        }
    }
}
