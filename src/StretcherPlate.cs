/*
 * Holds the start and end position and scale that Stretcher fills in and lerps each plate between.
 */
using UnityEngine;

public class StretcherPlate : MonoBehaviour {
	public Vector3 _startPos;
	public Vector3 _endPos;
	public Vector3 _startScale;
	public Vector3 _endScale;
}
