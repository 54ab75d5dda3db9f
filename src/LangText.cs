/*
 * Plain text localization row; keying and fallback come from Localization.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[DataAttribute(Table = ELangType.t_lang_text)]
[System.Serializable]
public class LangText : Localization
{
    public LangText() : base() { }
}
