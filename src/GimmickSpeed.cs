/*
 * Runs a timed gimmick that pushes nearby cats upward. Each frame it checks every cat whose square
 * bounds overlap a square reaching 64 pixels out from the gimmick. If that cat's OtherMove.y is at
 * most 32, the gimmick adds 48 to it and plays a push sound for that cat. Any push in a frame also
 * triggers the gimmick's shock, once per frame. Life starts at 60 and falls by the frame time, so
 * after about a minute the gimmick unregisters from BactManager and destroys its GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

public class GimmickSpeed : BaseGimmick
{
	//============================================================================
	//============================================================================
	public GimmickSpeed() {}

	//============================================================================
	//============================================================================
	public override eGimmickType GetGimmickType() { return eGimmickType.Speed; }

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
		_hp				= _maxHp;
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
		
		// The push check runs before the life update, so cats can still be pushed on the frame the
		// gimmick expires.
		UpdateNekoShoot();
		UpdateHP();
	}

	/// <summary>
	/// ネコ射出更新
	/// </summary>
	private	void UpdateNekoShoot()
	{
		// あたり判定している？
		bool isHit = false;
		
		//========
		// BactManagerがある
		if (SingletonMonoBehaviour<BactManager>.Instance)
		{
			// ネココントローラ取得
			List<NekoBact> nekoList = SingletonMonoBehaviour<BactManager>.Instance.GetNekoBactList();
			
			int pLeftPos	= 0;
			int pTopPos		= 0;
			int pRightPos	= 0;
			int pBottomPos	= 0;
			float bulletEffectRadius = 0.0f;
			float andenEffectRadius  = 0.0f;

			//========
			// プレイヤーの初期位置
			Vector3 pos		= _pos;
			// The gimmick's square reaches 64 pixels out on each side; at pos (100, -200) it
			// covers x 36..164 and y -264..-136.
			andenEffectRadius = 64.0f;
			pLeftPos		= (int)(pos.x - andenEffectRadius);
			pTopPos			= (int)(pos.y - andenEffectRadius);
			pRightPos		= (int)(pos.x + andenEffectRadius);
			pBottomPos		= (int)(pos.y + andenEffectRadius);
			
			// ネコ情報取得
			foreach (BaseObject neko in nekoList)
			{
				if (neko == null)											continue;
				if (neko == this)											continue;
				// Cats already moving up faster than 32 are skipped; one push of 48 puts a resting
				// cat over that limit, so it is not pushed again until its OtherMove.y is back at
				// 32 or below.
				if (neko.OtherMove.y > 32.0f)								continue;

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
					// The push is added to the cat's existing OtherMove rather than replacing it.
					neko.AddOtherMove(new Vector2(0, 48.0f));
					isHit = true;

                    {
                        // The sound plays once for each pushed cat, while the shock below happens
                        // only once per frame.
                        if (SingletonMonoBehaviour<SoundManager>.Instance)
                        {
                            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(
                                SoundManager.SE_Type.NekoPush,
                                0f,
                                0,
                                true);
                        }
                    }
				}
			}
		}
		
		// isHit collects the result over all cats, so one shock covers any number of pushes in the
		// frame.
		if (isHit)
		{
			//========
			// ネコとあたり
			SetShock(1.25f);
		}
	}
	
	/// <summary>
	/// ゲージHP更新
	/// </summary>
	private void UpdateHP()
	{
		// Life falls by elapsed seconds, and the gauge shows it truncated to whole units.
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
