using UnityEngine;

/*
 * This simple object is designed to seek out the player and detonate
 * upon gettign with in the blast radius. Bomb radius should be
 * big enough that the player can WATCH the bomb expand and should
 * can out.
 * Project: Astrorunner
 * */

public class Bomb : MonoBehaviour {

    /// <summary>
    /// Stays null when no object is tagged "Player", and the bomb then never detonates by
    /// proximity.
    /// </summary>
    private Transform playerPosition;

    public GameObject explosionParticles;
    public GameObject explosionSound;
    public AudioClip hitComfirmSound;

    private GameController gm;
    private Save saveState;

    public float range = 5.0f;
    public int health = 2;
    public int pointValue = 500;

    // Use this for initialization
    void Start () {
        // A missing tag makes the lookup return null and the property access throw, so every field
        // assigned after that point stays null.
        try
        {
            playerPosition = GameObject.FindGameObjectWithTag("Player").transform;
            gm = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameController>();
            saveState = GameObject.FindGameObjectWithTag("SAVE").GetComponent<Save>();
        }
        catch 
        {
            Debug.LogError("No player or gc in scene! Refusing to target (bomb)");
        }
	}
	
	// Update is called once per frame
	void Update () {
	    if (playerPosition != null)
        {
            if (Vector3.Distance(this.gameObject.transform.position, playerPosition.position) <= range)
            {
                Detonate(true, 0);
                return;
            }
        }

        // Checked after proximity, so a bomb that reaches the player and is also shot down in the
        // same frame only detonates on the player.
        if (health <= 0)
        {
            Detonate(false, 1);
            
        }
	}

    /// <summary>
    /// With dmgPlayer true the player takes 2 damage and nothing is awarded. With false, pointValue
    /// × pointMult is awarded and a kill is counted, e.g. 500 × 2 = 1000.
    /// </summary>
    void Detonate(bool dmgPlayer, int pointMult)
    {

        if (dmgPlayer)
        {
            //The bomb has detonated with-in the player blast radius
            //Deal some damage to the player
            playerPosition.gameObject.GetComponent<PlayerShip>().RecieveDmg(2);
        }

        if (!dmgPlayer)
        {
            gm.AwardPoints(pointValue, pointMult);
            saveState.enemiesKilled++;
        }

        //Regardless, destory the object!
        GameObject particles = Instantiate(explosionParticles, this.gameObject.transform.position + Vector3.up, Quaternion.identity) as GameObject;
        Destroy(particles, 3.0f);
        GameObject particlesSound = Instantiate(explosionSound, this.gameObject.transform.position, Quaternion.identity) as GameObject;
        Destroy(particlesSound, 3.0f);
        Destroy(this.gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        // Each normal shot removes one health, so the default of 2 needs two hits. The shot itself
        // is destroyed 0.1 s later.
        if (other.gameObject.tag == "f_proj")
        {
            if (other.gameObject != null)
            {
                Destroy(other.gameObject, 0.1f);
            }

            AudioSource.PlayClipAtPoint(hitComfirmSound, this.gameObject.transform.position);
            this.health--;
            
        }

        // Detonate awards pointValue × 2, with the default of 500 that is 1000.
        if (other.gameObject.tag == "rainbow_proj")
        {
            AudioSource.PlayClipAtPoint(hitComfirmSound, this.gameObject.transform.position);

            this.Detonate(false, 2);
        }
    }
}
