/*
 * Base graph node that holds a state and fires activate or deactivate events. Evaluate pushes the
 * same state depth-first to every node in Outputs, so one call on a source reaches everything
 * downstream, while SetNodeState only stores the state and fires events without propagating.
 * Optional line renderers draw one line per output and turn red when On, grey otherwise.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace DefaultNamespace
{
	public class Node : MonoBehaviour
	{
		[SerializeField] protected Node[] Outputs;
		public NodeState NodeState = NodeState.Unsimulated;

		[SerializeField] protected UnityEvent _onActivate;
		[SerializeField] protected UnityEvent _onDeactivate;

		/// <summary>
		/// Read only in Awake, so it must be set before nodes wake to take effect.
		/// </summary>
		public static bool useLineRenderers;

		List<LineRenderer> lineRenderers = new List<LineRenderer>();

		public void Awake()
		{
			// Null entries are dropped once so later loops over Outputs need no checks.
			Outputs = Outputs.Where(x => x != null).ToArray();

			if (useLineRenderers)
			{
				CreateLineRenderers();
			}
		}

		public virtual void ResetNode()
		{
			NodeState = NodeState.Unsimulated;
		}

		public virtual void SetNodeState(NodeState ns, int? localTick = null)
		{
			NodeState = ns;
			// Any state other than On, including Unsimulated, counts as deactivation.
			if (NodeState == NodeState.On)
				_onActivate?.Invoke();
			else 
				_onDeactivate?.Invoke();
		}
		
		public virtual void Evaluate(NodeState inputState)
		{
			NodeState = inputState;
			if (inputState == NodeState.On)
			{
				_onActivate?.Invoke();
				ChangeLinesColor(Color.red);
			}
			else
			{
				_onDeactivate?.Invoke();
				ChangeLinesColor(Color.grey);
			}
			
			foreach (Node node in Outputs)
				node.Evaluate(inputState);
		}

		public NodeState GetNodeState() => NodeState;

		private void OnDrawGizmos()
		{
			Gizmos.color = NodeState == NodeState.On ? Color.red : Color.magenta;
			foreach (var v in Outputs)
			{
				if (v)
				{
					Gizmos.DrawLine(transform.position, v.transform.position);
				}
			}
		}
		
		
		private void CreateLineRenderers()
		{
			foreach (Node node in Outputs)
			{
				GameObject lineHolder = new GameObject("LineHolder") { transform = { parent = this.transform } };
				LineRenderer lr = lineHolder.AddComponent<LineRenderer>();
				lineRenderers.Add(lr);
				lr.positionCount = 2;
				lr.startWidth = 0.2f;
				lr.endWidth = 0.2f;
				// Endpoints are set once here and do not follow nodes that move later.
				lr.SetPosition(0, this.transform.position + Vector3.up * 0.3f);
				lr.SetPosition(1, node.transform.position + Vector3.down * 0.3f);
				lr.material = new Material(Shader.Find("Sprites/Default"));
			}
		}
		
		private void ChangeLinesColor(Color color)
		{
			foreach (LineRenderer lr in lineRenderers)
			{
				lr.material.color = color;
			}
		}

		public Node[] GetOutputs()
		{
			return Outputs;
		}
	}
}
