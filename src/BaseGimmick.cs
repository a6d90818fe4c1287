/*
 * Base for placeable field devices. Static helpers give each eGimmickType its display name,
 * description text, unlock state and cost, while instances handle appearance, tap-to-remove and a
 * shrinking shock pulse. On Start an instance plays an appear particle and pushes nearby neko
 * bacteria away. Update then keeps it drawn above its siblings, eases the shock scale back to 1
 * and polls any open removal popup. Removal is confirmed through PopupManager and shows up only as
 * HP set to zero.
 */
using UnityEngine;

public class BaseGimmick : BaseObject
{
	/// <summary>
	/// Values double as indexes into BactManager's gimmick prefab array and as the integers stored
	/// in the save's released list; MAX follows the last real type.
	/// </summary>
	public enum eGimmickType
	{
		Nabe = 0,
		Speed,
		Bomb,
		Gym,
		RocketMini,
		RocketBig,
		TimeAttack,
		MAX,
	};

	// ==============================================================
	[SerializeField]
	protected Gauge _gauge;
	// ==============================================================
	protected float _shockPow = 0f;
	protected Popup _remove;
	/// <summary>
	/// Must be set false before Start runs to suppress the appear particle and push.
	/// </summary>
	protected bool _enableAppearEffect = true;
	public bool EnableAppearEffect
	{
		set
		{
			 _enableAppearEffect = value;
		}
	}
	override public eType GetObjectType()
	{
		return eType.Gimmick;
	}
	virtual public eGimmickType GetGimmickType()
	{
		return eGimmickType.Nabe;
	}
	/// <summary>
	/// Unlisted values, including MAX, fall through default into Nabe's text, here and in
	/// GetFravorText.
	/// </summary>
	public static string GetGimmickNameText( eGimmickType type )
	{
		switch( type )
		{
		default:
		case eGimmickType.Nabe:			return "ねこ細菌鍋";
		case eGimmickType.Speed:		return "ねこ細菌加速装置";
		case eGimmickType.Bomb:			return "ねこ細菌圧縮装置";
		case eGimmickType.Gym:			return "ねこ細菌ジム";
		case eGimmickType.RocketMini:	return "ねこ細菌ミサイル装置";
		case eGimmickType.RocketBig:	return "ねこ細菌ロケット装置";
		case eGimmickType.TimeAttack:	return "？？？";
		}
	}
	public static string GetFravorText( eGimmickType type )
	{
		switch( type )
		{
		default:
		case eGimmickType.Nabe:			return "ねこには定番の鍋！\nねこ細菌を\nぐつぐつにゃーにゃー\n少しずつ\n増やします。";
		case eGimmickType.Speed:		return "まったり動く\nねこ細菌を\n上方向に\n超加速させる装置。";
		case eGimmickType.Bomb:			return "ねこ細菌用を圧縮して\n爆発的？にねこ細菌を\n増やす装置。\n迫力はあるものの、\nあまり数は\n増えないらしい...";
		case eGimmickType.Gym:			return "ねこ細菌用の\nトレーニングジム。\nこの中でスパルタ的に\n強化されたねこ細菌は\nとっても強いぞ！";
		case eGimmickType.RocketMini:	return "ねこ細菌を\nミサイル化する装置。\n仕組みやプログラムは\nよくわからないが、\n動いているのでＯＫ。";
		case eGimmickType.RocketBig:	return "ねこ細菌を\nロケット化する装置。\nミサイル装置を\n某新人が魔改造して\n作ったらしい。";
		case eGimmickType.TimeAttack:	return "絶対に置くなよ！";
		}
	}
	/// <summary>
	/// Nabe is always released. Another type is Release when its own number is in the saved list,
	/// Ready when only the previous type's number is there, and Unknown otherwise or without save
	/// data. Example: with Gym (3) absent but Bomb (2) present, Gym is Ready.
	/// </summary>
	public static eReleaseMode IsReleaseGimmick( eGimmickType type )
	{
		if( type == eGimmickType.Nabe )
		{
			return eReleaseMode.Release;
		}
		SaveDataGlobal saveData = SaveDataManager.GetCurrentSaveData();
		if( saveData != null )
		{
			if( saveData.ListReleaseGimmick != null )
			{
				if( saveData.ListReleaseGimmick.Contains( (int)type ) )
				{
					return eReleaseMode.Release;
				}
				else if( saveData.ListReleaseGimmick.Contains( ((int)type) - 1 ) )
				{
					return eReleaseMode.Ready;
				}
			}
		}
		return eReleaseMode.Unknown;
	}
	/// <summary>
	/// The first table applies when isReleased is true and the second when it is false. Each
	/// second-table value is four times the first, except Nabe, which is 0. Unlisted types use
	/// Nabe's prices.
	/// </summary>
	public static int GetCost( eGimmickType type, bool isReleased )
	{
		if( isReleased == true )
		{
			switch( type )
			{
			default:
			case eGimmickType.Nabe:			return 30;
			case eGimmickType.Speed:		return 50;
			case eGimmickType.Bomb:			return 100;
			case eGimmickType.Gym:			return 200;
			case eGimmickType.RocketMini:	return 500;
			case eGimmickType.RocketBig:	return 2000;
			case eGimmickType.TimeAttack:	return 10000;
			}
		}
		else
		{
			switch( type )
			{
			default:
			case eGimmickType.Nabe:			return 0;
			case eGimmickType.Speed:		return 200;
			case eGimmickType.Bomb:			return 400;
			case eGimmickType.Gym:			return 800;
			case eGimmickType.RocketMini:	return 2000;
			case eGimmickType.RocketBig:	return 8000;
			case eGimmickType.TimeAttack:	return 40000;
			}
		}
	}
	// ==============================================================
	protected override void Start()
	{
		base.Start();
		// SetBreakPower with 160 widens this gimmick's square by 160 units on each side and shoves
		// overlapping neko bacteria outward at 0.1 of their overlap.
		if( _enableAppearEffect == true )
		{
			if( SingletonMonoBehaviour<ParticleManager>.Instance )
			{
				SingletonMonoBehaviour<ParticleManager>.Instance.Emit( ParticleManager.eType.SetFood, _pos );
			}
			SetBreakPower( 160f, 0.1f );
		}
	}
	// ==============================================================
	public void SetShock( float pow = 1.25f )
	{
		_shockPow = pow;
	}
	virtual protected void Update()
	{
		// Moving to the last sibling every frame keeps the gimmick drawn over the field's other
		// children under Unity UI ordering.
		this.transform.SetAsLastSibling();
		UpdateShock();
		UpdateRemovePopup();
	}
	protected void UpdateRemovePopup()
	{
		if( _remove == null )
		{
			return;
		}
		// The popup is polled until it closes; any close result clears the reference, and only Yes
		// zeroes HP.
		if( _remove.IsClose() == true )
		{
			if( _remove.GetResult() == Popup.PopResult.Yes )
			{
				_hp = 0f;
			}
			_remove = null;
		}
	}
	protected void UpdateShock()
	{
		if( _shockPow == 0f )
		{
			return;
		}
		if( _mainImage == null )
		{
			return;
		}
		// Scale is applied before it decays by 0.95 per frame. From the default 1.25 the image
		// shows 1.25, 1.19, 1.13, 1.07 and 1.02; the fifth decay then drops below 1 and the scale
		// snaps to one.
		_mainImage.transform.localScale = new Vector3( _shockPow, _shockPow );
		_shockPow *= 0.95f;
		if( _shockPow < 1f )
		{
			_mainImage.transform.localScale = Vector3.one;
			_shockPow = 0f;
		}
	}
	protected void UpdateGauge( int now, int max )
	{
		if( _gauge == null )
		{
			return;
		}
		 _gauge.SetParam( now, max );
	}
	public virtual void TapGimmick()
	{
		// Taps are ignored while the scene is in set mode; otherwise a removal popup for this type
		// opens and is kept for UpdateRemovePopup.
		if( SingletonMonoBehaviour<BaseScene>.Instance )
		{
			MainGameScene mgs = (MainGameScene)SingletonMonoBehaviour<BaseScene>.Instance;
			if( mgs )
			{
				if( mgs.IsSetMode() == true )
				{
					return;
				}
			}
		}
		if( SingletonMonoBehaviour<PopupManager>.Instance )
		{
			_remove = SingletonMonoBehaviour<PopupManager>.Instance.OpenGimmickRemovePopup( GetGimmickType() );
		}
	}
}
