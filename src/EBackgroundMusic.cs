/// <summary>
/// Background music; a name is the sound id in the sound config.
/// </summary>
public enum EBackgroundMusic
{
	BGM_MAIN,
}
