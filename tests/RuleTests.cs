/*
 * Checks the game's rules directly on level one's components by calling their methods instead of
 * typing commands. It covers gate truth tables, time switch counting, ring turning, state saving,
 * tick loading, timeline windows and the comparer. xUnit builds a new instance for every test, so
 * the constructor reloads level one and lets 0.1 seconds pass before each test.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DefaultNamespace;
using UnityEngine;
using Xunit;
using static DefaultNamespace.NodeState;

namespace Tests
{
    /// <summary>The rules that play rests on, on level one's own objects.</summary>
    public class RuleTests
    {
        public RuleTests()
        {
            Play.Load(1);
            Play.Run("wait 0.1");
        }

        static TimeSwitchNode Switch(int number) => Play.Find<TimeSwitchNode>("Switch" + number);

        [Fact]
        public void GatesFollowTheirTruthTablesAndWaitForUnsimulatedInputs()
        {
            var gates = new[] { "AND", "OR", "XOR", "INVERT" }.Select(Play.Find<LogicNode>).ToArray();
            string Evaluate(NodeState a, NodeState b)
            {
                Switch(1).NodeState = a;
                Switch(2).NodeState = b;
                foreach (var gate in gates)
                {
                    // Each gate goes back to Unsimulated first, so its state comes only from this
                    // Evaluate and the current switch states.
                    gate.NodeState = Unsimulated;
                    gate.Evaluate(On);
                }
                return string.Concat(gates.Select(g => g.NodeState == On ? '1' : g.NodeState == Off ? '0' : '-'));
            }
            // Columns are AND, OR, XOR, INVERT. INVERT follows only Switch1: it stays decided when
            // Switch2 is Unsimulated, while the gates fed an Unsimulated input stay undecided
            // ('-').
            Assert.Equal("1100", Evaluate(On, On));
            Assert.Equal("0110", Evaluate(On, Off));
            Assert.Equal("0111", Evaluate(Off, On));
            Assert.Equal("0001", Evaluate(Off, Off));
            Assert.Equal("---1", Evaluate(Off, Unsimulated));
            Assert.Equal("----", Evaluate(Unsimulated, Off));
            Assert.Equal("111000111", Play.States(Play.Find<Timeline>("Result1")) + Play.States(Play.Find<Timeline>("Result3")));
        }

        [Fact]
        public void ATimeSwitchCountsPoweredTicksAndHonoursHalfOpenIntervals()
        {
            var node = Switch(1);
            node._timeIntervals.Add(new TimeInterval { Start = 2, End = 4 });
            string states = "";
            for (int i = 0; i < 10; i++)
            {
                node.Evaluate(On);
                states += node.NodeState == On ? '1' : '0';
            }
            // The switch is On for just two of the ten powered ticks, because the interval from 2
            // to 4 leaves its end out.
            Assert.Equal("0011000000", states);
            Assert.Equal(1, node.GetLocalTick());
            // An unpowered Evaluate turns the switch Off and does not advance its local tick.
            node.Evaluate(Off);
            Assert.Equal(Off, node.NodeState);
            Assert.Equal(1, node.GetLocalTick());
        }

        [Fact]
        public void TurningShiftsIntervalsWithWrapAroundOnlyWhileActive()
        {
            var selection = Play.Find<TimeSwitchIntervalSelection>("Switch2/Ring");
            var intervals = Switch(2)._timeIntervals;
            intervals.Clear();
            intervals.AddRange(new[] { new TimeInterval { Start = 0, End = 1 }, new TimeInterval { Start = 6, End = 7 } });
            string Starts() => string.Join(" ", intervals.Select(i => $"{i.Start}-{i.End}"));
            // The selection is still inactive, so this turn changes nothing.
            selection.MoveClockwise();
            Assert.Equal("0-1 6-7", Starts());
            selection.Active = true;
            selection.MoveClockwise();
            // A clockwise turn lowers every start and end by one, and 0-1 wraps to 7-8 on the
            // eight-segment ring. Each later counter-clockwise turn raises them by one: 7-8 goes
            // through 0-1 to 1-2, and 5-6 goes to 7-8.
            Assert.Equal("7-8 5-6", Starts());
            selection.MoveCounterClockwise();
            selection.MoveCounterClockwise();
            Assert.Equal("1-2 7-8", Starts());
            // The ring's materials follow the intervals: 7-8 lights Seg7, and no interval covers
            // Seg0.
            Assert.Equal("On", Play.Find<MeshRenderer>("Switch2/Ring/Seg7").sharedMaterials[0].name);
            Assert.Equal("Off", Play.Find<MeshRenderer>("Switch2/Ring/Seg0").sharedMaterials[0].name);
        }

        [Fact]
        public void StateSaverAppliesSavedTicksAndRefusesUnsimulatedStates()
        {
            Node power = Play.Find<Node>("PowerNode"), gate = Play.Find<LogicNode>("AND");
            var node = Switch(1);
            var saver = new StateSaver(3);
            for (int tick = 0; tick < 2; tick++)
            {
                node.SetLocalTick(5 + tick);
                saver.SaveTick(tick, power, On);
                saver.SaveTick(tick, node, tick == 0 ? Off : On);
                saver.SaveTick(tick, gate, tick == 0 ? On : Off);
            }
            Assert.Equal(2, saver.GetTickCount());
            saver.ApplyTick(0);
            // ApplyTick restores each node's saved state and, for the switch, the local tick it
            // had when saved: 5 for tick 0 and 6 for tick 1.
            Assert.Equal((Off, 5, On), (node.NodeState, node.GetLocalTick(), gate.NodeState));
            saver.ApplyTick(1);
            Assert.Equal((On, 6, Off), (node.NodeState, node.GetLocalTick(), gate.NodeState));
            Assert.Contains("should not be Unsimulated", Play.Capture(() => saver.SaveTick(2, power, Unsimulated)));

            var single = new StateSaver(1);
            single.SaveTick(0, gate, On);
            // A repeated save of the same node and tick prints a warning, yet the later value is
            // what ApplyTick restores.
            Assert.Contains("Please dont repeat", Play.Capture(() => single.SaveTick(0, gate, Off)));
            single.ApplyTick(0);
            Assert.Equal(Off, gate.NodeState);
            // After Reset the saver counts ticks again from nothing, so saving tick 0 gives a
            // count of 1.
            single.Reset();
            single.SaveTick(0, gate, On);
            Assert.Equal(1, single.GetTickCount());
        }

        [Fact]
        public void LoadTickClampsToTheRecordingAndSkipsTheTickShown()
        {
            var ticks = Object.FindObjectOfType<TickManager>();
            Assert.Contains("No simulation recorded yet", Play.Capture(() => ticks.LoadTick(1)));
            Play.Run("click StartStop", "wait 2.5", "click StartStop");
            // The 2.5-second run recorded ticks 0 to 2. A negative tick clamps to 0, loading tick
            // 0 again prints nothing because it is already shown, and 10 clamps to 2.
            Assert.Contains("Loading Tick: 0", Play.Capture(() => ticks.LoadTick(-4)));
            Assert.Equal("", Play.Capture(() => ticks.LoadTick(0)));
            ticks.LoadTick(10);
            Assert.Equal(2, ticks.replayTick);
            Assert.Equal(On, Switch(2).NodeState);
        }

        [Fact]
        public void ATimelineShowsTheStatesAroundItsMiddleSlot()
        {
            var timeline = Play.Find<Timeline>("Result0");
            // The seven shown indicators are read by name: On, Off or anything else ('-').
            var shown = Play.Get<List<GameObject>>(timeline, "spawnedIndicators");
            string Window() => string.Concat(shown.Select(g => g.name.StartsWith("On") ? '1' : g.name.StartsWith("Off") ? '0' : '-'));
            Assert.Equal("-------", Window());
            timeline.ResetTimeline();
            Assert.Equal("-------", Window());
            timeline.AddState(true);
            timeline.NextTick();
            timeline.AddState(false);
            // Slot 3 is the middle of the seven. Each NextTick shifts the shown states one slot
            // left, and PrevTick shifts them back.
            Assert.Equal("---10--", Window());
            timeline.NextTick();
            Assert.Equal("--10---", Window());
            timeline.PrevTick();
            Assert.Equal("---10--", Window());
            // Indicators move toward their slots over frames, so their positions are checked only
            // after a further wait.
            Play.Run("wait 0.5");
            timeline.GoToTick(3);
            Assert.Equal("10-----", Window());
            Play.Run("wait 0.1");
            Assert.Equal(Engine.Find("Result0/Slot0").transform.position.x, shown[0].transform.position.x, 3);
        }

        [Fact]
        public void TheComparerNeedsEveryPairEqualInLengthAndOrder()
        {
            var comparer = Object.FindObjectOfType<TimeLineComparer>();
            // These are the timelines' own lists, so editing them changes what CompareAll sees.
            var results = Enumerable.Range(0, 4).Select(i => Play.Find<Timeline>("Result" + i).onOffStates).ToArray();
            Assert.Contains("Comparison result: False", Play.Run("C"));
            // Appending each solution's states makes every pair equal. The flipped entry then
            // fails the comparison, and so does one extra entry after it is flipped back.
            for (int i = 0; i < 4; i++) results[i].AddRange(Play.Find<Timeline>("Solution" + i).onOffStates);
            Assert.True(comparer.CompareAll());
            results[3][7] = !results[3][7];
            Assert.False(comparer.CompareAll());
            results[3][7] = !results[3][7];
            results[3].Add(true);
            Assert.False(comparer.CompareAll());
            Play.Get<IList>(comparer, "_timelinePairs").Clear();
            // With no pairs left there is nothing to disagree, so the comparison holds.
            Assert.True(comparer.CompareAll());
        }
    }
}
