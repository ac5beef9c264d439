/*
 * Checks the ball-balancing scene on the stub engine: most tests build a scene with the example's
 * Scenes set-up, run frames and assert on PID output, board angles, the optimizer search, respawn
 * and screen settings. The PID and servo tests step their modules alone with a hand-given time
 * delta.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class BallanceTests : Scene
{
	[Fact]
	public void BallOffCentreTiltsBoardOnBothAxesAsThePidSays()
	{
		Ballance ballance = Scenes.Ballance(); // ball right of and below the centre
		RunFrames(20);

		Vector2 servo = ballance.pidController.servo;
		Vector3 angle = ballance.boardController.boardTargetAngle;
		// At world x 0.15, z -0.1 under a camera above the origin, the ball reads right of and
		// below centre; the signs pin the PID's answer per channel.
		Assert.True(servo.x < 0 && servo.y > 0);
		Assert.Equal(Mathf.Sign(servo.x), Mathf.Sign(angle.z)); // channel 0 tilts z
		Assert.Equal(-Mathf.Sign(servo.y), Mathf.Sign(angle.x)); // channel 1, reversed, tilts x
		Assert.Equal(angle, ballance.boardController.boardJoint.targetRotation.eulerAngles);
	}

	[Fact]
	public void OptimizerTriesEveryCandidateKeepsTheBestAndStops()
	{
		Ballance ballance = Scenes.Optimize();
		RunFrames(1);
		PIDOptimizer optimizer = ballance.pidOptimizer;
		// With each range 100–200 the search stays short; 8 distinct gain triples are expected
		// before the optimizer disables Ballance.
		optimizer.KP_range = optimizer.KI_range = optimizer.KD_range = new Vector2(100, 200);
		HashSet<Vector3> tested = new HashSet<Vector3>();
		for (int frame = 0; frame < 20000 && ballance.enabled; frame++)
		{
			tested.Add(ballance.pidController.GetKPID());
			RunFrames(1);
		}
		Assert.False(ballance.enabled);
		Assert.Equal(8, tested.Count);
		Assert.Contains(new Vector3(optimizer.bestFound.x, optimizer.bestFound.y, optimizer.bestFound.z), tested);
		Assert.True(optimizer.bestFound.w >= 0);
	}

	[Fact]
	public void BallOutOfViewReadsMinus666()
	{
		BoardController board = Scenes.Board();
		RunFrames(1);
		// With half-height 0.5, world x 2 gives viewport x 2.5 at 800×800 or 2.0 at 1024×768, past
		// the right edge.
		board.ball.transform.position = new Vector3(2, 0, 0);
		Assert.Equal(new Vector2(-666, -666), board.GetBallPosition());
	}

	[Fact]
	public void FallenBallRespawnsStill()
	{
		GameObject ball = Scenes.Board().ball;
		RunFrames(1);
		Vector3 spawn = ball.transform.position;
		ball.transform.position = new Vector3(0, -5, 0);
		ball.GetComponent<Rigidbody>().velocity = new Vector3(1, -3, 0);
		RunFrames(1);
		Assert.Equal(spawn, ball.transform.position);
		Assert.Equal(Vector3.zero, ball.GetComponent<Rigidbody>().velocity);
	}

	[Fact]
	public void RespawnBallLevelsBoardAndPutsBallOverThePoint()
	{
		BoardController board = Scenes.Board();
		RunFrames(1);
		board.MoveServos(500, -500);
		board.RespawnBall(new Vector2(0.2f, -0.1f));
		Assert.Equal(Vector3.zero, board.boardTargetAngle);
		// x and z are 0.95 of the point; the ball sits 0.15 up.
		Assert.Equal(new Vector3(0.19f, 0.15f, -0.095f), board.ball.transform.position);
	}

	[Fact]
	public void SetResolutionSetsScreenAndFrameRate()
	{
		Scenes.Ballance();
		RunFrames(1);
		Assert.Equal((800, 800, 60), (Screen.width, Screen.height, Application.targetFrameRate));
	}

	[Fact]
	public void PidOutputStaysWithinServoLimit()
	{
		PIDControllerModule pid = new PIDControllerModule();
		pid.setActualValue(new Vector2(-666, 666));
		pid.doupdate(0.025f);
		Assert.Equal(new Vector2(800, -800), pid.servo);
	}

	[Fact]
	public void ServoMovesAtItsSpeedAndStopsOnTarget()
	{
		ServoControllerModule servos = new ServoControllerModule();
		servos.moveServo(0, 500);
		servos.moveServo(1, -5000); // clamped to the limit
		servos.doupdate(0.1f);
		// 0.1 s moves both channels 300 units, 3000 per second; by 0.3 s channel 0 stops at 500
		// and channel 1 at the clamp -800.
		Assert.Equal(new[] { 300, -300 }, servos.servo_actual_pos);
		servos.doupdate(0.1f);
		servos.doupdate(0.1f);
		Assert.Equal(new[] { 500, -800 }, servos.servo_actual_pos);
	}

	[Fact]
	public void MoveServosClampsToPwmRangeAndAngleLimits()
	{
		BoardController board = Scenes.Board();
		board.MoveServos(5000, -5000);
		// 5000 is held to 10.596 degrees, 1000 units at PythonTests' 0.010596 degrees per unit.
		Assert.Equal(10.596f, board.boardTargetAngle.x, 4);
		Assert.Equal(-10.596f, board.boardTargetAngle.z, 4);
		board.boardAngleLimits = new Vector3(5, 0, 5);
		board.MoveServos(900, -900);
		Assert.Equal((5f, -5f), (board.boardTargetAngle.x, board.boardTargetAngle.z));
	}
}
