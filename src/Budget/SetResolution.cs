using UnityEngine;

public class SetResolution : MonoBehaviour
{
	public Vector2Int targetResolution;

    // Start is called before the first frame update
    void Start()
    {
		// for GPU-utilization optimization
		Application.targetFrameRate = 60;

		// Set resolution
		Screen.SetResolution(targetResolution.x, targetResolution.y, false);
	}

}
