/*
 * Shows UI particles for a set time: UIParticleEmit sets the colour and a countdown, and Update
 * keeps emission on until it runs out.
 */
using UnityEngine;

public class UIParticles : MonoBehaviour {

	ParticleSystem ps;
	float particleTimer = 0;

	// Use this for initialization
	void Start () {
		ps = gameObject.GetComponent<ParticleSystem> ();

		ps.enableEmission = false;
	}
	
	// Update is called once per frame
	void Update () {
		// With durration 0.5, emission stays on for about half a second of frames, then turns off.
		if(particleTimer > 0){
			particleTimer = particleTimer - Time.deltaTime;

			ps.enableEmission = true;

		}

		else{ps.enableEmission = false;}

	}
	
	public void UIParticleEmit(Color particleColor, float durration){
		ps.startColor = particleColor;
		particleTimer = durration;
		
	}
}
