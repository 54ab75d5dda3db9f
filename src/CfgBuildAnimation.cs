/*
 * Holds one row of the t_cfg_build_animation table: three float animation values keyed by no, with
 * a lookup by number through DataManager.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using LitJson;

[DataAttribute(Table = ECfgType.t_cfg_build_animation)]
public class CfgBuildAnimation : DataBase
{
	ObscuredInt _no                 ;
	ObscuredInt _no_re              ;
	/// <summary>
	/// These are stored obscured and returned as plain floats.
	/// </summary>
	ObscuredFloat _anim_idle        ;
	ObscuredFloat _anim_action      ;
	ObscuredFloat _anim_complete    ;

	public CfgBuildAnimation()
	{
	}

	public int no                   { get { return                   _no                 ; } set { _no                 = value; } }
	public int no_re                { get { return                   _no_re              ; } set { _no_re              = value; } }
	public float anim_idle          { get { return                   _anim_idle          ; } set { _anim_idle          = value; } }
	public float anim_action        { get { return                   _anim_action        ; } set { _anim_action        = value; } }
	public float anim_complete      { get { return                   _anim_complete      ; } set { _anim_complete      = value; } }

	public override CKey Key
	{
		get
		{
			// The key is cached on first read, so a later change to no does not change it.
			if (key == null)
			{
				key = new CKey(
					no
				);
			}
			return key;
		}
	}

    public static CfgBuildAnimation Get(int no)
    {
        CKey key = new CKey(
                no
                );
        Dictionary<CKey, CfgBuildAnimation> cfgDic = DataManager.GetCfgDictionary<CfgBuildAnimation>();
        // Returns null when the table is not loaded or has no row for this number.
        if (cfgDic == null || (cfgDic != null && !cfgDic.ContainsKey(key)))
        {
            return null;
        }
        else
        {
            return cfgDic[key];
        }
    }
}
