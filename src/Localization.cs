/*
 * Base localization row holding an id and a text value, keyed by id; subclasses may replace both
 * Key and ID.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[System.Serializable]
public class Localization : DataBase
{
    public Localization() : base() { }

    public string id { get; set; }
    public string value { get; set; }

    public override CKey Key
    {
        get
        {
            if (key == null) key = new CKey(id);
            return key;
        }
    }

    public virtual string ID
    {
        get { return id; }
    }
    public virtual string VALUE
    {
        // Empty or null text shows the ID instead, so a missing translation still displays
        // something.
        get { return string.IsNullOrEmpty(value) ? ID : value; }
    }
}
