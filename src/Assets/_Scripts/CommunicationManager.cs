using UnityEngine;

public class CommunicationManager : MonoBehaviour
{
	public PythonCommunicator _communicator;
	public BoardController boardController;
	/// <summary>
	/// Guards ballPosition and servos, which the communicator thread and the main thread both read
	/// and write.
	/// </summary>
	private object threadLocker = new object();


	private Vector2 ballPosition;
	private Vector2Int servos;

    // Start is called before the first frame update
    void Start()
    {
		_communicator = new PythonCommunicator();
		_communicator.communicationManager = this;
		_communicator.Start();
	}

	// hand the ball position to the thread and its servos to the board
	void FixedUpdate()
	{
		SetBallPosition(boardController.GetBallPosition());
		Vector2Int s = GetServos();
		boardController.MoveServos(s.x, s.y);
	}

	public void SetBallPosition(Vector2 pos)
	{
		lock (threadLocker)
		{
			ballPosition = pos;
		}
	}

	public string GetBallPosition()
	{
		string ballPosString = "(-1.0, -1.0)";
        lock (threadLocker)
        {
			ballPosString = ballPosition.ToString("0.0000");
        }

		// ToString gives "(x, y)"; stripping the brackets and comma leaves "x y", e.g. "0.5000
		// 0.2500".
		ballPosString = ballPosString.Substring(1, ballPosString.Length - 2);
		ballPosString = ballPosString.Replace(",", ""); // remove , splicer to be coherent across multiple arguments

		return ballPosString;
	}

	public Vector2Int GetServos()
	{
		Vector2Int s = Vector2Int.zero;

		lock (threadLocker)
		{
			s = servos;
		}

		return s;
	}

	public void MoveServos(string vals)
	{
		// Expects two space-separated integers; a token that fails to parse leaves that axis at 0.
		string[] sval = vals.Split();

		int x = 0;
		int y = 0;

		int.TryParse(sval[0], out x);
		int.TryParse(sval[1], out y);

		lock (threadLocker)
		{
			// Stored swapped: the first number ends up in servos.y.
			servos = new Vector2Int(y, x);
		}
	}

	void OnDestroy() // make sure to close the nested server
    {
		_communicator.Stop();
	}
}
