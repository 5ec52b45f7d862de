/*
 * Keeps the object at its starting offset from a target, each frame closing a fraction of the
 * remaining gap to trail it smoothly.
 */
using UnityEngine;

public class ProportionalFollow : MonoBehaviour
{
	public float fFollowSpeed = 1f;
	public Transform goFollowThis;

	private Vector3 v3Offset = Vector3.zero;

	void Start()
	{
		this.v3Offset = this.goFollowThis.position - this.transform.position;
	}

	void Update()
	{
		// The fraction is fFollowSpeed * deltaTime; at 1 and 60 fps about 1/60 of the gap is
		// closed per frame.
		this.transform.position = Vector3.Lerp(this.transform.position, this.goFollowThis.position - v3Offset, this.fFollowSpeed * Time.deltaTime);
	}
}
