/*
 * Shared state and movement for field objects: position, size, pixel width, HP, Onaka and an
 * external push velocity, plus square overlap tests. Pushes flow through OtherMove. SetBreakPower,
 * UpdateJostling and GameField add to or set it, and UpdateOtherMove adds it to the stored
 * position and decays it on each call. Overlap boxes are squares of Size times Pixel, so Awake
 * reads the RectTransform width before any test. Neighbours come from BactManager's lists, so only
 * registered objects take part.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class BaseObject : MonoBehaviour
{
	// ==============================================================
	[SerializeField]
	protected Image _mainImage = null;

	// ==============================================================
	protected Vector3 _pos = Vector3.zero;
	/// <summary>
	/// Setting Pos also moves the transform, while code that writes _pos directly, such as
	/// UpdateOtherMove, does not move the transform itself.
	/// </summary>
	public Vector3 Pos
	{
		get
		{
			return _pos;
		}
		set
		{
			_pos = value;
			this.transform.localPosition = _pos;
		}
	}
	protected float _size = 1f;
	/// <summary>
	/// Size is a scale factor that multiplies Pixel for overlap boxes and feeds the transform
	/// through UpdateScaleAnim; the setter itself does not touch the transform.
	/// </summary>
	public float Size
	{
		get
		{
			return _size;
		}
		set
		{
			_size = value;
		}
	}
	/// <summary>
	/// Sprite width in pixels, read from the RectTransform in Awake; it stays 32 when there is
	/// none.
	/// </summary>
	protected int _pixel = 32;
	public float Pixel
	{
		get
		{
			return _pixel;
		}
	}
	protected float _hp = 0f;
	public float HP
	{
		get
		{
			return _hp;
		}
		set
		{
			_hp = value;
		}
	}
	protected float _maxHp;
	public float MAXHP
	{
		get
		{
			return _maxHp;
		}
		set
		{
			_maxHp = value;
		}
	}
	protected float _onaka = 0f;
	public float Onaka
	{
		get
		{
			return _onaka;
		}
		set
		{
			_onaka = value;
		}
	}
	protected Vector3 _otherMove = Vector3.zero;
	public Vector3 OtherMove
	{
		get
		{
			return _otherMove;
		}
		set
		{
			_otherMove = value;
		}
	}
	protected float _speed = 20f;
	protected Vector3 _move = Vector3.zero;
	protected float _scaleTimer = 0f;
	// ==============================================================
	public enum eReleaseMode
	{
		Release = 0,
		Ready,
		Unknown,
	};
	public enum eType
	{
		Neko = 0,
		Inu,
		Food,
		Gimmick,
	};
	virtual public eType GetObjectType()
	{
		return eType.Neko;
	}
	virtual public void AddDamage( int damage )
	{

	}
	// ==============================================================
	public void UpdateSizeFromHP()
	{
		// Maps the HP ratio linearly onto 0.25 to 1: HP 50 of 100 gives 0.25 + 0.5 * 0.75 = 0.625.
		// Only the stored size changes.
		float after = 0.25f + ( _hp / _maxHp ) * ( 1.0f - 0.25f );
		SetSize( after );
	}
	protected void SetSize( float size )
	{
		_size = size;
	}
	// ==============================================================
	virtual protected void Awake()
	{
		RectTransform rt = GetComponent<RectTransform>();
		if( rt )
		{
			_pixel = (int)rt.sizeDelta.x;
		}
	}
	virtual protected void Start()
	{
		
	}
	public void AddOtherMove( Vector2 move )
	{
		_otherMove.x += move.x;
		_otherMove.y += move.y;
	}
	protected void UpdateOtherMove()
	{
		if( _otherMove == Vector3.zero )
		{
			return;
		}
		// The velocity is applied, then decays by 0.9 per call and is zeroed once its speed falls
		// below 0.1. A push of 9.2 lasts 43 calls and moves the object about 91 units in total.
		_pos += _otherMove;
		_otherMove *= 0.9f;
		float sqrMag = _otherMove.x * _otherMove.x + _otherMove.y * _otherMove.y;
		if( sqrMag < 0.01f )
		{
			_otherMove = Vector3.zero;
		}
	}
	protected void UpdateScaleAnim( float speed )
	{
		_scaleTimer += ( speed ) * Time.deltaTime;
		// Wobbles the scale by up to 10% around Size with a sine whose phase advances by speed
		// times deltaTime, multiplied by 20.
		float scale = _size + Mathf.Sin( _scaleTimer * 20f ) * _size * 0.1f;
		this.transform.localScale = new Vector3( scale, scale, scale );
	}
	/// <summary>
	/// Pushes neko bacteria away from this object. Its square reaches halfLength past its own
	/// half-width, and each overlapping bacterium is moved along the line between centres by (reach
	/// - distance) * powerRate. Example: Size 1, Pixel 64 and halfLength 160 give a reach of 192,
	/// so a bacterium 100 away gets 9.2 added to OtherMove.
	/// </summary>
	protected void SetBreakPower( float halfLength, float powerRate = 0.1f, int damage = 0 )
	{
		if( SingletonMonoBehaviour<BactManager>.Instance )
		{
			List<NekoBact> ls = SingletonMonoBehaviour<BactManager>.Instance.GetNekoBactList();
			if( ls != null )
			{
				int left, top, right, bottom, left2, top2, right2, bottom2;
				float half = 0f;
				float half2 = 0f;
				half2 = ( _size * _pixel * 0.5f ) + halfLength;
				left = (int)(_pos.x - half2);
				top = (int)(_pos.y - half2);
				right = (int)(_pos.x + half2);
				bottom = (int)(_pos.y + half2);

				foreach( BaseObject com in ls )
				{
					if( com == null )
					{
						continue;
					}
					if( com == this )
					{
						continue;
					}
					half = com.Size * com.Pixel * 0.5f;
					left2 = (int)(com.Pos.x - half);
					top2 = (int)(com.Pos.y - half);
					right2 = (int)(com.Pos.x + half);
					bottom2 = (int)(com.Pos.y + half);
					if( Common.IsHitRect( left, right, top, bottom, left2, right2, top2, bottom2 ) == true )
					{
						// When damage is dealt, a target whose HP falls below zero is not pushed.
						if( damage > 0 )
						{
							com.AddDamage( damage );
							if( com.HP < 0 )
							{
								continue;
							}
						}
						Vector2 vec = com.Pos - _pos;
						float mag = vec.magnitude;
						// Coinciding centres have no direction, and targets in the square's
						// corners beyond the circular reach give a negative amount; both cases are
						// skipped.
						if( mag == 0f )
						{
							continue;
						}
						vec.x /= mag;
						vec.y /= mag;
						float add = half2 - mag;
						if( add < 0f )
						{
							continue;
						}
						com.AddOtherMove( vec * add * powerRate );
					}
				}
			}
		}
	}
	/// <summary>
	/// Axis-aligned square test in which addrange enlarges only this object's box.
	/// </summary>
	protected bool IsHitOther( BaseObject obj, float addrange = 0f )
	{
		if( obj == null )
		{
			return false;
		}
		int left, top, right, bottom, left2, top2, right2, bottom2;
		float half = 0f;
		float half2 = 0f;
		half2 = ( _size * _pixel * 0.5f ) + addrange;
		left = (int)(_pos.x - half2);
		top = (int)(_pos.y - half2);
		right = (int)(_pos.x + half2);
		bottom = (int)(_pos.y + half2);
		half = obj.Size * obj.Pixel * 0.5f;
		left2 = (int)(obj.Pos.x - half);
		top2 = (int)(obj.Pos.y - half);
		right2 = (int)(obj.Pos.x + half);
		bottom2 = (int)(obj.Pos.y + half);
		return Common.IsHitRect( left, right, top, bottom, left2, right2, top2, bottom2 );
	}
	/// <summary>
	/// Separates overlapping objects using boxes 80% of each sprite's width. Targets already moving
	/// are skipped. At the first overlap, both objects get opposite velocities of 0.3 times the
	/// overlap, replacing their previous values, and the method returns, so each call resolves at
	/// most one pair. Example: two Size 1, Pixel 32 objects 20 apart overlap by 12.8 + 12.8 - 20 =
	/// 5.6, so each moves at 1.68.
	/// </summary>
	protected void UpdateJostling()
	{
		if( SingletonMonoBehaviour<BactManager>.Instance )
		{
			List<BaseObject> ls = SingletonMonoBehaviour<BactManager>.Instance.GetAllObjectList();
			if( ls != null )
			{
				int left, top, right, bottom, left2, top2, right2, bottom2;
				float half = 0f;
				float half2 = 0f;
				half2 = _size * _pixel * 0.4f;
				left = (int)(_pos.x - half2);
				top = (int)(_pos.y - half2);
				right = (int)(_pos.x + half2);
				bottom = (int)(_pos.y + half2);
				foreach( BaseObject com in ls )
				{
					if( com == null )
					{
						continue;
					}
					if( com == this )
					{
						continue;
					}
					if( com.OtherMove != Vector3.zero )
					{
						continue;
					}
					half = com.Size * com.Pixel * 0.4f;
					left2 = (int)(com.Pos.x - half);
					top2 = (int)(com.Pos.y - half);
					right2 = (int)(com.Pos.x + half);
					bottom2 = (int)(com.Pos.y + half);
					if( Common.IsHitRect( left, right, top, bottom, left2, right2, top2, bottom2 ) == true )
					{
						// 押し合いの力を計算
						Vector2 vec = com.Pos - _pos;
						float mag = vec.magnitude;
						if( mag == 0f )
						{
							continue;
						}
						vec.x /= mag;
						vec.y /= mag;
						float add = half2 + half - mag;
						if( add < 0f )
						{
							continue;
						}
						com.OtherMove = vec * add * 0.3f;
						_otherMove = -vec * add * 0.3f;
						return;
					}
				}
			}
		}
	}
}
