/*
 * Implements a dog enemy whose type sets its HP, image size and the points awarded when it is
 * destroyed. Awake applies the Normal type, so any other type must be set afterwards through
 * SetBactType, which applies the parameters and sprite and records the type. AddDamage lowers HP,
 * and at 0 or below it does one of two things. An ordinary dog is destroyed at once: it is removed
 * from BactManager, its points go to the save data, the field shakes, a save may run and a points
 * number is shown. A Black dog instead enters the BlackDead state. Update dispatches on that
 * state: in Main the dog pulses and stays drawn on top, and a Black dog also drives the boss gauge
 * and fires rockets and lasers more often as its HP falls. BlackDead plays a four-second chain of
 * explosions before the same payout.
 */
using UnityEngine;
using UnityEngine.UI;

public class InuBact : BaseBact
{
	//==================================================
	// protected定数
	//==================================================
	/// <summary>
	/// ステート
	/// </summary>
	public enum eState
	{
		/// <summary>
		/// Main is the normal living state for every dog type.
		/// </summary>
		Main = 0,			///< メイン
		/// <summary>
		/// BlackDead is entered only by a Black dog whose HP reaches 0; while it lasts, AddDamage
		/// ignores further hits.
		/// </summary>
		BlackDead,			///< 破壊終了
	};
	
	/// <summary>
	/// These values index _sprites in ChangeSprite, so the sprite array order must follow this
	/// enum; MAX equals the number of types, five.
	/// </summary>
	public enum eInuType
	{
		Normal = 0,			///< 通常
		Red,				///< 赤
		Green,				///< 緑
		White,				///< 白
		Black,				///< 黒
		
		MAX,				///< 最大数
	};

	//==================================================
	// プロパティ
	//==================================================
	protected int			_deadBreakAttackPow;		///< 死亡時の攻撃力
	/// <summary>
	/// Set by SetParam; added to the save data's NekoPoint on destruction and shown as a floating
	/// number.
	/// </summary>
	protected int			_addNekoPoint;				///< 加算されるにゃんポイント
	
	protected eInuType		_currentInuType;			///< 犬の種類
	/// <summary>
	/// Accumulates randomised time during step 1 of BlackDead, and a pair of explosions fires each
	/// time it passes 0.25.
	/// </summary>
	protected float			_bombTimer;
	
	/// <summary>
	/// Update dispatches on CurrentState; BlackDead also uses the machine's step counter and step
	/// timer to sequence its explosions.
	/// </summary>
	protected StateMachine<eState> _state = new StateMachine<eState>();
	
	/// <summary>
	/// When true, Start emits the appear effect and applies a 160-radius break power with no
	/// damage. It must be set false through EnableAppearEffect before Start runs to spawn silently.
	/// </summary>
	protected bool			_enableAppearEffect = true;
	
	/// <summary>
	/// Indexed by eInuType; an array too short for a type leaves the current sprite unchanged.
	/// </summary>
	[SerializeField] private Sprite[]		_sprites;														///< 黒猫スプライト
	
	//　出るお金に表示する数字
	[SerializeField] private GameObject		_moneyNumPrefab;												///< 表示するエフェクトのPrefab
	
	/// <summary>
	/// Spawned by ExecShoot under the field transform at the dog's position.
	/// </summary>
	[SerializeField] private GameObject		_rocketChildPrefab;												///< 表示するエフェクトのPrefab
	/// <summary>
	/// Spawned by ExecLaser the same way as the rocket prefab.
	/// </summary>
	[SerializeField] private GameObject		_laserPrefab;													///< 表示するエフェクトのPrefab
	
	//============================================================================
	//============================================================================
	public InuBact() {}
	
	//============================================================================
	//============================================================================
	public bool EnableAppearEffect { set { _enableAppearEffect = value; } }
	public override BaseObject.eType GetObjectType() { return BaseObject.eType.Inu; }
	
	//============================================================================
	//============================================================================
	public eInuType GetInuType() { return _currentInuType; }

