using UnityEngine;

public class BoardController : MonoBehaviour
{
	public ConfigurableJoint boardJoint;
	public Vector3 boardTargetAngle;
	public Vector3 boardAngleLimits;
	public Vector2Int servos; // servos XY presented as ints
	public GameObject ball;
	public GameObject board;


	private Camera mainCamera;

	const float anglePerPWM = 10.596f;


    void Start()
    {
		// 0.0125 s gives 80 fixed steps per second.
		Time.fixedDeltaTime = 0.0125f; // for fixed update
		Time.maximumDeltaTime = 1.0f;  // BIG NONO for some reason lining up
		mainCamera = Camera.main;
	}


	public void MoveServos(int x, int y)
	{
		x = Mathf.Clamp(x, -1000, 1000); // clamps the value between (-1k, 1k)
		y = Mathf.Clamp(y, -1000, 1000);

		// target angle variable for platform rotation
		Vector3 _boardTargetAngle = boardTargetAngle;
		// angle calculated from platform rotation offset
		_boardTargetAngle.x = 0.001f * x * anglePerPWM; // 10.596f is the conversion PWM signal to orientation
		_boardTargetAngle.z = 0.001f * y * anglePerPWM;
		boardTargetAngle = _boardTargetAngle; // set the output of the calculation
		
		// Limits are applied before the joint receives the rotation, so boardAngleLimits bounds
		// every target the joint gets.
		LimitTargetAngle();
		ApplyTargetAngle();
	}

	void LimitTargetAngle()
	{
		Vector3 _boardTargetAngle = boardTargetAngle;
		_boardTargetAngle.x = Mathf.Clamp(_boardTargetAngle.x, -boardAngleLimits.x, boardAngleLimits.x);
		_boardTargetAngle.y = Mathf.Clamp(_boardTargetAngle.y, -boardAngleLimits.y, boardAngleLimits.y);
		_boardTargetAngle.z = Mathf.Clamp(_boardTargetAngle.z, -boardAngleLimits.z, boardAngleLimits.z);
		boardTargetAngle = _boardTargetAngle;
	}

	void ApplyTargetAngle()
	{
		boardJoint.targetRotation = Quaternion.Euler(boardTargetAngle);
	}

	/// <summary>
	/// Returns viewport coordinates in 0..1 with up to 0.005 of noise, or (-666, -666) once the
	/// noisy point leaves that square.
	/// </summary>
	public Vector2 GetBallPosition()
	{
		// takes the ball position from the 3D space and transforms it to 2D Screenspace (camera POV)
		Vector2 _ballPosition = mainCamera.WorldToViewportPoint(ball.transform.position);

		// randomize ball position a little for more robust calculations
		_ballPosition += Random.insideUnitCircle * 0.005f; // added more noise for more robust architecture

		// if the ball falls of the plate - can happen only in the Editor mode or if told so via the python script
		if (_ballPosition.x > 1.0f || _ballPosition.x < 0.0f || _ballPosition.y > 1.0f || _ballPosition.y < 0.0f)
		{
			// ball out of bounds -> set to default
			// -666 was chosen as a random number not close to the screen boundaries
			return new Vector2(-666.0f, -666.0f);
		}

		return _ballPosition;
	}

	public void RespawnBall(Vector2 pos)
	{
		// The plate is levelled before the ball is placed on it.
		MoveServos(0, 0);

		// Pulls the spot toward the origin, e.g. (1, 0.5) becomes (0.95, 0.475).
		pos *= 0.95f;

		ball.transform.position = new Vector3(pos.x, 0.15f, pos.y); // plate x, z; 0.15 above it
	}
}
