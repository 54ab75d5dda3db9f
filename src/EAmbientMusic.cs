/// <summary>
/// Ambience sounds; a name is the sound id in the sound config.
/// </summary>
public enum EAmbientMusic
{
	AMBIENT_FOREST,
	AMBIENT_WATER_WAVE,
}
