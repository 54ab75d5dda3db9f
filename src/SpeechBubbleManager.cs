/*
 * Loads per-type speech bubble settings and makes random dragons on the map show a line of text,
 * either on a repeating timer for the town or once per call for action and battle events.
 * SettingSpeechData must run first; it rebuilds the table and starts the town loop.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SpeechBubbleData
{
	public int dragon_no;
	public Dictionary<string, string[]> DataDic;
	public int cycle;
	public float prob;
}

public class SpeechBubbleManager : SingletoneObject<SpeechBubbleManager>
{
	// Data
	Dictionary<ESpeechBubbleID, SpeechBubbleData> SpeechBubbleDic = new Dictionary<ESpeechBubbleID, SpeechBubbleData>();
	IEnumerator ieDeliveryGo, ieDeliveryBack;

	/// <summary>
	/// 동적로딩시 재로딩을 위해서 만듬
	/// 데이터 세팅용 
	/// </summary>
	public void SettingSpeechData()
	{
		// Stops every running coroutine, including the town loop, before rebuilding, so a reload
		// does not leave two loops running.
		SpeechBubbleDic.Clear();
		StopAllCoroutines();

		if( ieDeliveryGo != null )
		{
			StopCoroutine( ieDeliveryGo );
			ieDeliveryGo = null;
		}

		if( ieDeliveryBack != null )
		{
			StopCoroutine( ieDeliveryBack );
			ieDeliveryBack = null;
		}

		// Walks every enum value from TOWN up to MAX_COUNT; types with no config row are left out,
		// and later lookups of them throw.
		for( ESpeechBubbleID eType =ESpeechBubbleID.TOWN ; eType < ESpeechBubbleID.MAX_COUNT ; eType++ )
		{
			CfgSpeechBubble data = null;
			string ID = eType.ToString();
			data = CfgSpeechBubble.Get(ID);
			if( data != null )
			{
				if( SpeechBubbleDic.ContainsKey( eType ) )
				{
					SpeechBubbleDic[eType] = GetSpeechBubbleData( data );
				}
				else
				{
					SpeechBubbleDic.Add( eType, new SpeechBubbleData() );
					SpeechBubbleDic[eType] = GetSpeechBubbleData( data );
				}
			}
		}

		StartSpeech( ESpeechBubbleID.TOWN, -1 );
	}

	SpeechBubbleData GetSpeechBubbleData(CfgSpeechBubble cfg  )
	{
		SpeechBubbleData SpeechData = new SpeechBubbleData();
		// The JSON maps a dragon number, as a string, to that dragon's possible lines.
		SpeechData.DataDic = JsonHelper.Deserialize< Dictionary< string, string[] > >  ( cfg.data );
		SpeechData.cycle = cfg.cycle;
		SpeechData.prob = cfg.prob;

		return SpeechData;
	}

	#region Start Speech
	/// <summary>
	/// TOWN starts an endless timed loop, while the other types make one random attempt for dragon
	/// dNo, or for a random map dragon when dNo is -1.
	/// </summary>
	public void StartSpeech( ESpeechBubbleID State, int dNo = -1 )
	{
		switch( State )
		{
		case ESpeechBubbleID.TOWN:
			StartCoroutine( AutoSpeechBubble( ESpeechBubbleID.TOWN ) );
			break;

		case ESpeechBubbleID.TOWN_TC:	// 사용하지 않음
			RndCheckSpeech( ESpeechBubbleID.TOWN_TC, dNo );
			break;

		case ESpeechBubbleID.ACTION_START:
			RndCheckSpeech( ESpeechBubbleID.ACTION_START, dNo ) ;
			break;

		case ESpeechBubbleID.BATTLE_START:
			RndCheckSpeech( ESpeechBubbleID.BATTLE_START, dNo );
			break;

		case ESpeechBubbleID.BATTLE_END:
			RndCheckSpeech( ESpeechBubbleID.BATTLE_END, dNo );
			break;
		}
	}
	#endregion
	#region AUTO Speech
	IEnumerator AutoSpeechBubble(ESpeechBubbleID eType, float fDelay = 0.0f, int dNo = -1  )
	{
		if( fDelay > 0f )
			yield return new WaitForSeconds( fDelay );

		SpeechBubbleData Data = SpeechBubbleDic[eType];
		float CycleFrame = 0.0f;

		while ( true )
		{
			CycleFrame += Time.deltaTime;
			// With a cycle of 10, an attempt is made about every 10 seconds of frame time.
			if( Data.cycle <= CycleFrame )
			{
				RndCheckSpeech( eType, dNo );
				CycleFrame = 0.0f;
			}
			yield return null;
		}
	}
	#endregion
	#region Rnd Speech
	void RndCheckSpeech( ESpeechBubbleID eType, int dNo = -1 )
	{
		// The roll is in 0..1, so a prob of 0.3 speaks on about 30% of attempts.
		float fX = Random.Range( 0f, 1f );
		SpeechBubbleData Data = SpeechBubbleDic[eType] ;

		if( fX <= Data.prob  )
		{
			MapDragon mDragon = null;
			if( dNo == -1 )
				mDragon = SingletoneObject<DragonController>.Instance.GetHaveRandomMapDragon();		// Map에 나와있는 랜덤 드래곤
			else
				mDragon = SingletoneObject<DragonController>.Instance.GetMapDragon(dNo);			// Map에 나와있는 요청한 드래곤

			// Dragons with a nonzero aNo are skipped.
			if( null == mDragon || 0 < mDragon.DragonInfo.aNo )
				return;

			if( eType == ESpeechBubbleID.TOWN && mDragon.DRAGONSTATE != MapDragon.DRAGON_STATE.DRAGON_NORMAL )	// 대기중이 아닌 드래곤은 Pass
				return;

			string dragonKey = mDragon.CfgDragon.no.ToString() ;
			if( Data.DataDic.ContainsKey( dragonKey ) == false )
				return ;

			string[] lines = Data.DataDic[dragonKey]	;
			int lineCount = lines.Length;
			// The integer Random.Range excludes its upper bound, so every index is valid for a
			// non-empty array.
			string talk = lines[ Random.Range( 0, lineCount  ) ];

			// 드래곤이 말함
			mDragon.ShowMapUISpeechBubble( talk );
		}
	}
	#endregion
}
