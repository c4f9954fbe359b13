using UnityEngine;

public class Projectile : MonoBehaviour {

    public bool useGlobalForward; //Should the projectile move along the world forward instead of its own
    public float velocity = 1.0f;
    public float lifeTime = 1.0f;

	// Use this for initialization
	void Start () {
        // Every projectile removes itself after lifeTime seconds, even if it never hits anything.
        Destroy(this.gameObject, lifeTime);
	}

    // Update is called once per frame
    void Update()
    {
        if (this.useGlobalForward == true)
        {
            // Space.World moves along the world z axis regardless of how the projectile is
            // rotated.
            this.gameObject.transform.Translate(Vector3.forward * Time.deltaTime * velocity, Space.World);
        }

        else
        {
            this.gameObject.transform.Translate(Vector3.forward * Time.deltaTime * velocity);
        }
    }
}
