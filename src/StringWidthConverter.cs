/// <summary>
/// 文字幅変換
/// </summary>
public static class StringWidthConverter
{
	/// <summary>
	/// 半角数字 0～9 を全角数字 ０～９ に変換（それ以外の文字はそのまま）
	/// </summary>
	public static string ConvertToFullWidthNum( string text )
	{
		char[] chars = text.ToCharArray();
		for( int i = 0; i < chars.Length; i++ )
		{
			if( chars[i] >= '0' && chars[i] <= '9' )
			{
				chars[i] = (char)( '０' + ( chars[i] - '0' ) );
			}
		}
		return new string( chars );
	}
}
