/*
 * Holds an update interval, three UILabel slots and timing fields, but Start and Update are empty,
 * so nothing here writes to the labels.
 */
using UnityEngine;

public class ChunkDebugInfo : MonoBehaviour {
    
    public float UpdateInterval = 0.1f;    
    
    public UILabel _currentChunkNameLabel;
    public UILabel _timePassedOnLastChunkLabel;
    public UILabel _currentLevelNameLabel;
    
    private float _updateIntervalTime;
    
    private float _timePassedOnLastChunk = 0.0f;
    private string _lastChunkName;

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	}
}
