/// <summary>
/// Where the background road heads: its vanishing point is centred or moved left or right.
/// </summary>
public enum PATH_DIRECTION
{
	CENTER,
	LEFT,
	RIGHT,
}
