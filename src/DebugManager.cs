/*
 * Collects debug lines into a buffer drawn as a text box at the top-left, and sets game speed from
 * the Shift key. The first line added after a draw clears the buffer, so the overlay shows only
 * lines added since the last draw.
 */
using UnityEngine;

public class DebugManager : SingletonMonoBehaviour<DebugManager>
{
	// 文字列保持限界数
	private static readonly int t_maxStringLength = 2048;	// バッファ確保数

	private System.Text.StringBuilder _dispString = new System.Text.StringBuilder( t_maxStringLength );		// 毎回リセットされる
	private int		_debugStringCount = 0;

	private bool	_disped = false;

	// パブリック関数
	public static void AddDebugString( string debugString )
	{
		if( SingletonMonoBehaviour<DebugManager>.Instance )
		{
			// 表示中なら一旦リセット
			if(SingletonMonoBehaviour<DebugManager>.Instance._disped)
			{
				SingletonMonoBehaviour<DebugManager>.Instance._dispString.Length = 0;
				SingletonMonoBehaviour<DebugManager>.Instance._debugStringCount = 0;
				SingletonMonoBehaviour<DebugManager>.Instance._disped = false;
			}

			SingletonMonoBehaviour<DebugManager>.Instance._dispString.Append( debugString + "\n" );
			SingletonMonoBehaviour<DebugManager>.Instance._debugStringCount ++;
		}
	}


	// 自分関数
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update ()
	{
			// This runs every frame, so holding left Shift forces ten-times speed, and releasing
			// it forces normal speed, overriding any other timeScale setting.
			if( Input.GetKey( KeyCode.LeftShift ) )
			{
				Time.timeScale = 10.0f;	// 早送り
			}
			else
			{
				Time.timeScale = 1.0f;	// 通常
			}
	}

	public void OnGUI()
	{
		if( _dispString == null )return ;
		int width = 320;
		// Each line gets 16 pixels of height; for example, 5 lines give a 320 by 80 box.
		int height = _debugStringCount * 16;
		string dispString = _dispString.ToString();
		GUIStyle gs = new GUIStyle();
		GUIStyleState gss = new GUIStyleState();
		Color	orgColor = GUI.backgroundColor;
		GUI.backgroundColor = new Color( 0.0f, 0.0f, 0.0f, 0.5f );
		gss.background = Texture2D.whiteTexture;
		gss.textColor = Color.white;
		gs.normal = gss;
		GUI.Label(new Rect(0f, 0f, width, height), dispString, gs);
		GUI.backgroundColor = orgColor;

		// 表示したマークを打つ
		_disped = true;
	}
}
