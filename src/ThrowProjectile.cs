/*
 * Fires a copy of a rigidbody prefab from a spawn point every interval seconds. Update adds up
 * frame time. Once the total reaches interval, it resets the timer, spawns the projectile at the
 * spawn point's position and rotation, and sets its velocity along the point's forward axis times
 * force.
 */
using UnityEngine;

public class ThrowProjectile : MonoBehaviour 
{
    public float ElapsedTime { get; set; }

    public GameObject spawnPoint;
    public float interval;
    public float force;
    public Rigidbody projectile;

	void Start () 
    {
        ElapsedTime = 0.0f;
	}

    void Update()
    {
        ElapsedTime = ElapsedTime + Time.deltaTime;

        if (ElapsedTime >= interval)
        {
            // Resets to zero rather than subtracting, so any leftover time past the interval is
            // dropped.
            ElapsedTime = 0.0f;

            Rigidbody instantiatedProjectile = Instantiate(projectile,
                                                 spawnPoint.transform.position,
                                                 spawnPoint.transform.rotation) as Rigidbody;
            
            instantiatedProjectile.velocity = spawnPoint.transform.forward * force;
        }
    }

}
