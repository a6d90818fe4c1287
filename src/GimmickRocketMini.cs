/*
 * Runs a timed gimmick that, every frame, catches cats near it and turns them into rockets. A cat
 * is caught when its square bounds overlap a square reaching 64 pixels out from the gimmick on
 * each side. The cat is moved onto the gimmick or 40 pixels to one side, put into its rocket
 * state, and marked with a burst effect. Update runs the capture check before draining life, so
 * the gimmick still catches cats on the frame it expires. Its life of 60 falls by the frame time,
 * so it lasts about a minute and then unregisters from BactManager and destroys its GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class GimmickRocketMini : BaseGimmick
{
	//============================================================================
	//============================================================================
	public GimmickRocketMini() {}

	//============================================================================
	//============================================================================
	public override eGimmickType GetGimmickType() { return eGimmickType.RocketMini; }

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake ()
	{
		//========
		// 基底クラス側の呼び出し
		base.Awake();

		//========
		// 初期化
		_maxHp			= 60.0f;
		// _hp starts full, and UpdateHP subtracts elapsed seconds from it, so a maximum of 60
		// gives a lifetime of roughly one minute.
		_hp				= _maxHp;
		_onaka			= 0.0f;
	}

	/// <summary>
	/// 開始
	/// </summary>
	protected override void Start ()
	{
		//========
		// 基底クラス側の呼び出し
		base.Start();
	}

	/// <summary>
	/// 更新処理
	/// </summary>
	protected override void Update ()
	{
		//========
		// 基底クラス側の呼び出し
		base.Update();
		
		UpdateNekoGet();
		UpdateHP();
	}

	/// <summary>
	/// ネコ捕獲更新
	/// </summary>
	private	void UpdateNekoGet()
	{
		// あたり判定している？
		bool isHit = false;
		
		//========
		//========
		// BactManagerがある
		if (SingletonMonoBehaviour<BactManager>.Instance)
		{
			// ネココントローラ取得
			List<NekoBact> nekoList = SingletonMonoBehaviour<BactManager>.Instance.GetNekoBactList();
			
			// イヌのリストを取得
			List<InuBact> inuList = SingletonMonoBehaviour<BactManager>.Instance.GetInuBactList();
			// With a null dog list the method returns at once, so isHit stays false and there is
			// no shake, shock or sound.
			if (inuList == null)	
			{
				return;
			}
			
			// An empty dog list also returns early, so cats are only caught while at least one dog
			// is registered.
			if (inuList.Count == 0)
			{
				return;
			}
			
			int pLeftPos	= 0;
			int pTopPos		= 0;
			int pRightPos	= 0;
			int pBottomPos	= 0;
			float bulletEffectRadius = 0.0f;
			float andenEffectRadius  = 0.0f;

			//========
			// プレイヤーの初期位置
			Vector3 pos		= _pos;
			// The hit square spans 64 pixels on each side of the gimmick, truncated to ints; at
			// pos (100, -200) it covers x 36..164 and y -264..-136.
			andenEffectRadius = 64.0f;
			pLeftPos		= (int)(pos.x - andenEffectRadius);
			pTopPos			= (int)(pos.y - andenEffectRadius);
			pRightPos		= (int)(pos.x + andenEffectRadius);
			pBottomPos		= (int)(pos.y + andenEffectRadius);
			
			// ネコ情報取得
			foreach (NekoBact neko in nekoList)
			{
				if (neko == null)		continue;
				// Cats already in rocket state are skipped, so a flying cat is not caught and
				// moved again.
				if (neko.IsRocket)		continue;

				int eLeftPos = 0;
				int eTopPos = 0;
				int eRightPos = 0;
				int eBottomPos = 0;

				// ネコの初期位置
				bulletEffectRadius = neko.Size * neko.Pixel * 0.5f;
				eLeftPos = (int)(neko.Pos.x - bulletEffectRadius);
				eTopPos = (int)(neko.Pos.y - bulletEffectRadius);
				eRightPos = (int)(neko.Pos.x + bulletEffectRadius);
				eBottomPos = (int)(neko.Pos.y + bulletEffectRadius);
				
				// 当たり判定
				if (Common.IsHitRect(pLeftPos, pRightPos, pTopPos, pBottomPos, eLeftPos, eRightPos, eTopPos, eBottomPos))
				{
					// Range with int arguments excludes the upper bound, so 0, 1 or 2 is picked
					// with equal chance: on the gimmick, or 40 to the right or left and 32 lower
					// in y.
					switch (UnityEngine.Random.Range(0, 3))
					{
					case 0:	neko.Pos = _pos; break;
					case 1:	neko.Pos = _pos + new Vector3(40, -32, 0); break;
					case 2:	neko.Pos = _pos + new Vector3(-40, -32, 0); break;
					}
					
					neko.SetRocket();
					
					if (SingletonMonoBehaviour<ParticleManager>.Instance)
					{
						// The effect is emitted at the cat's new position, not where it was
						// caught.
						SingletonMonoBehaviour<ParticleManager>.Instance.Emit(ParticleManager.eType.NekoBomb, neko.Pos, 1.0f);
					}

					isHit = true;
				}
			}
		}
		
		// Shake, shock and sound happen once per frame, however many cats were caught in that
		// frame.
		if (isHit)
		{
			//========
			// ネコとあたり
			if (SingletonMonoBehaviour<GameField>.Instance)
			{
				SingletonMonoBehaviour<GameField>.Instance.SetVive(16.0f);
			}

			SetShock(1.25f);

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
	}
	
	/// <summary>
	/// ゲージHP更新
	/// </summary>
	private void UpdateHP()
	{
		// Life is lost to time rather than to hits; the gauge shows it truncated to whole units.
		_hp -= Time.deltaTime;
		
		UpdateGauge((int)_hp, (int)_maxHp);
		
		if (_hp <= 0.0f)
		{
			if (SingletonMonoBehaviour<BactManager>.Instance)
			{
				SingletonMonoBehaviour<BactManager>.Instance.RemoveGimmick(this);
			}
			
			// 自身を削除
			Destroy(gameObject);
		}
	}
}
