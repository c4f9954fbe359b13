using UnityEngine;

/// <summary>
/// Sits on each spawn location of a track section. SpawnManager sets occupied once it places an
/// object there, so nothing else spawns on it.
/// </summary>
public class TrackData : MonoBehaviour {

    public bool occupied;
}
