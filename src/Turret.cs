/*
 * Enemy turret that, once the player is within activationDistance, optionally faces or follows the
 * player and fires volleys from each fire location on a timer. Projectile and player collisions
 * reduce health or kill it outright, and Death awards points, counts the kill in the save object,
 * spawns short-lived explosion effects and destroys the whole root object.
 */
using UnityEngine;

public class Turret : MonoBehaviour {

	public GameObject projectile;
	public float activationDistance = 1000f;
	public float rateOfFire = 1;
	public int health = 1;
	public bool trackingTurret;
	public bool tracky;
	public Transform[] fireLocations;

	private Transform playerPosition;

	private GameController gm;
	private Save saveState;
	public GameObject explosionParticles;
	public GameObject explosionSound;
	public AudioClip hitComfirmSound;
	public int pointValue = 1000;
	private float fireTimer;

	// Use this for initialization
	void Start () {
		// A missing tag makes a lookup fail and lands in the catch; if the player lookup failed,
		// playerPosition stays null and Update never aims or fires.
		try{
			playerPosition = GameObject.FindGameObjectWithTag ("Player").transform;
			gm = GameObject.FindGameObjectWithTag ("GameController").GetComponent<GameController> ();
			saveState = GameObject.FindGameObjectWithTag ("SAVE").GetComponent<Save> ();
		}
		catch{
			Debug.LogError("No player or gc in scene! Refusing to target");
		}
	}
	
	// Update is called once per frame
	void Update () {

		// Health is checked every frame, so a hit from OnTriggerEnter takes effect on the next
		// Update.
		if (health <= 0) {
			Death (1);
		}

		if (playerPosition != null) {
	
			float distanceP = Vector3.Distance (playerPosition.position, transform.position);
				if (distanceP <= activationDistance) {
	
				if(trackingTurret){
				transform.LookAt(playerPosition);

				}

				if(tracky){
					// Keeps the turret centred under its parent, following the player's height
					// clamped to 10 to 15.
					transform.localPosition = new Vector3(0, Mathf.Clamp(playerPosition.position.y, 10, 15), 0);
				}

				// The timer only advances while the player is in range, so rateOfFire is seconds
				// between volleys: with 1, one volley per second.
				fireTimer = fireTimer + Time.deltaTime;

				if(fireTimer >= rateOfFire){
	
					fireTimer = 0f;
	
					foreach(Transform f in fireLocations){
						if(trackingTurret){
							// Tracking turrets fire along their own rotation, which LookAt pointed
							// at the player.
							Instantiate(projectile, f.position, transform.rotation);
						}
						else{
							Instantiate(projectile, f.position, f.rotation);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// pointMult scales the award: 1 for a normal kill, 2 for a rainbow shot, 5 when a player at
	/// zero health rams it.
	/// </summary>
	void Death(int pointMult){
		gm.AwardPoints (pointValue, pointMult);
		saveState.enemiesKilled = saveState.enemiesKilled + 1;
		GameObject boom = Instantiate(explosionParticles, transform.position + Vector3.up, Quaternion.identity) as GameObject;
		Destroy(boom, 3f);
		GameObject bang = Instantiate (explosionSound, transform.position, Quaternion.identity) as GameObject;
		Destroy (bang, 3f);
		Destroy (gameObject.transform.root.gameObject);
	}

	void OnTriggerEnter(Collider other){
		if(other.gameObject.tag == "f_proj"){
			if(other.gameObject != null){
				Destroy(other.gameObject, 0.1f);
			}
			AudioSource.PlayClipAtPoint(hitComfirmSound, transform.position);
			health = health - 1;
		}

		// Ramming costs the player 2 damage and kills the turret, unless the player is already at
		// zero health.
		if (other.gameObject.tag == "Player") {
			PlayerShip p = other.gameObject.GetComponent<PlayerShip> ();
				if (other.gameObject != null) {
					if (p.health <= 0){
						Death (5);
					}
					else {
						p.RecieveDmg (2);
						Death (1);
					}
				}
		}

		if(other.gameObject.tag == "rainbow_proj"){
				AudioSource.PlayClipAtPoint(hitComfirmSound, transform.position);
				Death(2);
		}
	}
}
