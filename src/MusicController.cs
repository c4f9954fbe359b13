using UnityEngine;
/// <summary>
/// Music controller. Used to attach the audio clip singleton to the MUSIC MANAGER.
/// The primary mechanism the MUSIC MANAGER controls is fading the music in and/or
/// out when victory or defeat conditions are reached either due to player death in
/// game or game beating.
/// </summary>
public class MusicController : MonoBehaviour {

    public AudioClip track;
    public bool fadeOut;
    public float maxVolume = 1.0f;
    public float volumeFadeSpeed = 1.0f;

	// Use this for initialization
	void Start () {
        // The AudioSource is added only when a track is set. Update checks the same field, so
        // audio is never touched without it. The volume starts at 0 and rises.
        if (track != null)
        {
            this.gameObject.AddComponent<AudioSource>();
            this.audio.volume = 0;
            this.audio.clip =  track;
            this.audio.loop = true;
            this.audio.Play();
        }
        else
        {
            Debug.LogWarning("No audio track selected for music controller!");
        }
	}
	
	// Update is called once per frame
	void Update () {
        if (this.track != null)
        {
            if (this.fadeOut == false)
            {
                // MoveTowards is linear: at a speed of 1, the volume goes from 0 to 1 in one
                // second.
                this.audio.volume = Mathf.MoveTowards(this.audio.volume, this.maxVolume, Time.deltaTime * this.volumeFadeSpeed);
            }
            else
            {
                // Fades out twice as fast as it fades in, taking 0.5 s from full volume with the
                // defaults.
                this.audio.volume = Mathf.MoveTowards(this.audio.volume, 0.0f, Time.deltaTime * this.volumeFadeSpeed * 2.0f);
            }
        }
	}

    /// <summary>
    /// While fadeOut stays true, the volume is pushed toward zero every frame.
    /// </summary>
    public void FadeMusic()
    {
        this.fadeOut = true;
    }
}
