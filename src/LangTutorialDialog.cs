/*
 * Localized tutorial dialog line, keyed by tutorial number and sequence together rather than by
 * id.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[DataAttribute(Table = ELangType.t_lang_tutorial_dialog)]
public class LangTutorialDialog : Localization
{
    public LangTutorialDialog() : base() { }

    public int tutorial_no { get; set; }
    public int sequence { get; set; }

    public override CKey Key
    {
        get
        {
            if (key == null) key = new CKey(tutorial_no, sequence);
            return key;
        }
    }

    public override string ID
    {
        get
        {
            // Sets id only when it is empty, so a loaded id is kept. For example, tutorial 2 and
            // sequence 5 give "2_5", which VALUE shows when the text is missing.
            if (string.IsNullOrEmpty(id)) id = tutorial_no + "_" + sequence;
            return id;
        }
    }
    public override string VALUE
    {
        get { return string.IsNullOrEmpty(value) ? ID : value; }
    }
}
