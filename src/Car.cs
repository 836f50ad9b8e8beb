/// <summary>
/// Lists four car values numbered zero to three, two for each name prefix.
/// </summary>
public enum Car
{
	Jack1 = 0,
	Jack2 = 1,
	Daisy1 = 2,
	Daisy2 = 3
}
