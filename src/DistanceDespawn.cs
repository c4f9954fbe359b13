/*
 * Destroys this object once it is destroyDistance from the player, but only after the player has
 * first come within triggerDistance. This keeps objects placed far ahead alive until the player
 * reaches them.
 */
using UnityEngine;

public class DistanceDespawn : MonoBehaviour {

    public float destroyDistance = 5000.0f;
    public float triggerDistance = 2000.0f;

    private Transform playerTrans;


    private bool allowDespawn;

	// Use this for initialization
	void Start () {
        try
        {
            playerTrans = GameObject.FindGameObjectWithTag("Player").transform;
        }
        catch
        {
            Debug.LogError("No player in scene! Can't despawn over distance!");
        }
	}
	
	// Update is called once per frame
	void Update () {
	    if (playerTrans != null)
        {
            if (Vector3.Distance(this.gameObject.transform.position,
                playerTrans.position) <= this.triggerDistance)
            {
                // Latches true and is never cleared. With the defaults, the object must come
                // within 2000 units and is then removed once 5000 away.
                this.allowDespawn = true;
            }
            if (Vector3.Distance(this.gameObject.transform.position,
                playerTrans.position) >= this.destroyDistance && this.allowDespawn == true)
            {
                Destroy(this.gameObject);
            }
        }
	}
}
