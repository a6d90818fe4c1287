/*
 * Exposes two authentication flags that start false, and static ShowLeaderboardUI and ReportScore
 * calls whose bodies are empty.
 */
using UnityEngine;

public class DefaultLeaderboad : SingletonMonoBehaviour<DefaultLeaderboad>
{
	public enum eRankingType
	{
		Boss,
	}

	protected bool			_endAuthenticate = false;
	protected bool			_resultAuthenticate = false;

	public bool IsEndAuthenticate()
	{
		return _endAuthenticate;
	}

	public bool GetResultAuthenticate()
	{
		return _resultAuthenticate;
	}

	protected override void Awake()
	{
		base.Awake();
	}

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
	}

	public static void ShowLeaderboardUI()
	{
	}

	public static void ReportScore( eRankingType type, long score )
	{
	}
}
