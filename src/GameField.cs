/*
 * Owns the field transform that objects are parented to, shakes it on demand and turns taps and
 * drags into pushes on neko bacteria. SetVive keeps the strongest requested shake, and Update
 * offsets the field randomly around the position captured in Start until the shake decays.
 * TapField and DragField both call SetTapBreakPower with different reach and strength, which
 * pushes overlapping bacteria away from the touch point and sometimes plays a push sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameField : SingletonMonoBehaviour<GameField>
{
	// ==============================================================
	[SerializeField]
	protected Transform _fieldTransform;
	[SerializeField]
	protected Canvas _mainCanvas;

	// ==============================================================
	protected float _vivePow = 0f;
	protected Vector3 _fieldDefaultPos = Vector3.zero;
	protected int _pushCount = 0;
	// ==============================================================
	public Transform GetFieldTransform()
	{
		return _fieldTransform;
	}
	public Canvas GetCanvas()
	{
		return _mainCanvas;
	}
	/// <summary>
	/// A weaker request never cuts short a stronger shake that is already running.
	/// </summary>
	public void SetVive( float pow )
	{
		if( pow < _vivePow )
		{
			return;
		}
		_vivePow = pow;
	}
	void Start()
	{
		if( _fieldTransform )
		{
			// The rest position is captured only here, so the field should be at rest when Start
			// runs.
			_fieldDefaultPos = _fieldTransform.localPosition;
		}
	}
	void Update()
	{
		UpdateCrashMove();
	}
	void UpdateCrashMove()
	{
		if( _vivePow == 0f )
		{
			return;
		}
		if( _fieldTransform == null )
		{
			return;
		}
		// Each frame offsets both axes by up to the shake power in either direction, then decays
		// the power by 0.9. A shake of 10 runs 22 frames before the field snaps back to rest.
		_fieldTransform.localPosition = _fieldDefaultPos + new Vector3( ( Random.value * 2f - 1f ) * _vivePow, ( Random.value * 2f - 1f ) * _vivePow );
		_vivePow *= 0.9f;
		if( ( _vivePow * _vivePow ) < 1f )
		{
			_fieldTransform.localPosition = _fieldDefaultPos;
			_vivePow = 0f;
		}
	}
	public void SetTapBreakPower( float halfLength, float powerRate = 0.1f )
	{
		// Random.Range with ints excludes the upper bound, so each call adds 0, 1 or 2. The push
		// sound plays on the first hit after the count exceeds 5, and the count then resets.
		_pushCount += Random.Range( 0, 3 );
		if( SingletonMonoBehaviour<BactManager>.Instance )
		{
			List<NekoBact> ls = SingletonMonoBehaviour<BactManager>.Instance.GetNekoBactList();
			if( ls != null )
			{
				int left, top, right, bottom, left2, top2, right2, bottom2;
				float half = 0f;
				float half2 = 0f;
				// Same falloff as BaseObject.SetBreakPower, but centred on the touch position with
				// halfLength as the reach. A bacterium 50 from a tap with reach 200 and rate 0.1
				// gets 15 added to OtherMove.
				Vector3 posInField = Common.GetTouchFieldPos();
				half2 = halfLength;
				left = (int)( posInField.x - half2 );
				top = (int)( posInField.y - half2 );
				right = (int)( posInField.x + half2 );
				bottom = (int)( posInField.y + half2 );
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
						Vector2 vec = com.Pos - posInField;
						float mag = vec.magnitude;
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

						if( _pushCount > 5 )
						{
							if( SingletonMonoBehaviour<SoundManager>.Instance )
							{
								SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SoundManager.SE_Type.NekoPush );
							}
							_pushCount = 0;
						}
					}
				}
			}
		}
	}
	void UpdateCreateBact()
	{
		if( BactManager.Instance == null )
		{
			return;
		}
		// While the right mouse button is held, each call spawns one counted neko bacterium at the
		// touch position.
		if( Input.GetMouseButton( 1 ) )
		{
			NekoBact bact = BactManager.Instance.CreateNekoBact();
			if( bact )
			{
				Vector3 pos = Common.GetTouchFieldPos();
				bact.Pos = pos;
			}
		}
	}
	/// <summary>
	/// Tap pushes reach 200 at rate 0.1; drag pushes reach 160 at half that rate.
	/// </summary>
	public void TapField()
	{
		SetTapBreakPower( 200f );
	}
	public void DragField()
	{
		SetTapBreakPower( 160f, 0.05f );
	}
}
