/*
 * A Node that copies its input state as its own and logs the object's name whenever the input is
 * On.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public class DebugNode : Node
    {
        public override void Evaluate(NodeState inputState)
        {
            NodeState = inputState;

            if (inputState == NodeState.On)
            {
                // gets activated
                Debug.Log(gameObject.name + " got Activated!");
            }
        }
    }
}
