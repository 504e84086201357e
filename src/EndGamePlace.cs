/// <summary>
/// Declares three end-of-game places: START (0), WATER (1), TERRA (2) by declaration order.
/// </summary>
public enum EndGamePlace
{
	START,WATER,TERRA
}
