/*
 * Holds one food item at one of ten levels, plus static tables that map each level to its name,
 * unlock state, cost, star text and description. SetType sets the level, fills HP to 60 times the
 * level's duration value, and swaps the sprite. AddDamage lowers HP and resizes the item. At zero
 * HP it unregisters the item from BactManager and destroys it. The appear effect is decided only
 * once, in Start.
 */
using UnityEngine;

public class NekoFood : BaseObject
{
	/// <summary>
	/// The values 0 to 9 serve as sprite indices and as the integers stored in the save data's
	/// release list.
	/// </summary>
	public enum eFoodType
	{
		Lv1,
		Lv2,
		Lv3,
		Lv4,
		Lv5,
		Lv6,
		Lv7,
		Lv8,
		Lv9,
		Lv10,

		MAX
	}

	/// <summary>
	/// Indexed by the level's integer value; if the array is too short for a level, the sprite
	/// stays unchanged.
	/// </summary>
	[SerializeField] private Sprite[] _sprites = null;
	protected eFoodType _currentType;
	protected float _addPoint;

	/// <summary>
	/// Read only in Start, so it must be set before the item's first frame to take effect.
	/// </summary>
	protected bool _enableAppearEffect = true;
	public bool EnableAppearEffect { set { _enableAppearEffect = value; } }

	public override eType GetObjectType()
	{
		return eType.Food;
	}

	static public string GetFoodNameText( eFoodType type )
	{
		switch( type )
		{
			// Default falls into Lv1, so MAX or any out-of-range cast gets Lv1's text; the other
			// tables below follow the same rule.
			default:
			case eFoodType.Lv1:
				return "ねこ細菌用エサ１";

			case eFoodType.Lv2:
				return "ねこ細菌用エサ２";

			case eFoodType.Lv3:
				return "ねこ細菌用エサ３";

			case eFoodType.Lv4:
				return "ねこ細菌用エサ４";

			case eFoodType.Lv5:
				return "ねこ細菌用エサ５";

			case eFoodType.Lv6:
				return "ねこ細菌用エサ６";

			case eFoodType.Lv7:
				return "ねこ細菌用エサ７";

			case eFoodType.Lv8:
				return "ねこ細菌用エサ８";

			case eFoodType.Lv9:
				return "ねこ細菌用エサ９";

			case eFoodType.Lv10:
				return "ねこ細菌用エサＸ";
		}
	}

	// 解放状態の取得
	static public eReleaseMode IsReleaseFood( eFoodType type )
	{
		if( type == eFoodType.Lv1 )
		{
			// Lv1は常に解放している
			return eReleaseMode.Release;
		}

		// Listed means Release and a listed predecessor means Ready; anything else, including no
		// save data, is Unknown. With a list of {0, 1}, Lv3 is Ready and Lv4 is Unknown.
		SaveDataGlobal saveData = SaveDataManager.GetCurrentSaveData();

		if( saveData != null && saveData.ListReleaseFood != null )
		{
			if( saveData.ListReleaseFood.Contains( (int)type ) == true )
			{
				// 解放
				return eReleaseMode.Release;
			}

			// 一個手前が解放されていれば「解放準備状態」にする
			if( saveData.ListReleaseFood.Contains( (int)type - 1 ) == true )
			{
				return eReleaseMode.Ready;
			}
		}
		return eReleaseMode.Unknown;	// 表示しない
	}

	/// <summary>
	/// A released food returns its per-use price and an unreleased one its unlock price; for
	/// example, Lv4 costs 90 when released and 540 before.
	/// </summary>
	static public int GetCost( eFoodType type, bool isReleased )
	{
		// 解放の有無でコストが変わる
		if( isReleased == true )
		{
			switch( type )
			{
				default:
				case eFoodType.Lv1: return 10;
				case eFoodType.Lv2: return 20;
				case eFoodType.Lv3: return 30;
				case eFoodType.Lv4: return 90;
				case eFoodType.Lv5: return 120;
				case eFoodType.Lv6: return 150;
				case eFoodType.Lv7: return 300;
				case eFoodType.Lv8: return 400;
				case eFoodType.Lv9: return 500;
				case eFoodType.Lv10: return 1200;
			}
		}
		else
		{
			switch( type )
			{
				default:
				case eFoodType.Lv1: return 0;
				case eFoodType.Lv2: return 100;
				case eFoodType.Lv3: return 150;
				case eFoodType.Lv4: return 540;
				case eFoodType.Lv5: return 720;
				case eFoodType.Lv6: return 900;
				case eFoodType.Lv7: return 2100;
				case eFoodType.Lv8: return 2800;
				case eFoodType.Lv9: return 3500;
				case eFoodType.Lv10: return 8400;
			}
		}
	}

