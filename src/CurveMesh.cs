/*
 * Drives a curve shader on this renderer every frame, in the editor as well as in play mode.
 * Start, mid and end transforms become three control points, passed along with length and
 * thickness. Init swaps the renderer's shared materials for new copies, so property changes land
 * on those copies rather than on the source materials. Update calls Init itself whenever mat is
 * null, since the array is not serialized.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class CurveMesh : MonoBehaviour
{
	[SerializeField] private Transform start;
	[SerializeField] private Transform mid;
	[SerializeField] private Transform end;
	[SerializeField] private MeshRenderer renderer;

	[SerializeField] private float length;
	public float thickness;
	
	private Material[] mat;

	/// <summary>
	/// Called when the component is added or reset in the editor; the object needs a child that has
	/// a child of its own, which become mid and end.
	/// </summary>
	void Reset()
	{
		Init();
		start = transform;
		mid = transform.GetChild(0);
		end = transform.GetChild(0).GetChild(0);
		length = 2;
	}

	void Init()
	{
		renderer = GetComponent<MeshRenderer>();
		var len = renderer.sharedMaterials.Length;
		mat = new Material[len];
		var existingMats = new List<Material>();
		renderer.GetSharedMaterials(existingMats);
		for (int i = 0; i < len; ++i)
		{
			// Each slot gets a new material built from the existing one, and the renderer is then
			// pointed at the copies.
			mat[i] = new Material(existingMats[i]);
		}
		renderer.sharedMaterials = mat;
	}

	void Update()
	{
		if (mat == null)
		{
			Init();
		}
		foreach (var m in mat)
		{
			if (m)
			{
				// All points are in this object's local space, so the first point is always the
				// local origin.
				m.SetVector("_P0", new Vector4(0, 0, 0, 1));
				m.SetVector("_P1", transform.InverseTransformPoint(mid.position));
				m.SetVector("_P2", transform.InverseTransformPoint(end.position));
				m.SetFloat("_ScaleFactor", length);
				m.SetFloat("_Thickness", thickness);
			}
		}
		Debug.DrawLine(start.position, mid.position, Color.grey);
		Debug.DrawLine(mid.position, end.position, Color.grey);
	}	
}
