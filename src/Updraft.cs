/*
 * Once the stage starts, this creates updraft particles 1 unit above the object, sized to _radius,
 * and starts its audio. Every physics step it pushes the player upward with a constant force while
 * the player is within _radius horizontally and above the object by less than _maxHeightDif.
 */
using System.Collections;
using UnityEngine;

public class Updraft : MonoBehaviour {
	public GameObject _updraftParticles;
	public float _radius = 5f;
	public float _power = 15f;
	public float _maxHeightDif = 10f;

	private PlayerIndex _playerIndex;

	private IEnumerator Start() {
		var iso = GetComponentInParent<InstantiatedStage>();
		_playerIndex = iso._playerIndex;

		yield return new WaitForStageStart(_playerIndex);

		var particles = Instantiate(_updraftParticles, transform);
		particles.transform.position = transform.position + new Vector3(0, 1, 0);
		particles.transform.rotation = Quaternion.Euler(-90, 0, 0);

		var shapeModule = particles.GetComponent<ParticleSystem>().shape;
		shapeModule.radius = _radius;

		GetComponent<AudioSource>().Play();
	}

	private void FixedUpdate() {
		var player = Player.GetPlayer(_playerIndex);
		var diff = transform.position - player.transform.position;
		// heightDif is positive when the player is above the updraft.
		float heightDif = -diff.y;
		diff.y = 0f;
		// Squared lengths are compared; with a radius of 5, a horizontal offset of (3, 4) gives
		// 25, which is not below 25, so no force is applied at the edge.
		if (diff.sqrMagnitude < _radius*_radius && heightDif > 0 && heightDif < _maxHeightDif) {
			player._rigidbody.AddForce(Vector3.up * _power);
		}
	}
}
