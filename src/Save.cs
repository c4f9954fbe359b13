/*
 * Holds seed, difficulty, score and kill count across scene loads. Only the first instance stays
 * as the static saveState. Escape quits the application at any time.
 */
using UnityEngine;

public class Save : MonoBehaviour {

    public static Save saveState;

    public int seed;
    public int difficulty;
    public int score;
    public int enemiesKilled;


	// Use this for initialization
	void Awake () {
        // Kept through scene loads so the score written during play is still present on the end
        // screen.
        DontDestroyOnLoad(this.gameObject);

        if (saveState == null)
        {
            saveState = this;
        }

        // A later copy, such as one placed in a reloaded scene, destroys itself so only the first
        // instance stays.
        if (saveState != this)
        {
            DestroyImmediate(this.gameObject);
        }

        // The cursor is hidden only when scene index 1 is loaded.
        if (Application.loadedLevel == 1)
        {
            Screen.showCursor = false;
        }

        else
        {
            Screen.showCursor = true;
        }
	}
	
	// Update is called once per frame
	void Update () {
	    if (Input.GetKeyDown(KeyCode.Escape))
        {
            Application.Quit();
        }
	}
}
