using Rewired;

/// <summary>
/// The stick read as four directions. Up, Down, Left and Right are true in the frame the stick first
/// passes half-way that way; the Pressed forms stay true while it stays there.
/// </summary>
public static class JoyInput {
	static Player player { get { return ReInput.players.GetPlayer(0); } }

	static bool Passed(string axis, float sign){
		return sign*player.GetAxis(axis) > 0.5f && sign*player.GetAxisPrev(axis) <= 0.5f;
	}

	public static bool Up(){ return Passed("Vertical",1); }
	public static bool Down(){ return Passed("Vertical",-1); }
	public static bool Left(){ return Passed("Horizontal",-1); }
	public static bool Right(){ return Passed("Horizontal",1); }

	public static bool PressedUp(){ return player.GetAxis("Vertical") > 0.5f; }
	public static bool PressedDown(){ return player.GetAxis("Vertical") < -0.5f; }
	public static bool PressedLeft(){ return player.GetAxis("Horizontal") < -0.5f; }
	public static bool PressedRight(){ return player.GetAxis("Horizontal") > 0.5f; }
}
