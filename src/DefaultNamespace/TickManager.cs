/*
 * Runs the circuit simulation and replays its recording. Each tick, Ticking evaluates every power
 * node as On so the state spreads through the node graph, saves every node's state into a
 * StateSaver and advances all timelines. When the comparer first reports a match, the run restarts
 * from tick 0 with a blocker shown, and a second match ends it. Simulating steps replayTick
 * forward through the saved states with LoadTick. ResetAllTimelines discards the recording, so
 * replay only works after a new run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace DefaultNamespace {
    public class TickManager : MonoBehaviour {
        [SerializeField] private float _secondsPerTick;

        [SerializeField] private Node[] _powerNodes;

        public StateSaver stateSaver;

        /// <summary>
        /// Starts at -1 so the first loop pass increments it to 0.
        /// </summary>
        public int Tick = -1;
        public int replayTick;

        /// <summary>
        /// Every Node in the scene, found in Awake; its length sizes the StateSaver.
        /// </summary>
        private Node[] _nodes;
        
        public UnityEvent ticked;

        private Coroutine _tickingRoutine;
        private Coroutine _simulatingRoutine;
        
        [SerializeField]
        private Timeline[] _timelines;
        
        [SerializeField]
        private Timeline[] _allTimelines;
        
        private TimeLineComparer _tlc;

        private ObservingSwitcher _observingSwitcher;

        private bool _alreadyFinished;
        [SerializeField] private GameObject _fullBlocker;

        [SerializeField] private int _nextLevelSceneIndex;
        
        private void Start() {
            _observingSwitcher = FindObjectOfType<ObservingSwitcher>();
            _tlc = FindObjectOfType<TimeLineComparer>();
        }

        void Awake() {
            _nodes = FindObjectsOfType<Node>();
            // Replaces the serialized list with every object tagged "PowerNode".
            _powerNodes = GameObject.FindGameObjectsWithTag("PowerNode").Select(x => x.GetComponent<Node>()).ToArray();
        }

        public void Update() {
            // Each key returns, so only the first of O, Up and Down pressed in a frame is handled.
            if (Input.GetKeyDown(KeyCode.O)) {
                StopTicking();
                return;
            }

            if (Input.GetKeyDown(KeyCode.UpArrow)) {
                StartSimulating();
                return;
            }
            
            if (Input.GetKeyDown(KeyCode.DownArrow)) {
                StopSimulating();
                return;
            }
        }

        public void StartTicking() {
            // A second start is ignored while a run is active.
            if (_tickingRoutine != null) return;
            _tickingRoutine = StartCoroutine(Ticking());
        }

        public void StopTicking() {
            if (_tickingRoutine != null) {
                foreach (GeneratorWheelAnimation wheelAnimation in FindObjectsOfType<GeneratorWheelAnimation>())
                {
                    wheelAnimation._active = false;
                    wheelAnimation.SetActive(false);
                }
                foreach (WireVisuals wireVisuals in FindObjectsOfType<WireVisuals>())
                {
                    wireVisuals.SetActive(false);
                }
                
                StopCoroutine(_tickingRoutine);
                _tickingRoutine = null;
            }
        }

        IEnumerator Ticking() {
            Tick = -1;
            
            ResetAllTimelines();
            stateSaver = new StateSaver(_nodes.Length);

            foreach (GeneratorWheelAnimation wheelAnimation in FindObjectsOfType<GeneratorWheelAnimation>())
            {
                wheelAnimation._active = true;
                wheelAnimation.SetActive(true);
            }
            
            ResetAllNodes();
            
            while (true) {
                // Every node is marked Unsimulated first so logic nodes wait until all their
                // inputs are evaluated this tick.
                foreach (Node n in _nodes) {
                    n.NodeState = NodeState.Unsimulated;
                }
                
                Tick++;
                Debug.Log($"Tick {Tick}");

                // Each power node starts a depth-first cascade through its outputs.
                foreach (Node node in _powerNodes) {
                    node.Evaluate(NodeState.On);
                }

                // Saved after all power nodes have been evaluated, so the record holds each node's
                // final state for this tick.
                foreach (Node node in _nodes) {
                    stateSaver.SaveTick(Tick, node, node.NodeState);
                }
                
                ticked.Invoke();
                
                foreach (Timeline timeline in _allTimelines) timeline.NextTick(false);

                if (_tlc.CompareAll()) {
                    if (_alreadyFinished) {
                        Debug.Log("You won, I guess.");
                        
                        FindObjectOfType<Cupcake>().Appear();
                        // The routine handle is left set, so StartTicking does nothing after a win
                        // until StopTicking clears it.
                        yield break;
                    }

                    // StopTicking clears the handle and StartTicking starts a fresh run that
                    // resets the tick, timelines and nodes; with _alreadyFinished now true, the
                    // next match ends the run instead.
                    StopTicking();
                    _alreadyFinished = true;
                    _fullBlocker.SetActive(true);
                    _observingSwitcher.EnableAnimator();
                    _observingSwitcher.GotoRobot();
                    StartTicking();
                }

                yield return new WaitForSeconds(_secondsPerTick);
            }
        }

        public void StartSimulating() {
            if (_simulatingRoutine != null) return;
            _simulatingRoutine = StartCoroutine(Simulating());
        }

        public void StopSimulating() {
            if (_simulatingRoutine != null) {
                StopCoroutine(_simulatingRoutine);
                _simulatingRoutine = null;
            }

            // Runs on every call, even when no replay was running.
            FindObjectOfType<SimluateButton>().LerpUp();
        }

        IEnumerator Simulating() {
            while (true) {
                // Each step asks for the tick after the one last loaded.
                SimulateTick(replayTick + 1);
                
                yield return new WaitForSeconds(_secondsPerTick);
            }
        }

        public void LoadTick(int? t = null) {
            if (stateSaver == null) {
                Debug.LogWarning("No simulation recorded yet");
                StopSimulating();
                return;
            }
            
            // A null argument reapplies the current replayTick. Otherwise the value is clamped to
            // the recorded range: with 5 ticks saved, a request for 5 becomes 4 and stops the
            // replay, and since 4 is already loaded nothing is reapplied.
            if (t != null) {
                if (t < 0)
                    t = 0;
                else if (t >= stateSaver.GetTickCount()) {
                    t = stateSaver.GetTickCount() - 1;
                    StopSimulating();
                }
                
                if (replayTick == t) return;
                replayTick = t.Value;
            }

            Debug.Log("Loading Tick: " + replayTick);
            stateSaver.ApplyTick(replayTick);
        }

        public void PrintSavedStates() {
            stateSaver.PrintSavedStates(replayTick);
        }

        public float GetSecondsPerTick() {
            return _secondsPerTick;
        }

        public void SetSecondsPerTick(float seconds) {
            _secondsPerTick = seconds;
        }

        public void SimulateTick(int tick) {
            LoadTick(tick);
            foreach (Timeline timeline in _allTimelines) timeline.GoToTick(tick);
        }

        public void ResetAllTimelines() {
            // Clearing the saver makes LoadTick refuse to replay until Ticking records again.
            stateSaver = null;
            replayTick = -1;
            foreach (Timeline timeline in _allTimelines) timeline.ResetTimeline();
        }

        public void ResetAllNodes() {
            foreach (Node node in _nodes) node.ResetNode();
        }
    }
}
