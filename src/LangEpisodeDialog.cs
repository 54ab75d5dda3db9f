/*
 * Localized episode dialog line, keyed by episode number and sequence together rather than by id.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[DataAttribute(Table = ELangType.t_lang_episode_dialog)]
public class LangEpisodeDialog : Localization
{
    public LangEpisodeDialog() : base() { }

    public int episode_no { get; set; }
    public int sequence { get; set; }


    public override CKey Key
    {
        get
        {
            if (key == null) key = new CKey(episode_no, sequence);
            return key;
        }
    }

    public override string ID
    {
        get
        {
            // Sets id only when it is empty, so a loaded id is kept. For example, episode 4 and
            // sequence 7 give "4_7", which VALUE shows when the text is missing.
            if (string.IsNullOrEmpty(id)) id = episode_no + "_" + sequence;
            return id;
        }
    }
    public override string VALUE
    {
        get { return string.IsNullOrEmpty(value) ? ID : value; }
    }
}
