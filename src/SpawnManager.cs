using UnityEngine;

/// <summary>
/// Rolls at each spawn point once, in Start, and marks the points it fills so nothing else spawns
/// on them.
/// </summary>
public class SpawnManager : MonoBehaviour
{
    public bool noSpawning = false;//from the inspector, can turn this off to not spawn objects.
    public Transform[] spawnLocations;//an array holding all potential spawn locations
    public GameObject[] enemySpawnObjects;//holds all potential enemy spawn objects
    public GameObject[] friendlySpawnObjects;//holds all potential friendly spawn objects
    private Save saveState;
    public int enemySpawnProbability = 10;//the higher the number the lower the chance spawning, manually set this here
    public int friendlySpawnProbability = 10;//the higher the number the lower the chance spawning, manually set this here
	// Use this for initialization
	void Start ()
    {
        // If no object is tagged SAVE, the lookup throws and is caught here, so the inspector odds
        // stay in use.
        try
        {
            saveState = GameObject.FindGameObjectWithTag("SAVE").GetComponent<Save>();
            CalcDifficulty(saveState);
        }
        catch
        {
            Debug.Log("No save object found!");
        }
        //spawn  objects
        if(!noSpawning)
        {
            
            foreach(Transform t in spawnLocations)
            {
                //checks whether the spot to spawn is occupied or not
                TrackData td = t.GetComponent<TrackData>();
                // Unity's int Random.Range excludes its max, so a value of 10 picks from 1 to 9, a
                // 1 in 9 chance. Values of 1 or 2 always give 1, so they always spawn.
                int num = Random.Range(1, enemySpawnProbability);//get the random number to check for spawning
                // The enemy roll runs first, so when both rolls hit, the enemy takes the point.
                if (num == 1 && !td.occupied && enemySpawnObjects.Length > 0)//spawn objects
                {
                    Instantiate(enemySpawnObjects[Random.Range(0, enemySpawnObjects.Length)], t.position, Quaternion.identity);
                    td.occupied = true;
                }
                //check for friendly spawns
                num = Random.Range(1, friendlySpawnProbability);//get the random number to check for spawning
                // This check only passes on points the enemy roll left free.
                if (num == 1 && !td.occupied && friendlySpawnObjects.Length > 0)//spawn objects
                {
                    Instantiate(friendlySpawnObjects[Random.Range(0, friendlySpawnObjects.Length)], t.position, Quaternion.identity);
                    td.occupied = true;
                }
            }
        }
	}

    /// <summary>
    /// Maps difficulty 0 to 10 to odds whose two values always sum to 12. Any other value falls
    /// back to 10 and 10.
    /// </summary>
    void CalcDifficulty(Save s)
    {
        switch (s.difficulty)
        {
            case 0: //very low
                enemySpawnProbability = 11;
                friendlySpawnProbability = 1;
                break;
            case 1: //2
                enemySpawnProbability = 10;
                friendlySpawnProbability = 2;
                break;
            case 2: //3
                enemySpawnProbability = 9;
                friendlySpawnProbability = 3;
                break;
            case 3: //4
                enemySpawnProbability = 8;
                friendlySpawnProbability = 4;
                break;
            case 4: //5
                enemySpawnProbability = 7;
                friendlySpawnProbability = 5;
                break;
            case 5: //avg
                enemySpawnProbability = 6;
                friendlySpawnProbability = 6;
                break;
            case 6: //7
                enemySpawnProbability = 5;
                friendlySpawnProbability = 7;
                break;
            case 7: //8
                enemySpawnProbability = 4;
                friendlySpawnProbability = 8;
                break;
            case 8: //9
                enemySpawnProbability = 3;
                friendlySpawnProbability = 9;
                break;
            case 9: //10
                enemySpawnProbability = 2;
                friendlySpawnProbability = 10;
                break;
            case 10://very high
                enemySpawnProbability = 1;
                friendlySpawnProbability = 11;
                break;
            default:
                enemySpawnProbability = 10;
                friendlySpawnProbability = 10;
                break;

        }
    }
}
