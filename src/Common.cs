using UnityEngine;

/// <summary>
/// 共通処理
/// </summary>
public static class Common
{
	/// <summary>
	/// 矩形同士の当たり判定（上下は top = y - 半分, bottom = y + 半分）
	/// </summary>
	public static bool IsHitRect( int left, int right, int top, int bottom, int left2, int right2, int top2, int bottom2 )
	{
		return left < right2 && left2 < right && top < bottom2 && top2 < bottom;
	}

	/// <summary>
	/// UIオブジェクトを親の下に置く（位置ゼロ、スケール1、回転なし）
	/// </summary>
	public static void SetParent2D( Transform child, Transform parent )
	{
		child.SetParent( parent, false );
		child.localPosition = Vector3.zero;
		child.localScale = Vector3.one;
		child.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// タッチ位置をフィールド座標に（幅1080、上がy=0、下がy=-1920）
	/// </summary>
	public static Vector3 GetTouchFieldPos()
	{
		Vector3 mouse = Input.mousePosition;
		float x = mouse.x * 1080f / Screen.width;
		float y = ( mouse.y - Screen.height ) * 1920f / Screen.height;
		return new Vector3( x, y, 0f );
	}

	/// <summary>
	/// 秒を「分:秒.ミリ秒」の文字列に（例 75.5 → 01:15.500）
	/// </summary>
	public static string GetTimeStringMin( float seconds )
	{
		int sec = (int)seconds;
		int min = sec / 60;
		sec -= min * 60;
		int milli = (int)( ( seconds - (int)seconds ) * 1000f );
		return min.ToString( "00" ) + ":" + sec.ToString( "00" ) + "." + milli.ToString( "000" );
	}

	/// <summary>
	/// 重みに比例した確率でインデックスを選ぶ
	/// </summary>
	public static int RandomChoose( float[] weights )
	{
		float total = 0f;
		foreach( float w in weights )
		{
			total += w;
		}
		float r = Random.value * total;
		for( int i = 0; i < weights.Length; i++ )
		{
			if( r < weights[i] )
			{
				return i;
			}
			r -= weights[i];
		}
		return weights.Length - 1;
	}
}
