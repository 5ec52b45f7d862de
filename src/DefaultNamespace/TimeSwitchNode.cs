/*
 * Time switch node: each On evaluation advances a local tick around a cycle as long as the
 * selection's segment count, and the node outputs On only while that tick falls inside one of
 * _timeIntervals. An Off input paints both meshes inactive and propagates Off without advancing
 * the tick. SetNodeState restores a given local tick and repaints, delaying the input mesh by one
 * frame as logic nodes do.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Serialization;
using Material = UnityEngine.Material;

namespace DefaultNamespace
{
    public class TimeSwitchNode : Node
    {
        public List<TimeInterval> _timeIntervals;
        [SerializeField] private TimeSwitchIntervalSelection _selection;

        [SerializeField] private TimeSwitchTickVisualizer _timeSwitcherVisualizer;
        
        [SerializeField] private MeshRenderer _meshRendererInput;
        [SerializeField] private MeshRenderer _meshRendererOutput;
        
        [SerializeField] private Material _active;
        [SerializeField] private Material _inActive;

        [SerializeField] private int _localTick = -1;
        
        private NodeState inputState = new NodeState();

        
        private void Awake()
        {
            // Overrides any serialized value, so the first On evaluation lands on tick 0.
            _localTick = -1;
            base.Awake();
        }

        public override void ResetNode()
        {
            base.ResetNode();
            // Also fires the deactivate event through the base SetNodeState and sets the local
            // tick to -1.
            SetNodeState(NodeState.Unsimulated, -1);
        }
        public override void Evaluate(NodeState inputState)
        {
            this.inputState = inputState;
            
            Material[] mats = _meshRendererInput.materials;
            Material[] mats2 = _meshRendererOutput.materials;
            // Only Off takes this branch; any other state, Unsimulated included, advances the tick
            // like On.
            if (inputState == NodeState.Off)
            {
                mats[1] = _inActive;
                _meshRendererInput.materials = mats;
                SetInfoOutputs(NodeState.Off);
                base.Evaluate(NodeState.Off);
                return;
            }

            mats[1] = _active;
            _meshRendererInput.materials = mats;
            
            // With 8 segments, tick 7 wraps to 0; an interval [0,1) then matches and the output
            // turns On.
            _localTick = (_localTick + 1) % _selection._intervals.Length;
            
            _timeSwitcherVisualizer.SetTick(_localTick);

            NodeState hasState = NodeState.Off;
            // Interval ends are exclusive: [2,4) covers ticks 2 and 3.
            if (_timeIntervals.Any(interval => _localTick >= interval.Start && _localTick < interval.End))
                hasState = NodeState.On;
            
            mats2[1] = hasState == NodeState.On ? _active : _inActive;
            _meshRendererOutput.materials = mats2;
            
            base.Evaluate(hasState);
        }

        public int GetLocalTick()
        {
            return _localTick;
        }

        public void SetLocalTick(int tick)
        {
            _localTick = tick;
        }

        public override void SetNodeState(NodeState ns, int? localTick = null)
        {
            base.SetNodeState(ns, localTick);
            // A missing localTick becomes 0, not -1.
            this._localTick = localTick ?? default;
            
            SetInfoOutputs(ns);
            StartCoroutine(DelayedInputOnSetNodeState());

            _timeSwitcherVisualizer.SetTick(_localTick);
        }
        
        private IEnumerator DelayedInputOnSetNodeState()
        {
            yield return null;
            SetInfoInput();
        }
        
        private void SetInfo(NodeState nodeState)
        {
            SetInfoOutputs(nodeState);
            SetInfoInput();
        }

        private void SetInfoInput()
        {
            Material[] meshRendererMaterials = _meshRendererInput.materials;
            // Uses the last state passed to Evaluate; SetNodeState does not change it.
            meshRendererMaterials[1] = inputState == NodeState.On ? _active : _inActive;
            _meshRendererInput.materials = meshRendererMaterials;
        }
        
        private void SetInfoOutputs(NodeState ns)
        {
            Material[] meshRendererMaterials = _meshRendererOutput.materials;
            meshRendererMaterials[1] = ns == NodeState.On ? _active : _inActive;
            _meshRendererOutput.materials = meshRendererMaterials;
        }
    }
}
