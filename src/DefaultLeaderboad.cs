/*
 * Authenticates the local user through Unity's Social API on Awake and records the end and the
 * result in two flags; ShowLeaderboardUI shows the leaderboard and ReportScore reports a score to
 * the board GPGSIds.leaderboard.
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
		Social.localUser.Authenticate( ( bool success ) =>
		{
			_endAuthenticate = true;
			_resultAuthenticate = success;
		} );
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
		Social.ShowLeaderboardUI();
	}

	public static void ReportScore( eRankingType type, long score )
	{
		Social.ReportScore( score, GPGSIds.leaderboard, ( bool success ) => {} );
	}
}
