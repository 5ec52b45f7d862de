/*
 * Drives a wire's look by setting a float on its second material, and widens the mesh bounds so
 * culling tests a 100-unit cube.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public class WireVisuals : MonoBehaviour
    {
        [SerializeField]
        private MeshRenderer _meshRenderer;

        [SerializeField]
        private MeshFilter _meshFilter;

        private void Awake()
        {
            _meshFilter.mesh.bounds = new Bounds(Vector3.zero, Vector3.one * 100f);
        }

        public void SetActive(bool active)
        {
            _meshRenderer.materials[1].SetFloat("_Active", active ? 1 : 0);
        }
    }
}
