/*
 * Settings for a flow particle sequence; FlowParticleManager reads size, sequenceNumber,
 * sequenceDelay, and OnComplete, which fires after the sequence.
 */
using UnityEngine;
using UnityEngine.Events;

public class FlowParticleOptions
{
	public delegate void FlowParticleComplete();

	public float size = 25.0f;
    public int sequenceNumber = 3;
    public float sequenceDelay = 0.1f;
    public float moveSpeed = 300.0f;
    public float overShootFactor = 1.1f;
    public bool overrideSortOrder = false;
    public FlowParticleComplete OnComplete;    
}