	/// <summary>
	/// SetType multiplies this by 60 for max HP, and it also sets the first star row; Lv10 has 240
	/// HP against Lv9's 540.
	/// </summary>
	static public int GetJizokuLv( eFoodType type )
	{
		switch( type )
		{
			default:
			case eFoodType.Lv1: return 3;
			case eFoodType.Lv2: return 4;
			case eFoodType.Lv3: return 5;
			case eFoodType.Lv4: return 5;
			case eFoodType.Lv5: return 6;
			case eFoodType.Lv6: return 7;
			case eFoodType.Lv7: return 7;
			case eFoodType.Lv8: return 8;
			case eFoodType.Lv9: return 9;
			case eFoodType.Lv10: return 4;
		}
	}

	static public int GetRarePoint( eFoodType type )
	{
		switch( type )
		{
			default:
			case eFoodType.Lv1:
			case eFoodType.Lv2: return 1;

			case eFoodType.Lv3:
			case eFoodType.Lv4: return 2;

			case eFoodType.Lv5:
			case eFoodType.Lv6: return 3;

			case eFoodType.Lv7:
			case eFoodType.Lv8: return 4;

			case eFoodType.Lv9: return 5;
			case eFoodType.Lv10: return 6;
		}
	}


	/// <summary>
	/// The second row equals the level number and the third is GetRarePoint plus 3, with Lv10's
	/// base raised to 7; Lv1 shows 3, 1 and 4 stars, and Lv10 shows 4, 10 and 10.
	/// </summary>
	static public string GetStarText( eFoodType type )
	{
		int star1 = GetJizokuLv( type );
		int star2 = 0;
		int star3 = GetRarePoint( type );
		switch( type )
		{
			default:
			case eFoodType.Lv1: star2 = 1; break; //1
			case eFoodType.Lv2: star2 = 2; break;//2
			case eFoodType.Lv3: star2 = 3; break;//3
			case eFoodType.Lv4: star2 = 4; break;//4
			case eFoodType.Lv5: star2 = 5; break;//5
			case eFoodType.Lv6: star2 = 6; break;//6
			case eFoodType.Lv7: star2 = 7; break;//7
			case eFoodType.Lv8: star2 = 8; break;//8
			case eFoodType.Lv9: star2 = 9; break;//9
			case eFoodType.Lv10: star2 = 10; star3 = 7; break;//10
		}

		string star1String = "エサ量　　　";
		string star2String = "分裂速度　　";
		string star3String = "突然変異率　";
		for( int i = 0; i < star1; ++i )
		{
			star1String += "★";
		}
		for( int i = 0; i < star2; ++i )
		{
			star2String += "★";
		}
		for( int i = 0; i < star3 + 3; ++i )
		{
			star3String += "★";
		}

		return star1String + "\n" + star2String + "\n" + star3String;
	}

	static public string GetFravorText( eFoodType type )
	{
		switch( type )
		{
			default:
			case eFoodType.Lv1: return "ねこ細菌用の\nおいしいエサ。\n低コストで\n非常に人気！";

			case eFoodType.Lv2: return "ねこ細菌用の\n改良エサ。\nちょっぴり\n分裂速度が\nアップ！";

			case eFoodType.Lv3: return "度重なる実験で\nさらに改良を重ねた\n改良エサ。\n分裂速度が\nさらにアップ！";

			case eFoodType.Lv4: return "分裂速度と\nエサ量のバランスを\n整えた高級エサ。";

			case eFoodType.Lv5: return "分裂速度と\nエサ量のバランスを\n整えた高級エサ。\n分裂速度が\nアップ！";

			case eFoodType.Lv6: return "分裂速度と\nエサ量のバランスを\n整えた高級エサ。\n分裂速度が\nさらにアップ！";

			case eFoodType.Lv7: return "膨大な量の実験を経て\n開発した超高級エサ。\n心なしか、\n変な細菌が\n増える気がする...";

			case eFoodType.Lv8: return "膨大な量の実験を経て\n開発した超高級エサ。\nなんとびっくり\nさらに分裂速度が\nアップ！";

			case eFoodType.Lv9: return "膨大な量の実験を経て\n開発した超高級エサ。\n極限まで分裂速度が\nアップ！\n流石にこれ以上は\n無理だろう。";

			case eFoodType.Lv10: return "新人の\nナシャ・ジベーリ君に\n開発を任せてみたら\nヤバいエサが出来た。\nもうあいつだけで\nいいんじゃないかな。";
		}
	}


