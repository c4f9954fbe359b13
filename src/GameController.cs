/*
 * Tracks the score as rounded distance from the player's start times distanceScoreMod, plus points
 * pushed in through AwardPoints. It writes the score to the UI label every frame. Once gameOver is
 * set, it copies the score into the Save object each frame and runs a timer: the screen and music
 * fade at 3 seconds, and endScreen loads at 5. Start needs every tagged scene object it looks up
 * to exist.
 */
using UnityEngine;

public class GameController : MonoBehaviour {
    public int score;
    public float distanceScoreMod = 0.25f;

    private UILabel scoreLabel;

    public GameObject scoreDropLabel;
    private Vector3 scoreDropPosition;

    private GameObject playerRef;
    private GameObject masterScoreObject;
    /// <summary>
    /// The player's position when the level starts, the reference point for distance scoring.
    /// </summary>
    private Vector3 startPos;
    private int combatScore;
    private int distanceScore;

    public bool gameOver;
    private Save saveState;

    private Transition trans;
    private float gameoverTimer;

	// Use this for initialization
	void Start () {
        saveState = GameObject.FindGameObjectWithTag("SAVE").GetComponent<Save>();
	    // Stored so Score can detect the ship's destruction, after which the distance score stops
	    // updating.
	    this.playerRef = GameObject.FindGameObjectWithTag("Player");
        this.scoreLabel = GameObject.FindGameObjectWithTag("score").GetComponent<UILabel>();
        this.startPos = this.playerRef.transform.position;
        this.masterScoreObject = GameObject.FindGameObjectWithTag("score_master");
        scoreDropPosition = GameObject.FindGameObjectWithTag("score_drop").transform.position;
        this.trans = GameObject.FindGameObjectWithTag("Transition").GetComponent<Transition>();
	}
	
	// Update is called once per frame
	void Update () {
        this.Score();
        if (this.gameOver == true)
        {
            // The score is copied every frame while the game is over, so Save holds the final
            // value when endScreen loads.
            saveState.score = this.score;
            this.GameOver();
        }
	}

    void GameOver()
    {
        // Accumulates over the frames after gameOver is set, since GameOver runs once per Update.
        this.gameoverTimer += Time.deltaTime;
        if (gameoverTimer >= 3.0f)
        {
            this.trans.fadeOut = true;
            GameObject.FindGameObjectWithTag("MUSIC").GetComponent<MusicController>().fadeOut = true;
        }

        if (this.gameoverTimer >= 5.0f)
        {
            Application.LoadLevel("endScreen");
        }
    }
        
    /// <summary>
    /// For example, with the default modifier, 1000 units travelled gives 250 distance points.
    /// After the ship is destroyed, distanceScore keeps its last value while combat points can
    /// still be added.
    /// </summary>
    void Score()
    {
        //Get the playerShip position and compare to point A
        if (this.playerRef != null)
        {
            //Calculate the distance traveled times the modifier to represent the
            //points the player should recieve
            this.distanceScore = Mathf.RoundToInt(Vector3.Distance(startPos, playerRef.transform.position) * this.distanceScoreMod);
        }

        //Get points from combat events
        this.score = distanceScore + this.combatScore;
        //Display the output to the user
        this.scoreLabel.text = this.score.ToString("000000000");
    }

    /// <summary>
    /// Adds value times mult to the combat total and shows a popup label under the score_master
    /// object that disappears after 2 seconds.
    /// </summary>
    public void AwardPoints(int value, int mult)
    {
        combatScore += (value * mult);

        if (mult == 1)
        {
            GameObject scoreLabel = Instantiate(scoreDropLabel, scoreDropPosition, Quaternion.identity) as GameObject;
            Destroy(scoreLabel, 2.0f);
            scoreLabel.transform.parent = this.masterScoreObject.transform;
            // Plain awards show as "+500!".
            scoreLabel.GetComponent<UILabel>().text = "+" + value.ToString() + "!";
        }
        else
        {
            GameObject scoreLabel = Instantiate(scoreDropLabel, scoreDropPosition, Quaternion.identity) as GameObject;
            Destroy(scoreLabel, 2.0f);
            scoreLabel.transform.parent = this.masterScoreObject.transform;
            // Multiplied awards show the base value with the multiplier, so a 500 award at 2x
            // reads "(2x!)+500!" even though 1000 was added.
            scoreLabel.GetComponent<UILabel>().text = "(" + mult.ToString() + "x!)+" + value.ToString() + "!";
            scoreLabel.GetComponent<UILabel>().color = Color.cyan;
        }

    }
}
