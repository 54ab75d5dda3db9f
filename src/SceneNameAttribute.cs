/*
 * Attribute placed on ESceneName fields that gives each value a scene name and load options such
 * as ContinueBGM. HSceneManager reads it by reflection and calls SetSceneName, and SceneNameEnum
 * stays NONE until then.
 */
using UnityEngine;
using System;

[AttributeUsage(AttributeTargets.Enum | AttributeTargets.Field)]
public class SceneNameAttribute : PropertyAttribute
{
    public string Name;
    public string BgResFile;
    public bool Reserve;
    public bool ContinueBGM;
    public string BgColorRGB;
    public Color? BgColor;

    private ESceneName? eSceneName;
    public ESceneName SceneNameEnum
    {
        get { return eSceneName.HasValue ? eSceneName.Value : ESceneName.NONE; }
    }
    public string SceneName
    {
        get { return Name; }
    }

    public SceneNameAttribute(string sceneName) : this(sceneName, null, false, false)
    {
    }

    public SceneNameAttribute(string sceneName, string movieBgTopPath, bool reserve = false, bool continueBGM = false)
    {
        Name = sceneName;
        BgResFile = movieBgTopPath;
        Reserve = reserve;
        ContinueBGM = continueBGM;
    }

    public void SetSceneName(ESceneName eSceneName)
    {
        this.eSceneName = eSceneName;
    }
    
    // Name 비교
    public bool CompareName(string name)
    {
        return (0 == Name.CompareTo(name));
    }

    // eScennName 비교
    public bool CompareName(ESceneName eSceneName)
    {
        // Before SetSceneName runs, only NONE matches, because SceneNameEnum falls back to it.
        return SceneNameEnum == eSceneName;
    }
}//endof class SceneName