	//============================================================================
	//============================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake()
	{
		//========
		// 基底クラス側の呼び出し
		base.Awake();
		
		// デフォルト
		SetBactType(eInuType.Normal);
	}

	/// <summary>
	/// Does nothing without an image, without sprites, or when the type's index is past the array
	/// end. For example, with three sprites White (3) and Black (4) keep the sprite already shown.
	/// </summary>
	public void ChangeSprite(eInuType type)
	{
		if (_mainImage == null)
			return;
		if (_sprites == null)
			return;
		if (_sprites.Length <= (int)type)
			return;
		_mainImage.sprite = _sprites[(int)type];
	}
	
	//============================================================================
	//============================================================================
	public void SetBactType(eInuType type)
	{
		// パラメータ設定
		SetParam(type);
		// Changing the type also refills HP, because SetParam resets _hp to the new _maxHp before
		// the sprite and type are recorded.
		ChangeSprite(type);

		// 種類取得
		_currentInuType = type;
	}
	
	//============================================================================
	//============================================================================
	/// <summary>
	/// 開始
	/// </summary>
	protected override void Start ()
	{
		//========
		// 基底クラス側の呼び出し
		base.Start();
		
		//========
		// 出現エフェクト設定
		if (_enableAppearEffect)
		{
			// The appear effect is scaled by _pixel relative to 256, the Normal dog's image size,
			// so larger types get a bigger effect.
			if (SingletonMonoBehaviour<ParticleManager>.Instance)
			{
				SingletonMonoBehaviour<ParticleManager>.Instance.Emit(ParticleManager.eType.EnemyAppear, _pos, _pixel/256);
			}
			
			// 生成時キャラをめり込ませて消す
			SetBreakPower(160.0f, 0.1f, 0);
		}
	}
	
	//============================================================================
	//============================================================================
	/// <summary>
	/// パラメータ設定
	/// </summary>
	protected void SetParam(eInuType type)
	{
		// パイクセルのデフォルト値
		float imageSize = 256;

		// default shares Normal's branch, so an unlisted value such as MAX gets Normal's HP, size
		// and points.
		switch (type)
		{
		case eInuType.Normal:
		default:
			_maxHp				= 50;										// 耐久力
			_hp					= _maxHp;									// 耐久力
			_size				= 1;										// 大きさ
			imageSize			=256;
			_deadBreakAttackPow	= 0;										// 最後の一撃で受けるダメージ
			_addNekoPoint		= 100;										// 破壊時に加算されるにゃんポイント
			break;
		case eInuType.Red:
			_maxHp				= 150;										// 耐久力
			_hp					= _maxHp;									// 耐久力
			_size				= 1;										// 大きさ
			imageSize			=384;
			_deadBreakAttackPow	= 0;										// 最後の一撃で受けるダメージ
			_addNekoPoint		= 400;										// 破壊時に加算されるにゃんポイント
			break;
		case eInuType.Green:
			_maxHp				= 300;										// 耐久力
			_hp					= _maxHp;									// 耐久力
			_size				= 1;										// 大きさ
			imageSize			=512;
			_deadBreakAttackPow	= 1;										// 最後の一撃で受けるダメージ
			_addNekoPoint		= 800;										// 破壊時に加算されるにゃんポイント
			break;
		case eInuType.White:
			_maxHp				= 600;										// 耐久力
			_hp					= _maxHp;									// 耐久力
			_size				= 1;										// 大きさ
			imageSize			= 640;
			_deadBreakAttackPow	= 1;										// 最後の一撃で受けるダメージ
			_addNekoPoint		= 1500;										// 破壊時に加算されるにゃんポイント
			break;
		case eInuType.Black:
			// Black has far more HP than any other type, and its destruction is routed through
			// BlackDead instead of being immediate.
			_maxHp				= 5000;										// 耐久力
			_hp					= _maxHp;									// 耐久力
			_size				= 1;										// 大きさ
			imageSize			= 768;
			_deadBreakAttackPow	= 1;										// 最後の一撃で受けるダメージ
			_addNekoPoint		= 11000;									// 破壊時に加算されるにゃんポイント
			break;
		}

		// サイズ変更
		if (_mainImage)
		{
			RectTransform rTransform = _mainImage.GetComponent<RectTransform>();
			if (rTransform)
			{
				rTransform.sizeDelta = new Vector2(imageSize, imageSize);
			}
			
			// _pixel follows the image size only when _mainImage is set; otherwise it keeps its
			// earlier value.
			_pixel = (int)imageSize;
		}
		
		// The scale animation is applied at once so the new size shows on the same frame.
		UpdateScaleAnim(0.06f);
	}
	
