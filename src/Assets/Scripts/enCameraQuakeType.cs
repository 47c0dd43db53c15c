/// <summary>
/// Three camera shake modes, HEIGHT, WIDTH and RANDOM, valued 0 to 2.
/// </summary>
public enum enCameraQuakeType
{
	HEIGHT,
	WIDTH,
	RANDOM,
}
