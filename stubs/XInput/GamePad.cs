// Stand-in for XInputDotNetPure (the XInput gamepad wrapper): no pad is connected unless the start or a test sets
// one with GamePad.SetState; the state it set is what the game reads (buttons, d-pad, sticks, triggers), and the
// vibration the game asks for is kept per pad.
namespace XInputDotNetPure
{
	public enum PlayerIndex { One, Two, Three, Four }
	public enum ButtonState { Released, Pressed }
	public enum GamePadDeadZone { None }

	public struct GamePadButtons
	{
		public ButtonState Start, Back, LeftStick, RightStick, LeftShoulder, RightShoulder, Guide, A, B, X, Y;
	}

	public struct GamePadDPad
	{
		public ButtonState Up, Down, Left, Right;
	}

	public struct GamePadThumbSticks
	{
		public struct StickValue { public float X, Y; }
		public StickValue Left, Right;
	}

	public struct GamePadTriggers
	{
		public float Left, Right;
	}

	public struct GamePadState
	{
		public bool IsConnected;
		public GamePadButtons Buttons;
		public GamePadDPad DPad;
		public GamePadThumbSticks ThumbSticks;
		public GamePadTriggers Triggers;
	}

	public static class GamePad
	{
		static readonly GamePadState[] states = new GamePadState[4];
		static readonly float[,] vibration = new float[4, 2];

		/// <summary>The pad's state without any dead zone applied (the only mode the game asks for).</summary>
		public static GamePadState GetState(PlayerIndex playerIndex, GamePadDeadZone deadZone) { return states[(int)playerIndex]; }

		public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
		{
			vibration[(int)playerIndex, 0] = leftMotor;
			vibration[(int)playerIndex, 1] = rightMotor;
		}

		/// <summary>For the start and the tests: the pad's state from now on (IsConnected false unplugs it).</summary>
		public static void SetState(PlayerIndex playerIndex, GamePadState state) { states[(int)playerIndex] = state; }

		/// <summary>For the start and the tests: the motor speeds the game last asked for.</summary>
		public static float GetVibration(PlayerIndex playerIndex, bool rightMotor) { return vibration[(int)playerIndex, rightMotor ? 1 : 0]; }
	}
}
