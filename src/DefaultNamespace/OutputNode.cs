/*
 * Sink node that links the circuit to one robot arm. When evaluated it records On or Off on its
 * timeline, and its activate and deactivate events toggle the arm found by tag. Its input meshes
 * reflect only the first input's state.
 */
using UnityEngine;

namespace DefaultNamespace
{
    public class OutputNode : Node
    {
        public Timeline timeline;
        public RoboArmName roboArmName;
        [SerializeField]
        private Node[] _inputs;
        
        [SerializeField] private Material _active;
        [SerializeField] private Material _inactive;

        [SerializeField] private MeshRenderer[] _inputRenderer;
        
        public GameObject[] goVisuals = new GameObject[4];

        public enum RoboArmName
        {
            ULArm, URArm, LLArm, LRArm
        }

        public void Awake() 
        { 
            // The tag searched is the enum member's name, such as "ULArm".
            RoboArm roboArm = GameObject.FindGameObjectWithTag(roboArmName.ToString()).GetComponentInChildren<RoboArm>();
            // goVisuals is indexed in enum order, so it needs four entries; all are hidden and
            // only the one for roboArmName is shown.
            for (int i = 0; i < goVisuals.Length; i++) {
                goVisuals[i].SetActive(false);
            }
            if (roboArmName == RoboArmName.ULArm) {
                goVisuals[0].SetActive(true);
            }
            if (roboArmName == RoboArmName.URArm) {
                goVisuals[1].SetActive(true);
            }
            if (roboArmName == RoboArmName.LLArm) {
                goVisuals[2].SetActive(true);
            }
            if (roboArmName == RoboArmName.LRArm) {
                goVisuals[3].SetActive(true);
            }
            
            if(roboArm == null)
            {
                Debug.LogWarning("No robotarm linked");
            }
            else
            {
                _onActivate.AddListener(() => roboArm.SetToggle(true));
                _onDeactivate.AddListener(() => roboArm.SetToggle(false));
            }

            // Called last, after the arm listeners are attached.
            base.Awake();
        }

        /// <summary>
        /// Only stores the state, skipping the base events, so setting a state directly does not
        /// toggle the arm.
        /// </summary>
        public override void SetNodeState(NodeState ns, int? localTick = null)
        {
            this.NodeState = ns;
        }
        
        public override void Evaluate(NodeState inputState)
        {
            // The base call fires the events that toggle the arm and passes the state on to any
            // outputs.
            base.Evaluate(inputState);
            
            // Unsimulated adds nothing to the timeline.
            if (inputState == NodeState.On)
            {
                timeline.AddState(true);
            }
            else if (inputState == NodeState.Off)
            {
                timeline.AddState(false);
            }
            
            SetInfoInput();
        }
        
        private void SetInfoInput()
        {
            bool isActive = _inputs[0].NodeState == NodeState.On;
            
            for (int index = 0; index < _inputRenderer.Length; index++)
            {
                MeshRenderer meshRenderer = _inputRenderer[index];
                Material[] materials = meshRenderer.materials;
                materials[1] = isActive ? _active : _inactive;
                meshRenderer.materials = materials;
            }
        }
    }
    
}
