using UnityEngine;


/// <summary>
/// Main script for controlling the plate and ball
/// </summary>
public class Ballance : MonoBehaviour
{
	/// <summary>
	/// Provides functions and tools for controlling the ball board
	/// </summary>
	public BoardController boardController;
	/// <summary>
	/// Servo module, responsible for controlling the servos of the plate
	/// </summary>
	public ServoControllerModule servoController;
	/// <summary>
	/// PID factor controlling the physics calculation module
	/// </summary>
	public PIDControllerModule pidController;
	public PIDOptimizer pidOptimizer;
	public Vector2 targetPos;

	public Vector3 pid;

	private Vector2 ballPosition;
	private Vector2 ballPosition_previous;
	private bool doUpdate = true;

	public float changePositionTimeDelta;
	public float changePositionRadius;
	/// <summary>
	/// Tunes the PID gains with the PIDOptimizer instead of running with the default ones
	/// </summary>
	public bool optimizePID;
	float timer;


    // Start is called before the first frame update
    void Start()
    {
		servoController = new ServoControllerModule();
		pidController = new PIDControllerModule();
		// Without optimizePID the optimizer stays null and FixedUpdate skips it.
		if (optimizePID) pidOptimizer = new PIDOptimizer(this);
	}




	// main update
	void FixedUpdate()
	{
		// Runs on every second FixedUpdate only, which is why deltaTime below is doubled: 0.0125 *
		// 2 = 0.025 s.
		if(doUpdate)
    	    doUpdate = false;
    	else 
		{
			doUpdate = true;
			return;
		}


		float deltaTime = Time.fixedDeltaTime * 2;

		timer += deltaTime;
		if (timer >= changePositionTimeDelta)
		{
			timer = 0;
			// New targets lie within changePositionRadius of the viewport centre (0.5, 0.5).
			pidController.setTargetValue(changePositionRadius * Random.insideUnitCircle + new Vector2(0.5f, 0.5f));
			targetPos.Set(pidController.value_target[0], pidController.value_target[1]);
        }
			
		// Get current ball position
		ballPosition = boardController.GetBallPosition();

		// Update PID controller values
		pidController.setActualValue(ballPosition);
        pidController.doupdate(deltaTime);
		if (pidOptimizer != null) pidOptimizer.doupdate(deltaTime);

		ballPosition_previous = ballPosition;


		// pass PID values into the servo controller module
		servoController.moveServo(0, Mathf.RoundToInt(pidController.servo.x));
		// The y output is negated before it reaches the servo module.
		servoController.moveServo(1, -Mathf.RoundToInt(pidController.servo.y));

		// do the update in the servo module
		servoController.doupdate(deltaTime);

		// pass the output to servo pwm
		boardController.MoveServos(servoController.servo_actual_pos[1], servoController.servo_actual_pos[0]);
	}
}