	public eFoodType GetFoodType()
	{
		return _currentType;
	}

	protected override void Start()
	{
		base.Start();
		if( _enableAppearEffect == true )
		{
			// 出現エフェクト生成
			if( SingletonMonoBehaviour<ParticleManager>.Instance )
			{
				// The particle is skipped when no ParticleManager exists, but the break power
				// below is applied either way.
				SingletonMonoBehaviour<ParticleManager>.Instance.Emit( ParticleManager.eType.SetFood, _pos, 1.0f );
			}
			// みんなを吹っ飛ばす
			SetBreakPower( 160, 0.1f, 0 );
		}
	}

	public void ChangeSprite( eFoodType type )
	{
		if( _mainImage == null )
		{
			return;
		}

		if( _sprites == null )
		{
			return;
		}

		if( _sprites.Length <= (int)type )
		{
			return;
		}

		_mainImage.sprite = _sprites[(int)type];
	}

	public float GetAddPoint()
	{
		return _addPoint;
	}

	public void SetType( eFoodType type )
	{
		_currentType = type;

		// Every level restarts at full HP and size 1; for example, Lv1 gets 60 × 3 = 180 HP.
		_maxHp = 60 * GetJizokuLv( type ); //継続力
		switch( type )
		{
			default:
			case eFoodType.Lv1:
				_hp = _maxHp;
				_addPoint = 52.0f / 600.0f;
				_size = 1.0f;
				break;
			case eFoodType.Lv2:
				_hp = _maxHp;
				_addPoint = 64.0f / 700.0f;
				_size = 1.0f;
				break;
			case eFoodType.Lv3:
				_hp = _maxHp;
				_addPoint = 0.096923076f;
				_size = 1.0f;
				break;
			case eFoodType.Lv4:
				_hp = _maxHp;
				_addPoint = 0.10333333f;
				_size = 1.0f;
				break;
			case eFoodType.Lv5:
				_hp = _maxHp;
				_addPoint = 122.0f / 1100.0f;
				_size = 1.0f;
				break;
			case eFoodType.Lv6:
				_hp = _maxHp;
				_addPoint = 150.0f / 1250.0f;
				_size = 1.0f;
				break;
			case eFoodType.Lv7:
				_hp = _maxHp;
				_addPoint = 0.13111112f;
				_size = 1.0f;
				break;
			case eFoodType.Lv8:
				_hp = _maxHp;
				_addPoint = 0.145f;
				_size = 1.0f;
				break;
			case eFoodType.Lv9:
				_hp = _maxHp;
				_addPoint = 114.0f / 700.0f;
				_size = 1.0f;
				break;
			case eFoodType.Lv10:
				_hp = _maxHp;
				_addPoint = 0.22f;
				_size = 1.0f;
				break;
		}	

		ChangeSprite( type );
	}

	public override void AddDamage( int damage )
	{
		_hp -= damage;
		UpdateSizeFromHP();

		// ゼロになったら削除する
		if( _hp <= 0.0f )
		{
			if( SingletonMonoBehaviour<BactManager>.Instance )
			{
				SingletonMonoBehaviour<BactManager>.Instance.RemoveNekoFood( this );
			}

			Destroy( gameObject );
		}
	}

	/// <summary>
	/// Each frame eases the scale, then moves the item to the last sibling so uGUI draws it above
	/// the others under the same parent.
	/// </summary>
	private void Update()
	{
		UpdateScaleAnim(0.06f);	// HPが減るとゆっくりと縮む

		// 最後のindexに
		transform.SetAsLastSibling();
	}
}
