using UnityEngine;

public class PIDControllerModule
{
	public float[] value_target = new float[2]{ 0.5f, 0.5f };
	public float[] value_actual = new float[2];
	public Vector2 servo;
	public Vector2 error;
	public Vector2 prev_error;
	public Vector2 derivative;
	public Vector2 error_sum;

	/// <summary>
	/// Calculates smoothed value smoothing, if 1 no smoothing, if closer to 0, no updates
	/// </summary>
	public float value_smoothing = 0.8f;

	public float KP = 1300; // B
	public float KI = 200; // A
	public float KD = 400; // C
	
	/// <summary>
	/// Call once per step with deltaTime above zero, as the derivative divides by it. Example:
	/// error 0.1 at KP 1300 gives 130 before the clamp.
	/// </summary>
	public void doupdate(float deltaTime)
	{
        // update error
        error.x = value_target[0] - value_actual[0];
        error.y = value_target[1] - value_actual[1];

        // calculate derivative
        derivative = (error - prev_error) / deltaTime;

        // save current error for the next step
        prev_error = error;

        // integral part of the PID
        error_sum += error * deltaTime;

        // apply coefficients to calculations
        servo = error * KP + derivative * KD + error_sum * KI;


        // clamps servo movement to limits

        // clamp the value between negative and positive limits
        servo.x = Mathf.Clamp(servo.x, -ServoControllerModule.servo_pos_limit[0], ServoControllerModule.servo_pos_limit[0]);
        // Output is bounded by the same ±800 limits the servo module enforces.
        servo.y = Mathf.Clamp(servo.y, -ServoControllerModule.servo_pos_limit[1], ServoControllerModule.servo_pos_limit[1]);

        // clamp integral part to never exceed the range due to total integration over all calcs when servo is not changing
        error_sum.x = Mathf.Clamp(error_sum.x, -1, 1) * 0.98f;
		// The integral is clamped to ±1 after servo is computed, then decays 2% per call, so 1.0
		// becomes 0.98.
		error_sum.y = Mathf.Clamp(error_sum.y, -1, 1) * 0.98f;
	}

	public void setActualValue(Vector2 vec)
	{
		// At 0.8, a reading jumping from 0 to 1 moves the stored value to 0.8 on this call.
		value_actual[0] = Mathf.Lerp(value_actual[0], vec.x, value_smoothing);
		value_actual[1] = Mathf.Lerp(value_actual[1], vec.y, value_smoothing);
	}

	public void setTargetValue(Vector2 vec)
	{
		value_target[0] = vec.x;
		value_target[1] = vec.y;
	}

	public void ResetValues()
	{
		servo.Set(0, 0);
		error.Set(0, 0);
		prev_error.Set(0, 0);
		derivative.Set(0, 0);
		error_sum.Set(0, 0);
	}

	public Vector3 GetKPID()
    {
		return new Vector3(KP, KI, KD);
    }
	public void SetKPID(float _kp, float _ki, float _kd)
    {
		KP = _kp;
		KI = _ki;
		KD = _kd;
    }
}
