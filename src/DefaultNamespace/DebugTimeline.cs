/*
 * Spawns colored dots at its own position that drift away with this timeline's velocity. Each dot
 * is handed this timeline and the lifetime; dots read velocity every frame, so a change here
 * (NodeVisualizer rewrites velocity.x per tick) also moves dots already spawned.
 */
using UnityEngine;
using UnityEngine.Events;

namespace DefaultNamespace
{
    public class DebugTimeline : MonoBehaviour
    {
        public Node node;
        public float lifeTime = 30f;
        public Vector3 velocity = Vector3.left;
        public float spawnRate;
        public GameObject timelineDotPrefab;
        private TickManager tickManager;

        private void Start()
        {
            tickManager = FindObjectOfType<TickManager>();
        }

        public void SpawnTickDot(Color color)
        {
            var go = Instantiate(timelineDotPrefab, transform.position, transform.rotation);
            var tmpTimelineDot = go.GetComponent<DebugTimelineDot>();
            tmpTimelineDot.lifeTime = lifeTime;
            tmpTimelineDot.timeLine = this;
            // Reading material gives this dot its own material instance, so coloring one dot
            // leaves the others unchanged.
            tmpTimelineDot.GetComponent<MeshRenderer>().material.color = color;
        }
    }
}
