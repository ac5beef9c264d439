using UnityEngine;

public class BallRespawner : MonoBehaviour
{
	public Vector3 SpawnPos;
	public float thresholdY;

    // Start is called before the first frame update
    void Start()
    {
		// Start records the starting position, and any fall below thresholdY returns the ball
		// there with zero velocity.
		SpawnPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if(transform.position.y < thresholdY)
		{
			transform.position = SpawnPos;
			GetComponent<Rigidbody>().velocity = Vector3.zero;
		}
    }
}
