/// <summary>
/// NEUTRAL is listed first, so a default InputDir value is NEUTRAL.
/// </summary>
public enum InputDir{
	NEUTRAL,
	UP,
	DOWN,
	LEFT,
	RIGHT,
	TOPRIGHT,
	TOPLEFT,
	BOTTOMLEFT,
	BOTTOMRIGHT
}
