// Stand-in for the Rewired input library: a small working replacement with one player whose buttons
// and axes are named actions. The device side (SetButton, SetAxis, PlugJoystick) is what the host and
// the tests call; the engine stand-in ticks it once at the start of every frame.
using System.Collections.Generic;
using System.Linq;

namespace Rewired
{
	public static class ReInput
	{
		public static readonly PlayerManager players = new PlayerManager();

		/// <summary>Device side: a button goes down or comes up; seen from the next frame.</summary>
		public static void SetButton(string action, bool down)
		{
			players.player.Button(action).raw = down;
		}

		/// <summary>Device side: an axis moves; seen from the next frame.</summary>
		public static void SetAxis(string action, float value)
		{
			players.player.Axis(action).raw = value;
		}

		/// <summary>Device side: a pad is plugged in.</summary>
		public static Joystick PlugJoystick(bool supportsVibration, int vibrationMotorCount)
		{
			var joystick = new Joystick(supportsVibration, vibrationMotorCount);
			players.player.controllers.joysticks.Add(joystick);
			return joystick;
		}

		internal static void Tick(float seconds)
		{
			foreach (var b in players.player.buttons.Values)
			{
				b.down = b.raw && !b.held;
				b.held = b.raw;
				b.timeUnpressed = b.held ? 0 : b.timeUnpressed + seconds;
			}
			foreach (var a in players.player.axes.Values)
			{
				a.prev = a.value;
				a.value = a.raw;
				a.timeInactive = a.value != 0 ? 0 : a.timeInactive + seconds;
			}
		}

		public static void Reset()
		{
			players.player = new Player();
		}
	}

	public class PlayerManager
	{
		internal Player player = new Player();

		public Player GetPlayer(int playerId)
		{
			return player;
		}
	}

	public class Player
	{
		internal sealed class ButtonState
		{
			public bool raw, held, down;
			public float timeUnpressed;
		}

		internal sealed class AxisState
		{
			public float raw, value, prev, timeInactive;
		}

		internal readonly Dictionary<string, ButtonState> buttons = new Dictionary<string, ButtonState>();
		internal readonly Dictionary<string, AxisState> axes = new Dictionary<string, AxisState>();
		public readonly ControllerHelper controllers = new ControllerHelper();

		internal ButtonState Button(string action)
		{
			ButtonState b;
			if (!buttons.TryGetValue(action, out b)) buttons[action] = b = new ButtonState();
			return b;
		}

		internal AxisState Axis(string action)
		{
			AxisState a;
			if (!axes.TryGetValue(action, out a)) axes[action] = a = new AxisState();
			return a;
		}

		public bool GetButton(string action) { return Button(action).held; }

		/// <summary>True in the frame the button went down.</summary>
		public bool GetButtonDown(string action) { return Button(action).down; }

		/// <summary>Seconds since the button was last held; 0 while held.</summary>
		public float GetButtonTimeUnpressed(string action) { return Button(action).timeUnpressed; }

		public float GetAxis(string action) { return Axis(action).value; }

		/// <summary>The axis value of the frame before.</summary>
		public float GetAxisPrev(string action) { return Axis(action).prev; }

		/// <summary>Seconds since the axis was last away from 0.</summary>
		public float GetAxisTimeInactive(string action) { return Axis(action).timeInactive; }
	}

	public class ControllerHelper
	{
		internal readonly List<Joystick> joysticks = new List<Joystick>();

		/// <summary>The pads plugged in now.</summary>
		public IList<Joystick> Joysticks { get { return joysticks.ToArray(); } }
	}

	public class Joystick
	{
		public readonly bool supportsVibration;
		public readonly int vibrationMotorCount;
		readonly float[] levels;

		public Joystick(bool supportsVibration, int vibrationMotorCount)
		{
			this.supportsVibration = supportsVibration;
			this.vibrationMotorCount = vibrationMotorCount;
			levels = new float[vibrationMotorCount];
		}

		public void SetVibration(int motorIndex, float motorLevel)
		{
			levels[motorIndex] = motorLevel;
		}

		public float GetVibration(int motorIndex)
		{
			return levels[motorIndex];
		}
	}
}
