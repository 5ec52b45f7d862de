/*
 * Spins the object about its local Z axis while _active is set, and swaps the renderer's second
 * material between an active and an inactive look. SetActive only changes the material; spinning
 * is governed by _active on its own.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public class GeneratorWheelAnimation : MonoBehaviour
    {
        [SerializeField] private float _speed;
        public bool _active;

        [SerializeField] private Material _activeMat;
        [SerializeField] private Material _inactiveMat;
        [SerializeField] private MeshRenderer _meshRenderer;
        
        void Update()
        {
            if (!_active)
            {
                return;
            }
            
            // _speed is applied as degrees per frame, so the spin rate follows the frame rate.
            transform.localRotation *= Quaternion.Euler(0f, 0f, _speed);
        }

        public void SetActive(bool active)
        {
            // The renderer needs at least two materials; the array is edited and then assigned
            // back so the renderer picks up the change.
            var v = _meshRenderer.materials;
            v[1] = active ? _activeMat : _inactiveMat;
            _meshRenderer.materials = v;
        }
    }
}
