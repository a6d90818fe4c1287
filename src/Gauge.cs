/*
 * Each frame, scales a bar's width to a value's share of its maximum and writes the value as text,
 * using whatever SetParam last stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gauge : MonoBehaviour
{
	public enum TextType
	{
		Slash,
		Simple,
	}

	[SerializeField]
	private RectTransform	_gauge = null;
	[SerializeField]
	private Text			_text = null;
	[SerializeField]
	private TextType		_textType = TextType.Slash;
	[SerializeField]
	private bool			_isZenkaku = false;

	private float			_maxParam = 0.0f;
	private float			_param = 0.0f;

	private Vector2			_startSize = Vector2.zero;

	public void SetParam( float param, float maxParam )
	{
		_param = param;
		_maxParam = maxParam;
	}

	private void Start()
	{
		if( _gauge == null )
		{
			_gauge = GetComponent<RectTransform>();
		}
		if( _gauge )
		{
			_startSize = _gauge.sizeDelta;
		}
	}

	private void Update()
	{
		if( _gauge && _maxParam != 0.0f )
		{
			// Example: 30 of 120 on a bar that started 200 wide gives 50; a zero maximum leaves
			// the width as it is.
			float width = _param / _maxParam * _startSize.x;
			if( _gauge.sizeDelta.x != width )
			{
				Vector2 size = _gauge.sizeDelta;
				size.x = width;
				_gauge.sizeDelta = size;
			}
		}

		if( _text )
		{
			string text = string.Empty;

			switch( _textType )
			{
				case TextType.Slash:
					// Format "0" rounds to whole numbers, so 29.6 of 120 reads 30/120.
					text = _param.ToString("0") + "/" + _maxParam.ToString("0");
					break;

				case TextType.Simple:
					text = _param.ToString("0");
					break;
			}

			if( _isZenkaku == true )
			{
				text = StringWidthConverter.ConvertToFullWidthNum( text );
			}
			_text.text = text;
		}
	}
}
