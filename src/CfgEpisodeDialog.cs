/*
 * Holds one line of an episode's dialogue script, keyed by the pair of episode number and
 * sequence. Each line also carries presentation fields such as effect type and time, sound,
 * background, speaker, side and expression, all stored as obscured values. GetEpisodeDialogs
 * gathers every line of one episode from the table DataManager holds and returns them ordered by
 * sequence, ready to be played back in that order.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

//-----------------------------------------
//// [버전 2] 에피소드 대사 테이블
//	- key: 
//		- episode_no: 에피소드 번호
//		- sequence: 순번
//-----------------------------------------

[DataAttribute(Table = ECfgType.t_cfg_episode_dialog)]
public class CfgEpisodeDialog : DataBase
{
    private ObscuredInt _episode_no;						// key1 - 에피소드 번호
    public int episode_no
    {
        get { return _episode_no; }
        set { _episode_no = value; }
    }

    private ObscuredInt _sequence;							// key2 - 순번
    public int sequence
    {
        get { return _sequence; }
        set { _sequence = value; }
    }

    private ObscuredInt _type;								// - 타입
    public int type
    {
        get { return _type; }
        set { _type = value; }
    }

    private ObscuredInt _effect_type;						// - 연출방법타입
    public int effect_type
    {
        get { return _effect_type; }
        set { _effect_type = value; }
    }

    private ObscuredFloat _effect_time;						// - 연출시간
    public float effect_time
    {
        get { return _effect_time; }
        set { _effect_time = value; }
    }

    private ObscuredString _sound_id
    {
        get;
        set;
    }
    public string sound_id
    {
        get { return _sound_id; }
        set { _sound_id = value; }
    }

    private ObscuredString _bg_id
    {
        get;
        set;
    }
    public string bg_id
    {
        get { return _bg_id; }
        set { _bg_id = value; }
    }

    private ObscuredInt _speaker_no
    {
        get;
        set;
    }
    public int speaker_no
    {
        get { return _speaker_no; }
        set { _speaker_no = value; }
    }

    private ObscuredInt _direction;							// 좌우 어느쪽에 그림 위치 시킬지 지정한다.
    public int direction
    {
        get { return _direction; }
        set { _direction = value; }
    }

    private ObscuredInt _emotion;							// 표정 번호
    public int emotion
    {
        get { return _emotion; }
        set { _emotion = value; }
    }

    /// <summary>
    /// Composite key of episode_no and sequence, built on first read and then cached. Both values
    /// must be set before that first read, or the key keeps the earlier ones.
    /// </summary>
    public override CKey Key 
    { 
        get 
        {
            if (key == null) 
			{
                key = new CKey(episode_no, sequence);
            }
            return key; 
        }
    }

    //-----------------------------------------
	// 대상검색
	//-----------------------------------------

    public static List<CfgEpisodeDialog> GetEpisodeDialogs(int episodeNo)
    {
        Dictionary<CKey, CfgEpisodeDialog> dic = DataManager.GetCfgDictionary<CfgEpisodeDialog>(false);
        // Returns null if the table is missing or empty; an episode that has no lines yields an
        // empty list instead.
        if (dic == null || dic.Count == 0)			// 자료 확인
            return null;
        List<CfgEpisodeDialog> ltEpisode = new List<CfgEpisodeDialog>();
        foreach (KeyValuePair<CKey, CfgEpisodeDialog> item in dic)
        {
            if (episodeNo == item.Value.episode_no)
            {
                ltEpisode.Add(item.Value);
            }
        }
        // Sorts ascending by sequence, so lines with sequence 3, 1 and 2 come back as 1, 2, 3
        // whatever the dictionary order was.
        ltEpisode.Sort((CfgEpisodeDialog x, CfgEpisodeDialog y) => x.sequence < y.sequence ? -1 : 1);
        return ltEpisode;
    }

}
