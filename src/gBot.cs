/*
 * Moves a bot forward every frame. At start its speed is scaled by a random 0.5 to 1.75, and that
 * value becomes its cap. While the child checker reports a zone hit, it sheds 0.5% of the cap per
 * frame down to 30%; otherwise it regains speed.
 */
using UnityEngine;

public class gBot : MonoBehaviour {
	
	public float speed;
	private float maxSpeed;
	private Rigidbody rigidBody;
	private gChecker checker;
	
	private bool isCrashed;
	
	
	void Start () {
		checker = transform.FindChild("checker").GetComponent<gChecker>();
		rigidBody = GetComponent<Rigidbody>();
		speed *= Random.Range(0.5f, 1.75f);
		maxSpeed = speed;
	}
	
	void Update () {
		if(!isCrashed) {
			rigidBody.position += transform.forward * speed * Time.deltaTime;
			if(checker.inZone) {
				if(speed > maxSpeed*0.3f)
					speed -= maxSpeed*0.005f;
			} else {
				if(speed < maxSpeed)
					speed += maxSpeed*0.005f;
			}
		}
	}
	
	void OnCollisionEnter(Collision coll) {
	}
	
	private void Crash(Vector3 force, Vector3 rotate) {
		rigidBody.velocity = force;
		rigidBody.AddTorque(rotate);
	}
	
}
