/*
 * Acts as an AND, OR, XOR or inverting gate over the nodes in _inputs and paints the wire meshes
 * to match. Each upstream node's Evaluate reaches this one through its Outputs, but the passed
 * state is ignored. The gate rereads every input's state and stays silent while any input is still
 * Unsimulated, so it only propagates once the last input of the tick has been evaluated. A
 * _logicType outside those four does nothing, and SetNodeState repaints without propagating.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;

namespace DefaultNamespace
{
    public class LogicNode : Node
    {
        [SerializeField] private LogicTypes _logicType;
        [SerializeField]
        private Node[] _inputs;

        [SerializeField] private Material _active;
        [SerializeField] private Material _inactive;

        /// <summary>
        /// Parallel to _inputs: renderer k shows input k, so it needs at least as many entries,
        /// each with a second material slot since slot 1 is replaced.
        /// </summary>
        [SerializeField] private MeshRenderer[] _inputRenderer;
        [SerializeField] private MeshRenderer[] _outputRenderer;
        public override void Evaluate(NodeState inputState)
        {
            switch (_logicType)
            {
                case LogicTypes.AND:
                    And();
                    break;
                case LogicTypes.OR:
                    Or();
                    break;
                case LogicTypes.XOR:
                    Xor();
                    break;
                case LogicTypes.INVERT:
                    Invert();
                    break;
            }
        }

        /// <summary>
        /// Starts On and drops to Off on any Off input; with no inputs the result is On. An
        /// Unsimulated input aborts without painting or propagating, even after an Off was seen.
        /// </summary>
        private void And()
        {
            NodeState newNodeState = NodeState.On;
            foreach (Node node in _inputs)
            {
                if (node.GetNodeState() == NodeState.Off)
                    newNodeState = NodeState.Off;
                if (node.GetNodeState() == NodeState.Unsimulated)
                    return;
            }
            
            SetInfo(newNodeState);
            base.Evaluate(newNodeState);
        }

        private void Or()
        {
            NodeState newNodeState = NodeState.Off;
            foreach (Node node in _inputs)
            {
                if (node.GetNodeState() == NodeState.On)
                    newNodeState = NodeState.On;
                if (node.GetNodeState() == NodeState.Unsimulated)
                    return;
            }
            
            SetInfo(newNodeState);
            base.Evaluate(newNodeState);
        }

        /// <summary>
        /// Counts On inputs and gives On only for exactly one: inputs On, Off, On count 2 and give
        /// Off.
        /// </summary>
        private void Xor()
        {
            int alteredNodes = 0;
            foreach (Node node in _inputs)
            {
                if (node.GetNodeState() == NodeState.On)
                    alteredNodes++;
                if (node.GetNodeState() == NodeState.Unsimulated)
                    return;
            }
            
            NodeState newNodeState = alteredNodes == 1 ? NodeState.On : NodeState.Off;
            SetInfo(newNodeState);
            base.Evaluate(newNodeState);
        }

        /// <summary>
        /// Gives Off if any input is On, so with several inputs it acts as a NOR; with none it
        /// gives On.
        /// </summary>
        private void Invert()
        {
            NodeState newNodeState = NodeState.On;
            foreach (Node node in _inputs)
            {
                if (node.GetNodeState() == NodeState.On)
                    newNodeState = NodeState.Off;
                if (node.GetNodeState() == NodeState.Unsimulated)
                    return;
            }
            
            SetInfo(newNodeState);
            base.Evaluate(newNodeState);
        }

        public void SetInputs(Node[] inputs)
        {
            this._inputs = inputs;
        }

        public override void ResetNode()
        {
            SetInfo(NodeState.Unsimulated);
        }
        
        /// <summary>
        /// Outputs are painted now; input meshes wait one frame so they read input states after
        /// other nodes set in the same frame.
        /// </summary>
        public override void SetNodeState(NodeState ns, int? localTick = null)
        {
            base.SetNodeState(ns, localTick);
            SetInfoOutputs(this.NodeState);

            StartCoroutine(DelayedInputOnSetNodeState());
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
            for (int index = 0; index < _inputs.Length; index++)
            {
                Node input = _inputs[index];
                MeshRenderer meshRenderer = _inputRenderer[index];
                // The returned material array is a copy, so slot 1 is changed on it and the array
                // is assigned back.
                Material[] materials = meshRenderer.materials;
                materials[1] = input.GetNodeState() == NodeState.On ? _active : _inactive;
                meshRenderer.materials = materials;
            }
        }

        private void SetInfoOutputs(NodeState nodeState)
        {
            Material material = nodeState == NodeState.On ? _active : _inactive;
            foreach (MeshRenderer meshRenderer in _outputRenderer)
            {
                Material[] materials = meshRenderer.materials;
                materials[1] = material;
                meshRenderer.materials = materials;
            }
        }
    }
}
