/*
 * Pulls the two endpoints of a MoveBackAndForth path toward each other by _factor of their gap.
 */
using UnityEngine;

public class PositionScaler : MonoBehaviour
{
	public float _factor;
	public void FixPositions()
	{
		MoveBackAndForth move = GetComponent<MoveBackAndForth>();
		Vector3 startPos = move._startPosition;
		move._startPosition += (move._endPosition - move._startPosition) * _factor;
		// Uses the old start position, so a factor of 0.25 keeps the middle half of the path.
		move._endPosition += (startPos - move._endPosition) * _factor;
	}
}
