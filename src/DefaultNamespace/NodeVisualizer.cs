/*
 * Shows the parent Node's state: the mesh is red while On and grey otherwise, refreshed each
 * frame. On every tick it also spawns a dot of the same color on the optional debug timeline.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace
{
    public class NodeVisualizer : MonoBehaviour
    {
        private Node node;
        private TickManager tickManager;
        private MeshRenderer meshRenderer;
        public DebugTimeline debugTimeline;

        private void Start()
        {
            // The Node has to sit on the direct parent object.
            node = transform.parent.GetComponent<Node>();
            meshRenderer = GetComponent<MeshRenderer>();
            tickManager = FindObjectOfType<TickManager>();
            tickManager.ticked.AddListener(SpawnTimelineDot);
        }

        private void Update()
        {
            meshRenderer.material.color = node.GetNodeState() == NodeState.On ? Color.red : Color.grey;
        }

        public void SpawnTimelineDot()
        {
            if (debugTimeline == null)
            {
                return;
            }

            // Dots travel 0.4 units per tick to the left; for example, 0.5 s per tick gives a
            // speed of 0.8 units per second.
            debugTimeline.velocity.x = -(0.4f / tickManager.GetSecondsPerTick());
            var color = node.GetNodeState() == NodeState.On ? Color.red : Color.grey;
            debugTimeline.SpawnTickDot(color);
        }
    }
}
