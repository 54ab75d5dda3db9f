/// <summary>
/// Language type
/// </summary>
public enum ELangType
{
	t_lang_episode_dialog = 0,
	t_lang_text,
	t_lang_tutorial_dialog,

	/// <summary>
	/// Equals 3, the number of language tables; use it as a bound, not as a table.
	/// </summary>
	Max // Do not use!
}
