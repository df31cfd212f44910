/*
 * Moves a car along its local right axis at a random speed between the two bounds and destroys it
 * after 15 / speed seconds, which covers about 15 units of travel.
 */
using drataVio.models;
using UnityEngine;

namespace drataVio.town {
	public class CarController : MonoBehaviour {
		public float minSpeed;
		public float maxSpeed;

		private float _speed;

		private void Start () {
			_speed = Random.Range(minSpeed, maxSpeed);

			Destroy(gameObject, 15f / _speed);
		}

		private void Update () {
			transform.Translate(Vector3.right * _speed * Time.deltaTime);
		}
	}
}