	//============================================================================
	//============================================================================
	/// <summary>
	/// ダメージを加算
	/// </summary>
	public override void AddDamage(int damage)
	{
		// Hits after the Black dog's death has begun are ignored, so its removal and payout are
		// left to the BlackDead sequence.
		if (_state.CurrentState == eState.BlackDead)
		{
			return;
		}
		
		// ダメージ加算
		_hp -= damage;

		// The size is updated from HP before the death check, even on the killing hit.
		UpdateSizeFromHP();
		
		// Any damage that brings HP to 0 or below counts, so overkill such as TimeAttack's 100000
		// still ends in the normal payout.
		if (_hp <= 0.0f)
		{
			if (_currentInuType == eInuType.Black)
			{
				// 黒猫の場合は特別な死亡開始
				_state.ChangeState(eState.BlackDead);
			}
			else
			{
				if (SingletonMonoBehaviour<BactManager>.Instance)
				{
					SingletonMonoBehaviour<BactManager>.Instance.RemoveInuBact(this);
				}
				
				// エフェクト発生
				if (SingletonMonoBehaviour<ParticleManager>.Instance)
				{
					SingletonMonoBehaviour<ParticleManager>.Instance.Emit(ParticleManager.eType.EnemyDead, _pos, 1);
				}

				SaveDataGlobal saveData = SaveDataManager.GetCurrentSaveData();
				if (saveData != null)
				{
					// Points go straight into the current save data, and only when there is one.
					saveData.NekoPoint += _addNekoPoint;
				}
				
				//　画面内の犬を攻撃
				SetBreakPower(160.0f, 0.1f, _deadBreakAttackPow);
				if(SingletonMonoBehaviour<SoundManager>.Instance)
				{
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(
						SoundManager.SE_Type.InuBomb,
						0,
						0,
						true);
				}

				if (SingletonMonoBehaviour<GameField>.Instance)
				{
					SingletonMonoBehaviour<GameField>.Instance.SetVive(32.0f);
				}
				

				if (SingletonMonoBehaviour<GameManager>.Instance && SingletonMonoBehaviour<GameManager>.Instance.SaveTimer != 0f) {
					SingletonMonoBehaviour<GameManager>.Instance.ExecSave();
				}

				// The number is a separate object under the field transform, so it outlives this
				// dog when Destroy takes effect.
				ShowAddNekoPoint();

				// 自身を削除
				Destroy(this.gameObject);
			}
		}
	}
	
	/// <summary>
	/// にゃんポイントを表示する
	/// </summary>
	private void ShowAddNekoPoint()
	{
		// Quietly does nothing without a prefab, a GameField, or a field transform to attach to.
		if (_moneyNumPrefab == null)				return;
		if (SingletonMonoBehaviour<GameField>.Instance == null)		return;
		
		// 描画レイヤーが取得できなかった
		Transform parentTransform = SingletonMonoBehaviour<GameField>.Instance.GetFieldTransform();
		if (parentTransform == null)						return;
		
		GameObject effect = Object.Instantiate(_moneyNumPrefab);
		Common.SetParent2D(effect.transform, parentTransform);
		// Pos is used in the field's local space, so the number appears where the dog was.
		effect.transform.localPosition = Pos;
		DrawNumber drawNumber = effect.GetComponent<DrawNumber>();
		if (drawNumber)
		{
			// Shows the points with a plus sign, centred, popping out to the right over 3 seconds.
			drawNumber.SetNumber(_addNekoPoint, DrawNumber.AnimationType.RightPop, 3.0f, DrawNumber.SignType.Plus, DrawNumber.Justification.Center, 0);
		}
	}
	
