/*
 * Plays one looping music track and short sound effects from a fixed pool of AudioSources created
 * in Awake. Clips are looked up by BGM_Type and SE_Type value, so the inspector arrays must follow
 * enum order. PlaySE takes pool slots in turn and returns the slot number, which the caller can
 * pass to StopSe. Each Update clears the per-frame request flags, counts down timed loops, and
 * rebuilds the record of which effects are playing that IsPlaySE reads.
 */
using UnityEngine;

public class SoundManager : SingletonMonoBehaviour <SoundManager>
{
	//BGM Type
	public enum BGM_Type
	{
		Main,
		Boss,
		LastBoss,
		Gogogogo,

		Max,
	};

	//SE Type
	public enum SE_Type
	{
		PopClose,
		Select,
		NekoDead,
		InuBomb,
		NekoBomb,
		NekoAttack,
		SetFood,
		FoodMogumogu,
		NekoPush,
		InuAppear,
		Event,

		GimmickBomb,
		GimmickBombIn,
		GimmickNekoShoot,

		RareNekoAppear,
		GimmickTimeAttack,
		GimmickTimeAttack2,

		Laser,

		Max,
	};


	[SerializeField]	AudioClip[]	m_AudioClipBGM;
	[SerializeField]	AudioClip[]	m_AudioClipSE;
	/// <summary>
	/// The pool size is read once in Awake; changing it afterwards does not resize the pool.
	/// </summary>
	[SerializeField]	int			m_MaxPlaySe = 64;

	AudioSource m_cAudioSourceBGM;
	AudioSource[] m_cAudioSources;
	float[] m_f32PlayTime;
	int m_s32SePlayCount = 0;
	/// <summary>
	/// Set when an effect is requested and cleared at the start of the next Update, which stops the
	/// same effect from starting twice in one frame.
	/// </summary>
	bool[] m_bPlayFlag = new bool[(int)SE_Type.Max];
	/// <summary>
	/// Rebuilt in every Update by scanning the pool, so it shows the state as of the last Update.
	/// </summary>
	bool[] m_bIsPlayingSE = new bool[(int)SE_Type.Max];

	protected override void Awake()
	{
		base.Awake();
		// A duplicate that base.Awake is destroying gets no sources of its own.
		if (this != Instance)
		{
			return;
		}

		// Soruce生成
		m_f32PlayTime = new float[m_MaxPlaySe];

		GameObject newObject = null;
		// Se用
		m_cAudioSources = new AudioSource[m_MaxPlaySe];
		for (int s32Cnt = 0; s32Cnt < m_MaxPlaySe; ++s32Cnt)
		{
			newObject = new GameObject("AudioSource" + s32Cnt.ToString());
			newObject.transform.parent = this.transform;

			// spatialBlend 0 makes each source fully 2D, so the position set in PlaySE does not
			// change volume or panning.
			m_cAudioSources[s32Cnt] = newObject.AddComponent<AudioSource>();
			// 2D
			m_cAudioSources[s32Cnt].spatialBlend = 0;
		}

		//bgm用
		{
			newObject = new GameObject("AudioSourceBGM");
			newObject.transform.parent = this.transform;

			m_cAudioSourceBGM = newObject.AddComponent<AudioSource>();
			// 2D
			m_cAudioSourceBGM.spatialBlend = 0;

			m_cAudioSourceBGM.loop = true;
		}
	}

	public void SetBGMVolume(float vol)
	{
		if(m_cAudioSourceBGM == null)
		{
			return;
		}
		m_cAudioSourceBGM.volume = vol;
	}

	public void PlayBGM( BGM_Type eID , float delay = 0 ,bool forcePlay = false , bool loop = true)
	{
		//多重機能遅延対策
		if(m_AudioClipBGM == null)
		{
			return;
		}

		if( eID < 0 || eID >= (BGM_Type)m_AudioClipBGM.Length )
		{
			return;
		}
		if( m_AudioClipBGM[(int)eID] == null )
		{
			return;
		}
		//ボス被せなし対策
		if(!forcePlay && m_cAudioSourceBGM.clip == m_AudioClipBGM[(int)eID])
		{
			//上書き禁止　同じ音楽なら何もしない
			return;
		}



		// Reached only with forcePlay or with a different clip. Without forcePlay, asking for the
		// clip already loaded does nothing, even if that clip has been stopped.
		m_cAudioSourceBGM.clip = m_AudioClipBGM[(int)eID];
		// A delay of 0 starts at once; any other value goes to PlayDelayed as seconds.
		if (delay == 0) {
			m_cAudioSourceBGM.Play();
		} else {
			m_cAudioSourceBGM.PlayDelayed(delay);
		}
			
		m_cAudioSourceBGM.loop = loop;
	}

