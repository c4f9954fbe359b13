/*
 * Fades a full-screen GUITexture's alpha down while raising the tagged UI panel's alpha; setting
 * fadeOut reverses both, clearing the panel and covering the screen.
 */
using UnityEngine;

public class Transition : MonoBehaviour {

	public Color fadeInColor;
	public float fadeSpeed;
	public bool fadeOut;

	private GUITexture gt;
	private UIPanel ui;

	// Use this for initialization
	void Start () {
		gt = gameObject.GetComponent<GUITexture>();

		gt.color = fadeInColor;

		ui = GameObject.FindGameObjectWithTag ("UI").GetComponent<UIPanel>();

		// Outside level 1 the panel starts hidden and fades in, while in level 1 it keeps its own
		// alpha.
		if(Application.loadedLevel != 1){
			ui.alpha = 0;
		}
	}
	
	// Update is called once per frame
	void Update () {

		if (!fadeOut) {
			// Lerp by a per-frame fraction eases in and only approaches the target alpha, while
			// the panel below rises linearly at half the speed.
			gt.color = Color.Lerp (gt.color, new Color (gt.color.r, gt.color.g, gt.color.b, 0), Time.deltaTime * fadeSpeed);
			if (Application.loadedLevel != 1) {
					ui.alpha = Mathf.MoveTowards (ui.alpha, 1, Time.deltaTime * fadeSpeed / 2);
			}
		}

		if (fadeOut) {
			ui.alpha = Mathf.Lerp(ui.alpha, 0,Time.deltaTime * fadeSpeed * 3);
			gt.color = Color.Lerp(gt.color, new Color(gt.color.r, gt.color.g, gt.color.b, 1), Time.deltaTime * fadeSpeed);
		}
	}
}
