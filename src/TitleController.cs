using UnityEngine;

/// <summary>
/// Drives the title camera, the difficulty and seed inputs, and the timed fade before a level load.
/// </summary>
public class TitleController : MonoBehaviour {

    private Save saveState;
    public UISlider difSlider;
    public float camSpeed = 10.0f;

    private Transition trans;
    private float loadTimer;
    private bool loadMainLevel = false;
    private bool loadTitle = false;
	// Use this for initialization
	void Start () {
        saveState = GameObject.FindGameObjectWithTag("SAVE").GetComponent<Save>();
        trans = GameObject.FindGameObjectWithTag("Transition").GetComponent<Transition>();
	}
	
	// Update is called once per frame
	void Update () {
        //move the camera so it looks like the game is starting - coming into the grid
        gameObject.transform.Translate(Vector3.forward * Time.deltaTime * camSpeed);
        gameObject.transform.Rotate(Vector3.forward * Time.deltaTime * 3.0f);
        // Score is padded to 9 digits (1234 shows as "000001234") and kills to 4 digits.
        if (Application.loadedLevel == 2)
        {
            GameObject.FindGameObjectWithTag("score").GetComponent<UILabel>().text = saveState.score.ToString("000000000");
            GameObject.FindGameObjectWithTag("eKilled").GetComponent<UILabel>().text = saveState.enemiesKilled.ToString("0000");
        }

        //transitioning to main level
        if (loadMainLevel)
        {
            // The fade runs for 2 seconds before the load. Stats are reset first so the carried
            // save object starts at zero.
            loadTimer += Time.deltaTime;
            trans.fadeOut = true;
            if(loadTimer >= 2.0f)
            {
                ResetStats();
                // A seed other than -1 makes the run repeatable: same track, same spawns.
                if (saveState.seed != -1)
                {
                    Random.seed = saveState.seed;
                }
                Application.LoadLevel("1-1");
            }
        }

        //transitioning back to title level
        if(loadTitle)
        {
            loadTimer += Time.deltaTime;
            trans.fadeOut = true;
            if (loadTimer >= 2.0f)
            {
                ResetStats();
                Application.LoadLevel("title");
            }
        }
	}

    /*
     * Difficulty map:
     * 
     * 0 very low
     * 1 2
     * 2 3
     * 3 4
     * 4 5
     * 5 avg
     * 6 7
     * 7 8
     * 8 9
     * 9 10
     * 10 very high
     */

    public void UpdateDifficulty(float dif)
    {
        // A slider value from 0 to 1 becomes 0 to 10, e.g. 0.37 gives 3.
        saveState.difficulty = Mathf.FloorToInt(dif * 10);
    }

    public void UpdateSeed(string s)
    {
        if(s != string.Empty)
        {
            // If the text doesn't parse, TryParse writes 0 to the seed.
            int.TryParse(s, out saveState.seed);
        }
        else
        {
            // An empty field stores -1.
            saveState.seed = -1;
        }
    }
    //button press target
    public void PrepareAndLoad()
    {
        loadMainLevel = true;
    }
    //button press target
    public void ReloadTitle()
    {
        loadTitle = true;
    }

    //resets stats that are carried around in the save object
    private void ResetStats()
    {
        saveState.score = 0;
        saveState.enemiesKilled = 0;
    }
}