	void Update()
	{
		switch (_state.CurrentState)
		{
		// メインループ
		case eState.Main:
			UpdateScaleAnim(0.06f);
			// Moving to the last sibling every frame keeps the dog drawn above the other UI
			// children of its parent.
			transform.SetAsLastSibling();
			
			// 黒猫の場合は特別な動きをする
			if (_currentInuType == eInuType.Black)
			{
				UpdateBlackInu();
			}
			break;
		// 黒猫死亡
		case eState.BlackDead:
			UpdateBlackDead();
			break;
		}
	}
	
	//============================================================================
	//============================================================================
	/// <summary>
	/// Rocketを射出する
	/// </summary>
	private void ExecShoot()
	{
		// Spawns a rocket under the field at the dog's position; if the prefab has no BaseObject,
		// it keeps the prefab's own position.
		if (_rocketChildPrefab == null)				        		return;
		
		if (SingletonMonoBehaviour<GameField>.Instance == null)		return;
		Transform parentTransform = SingletonMonoBehaviour<GameField>.Instance.GetFieldTransform();
		if (parentTransform == null)						        return;

		GameObject rocket = Object.Instantiate(_rocketChildPrefab);
		Common.SetParent2D(rocket.transform, parentTransform);
		BaseObject baseObj = rocket.GetComponent<BaseObject>();
		if (baseObj)
		{
			baseObj.Pos = _pos;
		}

        {
            if (SingletonMonoBehaviour<SoundManager>.Instance)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(
                    SoundManager.SE_Type.GimmickNekoShoot,
                    0f,
                    0,
                    true);
            }
        }
    }

	//============================================================================
	//============================================================================
	/// <summary>
	/// レーザーを発生させる
	/// </summary>
	private void ExecLaser()
	{
		// Mirrors ExecShoot with the laser prefab and the laser sound.
		if (_laserPrefab == null)				        		return;
		
		if (SingletonMonoBehaviour<GameField>.Instance == null)		return;
		Transform parentTransform = SingletonMonoBehaviour<GameField>.Instance.GetFieldTransform();
		if (parentTransform == null)						        return;

		GameObject laser = Object.Instantiate(_laserPrefab);
		Common.SetParent2D(laser.transform, parentTransform);
		BaseObject baseObj = laser.GetComponent<BaseObject>();
		if (baseObj)
		{
			baseObj.Pos = _pos;
		}

        {
            if (SingletonMonoBehaviour<SoundManager>.Instance)
            {
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(
                    SoundManager.SE_Type.Laser,
                    0f,
                    0,
                    true);
            }
        }
    }

	//============================================================================
	//============================================================================
	/// <summary>
	/// 黒猫の攻撃
	/// </summary>
	private void UpdateBlackInu()
	{
		//========
		// ボスゲージの表示更新
		if (SingletonMonoBehaviour<GameManager>.Instance)
		{
			// While alive, a Black dog refreshes the boss gauge every frame with truncated HP
			// values.
			SingletonMonoBehaviour<GameManager>.Instance.UpdateBossGauge((int)_hp, (int)_maxHp);
		}
		
		//========
		// ロケット弾とレーザーを射出
		if (_hp < _maxHp*0.25f)
		{
			// These are per-frame chances. At 60 frames per second, 1/(5×60) gives a rocket about
			// every 5 seconds on average and 1/(10×60) a laser about every 10, the highest rates,
			// used below a quarter of max HP.
			if (UnityEngine.Random.value < 1.0f/(5.0f*60.0f))		ExecShoot();
			if (UnityEngine.Random.value < 1.0f/(10.0f*60.0f))		ExecLaser();
		}
		else if (_hp < _maxHp*0.50f)
		{
			// Between 25% and 50% HP, rockets come about every 10 seconds and lasers about every
			// 15.
			if (UnityEngine.Random.value < 1.0f/(10.0f*60.0f))		ExecShoot();
			if (UnityEngine.Random.value < 1.0f/(15.0f*60.0f))		ExecLaser();
		}
		else if (_hp < _maxHp*0.75f)
		{
			// Between 50% and 75% HP, rockets come about every 15 seconds and lasers about every
			// 30.
			if (UnityEngine.Random.value < 1.0f/(15.0f*60.0f))		ExecShoot();
			if (UnityEngine.Random.value < 1.0f/(30.0f*60.0f))		ExecLaser();
		}
		else
		{
			// Above 75% HP only rockets fire, about once per 30 seconds at 60 fps; lasers begin
			// once HP drops below 75%.
			if (UnityEngine.Random.value < 1.0f/(30.0f*60.0f))		ExecShoot();
		}
	}

	//============================================================================
	//============================================================================
	/// <summary>
	/// 黒猫が破壊された
	/// </summary>
	private void UpdateBlackDead()
	{
		switch (_state.CurrentStep)
		{
		// 初回
		case 0:
			// Step 0 takes the dog out of BactManager before the explosions, so managers no longer
			// list it during the sequence.
			if (SingletonMonoBehaviour<BactManager>.Instance)
			{
				SingletonMonoBehaviour<BactManager>.Instance.RemoveInuBact(this);
			}
			
			_state.NextStep();
			break;
		case 1:
			// The step timer measures how long the explosion phase has run.
			_state.UpdateStepTimer(Time.deltaTime);
			
			// 黒猫の爆弾
			_bombTimer += Time.deltaTime * UnityEngine.Random.value * 2;
			
			// _bombTimer rises by deltaTime times a random factor between 0 and 2, so explosions
			// come about every quarter second on average. Each burst places two EnemyDead effects
			// within ±160 of the dog.
			if (_bombTimer > 0.25f)
			{
				if (SingletonMonoBehaviour<ParticleManager>.Instance)
				{
					for (int i = 0; i < 2; ++i)
					{
						Vector3 pos = _pos + new Vector3(UnityEngine.Random.value*320 - 160, UnityEngine.Random.value*320 - 160);
						SingletonMonoBehaviour<ParticleManager>.Instance.Emit(ParticleManager.eType.EnemyDead, pos, 1);
					}
				}

				{
					if (SingletonMonoBehaviour<SoundManager>.Instance)
					{
						SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(
							SoundManager.SE_Type.InuBomb,
							0f,
							0,
							true);
					}
				}

				// The timer restarts from 0, so any excess over 0.25 is dropped.
				_bombTimer = 0;
			}
			
			// ４秒経過
			if (_state.StepTimer > 4.0f)
			{
				// After more than four seconds of explosions the final step runs.
				_state.NextStep();
			}
			break;
		// Step 2 runs once: a large effect and sound, the points payout, a 256-radius break power
		// with no damage, a strong shake, an optional save and the floating number, followed by
		// Destroy.
		case 2:
			// エフェクト発生
			if (SingletonMonoBehaviour<ParticleManager>.Instance)
			{
				SingletonMonoBehaviour<ParticleManager>.Instance.Emit(ParticleManager.eType.EnemyDead, _pos, 3);
			}
			
			{
				if (SingletonMonoBehaviour<SoundManager>.Instance)
				{
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(
						SoundManager.SE_Type.GimmickBomb,
						0f,
						0,
						true);
				}
			}
			
			SaveDataGlobal saveData = SaveDataManager.GetCurrentSaveData();
			if (saveData != null)
			{
				saveData.NekoPoint += _addNekoPoint;
			}

			// めり込みを消す
			SetBreakPower(256.0f, 0.1f, 0);
			
			// 攻撃エフェクト発生
			if (SingletonMonoBehaviour<GameField>.Instance)
			{
				SingletonMonoBehaviour<GameField>.Instance.SetVive(64.0f);
			}


			if (SingletonMonoBehaviour<GameManager>.Instance && SingletonMonoBehaviour<GameManager>.Instance.SaveTimer != 0f) {
				SingletonMonoBehaviour<GameManager>.Instance.ExecSave();
			}

			ShowAddNekoPoint();
			
			// 自身を削除
			Destroy(gameObject);
			break;
		}
	}
}
