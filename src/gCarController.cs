/*
 * Drives the player car, and only while isActive is set. Update spins the wheels, reads tilt and
 * the throttle and brake flags, and every fifth frame refreshes engine pitch plus speed and
 * distance labels. FixedUpdate turns the sideways input and speed into rigidbody velocity and a
 * yaw lerp. Touching a Bot-tagged object reports a loss to the game manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class gCarController : MonoBehaviour {

	public GameObject body;
	public GameObject[] frontWheels;
	public GameObject[] backWheels;
	public bool isActive;
	public float speed = 0;
	public float wheelRotationSpeed;
	public float moveX = 0;
	public float moveXSpeed;
	public float moveXMax;
	public float moveXFadeSpeed;
	
	//car body
	public float bodyMaxAngle;
	public float wheelMaxAngle;
	private Quaternion rotNeed;
	
	private float wheelAngle = 0;
	public AudioSource snd;
	public Text textSpeed1;
	public Text textSpeed2;
	public Text textDist1;
	public Text textDist2;
	
	public float maxSpeed = 47;
	private float minSpeed = 14;
	
	public bool moveUp;
	public bool moveDown;
	
	
	public void SetMoveUp(bool isUp) {
		moveUp = isUp;
	}
	
	public void SetMoveDown(bool isDown) {
		moveDown = isDown;
	}
	
	private Rigidbody rigidBody;
	void Start() {
		rigidBody = GetComponent<Rigidbody>();
		transform.rotation = Quaternion.Euler(0, moveX*30, 0);
	}
	
	
	void Update () {
		if(isActive) {
			UpdateWheels();
			CarControll();
			if(Time.frameCount%5==0) {
				// Maps speed from minSpeed to maxSpeed onto pitch 0.7 to 1.0; with maxSpeed 47, a
				// speed of 30.5 gives (16.5/33)*0.3+0.7 = 0.85.
				snd.pitch = ((speed-minSpeed)/(maxSpeed-minSpeed))*0.3f+0.7f;
				// The shown speed is speed times 2.45, truncated, so 20 units shows 49 KMH.
				textSpeed1.text = ((int)(speed*2.45f)).ToString() + " KMH";
				textSpeed2.text = ((int)(speed*2.45f)).ToString() + " KMH";
				textDist1.text = ((int)(transform.position.z*1.2f)).ToString() + " M";
				textDist2.text = ((int)(transform.position.z*1.2f)).ToString() + " M";
			}
		}
	}
	
	void CarControll() {
		float upSide = Input.acceleration.x;
		
		// moveX is rebuilt from tilt each frame and already includes deltaTime, so its size
		// depends on frame time.
		moveX = upSide * moveXSpeed * Time.deltaTime;
		
		// Speed steps by a fixed amount per frame, not per second; braking with throttle released
		// removes 0.085 per frame while above minSpeed.
		if(moveUp) {
			if(speed<maxSpeed)
				speed+=0.035f;
		} else {
			if(speed>minSpeed)
				speed-=0.035f;
		}
		
		if(moveDown && speed>minSpeed)
			speed-=0.05f;
		
		
		body.transform.localRotation = Quaternion.Euler(0, 0, moveX * bodyMaxAngle);
		
		// Runs after UpdateWheels, so the front-wheel spin set there is read back in world angles
		// and written as local rotation with added steering yaw.
		foreach (var w in frontWheels) {
			Vector3 rot = w.transform.rotation.eulerAngles;
			w.transform.localRotation = Quaternion.Euler(rot.x, rot.y + wheelMaxAngle * moveX * 100, rot.z);
		}
	}
	
	void FixedUpdate() {
		if(isActive) {
			UpdateCar();
		}
	}
	
	void UpdateCar() {
		// Velocity is overwritten every physics step, so forward speed always equals speed
		// whatever physics applied.
		rigidBody.velocity = new Vector3(moveX * moveXSpeed, 0, speed);
		rotNeed = Quaternion.Euler(0, moveX*30, 0);
		// Eases rotation 20% of the way per step toward a yaw of moveX times 30 degrees.
		transform.rotation = Quaternion.Lerp(transform.rotation, rotNeed, 0.2f);
	}

	void UpdateWheels() {
		wheelAngle += Time.deltaTime * speed * wheelRotationSpeed;

		foreach (var w in frontWheels) {
			w.transform.localRotation = Quaternion.Euler(wheelAngle, 0, 0);
		}	

		foreach (var w in backWheels) {
			w.transform.localRotation = Quaternion.Euler(wheelAngle, 0, 0);
		}
	}
	
	void OnCollisionEnter(Collision coll) {
		if(coll.gameObject.tag == "Bot") {
			gGameManager.Instance.SetLose();
		}
	}
}
