/*
 * Plays background music, one-shot and looped sound effects, and positioned ambience sounds, using
 * a sound table loaded once into a static dictionary keyed by sound id. Volume and mute settings
 * are read from and written to DevicePrefs through the static properties, and each setter pushes
 * the value onto the live AudioSources. Awake must run before any setter or play call, because it
 * creates the BGM and shared effect sources that those members use directly. Effects that loop or
 * may not overlap get their own source from a growing pool, while other effects layer on the
 * shared effect source. Ambience sources come from a second pool of 3D sources that can be
 * parented to map objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : SingletoneObject<SoundManager>
{
    /// <summary>
    /// Sound table keyed by CfgSound.id; filled once by Load and read by every play and stop call.
    /// </summary>
    private static Dictionary<string, CfgSound> g_dtSound = new Dictionary<string, CfgSound>(); 

    // 사운드 소스 
    private static AudioSource audioSourceBGM = null;
    private static AudioSource audioSourceEffect = null;

	// 줌에 따른 효과조절
	private const float ZOOM_RATIO = 1.0f; 

	/// Dragon show etc.
	private const float POPUP_SHOW_SOUND = 0.75f;
	/// <summary>
	/// True while a UI popup has lowered the BGM; the BGM volume setter and BGMVolumeForUI both
	/// check it so the lowering survives a volume change.
	/// </summary>
	private static bool bDecreaseBGMVolumeForUI = false;

    // AudioSource
    private static List<AudioSource> ltAudioSourceEffect = new List<AudioSource>();
    /// <summary>
    /// Pool of 3D ambience sources handed out by PeekAudioSourceEffectAmbience.
    /// </summary>
    private static List<AudioSource> ltAudioSourceEffectAmbience = new List<AudioSource>();
    // Pooled sources handed to a play that has not started its clip yet.
    private static HashSet<AudioSource> hsAudioSourceEffectPending = new HashSet<AudioSource>();
    /// <summary>
    /// Parent object for the pooled effect sources; created in Awake.
    /// </summary>
    private GameObject goEffect = null;
    /// <summary>
    /// Parent object for idle or positioned ambience sources; StopEffectAmbienceSound moves sources
    /// back here.
    /// </summary>
    private GameObject goEffectAmbience = null;

    #region Properties
    
    #region Master

    public static float MASTER_VOLUME
    {
        get
        {
            // get from device prefs. 0 <= return value <= 1
            return DevicePrefs.GetFloat(EDevicePrefs.SOUND_MASTER_VOLUME, 1.0f);
        }

        // Out-of-range input is clamped before it is stored, so 1.5 is saved and applied as 1.
        set
        {
            if( value < 0 )
            {
                value = 0;
            }
            else if( value > 1 )
            {
                value = 1;
            }

            // set to device prefs.
            DevicePrefs.SetFloat(EDevicePrefs.SOUND_MASTER_VOLUME, value);
            
            // Master volume is applied globally through the listener rather than per source.
            AudioListener.volume = value;
        }
    }

    #endregion // Master


    #region BGM

    public static bool BGM_MUTE
    {
        get
        {
            // get from device prefs
            return DevicePrefs.GetBool(EDevicePrefs.SOUND_BGM_MUTE, false);
        }

        // Needs audioSourceBGM to exist, which is why Awake assigns it before calling this setter.
        set
        {
            // set to device prefs
            audioSourceBGM.mute = value;
            DevicePrefs.SetBool(EDevicePrefs.SOUND_BGM_MUTE, value);
        }
    }

    public static float BGM_VOLUME
    {
        get
        {
            // get from device prefs. 0 <= return value <= 1
            return DevicePrefs.GetFloat(EDevicePrefs.SOUND_BGM_VOLUME, 0.7f);
        }

        set
        {
            if( value < 0 )
            {
                value = 0;
            }
            else if( value > 1 )
            {
                value = 1;
            }

			// With a popup shown, a stored volume of 0.8 plays at 0.8 × 0.75 = 0.6, while 0.8
			// itself is saved.
			audioSourceBGM.volume = bDecreaseBGMVolumeForUI ? value * POPUP_SHOW_SOUND : value;
            // set to device prefs.
            DevicePrefs.SetFloat(EDevicePrefs.SOUND_BGM_VOLUME, value);
        }
    }

	public static string BGM_ID
	{
		get;
		set;
	}

    #endregion // BGM


    #region Effect

    public static bool EFFECT_MUTE
    {
        get
        {
            // get from device prefs.
            return DevicePrefs.GetBool(EDevicePrefs.SOUND_EFFECT_MUTE, false);
        }

        // Mutes the shared source and both pools, so sources created later take EFFECT_MUTE when
        // they are built.
        set
        {
            // set to device prefs
            audioSourceEffect.mute = value;

            for(int i = 0; i < ltAudioSourceEffect.Count; ++i)
            {
                ltAudioSourceEffect[i].mute = value;
            }

            for (int i = 0; i < ltAudioSourceEffectAmbience.Count; ++i )
            {
                ltAudioSourceEffectAmbience[i].mute = value;
            }

            DevicePrefs.SetBool(EDevicePrefs.SOUND_EFFECT_MUTE, value);
        }
    }

    public static float EFFECT_VOLUME
    {
        get
        {
            // get from device prefs. 0 <= return value <= 1
            return DevicePrefs.GetFloat(EDevicePrefs.SOUND_EFFECT_VOLUME, 0.7f);
        }

        // Clamped to 0..1 and applied to the shared source and both pools.
        set
        {
            if( value < 0 )
            {
                value = 0;
            }
            else if( value > 1 )
            {
                value = 1;
            }

            audioSourceEffect.volume = value;

            for (int i = 0; i < ltAudioSourceEffect.Count; ++i)
            {
                ltAudioSourceEffect[i].volume = value;
            }

            for ( int i = 0; i < ltAudioSourceEffectAmbience.Count; ++i )
            {
                ltAudioSourceEffectAmbience[i].volume = value;
            }

            // set to device prefs.
            DevicePrefs.SetFloat(EDevicePrefs.SOUND_EFFECT_VOLUME, value);

			// Runs last, so ambience sources end at the zoom-scaled value rather than the flat
			// volume set just above.
			ZoomEffectAmvienceVolume();
        }
    }

    public static float EFFECT_AMBIENCE_VOLUME
    {
        get
        {
            // get from device prefs. 0 <= return value <= 1
            return DevicePrefs.GetFloat(EDevicePrefs.SOUND_EFFECT_AMBIENCE_VOLUME, 0.7f);
        }

        // Changes only the ambience pool and its stored pref; the shared and pooled effect sources
        // keep their volume.
        set
        {
            if ( value < 0 )
            {
                value = 0;
            }
            else if ( value > 1 )
            {
                value = 1;
            }

            for ( int i = 0; i < ltAudioSourceEffectAmbience.Count; ++i )
            {
                ltAudioSourceEffectAmbience[i].volume = value;
            }
            
            // set to device prefs.
            DevicePrefs.SetFloat(EDevicePrefs.SOUND_EFFECT_AMBIENCE_VOLUME, value);
        }
    }

    public static AudioSource PeekAudioSourceEffectAmbience
    {
        // Returns the first ambience source that is not playing, or adds a new one to the pool
        // when all are busy.
        get
        {
            AudioSource audioSource = null;

            for ( int index = 0; index < ltAudioSourceEffectAmbience.Count; ++index )
            {
                if ( ltAudioSourceEffectAmbience[index].isPlaying == true )
                {
                    continue;
                }
                else
                {
                    audioSource = ltAudioSourceEffectAmbience[index];
                    break;
                }
            }

            if ( null == audioSource )
            {
                // The name uses the pool count, so new sources are named AudioSoure_0,
                // AudioSoure_1 and so on.
                GameObject go = new GameObject( string.Format( "AudioSoure_{0}", ltAudioSourceEffectAmbience.Count ) );
                UIHelper.SetParent( go, SingletoneObject<SoundManager>.Instance.goEffectAmbience );
                audioSource = go.AddComponent<AudioSource>();
                // New sources are fully 3D with linear rolloff from 0 to 5 units; PlayAmbience
                // overrides these distances.
                audioSource.spatialBlend = 1;
                audioSource.rolloffMode = AudioRolloffMode.Linear;
                audioSource.minDistance = 0;
                audioSource.maxDistance = 5;
                ltAudioSourceEffectAmbience.Add( audioSource );
                
                // set effect sound option
                audioSource.mute = EFFECT_MUTE;
                audioSource.volume = EFFECT_VOLUME;
            }
            
            return audioSource;
        }
    }

    #endregion // Effect

    #endregion // Properties


	/// <summary>
	/// Order matters: the sound table is loaded first, then each source is created before the mute
	/// setter touches it.
	/// </summary>
	public override void Awake()
    {
        base.Awake();

        Load();

        // set - bgm audio source
        GameObject goBGM = UIHelper.CreateGameObject("BGM", gameObject);

        if ( null != goBGM )
        {
            // 사운드 소스 한번만 붙이자.
            audioSourceBGM = goBGM.AddComponent<AudioSource>();

            // Set to device prefs
            audioSourceBGM.volume = BGM_VOLUME;
            // Re-assigning the stored value runs the setter, which copies the saved mute flag onto
            // the new BGM source.
            BGM_MUTE = BGM_MUTE;
        }

        // set - effect sound
        goEffect = UIHelper.CreateGameObject("Effect", gameObject);

        if ( null != goEffect )
        {
            audioSourceEffect = goEffect.AddComponent<AudioSource>();

            // Set to device prefs.
            audioSourceEffect.volume = EFFECT_VOLUME;
            // Same self-assignment trick: it pushes the saved mute onto the shared source and any
            // pooled sources.
            EFFECT_MUTE = EFFECT_MUTE;
        }

        goEffectAmbience = UIHelper.CreateGameObject( "EffectAmbience", gameObject );

        // Set to device prefs.
        AudioListener.volume = MASTER_VOLUME;
    }

    /// <summary>
    /// Returns early once the table has entries, so repeated calls do not reload it.
    /// </summary>
    public static void Load()
    {
		if( null != g_dtSound && g_dtSound.Count > 0 )
        	return;

        Dictionary<CKey, CfgSound> dic = DataManager.GetCfgDictionary<CfgSound>();

		if( null != dic )
        {
            foreach( var pair in dic )
            {
                // Dictionary.Add throws if two config rows share the same id.
                g_dtSound.Add( pair.Value.id, pair.Value );
            }
        }
    }

    #region Play

    /// <summary>
    /// Waits the delay, loads the clip by the config's file path, and releases the source's pending
    /// reservation just before starting it.
    /// </summary>
    private static IEnumerator PlayAudioClip( AudioSource audioSource, CfgSound cfgSound, float delay = 0.0f, bool loop = false )
    {
        // delay
        yield return new WaitForSeconds( delay );

        // sound clip
        AudioClip audioClip = ResourceManager.Instance.Load<AudioClip>( cfgSound.FilePath );

        if ( null != audioClip )
        {
            // One extra frame is waited only when the clip loaded.
            yield return null;
        }

        // Clearing the reservation here lets Play pick this source again once it finishes.
        hsAudioSourceEffectPending.Remove( audioSource );

        // Looping and non-repeatable sounds replace the source's clip; other sounds use
        // PlayOneShot so several can overlap on one source.
        if ( true == loop )
        {   //  소리가 겹처서 출력이 되는 경우는 없음.
            audioSource.clip = audioClip;
            audioSource.loop = loop;
            audioSource.Play();
        }
        else if( cfgSound.allow_repeat == 0 )
        {
            audioSource.clip = audioClip;
            audioSource.Play();
        }
        else
        {
            // play
            audioSource.PlayOneShot( audioClip );
        }

        yield return null;
    }

	/// <summary>
	/// Unknown ids are ignored and do not change BGM_ID.
	/// </summary>
	public static void PlayBGM( string soundID, bool loop = true )
	{
		if( false == g_dtSound.ContainsKey( soundID ) )
		{
			return;
		}

		BGM_ID = soundID;

		CfgSound cfgSound = g_dtSound[ soundID ];

		// sound clip
		SingletoneObject<SoundManager>.Instance.StartCoroutine( SoundManager.PlayAudioClip( audioSourceBGM, cfgSound, 0.0f, loop ) );
	}

	/// <summary>
	/// The enum name is used as the sound id, so ESoundEffect members must match CfgSound.id
	/// values.
	/// </summary>
	public static void Play( ESoundEffect eSoundID, float delay = 0.0f, bool loop = false )
	{
		Play( eSoundID.ToString(), delay, loop );
	}

    /// <summary>
    /// id 값에 해당하는 효과음을 파라미터 delay 만큼 기다린후에 플레이 한다.
    /// </summary>
    /// <param name="soundID">사운드 ID</param>
    /// <param name="delay">플레이 직전에 기다릴 시간.</param>
    /// <param name="loop">Loop 시킬 것인가</param>
    public static void Play( string soundID, float delay = 0.0f, bool loop = false )
    {
        if( false == g_dtSound.ContainsKey( soundID ) )
        {
            return;
        }

        CfgSound cfgSound = g_dtSound[ soundID ];

        // Looping sounds each get their own pooled source so they can be stopped separately by
        // clip name.
        if ( true == loop )
        {
            AudioSource audioSource = null;

            for( int index = 0; index < ltAudioSourceEffect.Count; ++index )
            {
                // A source waiting out its delay is not yet playing, so the pending set is what
                // stops two calls from claiming it.
                if( true == ltAudioSourceEffect[ index ].isPlaying || hsAudioSourceEffectPending.Contains( ltAudioSourceEffect[ index ] ) )
                {
                    continue;
                }
                else
                {
                    audioSource = ltAudioSourceEffect[ index ];
                    break;
                }
            }

            if ( null == audioSource )
            {
                GameObject go = new GameObject( string.Format( "AudioSoure_{0}", ltAudioSourceEffect.Count ) );
                UIHelper.SetParent( go, SingletoneObject<SoundManager>.Instance.goEffect );
                audioSource = go.AddComponent<AudioSource>();

                // set effect sound option            
                audioSource.mute = EFFECT_MUTE;
                audioSource.volume = EFFECT_VOLUME;

                ltAudioSourceEffect.Add( audioSource );
            }

            // sound clip
            hsAudioSourceEffectPending.Add( audioSource );
            SingletoneObject<SoundManager>.Instance.StartCoroutine( SoundManager.PlayAudioClip( audioSource, cfgSound, delay, loop ) );
        }
		else if( cfgSound.allow_repeat == 0 )
        {
            AudioSource audioSource = null;

            for( int index = 0; index < ltAudioSourceEffect.Count; ++index )
            {
                if ( hsAudioSourceEffectPending.Contains( ltAudioSourceEffect[ index ] ) )
                {
                    continue;
                }
                if ( true == ltAudioSourceEffect[ index ].isPlaying )
                {
                    // Clip names are compared with cfgSound.name, so the clip asset and the config
                    // name must match for this check to work.
                    if ( ltAudioSourceEffect[ index ].clip.name == cfgSound.name )
                    {
                        return ;
                    }
                    continue;
                }
                else
                {
                    audioSource = ltAudioSourceEffect[ index ];
                    break;
                }
            }

            if ( null == audioSource )
            {
                GameObject go = new GameObject( string.Format( "AudioSoure_{0}", ltAudioSourceEffect.Count ) );
				UIHelper.SetParent( go, SingletoneObject<SoundManager>.Instance.goEffect );
                audioSource = go.AddComponent<AudioSource>();

                // set effect sound option            
                audioSource.mute = EFFECT_MUTE;
                audioSource.volume = EFFECT_VOLUME;

                ltAudioSourceEffect.Add( audioSource );
            }

            // sound clip
            hsAudioSourceEffectPending.Add( audioSource );
            SingletoneObject<SoundManager>.Instance.StartCoroutine( SoundManager.PlayAudioClip( audioSource, cfgSound, delay, loop ) );
        }
        else
        {
            // Repeatable one-shots all layer on the single shared effect source without taking a
            // pooled one.
            SingletoneObject<SoundManager>.Instance.StartCoroutine( SoundManager.PlayAudioClip( audioSourceEffect, cfgSound, delay, loop ) );
        }
    }

    /// <summary>
    /// Places a pooled ambience source at a world position and starts it if the clip loads; the
    /// delay argument is not read here.
    /// </summary>
    public static void PlayAmbience( string soundID, Vector3 position, float _minDistance = 1f, float _maxDistance = 10f, float delay = 0.0f, bool loop = true )
    {
        if( false == g_dtSound.ContainsKey( soundID ) )
        {
            return;
        }

        AudioSource audioSource = PeekAudioSourceEffectAmbience;

        UIHelper.SetParent( audioSource.gameObject, SingletoneObject<SoundManager>.Instance.goEffectAmbience );
        audioSource.transform.position = position;
        audioSource.minDistance = _minDistance;
        audioSource.maxDistance = _maxDistance;
        audioSource.loop = loop;

        // sound clip
        AudioClip audioClip = ResourceManager.Instance.Load<AudioClip>( g_dtSound[ soundID ].FilePath );

        if ( null != audioClip )
        {
            audioSource.clip = audioClip;
            audioSource.Play();
        }
    }

    /// <summary>
    /// Parents a pooled ambience source to the map object so the sound follows it, and returns it
    /// without a clip; the caller assigns and plays it.
    /// </summary>
    public static AudioSource PlayAmbience( string soundID, MapObject mapObject, float _minDistance = 1f, float _maxDistance = 10f, float delay = 0.0f, bool loop = true )
    {
        if ( false == g_dtSound.ContainsKey( soundID ) )
        {
            return null;
        }
        AudioSource audioSource = PeekAudioSourceEffectAmbience;

        // 상속받은 오브젝트로 소리가 나게 함. 
        UIHelper.SetParent( audioSource.gameObject, mapObject.gameObject );
        audioSource.minDistance = _minDistance;
        audioSource.maxDistance = _maxDistance;

        return audioSource;
    }

    #endregion // Play

    #region Stop

    /// <summary>
    /// Resumes ambience sources with UnPause; the BGM and shared effect sources get Play.
    /// </summary>
    public static void PlayAllSound()
    {
        audioSourceBGM.Play();
        audioSourceEffect.Play();

        for ( int i = 0; i < ltAudioSourceEffectAmbience.Count; ++i )
            ltAudioSourceEffectAmbience[i].UnPause();
    }

    public static void PlayBGMSound()
    {
        audioSourceBGM.Play();
    }

    public static bool IsPlayBGMSound()
    {
        return audioSourceBGM.isPlaying;
    }

    public static void PlayEffectSound()
    {
        audioSourceEffect.Play();

        for ( int i = 0; i < ltAudioSourceEffectAmbience.Count; ++i )
        {
            ltAudioSourceEffectAmbience[ i ].UnPause();
        }
    }

    /// <summary>
    /// Pauses BGM, the shared effect source and ambience; sources in the effect pool are not
    /// touched.
    /// </summary>
    public static void StopAllSound()
    {

        audioSourceBGM.Pause();
        audioSourceEffect.Pause();

        for ( int i = 0; i < ltAudioSourceEffectAmbience.Count; ++i )
        {
            ltAudioSourceEffectAmbience[ i ].Pause();
        }
    }

    public static void StopBGMSound()
    {
        audioSourceBGM.Pause();
    }

    /// <summary>
    /// Checks the shared source first, then stops only the first pooled source whose clip name
    /// matches.
    /// </summary>
    public static void StopEffectSound( string ClipName )
    {
        if ( audioSourceEffect == null )
            return;

        if ( audioSourceEffect.clip != null && audioSourceEffect.clip.name == ClipName )
        {
            audioSourceEffect.Stop();
            // Clearing loop means the source is not left set to loop when it is reused for a
            // one-shot.
            audioSourceEffect.loop = false;
            return;
        }
        else
        {
            for ( int i = 0; i < ltAudioSourceEffect.Count; ++i )
            {
                if ( ltAudioSourceEffect[ i ].clip != null && ClipName == ltAudioSourceEffect[ i ].clip.name )
                {
                    ltAudioSourceEffect[ i ].Stop();
                    ltAudioSourceEffect[ i ].loop = false;
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Maps the enum to its config entry and stops by that entry's name, matching how Play compares
    /// clip names.
    /// </summary>
    public static void StopEffectSound(ESoundEffect eSoundEffect)
    {
        if (!g_dtSound.ContainsKey(eSoundEffect.ToString()))
        {
            return;
        }

        CfgSound cfgSound = g_dtSound[eSoundEffect.ToString()];
        StopEffectSound(cfgSound.name);
    }

    /// <summary>
    /// Returns the map object's ambience source to the ambience root and stops it, so the pool can
    /// hand it out again.
    /// </summary>
    public static void StopEffectAmbienceSound( MapObject mapObject )
    {
        UIHelper.SetParent( mapObject.audioSourceEffectAmbience.gameObject, SingletoneObject<SoundManager>.Instance.goEffectAmbience );
        mapObject.audioSourceEffectAmbience.Stop();
    }

    public static void StopEffectSound()
    {
        audioSourceEffect.Pause();

        for ( int i = 0; i < ltAudioSourceEffectAmbience.Count; ++i )
        {
            ltAudioSourceEffectAmbience[ i ].Pause();
        }
    }

    #endregion // Stop    

    #region Etc
	/// <summary>
	/// Does nothing when the requested state already holds, so a volume is never lowered or raised
	/// twice.
	/// </summary>
	public static void BGMVolumeForUI( bool bShow )
	{
		if( ( bDecreaseBGMVolumeForUI && bShow ) || ( !bDecreaseBGMVolumeForUI && !bShow ) )
		{

		}
		else
		{
			if( bShow )
			{
				// Example: 0.7 becomes 0.525 when a popup shows.
				audioSourceBGM.volume = audioSourceBGM.volume * POPUP_SHOW_SOUND;
				bDecreaseBGMVolumeForUI = true;
			}
			else
			{
				// Restoring multiplies by 1/0.75, so 0.525 returns to 0.7.
				audioSourceBGM.volume = audioSourceBGM.volume * (1/POPUP_SHOW_SOUND);
				bDecreaseBGMVolumeForUI = false;
			}
		}
	}

	/// <summary>
	/// Returns without change when no map camera exists.
	/// </summary>
	public static void ZoomEffectAmvienceVolume()
	{
		// UISet check
		if( SingletoneObject<MapManager>.Instance.mapCamera == null )
			return;

		for ( int i = 0; i < ltAudioSourceEffectAmbience.Count; ++i )
		{
			// Mathf.Lerp clamps its factor to 0..1, so a zoom distance of 0.5 with effect volume
			// 0.7 gives 0.35, and distances of 1 or more give the full 0.7.
			ltAudioSourceEffectAmbience[ i ].volume = Mathf.Lerp( 0, EFFECT_VOLUME,  ZOOM_RATIO * SingletoneObject<MapManager>.Instance.mapCamera.m_fZoomDistance);
		}
	}
    #endregion // Etc
}
