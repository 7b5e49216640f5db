/*
 * Once the stage starts, this creates wind particles at the propeller and starts its audio. Every
 * physics step it pushes the player along the propeller's forward axis while the player lies in a
 * narrow cone in front of it.
 */
using System.Collections;
using UnityEngine;

public class WindFan : MonoBehaviour {
	public Transform _propeller;
	public float _power = 15f;
	public GameObject _windParticles;

	private PlayerIndex _playerIndex;
	
	private IEnumerator Start() {
		var iso = GetComponentInParent<InstantiatedStage>();
		_playerIndex = iso._playerIndex;

		yield return new WaitForStageStart(_playerIndex);

		var particles = Instantiate(_windParticles, transform);
		particles.transform.position = _propeller.transform.position;

		GetComponent<AudioSource>().Play();
	}

	private void FixedUpdate() {
		var player = Player.GetPlayer(_playerIndex);
		var dirVec = (player.transform.position - _propeller.position).normalized;
		var dotProd = Vector3.Dot(_propeller.forward, dirVec);

		// A dot product above 0.95 is a cone of about 18 degrees. mult rises from 0 at the cone's
		// edge to 1 straight ahead; a dot of 0.975 gives half of _power.
		if (dotProd > 0.95f) {
			float mult = (dotProd - 0.95f) * 20;
			player._rigidbody.AddForce(_propeller.forward * _power * mult);
		}
	}
}