	public void StopBGM()
	{
		//多重機能遅延対策
		if(m_AudioClipBGM == null)
		{
			return;
		}
		m_cAudioSourceBGM.Stop();
	}

	public bool IsPlaySE( SE_Type eID )
	{
		if( eID < 0 || eID >= (SE_Type)m_AudioClipSE.Length )
		{
			return false;
		}
		if( m_AudioClipSE[(int)eID] == null )
		{
			return false;
		}

		if(m_bPlayFlag[(int)eID])
		{
			return true;
		}

		return m_bIsPlayingSE[(int)eID];
	}

	public int PlaySE( SE_Type eID ,Vector3 cPos , float f32Time = 0 , float f32Delay = 0 , bool multiplePlayback = true)
	{
		int s32Result = -1;
		if( eID < 0 || eID >= (SE_Type)m_AudioClipSE.Length )
		{
			return s32Result;
		}
		if( m_AudioClipSE[(int)eID] == null )
		{
			return s32Result;
		}
		//同時再生禁止は機能しなくした
		if(m_bPlayFlag[(int)eID])
		{
			// A second request for the same effect within one frame ends here with -1.
			return s32Result;
		}
		//new! 同時再生禁止
		if(!multiplePlayback && IsPlaySE(eID))
		{
			return s32Result;
		}

		// Slots are reused in turn: with 64 slots, the 65th call takes slot 0 again and cuts off
		// whatever it was playing.
		s32Result = m_s32SePlayCount;
		m_cAudioSources[m_s32SePlayCount].clip = m_AudioClipSE[(int)eID];
		m_cAudioSources[m_s32SePlayCount].transform.position = cPos;
		if (f32Delay == 0) {
			m_cAudioSources[m_s32SePlayCount].Play();
		} else {
			m_cAudioSources[m_s32SePlayCount].PlayDelayed(f32Delay);
		}

		m_f32PlayTime[m_s32SePlayCount] = f32Time;
		// A nonzero f32Time makes the clip loop until Update stops it after that many seconds; 0
		// plays it once.
		if (m_f32PlayTime[m_s32SePlayCount] != 0) {
			m_cAudioSources[m_s32SePlayCount].loop = true;
		} else {
			m_cAudioSources[m_s32SePlayCount].loop = false;

		}
		++m_s32SePlayCount;
		if (m_s32SePlayCount >= m_cAudioSources.Length) {
			m_s32SePlayCount = 0;
		}
		m_bPlayFlag[(int)eID] = true;
		return s32Result;
	}
	public int PlaySE( SE_Type eID ,float f32Time = 0 , float f32Delay = 0, bool multiplePlayback = true)
	{
		return PlaySE( eID , Vector3.zero , f32Time , f32Delay, multiplePlayback );
	}

	public void StopSe(int s32SourceID)
	{
		if(s32SourceID >= m_cAudioSources.Length || s32SourceID < 0)
		{
			return;
		}

		m_cAudioSources[s32SourceID].Stop();
		m_f32PlayTime[s32SourceID] = 0;
	}

	// Use this for initialization
	void Start ()
	{
	}

	// Update is called once per frame
	void Update()
	{
		for(int i = 0; i < (int)SE_Type.Max; i++)
		{
			m_bPlayFlag[i] = false;
		}

		for (int s32Cnt = 0; s32Cnt < m_MaxPlaySe; ++s32Cnt)
		{
			if (m_f32PlayTime[s32Cnt] != 0)
			{
				// For example, f32Time 1.5 at 60 fps stops after about 90 frames, the first frame
				// the value drops below zero.
				m_f32PlayTime[s32Cnt] -= Time.deltaTime;
				if (m_f32PlayTime[s32Cnt] < 0)
				{
					StopSe(s32Cnt);
				}
			}
		}


		for(int i = 0; i < (int)SE_Type.Max; i++)
		{
			m_bIsPlayingSE[i] = false;
			// This costs SE_Type.Max times the pool size checks per frame.
			foreach(var source in m_cAudioSources)
			{
				if(source == null)
				{
					continue;
				}
				if(source.isPlaying && i < m_AudioClipSE.Length && source.clip == m_AudioClipSE[i])
				{
					m_bIsPlayingSE[i] = true;
				}
			}
		}
	}
}
