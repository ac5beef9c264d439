using UnityEngine;

public class ServoControllerModule
{
	// const
	// All values are in PWM format

	/// <summary>
	/// Servo Pulse at which the plate plane stays parrallel to the ground
	/// </summary>
	public static int[] servo_pulse_neutral = new int[2] { 388, 379 }; // for XY
	/// <summary>
	/// Maximal offset from neutral position for a safe execution
	/// </summary>
	public static int[] servo_pulse_range = new int[2] { 100, 100 }; // for XY
	/// <summary>
	/// Pulse width limit for a safe execution
	/// </summary>
	public static int[] servo_pos_limit = new int[2] { 800, 800 }; // for XY

	// Simulation settings
	/// <summary>
	/// For slower movement than instantenous, mimics real movement more closely
	/// </summary>
	public static int[] servo_movement_speed = new int[2] { 3000, 3000 }; // for XY


	// In PWM coordinate system
	public int[] servo_actual_pos = new int[2];
	public int[] servo_target_pos = new int[2];

    public ServoControllerModule()
    {
        // constructor
        doupdate(0);
    }

    public void moveServo(int channel, int pos)
    {
        // Targets are kept within ±800 for each channel.
        servo_target_pos[channel] = Mathf.Clamp(pos, -servo_pos_limit[channel], +servo_pos_limit[channel]);
	}

	public void doupdate(float deltaTime)
	{
		for (int i = 0; i < 2; i++)
		{
			// direction of movement, either positive or negative
			float sign = Mathf.Sign(servo_target_pos[i] - servo_actual_pos[i]);
			float[] temp = new float[2];

            // move the actual pos towards the sign of the delta times speed
            temp[i] = servo_movement_speed[i] * sign * deltaTime + servo_actual_pos[i];

			// clamp the value not to overstep the max limits
			if (sign > 0) temp[i] = Mathf.Min(temp[i], servo_target_pos[i]);
			else if (sign < 0) temp[i] = Mathf.Max(temp[i], servo_target_pos[i]);

			// set actual position
			servo_actual_pos[i] = Mathf.RoundToInt(temp[i]);
		}
	}
}
