using UnityEngine;

/// <summary>
/// Road sequence generator. This class moves a sequence of level chunks along
/// the z-axis in an infinite treadmill like mechanism to serve as the levels.
/// This fills the bill for an endless space runner.
/// </summary>
public class RoadSpawn : MonoBehaviour {

	public GameObject[] trackSections; //what's the road?
	public bool safeSpawn; //mark newly spawned sections as no-spawn
	
	private Transform playerPosition;
	/// <summary>
	/// World z of the next section to place. Each placement advances it by trackLength.
	/// </summary>
	private float modPos; 

	private bool generatedBeginning;
	public int beginningSequenceLength = 3;
	
	private const float trackLength = 1000.0f; //magic number!
	public float distanceThreshold = 4000.0f; 
	
	private Vector3 positionVector = Vector3.zero; 

	// Use this for initialization
	void Start () {
	    try
        {
            playerPosition = GameObject.FindGameObjectWithTag("Player").transform;
        }
        catch
        {
            Debug.LogError("No player in scene! Not spawning new road segments...");
        }
	}
	
	// Update is called once per frame
	void Update () {
	    if (playerPosition != null)
        {
            // Set before the spawn check, so a new section lands at the current modPos.
            positionVector = new Vector3(this.transform.position.x, this.transform.position.y, modPos);
            float distance = Vector3.Distance(this.gameObject.transform.position, playerPosition.position);

            // Runs once and places the starting sections at z = 0, 1000 and 2000 with the default
            // length of 3.
            if (generatedBeginning == false)
            {
              for (int i = 0; i < this.beginningSequenceLength; i++)
              {
                  positionVector = new Vector3(this.transform.position.x, this.transform.position.y, modPos);
                  GameObject instantSpawn = Instantiate(trackSections[0], positionVector, Quaternion.identity) as GameObject;
                  // trackSections[0] must carry a SpawnManager. Starting sections are flagged
                  // noSpawning.
                  instantSpawn.GetComponent<SpawnManager>().noSpawning = true;
                  modPos += trackLength;
              }

              generatedBeginning = true;
            }
            
            // With the defaults, modPos is 3000 after the start, so the first random section
            // spawns at a distance of 4000 and the next at 5000. At most one spawns per frame.
            if (distance - (modPos - (beginningSequenceLength * trackLength)) >= distanceThreshold)
            {
                // When safeSpawn is set, every section must carry a SpawnManager.
                if (this.safeSpawn == true)
                {
                    GameObject instantSpawn = Instantiate(trackSections[Random.Range(0, trackSections.Length)], positionVector, Quaternion.identity) as GameObject;
                    instantSpawn.GetComponent<SpawnManager>().noSpawning = true;
                }

                else
                {
                    Instantiate(trackSections[Random.Range(0, trackSections.Length)], positionVector, Quaternion.identity);
                }
                modPos += trackLength;
            }
        }
	}
}
