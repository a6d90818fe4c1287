/*
 * Runs one cat bacterium in the game field through a per-frame state machine. It appears, then
 * wanders, chases a target, flies a homing rocket run or dies, and finally deactivates itself.
 * While wandering it looks for the nearest dog, food or gimmick in the BactManager lists at
 * intervals, then chases it and attacks on contact. Eating fills the hunger value, and reaching 1
 * makes it split into a new bacterium whose type is rolled from the food's rarity. Static helpers
 * map each eBactType to a name, flavour text and a rarity from 1 to 8, and first-time rare types
 * are stored in the save data. InitNekoAndReborn resets every per-life field so the same object
 * can run again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NekoBact : BaseBact {
	/// <summary>
	/// Number of counted splits after which this bacterium stops splitting and stops choosing food;
	/// ExecSplit and SerchTarget both compare _splitCount against it.
	/// </summary>
	static public readonly int t_maxSplit = 1;

	/// <summary>
	/// Values double as indices into _sprites and as the ids stored in the save lists by
	/// ReleaseRareBact; MAX is the count GetRareBactList loops up to, not a real type.
	/// </summary>
	public enum eBactType : int {
		Normal = 0,
		Kitty,
		Cha,
		Gray,
		Sigeru,
		Byouki,
		Onigiri,
		Beast,
		Kagaku,
		Meka,
		Zonbie,
		Redslime,
		Soft,
		Mimi,
		Umaemon,
		Dark,
		Rocket,
		Kinoko,
		Flower,
		Oyaji,
		Taremimi,
		Ago,
		Angel,
		Gaiji,
		Gold,
		Kani,
		Sabaru,
		Siroro,
		MAX,
	};

	/// <summary>
	/// Update dispatches on these; Appear lasts one frame, while Dead and Rocket end by
	/// deactivating the object.
	/// </summary>
	public enum eState : int {
		Appear = 0,
		RandomMove,
		TargetMove,
		Rocket,
		Dead,
	};

	/// <summary>
	/// Indexed by (int)eBactType; ChangeSprite ignores a type past the end of the array.
	/// </summary>
	[SerializeField]
	private Sprite[] _sprites;

	[SerializeField]
	private Sprite _deadSprite;

	[SerializeField]
	private Sprite _rocketSprite;

	/// <summary>
	/// Counts down while wandering and is reused to count up while chasing; see RandomMove and
	/// TargetMove.
	/// </summary>
	protected float _targetFindTimer;
	protected BaseObject _target;
	/// <summary>
	/// Seconds spent with an empty stomach; more than 90 causes death in UpdateOnaka.
	/// </summary>
	protected float _deadTimer;
	protected int _splitCount;
	protected eBactType _currentNekoType;
	protected bool _isTraining;
	protected bool _isBombed;
	protected bool _isRocket;
	protected float _direction;
	protected GameObject _rocketParticle;

	protected StateMachine<eState> _state = new StateMachine<eState>();

	/// <summary>
	/// Damage per dog bite and the multiplier in the rocket impact; 1 normally, 2 after
	/// SetTraining.
	/// </summary>
	protected int _attackPow = 1;

	/// <summary>
	/// Flipped every frame, so the transform and the rocket sprite rotation are written only on
	/// alternate frames.
	/// </summary>
	protected bool _updateTransform = true;

	protected bool _enableAppearEffect = true;

	// ----------------------------

	public int SplitCount {
		get { return _splitCount; }
		set { _splitCount = value; }
	}

	public float DeadTimer {
		get { return _deadTimer; }
		set { _deadTimer = value; }
	}

	public bool IsTraining {
		get { return _isTraining; }
		set { _isTraining = value; }
	}

	public bool IsBombed {
		get { return _isBombed; }
		set { _isBombed = value; }
	}

	public bool IsRocket {
		get { return _isRocket; }
		set { _isRocket = value; }
	}

	public bool EnableAppearEffect {
		set { _enableAppearEffect = value; }
	}
	
	// ----------------------------

	public override BaseObject.eType GetObjectType() {
		return BaseObject.eType.Neko;
	}

	public eBactType GetNekoType() {
		return _currentNekoType;
	}

	/// <summary>
	/// ねこ細菌を初期化して for 再生成用
	/// </summary>
	public void InitNekoAndReborn() {
		// 自基底メソッドの呼び出しは回りくどいので、このメソッド内にサイズ設定等を含めておく
		SetSize( 1.0f );
		InitFindTimer();

		if ( _mainImage ) {
			_mainImage.color = new Color( 1.0f, 1.0f, 1.0f, 1.0f );
			_mainImage.sprite = _sprites[ (int)eBactType.Normal ];
		}

		_onaka = 0;
		_attackPow = 1;
		_splitCount = 0;
		_deadTimer = 0;
		_target = null;
		// Five hit points: with the 1 HP self-damage per dog bite in ExecAttack, an unhurt
		// bacterium dies on its fifth bite.
		_maxHp = 5;
		_hp = _maxHp;
		_direction = 0.0f;
		_scaleTimer = 0.0f;

		_speed = 20.0f;

		_pos = Vector3.zero;
		_move = Vector3.zero;
		_otherMove = Vector3.zero;

		_isTraining = false;
		_isBombed = false;
		_isRocket = false;
		_enableAppearEffect = true;

		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		transform.localRotation = Quaternion.identity;

		// Appear is entered after every field is reset and before activation, so the next Update
		// emits the appear effect (unless disabled first) and moves on to RandomMove.
		_state.ChangeState( eState.Appear );

		gameObject.SetActive( true );
	}

	/// <summary>
	/// Training tints the image red and doubles _attackPow, and SerchTarget then skips Gym gimmicks
	/// for this bacterium.
	/// </summary>
	public void SetTraining() {
		if ( _mainImage ) {
			_mainImage.color = new Color( 1.0f, 0.5f, 0.5f );
		}
		_attackPow = 2;
		_isTraining = true;
	}

	/// <summary>
	/// The trail particle is created only once, parented 64 units below the body so it follows the
	/// rocket until UpdateRocket step 2 detaches it.
	/// </summary>
	public void SetRocket() {
		_state.ChangeState( eState.Rocket );

		if ( SingletonMonoBehaviour<ParticleManager>.Instance && _rocketParticle == null ) {
			_rocketParticle = SingletonMonoBehaviour<ParticleManager>.Instance.Emit( ParticleManager.eType.Rocket, _pos, 1.0f );
			_rocketParticle.transform.parent = this.transform;
			_rocketParticle.transform.localPosition = new Vector3(0, -64, 0);
		}

		_isRocket = true;
	}

	/// <summary>
	///  強制的に破棄する（ゲームオーバー前提にしか使わない）
	/// </summary>
	public void ForceDestroy() {
		// ねこ細菌カウントを減らす。
		if ( SingletonMonoBehaviour<BactManager>.Instance ) {
			// Unregisters and deactivates at once, without the death animation, sound and point
			// award that UpdateDead gives.
			SingletonMonoBehaviour<BactManager>.Instance.RemoveNekoBact( this );
		}
		gameObject.SetActive( false );
	}
	
	// ----------------------------

	/// <summary>
	/// 引数で指定された種類のねこ細菌の名前を文字列取得
	/// </summary>
	static public string GetNekoNameText( eBactType type ) {
		// Unknown values, including MAX, fall through default to the Normal name.
		switch ( type ) {
			default:
			case eBactType.Normal:		return "ねこ細菌";			
			case eBactType.Kitty:		return "キューティねこ細菌";	
			case eBactType.Cha:			return "茶ねこ細菌";		
			case eBactType.Gray:		return "ロシアンねこ細菌";	
			case eBactType.Sigeru:		return "しげる";		
			case eBactType.Byouki:		return "虚弱ねこ細菌";	
			case eBactType.Onigiri:		return "おにぎりねこ細菌";	
			case eBactType.Beast:		return "ビースト";		
			case eBactType.Kagaku:		return "くっつきねこ細菌";	
			case eBactType.Meka:		return "メカねこ細菌";		
			case eBactType.Zonbie:		return "ゾンビねこ細菌";	
			case eBactType.Redslime:	return "赤ぷよんねこ細菌";	
			case eBactType.Soft:		return "ソフトねこ細菌";	
			case eBactType.Mimi:		return "みみねこ細菌";		
			case eBactType.Umaemon:		return "ドラうまえねこモン";	
			case eBactType.Dark:		return "ダークねこ細菌";	
			case eBactType.Rocket:		return "ロケットねこ細菌";	
			case eBactType.Kinoko:		return "きのこねこ細菌";	
			case eBactType.Flower:		return "花ねこ細菌";		
			case eBactType.Oyaji:		return "おやぢねこ細菌";	
			case eBactType.Taremimi:	return "たれ耳ねこ細菌";	
			case eBactType.Ago:			return "アゴねこ細菌";		
			case eBactType.Angel:		return "天使ねこ細菌";		
			case eBactType.Gaiji:		return "手足ねこ細菌";		
			case eBactType.Gold:		return "純金ねこ細菌";		
			case eBactType.Kani:		return "カニ";				
			case eBactType.Sabaru:		return "サーバルキャット";	
			case eBactType.Siroro:		return "しろろ";	
		}
	}

	static public string GetStarText( eBactType type ) {
		// A fixed label followed by one star per rarity point, e.g. Kagaku at rarity 4 gets four
		// stars.
		int rarePoint = GetRarePoint( type );
		string ret = "レア度　";
		for ( int i = 0; i < rarePoint; i++ ) {
			ret += "★";
		}
		return ret;
	}

	static public string GetFravorText( eBactType type ) {
		// As in GetNekoNameText, default shares the Normal case; the Sabaru text carries Unity
		// rich-text size and color tags.
		switch ( type ) {
			default:
			case eBactType.Normal:		return "ねこみたいな\n見た目の細菌。\nよく見ると\nウザい顔のような...";													
			case eBactType.Kitty:		return "とってもかわいい\n見た目のねこ細菌。\nキューティだよ！";												
			case eBactType.Cha:			return "茶色のねこ細菌。\nちょっと眠たい\nみたいだね。\nふてぶてしいったら\nありゃしない！";							
			case eBactType.Gray:		return "どう見てもグレー。\nなのに、皆は頑なに\nブルーという。\n私は認めないぞ！\nby ハカセ";						
			case eBactType.Sigeru:		return "焼けてしまったのか、\n真っ黒になってしまった\nねこ細菌。\n実はとても熱い情熱を\nもっているとの\n研究結果有り。\n";	
			case eBactType.Byouki:		return "とても病弱なねこ細菌。\nもういい、休め。";									
			case eBactType.Onigiri:		return "エサを食べすぎたのか？\nおにぎりみたいなねこ細菌。\n愛嬌アリ。";				
			case eBactType.Beast:		return "その名の通り、野獣らしい。\n野獣に見えない？\nそりゃそうだ。\n\nだってこれはビートストｒ";			
			case eBactType.Kagaku:		return "くっついて離れなくなった挙句、\n化学反応を起こしたねこ細菌。\n早く離してあげないと\n結構やばくね？";
			case eBactType.Meka:		return "突然変異中に\n何らかの部品を取り込んで\nメカになってしまったねこ細菌。\n形式番号:TDN-810";
			case eBactType.Zonbie:		return "不死身のゾンビねこ細菌。\nと言いつつ普通に死んでしまう。\n\n※ゲームバランス調整のため";									
			case eBactType.Redslime:	return "突然変異により、赤色の\nぷよぷ○(この単語は危険)した状態に\nなってしまったねこ細菌。\n研究により同じ色の当種を\n4匹くっつける事で\n消えてしまうことが判明。";	
			case eBactType.Soft:		return "ソフトクリームのような\nふわふわしたねこ細菌。\nその見た目から、\n一部のハカセに\nとても人気らしい。";
			case eBactType.Mimi:		return "耳のおおきなねこ細菌。\n他に特徴は...";								
			case eBactType.Umaemon:		return "駄菓子屋で安く売られている\nお菓子のパッケージの...\n\n話を変えよう。\n\nこのねこ細菌はどら焼きが\n好物らしいとの研究結果アリ。\n";				
			case eBactType.Dark:		return "闇に落ちたねこ細菌。\n性的嗜好によっては\nキケンな存在になる言い伝えがある。\nなんじゃそりゃ。";						
			case eBactType.Rocket:		return "宇宙で培養した際に\n始めて出現したねこ細菌。\n威嚇のため、\nたまに点火し発射されるが、\n目標地点へ直撃したことは\n無いらしい。";
			case eBactType.Kinoko:		return "きのこみたいなねこ細菌。\nきのこの胞子が\n培養液に入っていたのかも。";												
			case eBactType.Flower:		return "花のようなねこ細菌。\n突然変異種のなかでも\n群を抜いて意味の分からない\n変化の仕方をしているな？";										
			case eBactType.Oyaji:		return "見た目からいかにも\nめんどくさいおっさん。\n緑の部分はなぜか培養液に\n混ざっていた\nハラマキらしい。";					
			case eBactType.Taremimi:	return "たれ耳のねこ細菌。\nだけど、見た目がなんだか\n危ないような...";					
			case eBactType.Ago:			return "特徴的なアゴを持ったねこ細菌。\n音楽がとても好きらしい。";							
			case eBactType.Angel:		return "天界から舞い降りたねこ細菌。\n穢れが無く、孤高の存在である。";
			case eBactType.Gaiji:		return "突然変異によって手足とアレが\n生えたねこ細菌。\nとても気に入っているらしく、\n周りに見せびらかしているが、\n一部自重してほしい部分がある。";		
			case eBactType.Gold:		return "純金で出来たねこ細菌。\nとてもプレミアムな存在だが\n小さすぎて価値は\nほとんど無いらしい。\n悲しいなぁ。";					
			case eBactType.Kani:		return "お前ねこか？";				
			case eBactType.Sabaru:		return "<size=32>サーバルはですね、基本的にはアフリカの、\nサバンナといわれる地域に過ごしていまして、\n<color=red>若干ゃ草</color>が、生えているところなので、\nそういったところで歩きやすいようにサーバル\nあの、細長い個体で。であと耳も大きいので、\n遠くの音を聞こえるように。\n<color=red>ジャンプ力ぅ…ですかねぇ…</color>\n高いところに、スッと、ジャンプできる\n動物でして、結構高いところが好きなので、\n軽々と1メートル2メートルは\n余裕でジャンプしてくれますね。</size>";
			case eBactType.Siroro:		return "へ、\n変態だ～～～～～～！！！\n\nKCGスマートフォン向け無料アプリ\n「こねこといっしょ」より。";
		
		}
	}

	static public int GetRarePoint( eBactType type ) {
		// Tiers: Normal alone is 1, tier 2 holds three types and tiers 3 to 8 hold four each;
		// GetBactTypeFromFood turns a rolled index into one of these tiers.
		switch ( type ) {
			default:
			case eBactType.Normal:		return 1;									
			case eBactType.Kitty:	case eBactType.Cha:		case eBactType.Gray:
																return 2;		
			case eBactType.Sigeru:	case eBactType.Byouki:	case eBactType.Onigiri:		case eBactType.Beast:
																return 3;		
			case eBactType.Kagaku:	case eBactType.Meka:	case eBactType.Zonbie:		case eBactType.Redslime:	
																return 4;	
			case eBactType.Soft:	case eBactType.Mimi:	case eBactType.Umaemon:		case eBactType.Dark:	
																return 5;	
			case eBactType.Rocket:	case eBactType.Kinoko:	case eBactType.Flower:		case eBactType.Oyaji:		
																return 6;		
			case eBactType.Taremimi:case eBactType.Ago:		case eBactType.Angel:		case eBactType.Gaiji:		
																return 7;		
			case eBactType.Gold:	case eBactType.Kani:	case eBactType.Sabaru:		case eBactType.Siroro:		
																return 8;			
		}
	}

	static public List<eBactType> GetRareBactList( int rarePoint ) {
		List<eBactType> ret = new List<eBactType>();
		// Scans every real type in enum order, so the list is ordered by value; rarity 1 yields
		// only Normal and a value outside 1 to 8 yields an empty list.
		for ( int i = 0; i < (int)eBactType.MAX; i++ ) {
			if ( GetRarePoint( (eBactType)i ) == rarePoint ) {
				ret.Add( (eBactType)i );
			}
		}
		return ret;
	}

	protected override void Awake() {
		// Starting HP is set after the base Awake so these values are the ones left in place.
		base.Awake();

		_maxHp = 5;
		_hp = _maxHp;
	}

	protected override void Start() {
		base.Start();

		// Same size, search delay and hunger reset that InitNekoAndReborn performs, done here for
		// the object's first life.
		SetSize( 1.0f );
		InitFindTimer();
		_onaka = 0;
	}

	public void ChangeBactType( eBactType type ) {
		// Stores the type for GetNekoType and swaps the sprite; the sprite stays unchanged if the
		// image or its sprite entry is missing.
		_currentNekoType = type;
		ChangeSprite( type );
	}

	public void AppearRareNeko() {
	}

	public void ChangeSprite( eBactType type ) {
		if ( _mainImage == null ) {
			return;
		}
		if ( _sprites == null ) {
			return;
		}
		if ( _sprites.Length <= (int)type ) {
			return;
		}
		_mainImage.sprite = _sprites[ (int)type ];
	}

	public override void AddDamage( int damage ) {
		// HP is not clamped; any result of 0 or below requests the Dead state.
		_hp -= damage;

		if ( _hp <= 0 ) {
			_state.ChangeState( eState.Dead );
		}
	}

	public void SetRandomPosition() {
		// Random.value lies in [0, 1], so x and y each land in [-540, 540]; later moves are
		// clamped by DefaultMove to x in [0, 1080] and y in [-1920, 0].
		_pos = new Vector3( Random.value * 1080.0f - 540.0f, Random.value * 1080.0f - 540.0f );
		transform.localPosition = _pos;
	}

	void Update () {
		// State logic runs first, then hunger, then the transform write, so a position changed
		// this frame is shown in the same frame when _updateTransform is set.
		switch ( _state.CurrentState ) {
			case eState.Appear:		UpdateAppear();		break;
			case eState.RandomMove:	RandomMove();		break;
			case eState.TargetMove:	TargetMove();		break;
			case eState.Rocket:		UpdateRocket();		break;
			case eState.Dead:		UpdateDead();		break;
		}
		UpdateOnaka();

		if ( _updateTransform ) {
			transform.localPosition = _pos;
			UpdateScaleAnim( 2 );
		}
		_updateTransform = !_updateTransform;
	}

	private void UpdateAppear() {
		// A single-frame state: an optional particle burst, then wandering.
		if ( _enableAppearEffect && SingletonMonoBehaviour<ParticleManager>.Instance ) {
			SingletonMonoBehaviour<ParticleManager>.Instance.Emit( ParticleManager.eType.AttackFood, _pos, 1.0f );
		}
		_state.ChangeState( eState.RandomMove );
	}

	private void UpdateOnaka() {
		// Hunger only drains while wandering or chasing.
		if ( _state.CurrentState == eState.Appear ) {
			return;
		}
		if ( _state.CurrentState == eState.Dead ) {
			return;
		}
		if ( _state.CurrentState == eState.Rocket ) {
			return;
		}

		// 腹が減っていき、0になると死ぬ
		_onaka -= Time.deltaTime * 0.01f;
		// Hunger drains 0.01 per second, so a full stomach of 1 empties in 100 s; after that, more
		// than 90 s empty causes death, and any food restarts the clock.
		if ( _onaka < 0 ) {
			_onaka = 0;
		}
		if ( _onaka <= 0 ) {
			_deadTimer += Time.deltaTime;
			if ( _deadTimer > 90.0f ) {
				_state.ChangeState( eState.Dead );
			}
		} else {
			_deadTimer = 0;
		}
	}

	private void InitFindTimer() {
		// Random delay in [0, 3] s before the next target search, which keeps bacteria from all
		// searching on the same frame.
		_targetFindTimer = Random.value * 3.0f;
		_target  = null;
	}

	private void SerchTarget() {
		if ( SingletonMonoBehaviour<BactManager>.Instance == null ) {
			return;
		}

		// Cleared first so a failed search leaves no stale target.
		_target = null;

		// インスタンスを取得
		List<InuBact> inuBactList = SingletonMonoBehaviour<BactManager>.Instance.GetInuBactList();
		List<NekoFood> foodList = SingletonMonoBehaviour<BactManager>.Instance.GetFoodList();
		List<BaseGimmick> gimmickList = SingletonMonoBehaviour<BactManager>.Instance.GetGimmickList();

		// 各リストの要素数分の配列を生成し、配列に要素を追加する
		int len = inuBactList.Count + foodList.Count + gimmickList.Count;
		// Dogs, food and gimmicks are flattened into one array in that order; only a strictly
		// smaller distance replaces the best, so on a tie a dog wins over food and food over a
		// gimmick.
		BaseObject[] objArr = new BaseObject[ len ];
		int cnt = 0;
		for ( int i = 0; i < inuBactList.Count; i++ ) {
			objArr[ cnt ] = inuBactList[ i ];
			cnt++;
		}
		for ( int i = 0; i < foodList.Count; i++ ) {
			objArr[ cnt ] = foodList[ i ];
			cnt++;
		}
		for ( int i = 0; i < gimmickList.Count; i++ ) {
			objArr[ cnt ] = gimmickList[ i ];
			cnt++;
		}

		// 同じ場所にターゲットが複数ある場合は、リストの先頭にある要素を選択する
		float minDist = float.MaxValue;
		cnt = -1;
		BaseGimmick gimmick = null;
		for ( int i = 0; i < objArr.Length; i++ ) {
			if ( objArr[ i ] == null ) {
				continue;
			}
			// Once this bacterium has reached t_maxSplit, food is no longer chosen as a target.
			if ( _splitCount >= t_maxSplit && objArr[ i ].GetObjectType() == BaseObject.eType.Food ) {
				continue;
			}
			// Nabe gimmicks are never chosen, and Gym gimmicks only by untrained bacteria; other
			// gimmick types stay candidates.
			if ( objArr[ i ].GetObjectType() == BaseObject.eType.Gimmick ) {
				gimmick = (BaseGimmick)objArr[ i ];
				if ( gimmick ) {
					switch ( gimmick.GetGimmickType() ) {
						case BaseGimmick.eGimmickType.Nabe:	continue;	// 鍋を除く
						case BaseGimmick.eGimmickType.Gym:
							if ( IsTraining ) {
								continue;		// 特訓済みねこを除く
							}
							break;
					}
				}
			}
			// Squared distance keeps the same ordering as real distance without a square root.
			float dist = ( _pos - objArr[ i ].Pos ).sqrMagnitude;
			if ( dist < minDist ) {
				minDist = dist;
				cnt = i;
			}
		}
		// cnt stays -1 when every entry was null or filtered out, leaving _target null.
		if ( cnt != -1 ) {
			_target = objArr[ cnt ];
		}
	}

	private void SerchTargetInu() {
		// Used only by the rocket run; unlike SerchTarget it does not clear _target, so with no
		// dogs the current target is kept.
		if ( SingletonMonoBehaviour<BactManager>.Instance == null ) {
			return;
		}

		// インスタンスを取得
		List<InuBact> inuBactList = SingletonMonoBehaviour<BactManager>.Instance.GetInuBactList();

		// 同じ場所にターゲットが複数ある場合は、リストの先頭にある要素を選択する
		float minDist = float.MaxValue;
		int nearestIndex = -1;
		for ( int i = 0; i < inuBactList.Count; i++ ) {
			if ( inuBactList[i] == null ) {
				continue;
			}
			float dist = ( _pos - inuBactList[i].Pos ).sqrMagnitude;
			if ( dist < minDist ) {
				minDist = dist;
				nearestIndex = i;
			}
		}
		if ( nearestIndex != -1 ) {
			_target = inuBactList[ nearestIndex ];
		}
	}

	/// <summary>
	/// 移動処理を記述
	/// </summary>
	private void DefaultMove( bool isJostling = true ) {
		// まず、今の向きで進む
		_pos += _move * _speed * Time.deltaTime;

		// たまにランダムでずらす
		if ( isJostling ) {
			// A new jostle is only considered while no other-move push is active, with a 2% chance
			// per frame.
			if ( _otherMove == Vector3.zero ) {
				if ( Random.value < 0.02f ) {
					UpdateJostling();
				}
			}
		}

		// 他作用を加算
		UpdateOtherMove();

		// ブルブル震える
		_pos.x += Random.value * 2.0f - 1.0f;
		_pos.y += Random.value * 2.0f - 1.0f;

		// 移動限界エリア内に収める
		if ( _pos.x > 1080.0f ) {
			_pos.x = 1080.0f;
		}
		if ( _pos.x < 0 ) {
			_pos.x = 0;
		}
		if ( _pos.y < -1920f ) {
			_pos.y = -1920f;
		}
		if ( _pos.y > 0 ) {
			_pos.y = 0;
		}
	}

	private void RandomMove() {
		switch ( _state.CurrentStep ) {
			// Components are drawn independently in [-1, 1] and not normalized, so wandering speed
			// ranges from 0 to about 1.41 times _speed.
			case 0:
				// ランダムな方向へ動く（ブラウン運動）
				_move.x = Random.value * 2.0f - 1.0f;
				_move.y = Random.value * 2.0f - 1.0f;
				_move.z = 0;
				_state.NextStep();
				goto case 1;					
			case 1:
				DefaultMove();
				_state.UpdateStepTimer( Time.deltaTime );
				// A new direction is rolled every 0.25 s of wandering.
				if ( _state.StepTimer > 0.25f ) {
					_state.ChangeStep( 0 );		// ランダムに方向転換し続ける
				}
				break;
		}

		// 一定時間ごとにターゲットを探す
		_targetFindTimer -= Time.deltaTime;
		// InitFindTimer runs before the search, so its fresh 0 to 3 s value becomes the chase
		// timer in TargetMove, which gives up above 5 s; a chase therefore lasts between 2 and 5
		// s.
		if ( _targetFindTimer < 0 ) {
			InitFindTimer();
			SerchTarget();
			if ( _target ) {
				_state.ChangeState( eState.TargetMove );
			}
		}
	}

	private void TargetMove() {
		// Counts elapsed chase time up from the random start set in RandomMove, e.g. a start of
		// 1.2 s gives up after 3.8 s.
		_targetFindTimer += Time.deltaTime;

		// ターゲットが無くなったり、一定時間たったらランダムモードに戻る
		if ( _target == null || _targetFindTimer > 5.0f ) {
			_state.ChangeState( eState.RandomMove );
			InitFindTimer();
			return;
		}

		switch ( _state.CurrentStep ) {
			case 0:
				// ターゲットへ向かう
				_move = _target.Pos - _pos;
				// z is zeroed before normalizing so the direction stays in the 2D plane at unit
				// length.
				_move.z = 0;
				_move = _move.normalized;
				_state.NextStep();
				goto case 1;

			case 1:
				bool isJostling = true;
				// Heading for a dog suppresses jostling so the path stays straight.
				if ( _target.GetObjectType() == BaseObject.eType.Inu ) {
					isJostling = false;
				}
				DefaultMove( isJostling );

				_state.UpdateStepTimer( Time.deltaTime );
				// The heading is re-aimed only after a second of travel, and one attack attempt
				// follows each such leg.
				if ( _state.StepTimer > 1.0f ) {
					_state.NextStep();
				}
				break;
					
			case 2:			// 歩みを止めて、パフ！攻撃する
				// ExecAttack does nothing unless the target is touching, so a miss just leads to
				// re-aiming.
				ExecAttack();
				_state.ChangeStep( 0 );		// 常にターゲットに食いつき続ける
				break;				
		}
	}

	private void UpdateRocket() {
		switch ( _state.CurrentStep ) {
			case 0:	// 発射直後
				if ( _mainImage ) {
					_mainImage.sprite = _rocketSprite;
				}
				// The rocket stops counting as a living bacterium the moment it launches.
				if ( SingletonMonoBehaviour<BactManager>.Instance ) {
					SingletonMonoBehaviour<BactManager>.Instance.RemoveNekoBact( this );
				}
				_target = null;
				SerchTargetInu();
				// Rockets fly at 300 units per second, starting straight up.
				_speed = 300.0f;
				_move.x = 0.0f;
				_move.y = 1.0f;
				_state.NextStep();	
				goto case 1;					
				
			case 1:
				// With no dog found yet, the rocket keeps flying straight and retries the search
				// every frame.
				if ( _target == null ) {
					SerchTargetInu();
					_pos += _move * _speed * Time.deltaTime;
				} else {
					Vector2 tpos = _target.Pos;
					Vector2 mypos = Pos;
					Vector2 kakudoku = tpos - mypos;
					float myangle = Mathf.Atan2( _move.y, _move.x ) * Mathf.Rad2Deg;
					float tangle = Mathf.Atan2( kakudoku.y, kakudoku.x ) * Mathf.Rad2Deg;
					// Homing turns at most 180 degrees per second: with dangle 90 and a 0.02 s
					// frame, ang2Speed is 3.6, so the heading turns 3.6 degrees; a gap smaller
					// than that is closed exactly.
					float dangle = Mathf.DeltaAngle( myangle, tangle );
					_direction = myangle;
					float ang2Speed = 180.0f * Time.deltaTime;
					if ( Mathf.Abs( dangle ) < ang2Speed ) {
						_direction += dangle;
					} else if ( dangle > 0 ){
						_direction += ang2Speed;
					} else {
						_direction -= ang2Speed;
					}
					_move.x = Mathf.Cos( Mathf.Deg2Rad * _direction );
					_move.y = Mathf.Sin( Mathf.Deg2Rad * _direction );
					_pos += _move * _speed * Time.deltaTime;
					if ( IsHitOther( _target ) ) {
						// Impact damage scales with remaining HP: attackPow 2 and HP 5 give
						// (int)12.5 = 12; the floor of 1 covers low or non-positive HP.
						int damage = (int)( _attackPow * _hp * 1.25f );
						if ( damage < 1 ) {
							damage = 1;
						}
						_target.AddDamage( damage );
						// Step 2 runs on the next frame; returning here skips the rotation and the
						// step timer.
						_state.NextStep();
						if ( SingletonMonoBehaviour<SoundManager>.Instance ) {
							SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SoundManager.SE_Type.NekoAttack, 0.0f, 0.0f, true );
						}
						return;
					}
				}
				if ( _mainImage && _updateTransform ) {
					// Subtracting 90 maps a heading of 90 degrees (straight up) to no rotation.
					_mainImage.transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, _direction - 90.0f ) );
				}

				_state.UpdateStepTimer( Time.deltaTime );
				// A rocket that hits nothing explodes anyway after 6 s.
				if ( _state.StepTimer >= 6.0f ) {
					_state.NextStep();
				}
				break;	

			case 2: // 攻撃後
				if ( SingletonMonoBehaviour<ParticleManager>.Instance ) {
					SingletonMonoBehaviour<ParticleManager>.Instance.Emit( ParticleManager.eType.NekoBomb, _pos, 1.0f );
					SingletonMonoBehaviour<ParticleManager>.Instance.Emit( ParticleManager.eType.AttackFood, _pos, 1.0f );
				}
				if ( SingletonMonoBehaviour<SoundManager>.Instance ) {
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SoundManager.SE_Type.NekoBomb, 0.0f, 0.0f, true );
				}
				if ( _rocketParticle ) {
					// The trail is moved to the field transform, or to this object's parent if
					// there is no GameField, and its emission stopped, so it is not disabled along
					// with this object in step 3.
					Transform particleParent = this.transform.parent;
					if ( SingletonMonoBehaviour<GameField>.Instance ) {
						particleParent = SingletonMonoBehaviour<GameField>.Instance.GetFieldTransform();
					}
					_rocketParticle.transform.parent = particleParent;
					ParticleSystem ps = _rocketParticle.GetComponentInChildren<ParticleSystem>();
					if ( ps ) {
						ps.Stop();
					}
					_rocketParticle = null;
				}
				// Both a rocket explosion and a death award one NekoPoint.
				SaveDataGlobal sdg = SaveDataManager.GetCurrentSaveData();
				if ( sdg != null ) {
					sdg.NekoPoint++;
				}
				_state.NextStep();
				break;
				
			case 3:
				// Deactivation happens one frame after the explosion step.
				gameObject.SetActive( false );
				break;
		}
	}

	private void UpdateDead() {

		switch ( _state.CurrentStep ) {
			case 0:		// 死亡直後
				if ( _mainImage ) {
					_mainImage.sprite = _deadSprite;
				}
				SaveDataGlobal sdg = SaveDataManager.GetCurrentSaveData();
				if ( sdg != null ) {
					sdg.NekoPoint++;
				}
				if ( SingletonMonoBehaviour<SoundManager>.Instance ) {
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SoundManager.SE_Type.NekoDead, 0.0f, 0.0f, false );
				}

				if ( SingletonMonoBehaviour<BactManager>.Instance ) {
					// Unregistered at the moment of death, while the fading body stays visible
					// until step 2.
					SingletonMonoBehaviour<BactManager>.Instance.RemoveNekoBact( this );
				}

				_state.NextStep();
				goto case 1;

			case 1:
				// The body rises 64 units per second and loses 0.2 alpha per second, so from full
				// opacity it fades in about 5 s.
				_pos.y += 64.0f * Time.deltaTime;
				if ( _mainImage ) {
					Color cl = _mainImage.color;
					cl.a -= Time.deltaTime * 0.2f;
					if ( cl.a < 0 ) {
						_state.NextStep();
					} else {
						_mainImage.color = cl;
					}
				}
				// Moved to the last sibling each frame so it draws above the other UI objects
				// under the same parent.
				transform.SetAsLastSibling();
				break;
				
			case 2:
				gameObject.SetActive( false );
				break;
		}
	}

	/// <summary>
	/// つっつきパフパフ攻撃する
	/// </summary>
	private void ExecAttack() {
		// Contact is required. A food bite costs the food 1; a dog bite costs the dog _attackPow
		// HP and this bacterium 1 HP.
		if ( IsHitOther( _target ) ) {
			if ( _target.GetObjectType() == BaseObject.eType.Food ) {

				_target.AddDamage( 1 );		// エサを減らす

				// ここから進化処理
				NekoFood food = _target.GetComponent<NekoFood>();
				if ( food == null ) {
					return;
				}

				if ( SingletonMonoBehaviour<ParticleManager>.Instance ) {
					SingletonMonoBehaviour<ParticleManager>.Instance.Emit( ParticleManager.eType.AttackFood, _pos, 1.0f );
				}
				// _onaka reaching 1 triggers a split, and the split empties it again unless the
				// split limit stops it early.
				_onaka += food.GetAddPoint();

				if ( _onaka >= 1.0f ) {
					ExecSplit( food );
				}
				if ( SingletonMonoBehaviour<SoundManager>.Instance ) {
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SoundManager.SE_Type.FoodMogumogu, 0.0f, 0.0f, false );
				}

			} else if ( _target.GetObjectType() == BaseObject.eType.Inu ) {
				_target.AddDamage( _attackPow );		// 犬に噛み付いて攻撃
				if ( SingletonMonoBehaviour<ParticleManager>.Instance ) {
					SingletonMonoBehaviour<ParticleManager>.Instance.Emit( ParticleManager.eType.Attack, _pos, 1.0f );
				}
				if ( SingletonMonoBehaviour<SoundManager>.Instance ) {
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SoundManager.SE_Type.NekoAttack, 0.0f, 0.0f, false );
				}
				AddDamage( 1 );						// 相手を攻撃したので自身のHPも減る。
			}
		}
	}

	private eBactType GetBactTypeFromFood( NekoFood.eFoodType type ) {
		// The food's rarity picks a weight table, and the chosen index plus 1 is the bacterium's
		// rarity. Index 0 gives Normal; index 2 gives rarity 3, one of four types chosen
		// uniformly.
		int rarePoint = NekoFood.GetRarePoint( type );
		int rareNekoIndex = 1;
		switch ( rarePoint ) {
			default:
			case 1:		// (特殊エサを除く)  確率 99.50% 0.40% 0.10% 0.01%
				rareNekoIndex = Common.RandomChoose(new float[] { 99.5f, 0.4f, 0.1f, 0.01f });		// 0はノーマル
				break;
			case 2:		// キャットフード 99.40% 0.10% 0.40% 0.10% 0.01%
				rareNekoIndex = Common.RandomChoose(new float[] { 99.4f, 0.1f, 0.4f, 0.1f, 0.01f });		// 0はノーマル
				break;
			case 3:		// ブラックキャットフード 
				rareNekoIndex = Common.RandomChoose(new float[] { 99.3f, 0.01f, 0.2f, 0.4f, 0.1f, 0.01f });		// 0はノーマル
				break;
			case 4:		// ストームキャットフード 
				rareNekoIndex = Common.RandomChoose(new float[] { 99.2f, 0.01f, 0.1f, 0.2f, 0.4f, 0.1f, 0.01f });		// 0はノーマル
				break;
			case 5:		// 世界にひとつだけのキャットフード
				rareNekoIndex = Common.RandomChoose(new float[] { 99.1f, 0.01f, 0.01f, 0.1f, 0.1f, 0.4f, 0.25f, 0.05f });		// 0はノーマル
				break;
			case 6:		// 王の法
				rareNekoIndex = Common.RandomChoose(new float[] { 98.5f, 0.2f, 0.3f, 0.3f, 0.5f, 0.5f, 0.5f, 0.1f });		// 0はノーマル
				break;
		}
		rareNekoIndex++;
		if ( rareNekoIndex <= 1 ) {
			return eBactType.Normal;
		}
		List<eBactType> list = GetRareBactList( rareNekoIndex );
		// Random.Range with int bounds excludes the upper bound, so every entry in the list can be
		// picked.
		return list[ Random.Range( 0, list.Count ) ];
	}

	private bool ReleaseRareBact( eBactType type ) {
		// Returns true only the first time a type is recorded; both save lists receive it and the
		// game saves at once.
		SaveDataGlobal sdg = SaveDataManager.GetCurrentSaveData();
		if ( sdg == null ) {
			return false;
		}
		if ( sdg.ListIsNewRareNeko == null ) {
			return false;
		}
		if ( sdg.ListReleaseRareNeko == null ) {
			return false;
		}
		if ( sdg.ListReleaseRareNeko.Contains( (int)type ) == true ) {
			return false;
		}
		sdg.ListReleaseRareNeko.Add( (int)type );
		sdg.ListIsNewRareNeko.Add( (int)type );

		if ( SingletonMonoBehaviour<GameManager>.Instance ) {
			SingletonMonoBehaviour<GameManager>.Instance.ExecSave();
		}
		return true;
	}

	private void ExecSplit( NekoFood food ) {
		if ( SingletonMonoBehaviour<BactManager>.Instance == null ) {
			return;
		}
		if ( SingletonMonoBehaviour<PopupManager>.Instance == null ) {
			return;
		}

		// Already at the limit: no offspring, sound or point, and hunger is not reset.
		if ( _splitCount >= t_maxSplit ) {
			return;
		}

		// If no new bacterium is returned, the sound, particles, hunger reset and point award
		// below still happen.
		NekoBact newNeko = SingletonMonoBehaviour<BactManager>.Instance.CreateNekoBact( true );
		if ( newNeko ) {
			// ランダムにどれかの見た目になる。
			newNeko.Pos = Pos;
			eBactType	newBactType = GetBactTypeFromFood( food.GetFoodType() );
			newNeko.ChangeBactType( newBactType );

			// 新たな種類のレアねこが出現した時
			if ( newBactType != eBactType.Normal ) {
				bool rare = ReleaseRareBact( newBactType );
				if ( rare ) {
					// The discovery popup and event sound come only for a first-time rare type;
					// the rare-appear sound plays for every rare roll.
					SingletonMonoBehaviour<PopupManager>.Instance.OpenZukanDescReleasePopup( newBactType );
					string message = "突然変異により...\n\nレアねこ細菌\n「" + GetNekoNameText( newBactType ) + "」\nが出現しました！\n";
					SingletonMonoBehaviour<PopupManager>.Instance.OpenPopup( message, Popup.PopButtonType.OK, 0 );
					if ( SingletonMonoBehaviour<SoundManager>.Instance ) {
						SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SoundManager.SE_Type.Event, 0.0f, 0.0f, true );
					}
				}
				if ( SingletonMonoBehaviour<SoundManager>.Instance ) {
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SoundManager.SE_Type.RareNekoAppear, 0.0f, 0.0f, true );
				}
			}

			// Parent and child get equal and opposite pushes of up to 8 on each axis, so they
			// drift apart.
			Vector2 v = new Vector2( Random.value * 2.0f - 1.0f, Random.value * 2.0f - 1.0f );
			newNeko.AddOtherMove( v * 8.0f );
			AddOtherMove( -v * 8.0f );
		}

		if ( SingletonMonoBehaviour<SoundManager>.Instance ) {
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SoundManager.SE_Type.NekoBomb, 0.0f, 0.0f, false );
		}
		if ( SingletonMonoBehaviour<ParticleManager>.Instance ) {
			SingletonMonoBehaviour<ParticleManager>.Instance.Emit( ParticleManager.eType.NekoBomb, _pos, 1.0f );
		}

		_onaka = 0;

		// ねこ細菌に進化して、ねこ細菌ポイントを1つ稼ぐ
		SaveDataGlobal sdg = SaveDataManager.GetCurrentSaveData();
		if ( sdg != null ) {
			sdg.NekoPoint++;
		}
		// 約2%で再び細胞分裂できる
		if ( Random.value < 0.98f ) {
			_splitCount++;
		}

	}
	
}
