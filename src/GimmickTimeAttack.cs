/*
 * Plays a one-shot sequence that clears the field and switches the game into time-attack mode,
 * with Update advancing through numbered steps. Step 0 stops the music, disables the main scene's
 * buttons and force-closes any open food or gimmick popups. Steps 1 and 2 pulse the image for 2
 * seconds and then shake it for 3, playing a sound at each transition. Step 3 deals overwhelming
 * damage to every dog and food and sets every gimmick's HP to 0; step 4 deals the same damage to
 * every cat one frame later. Step 5 grows and fades the image over a second, and step 6
 * unregisters the gimmick, calls SetTimeAttack and destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GimmickTimeAttack : BaseGimmick
{
	//============================================================================
	// メンバ変数
	//============================================================================
	private	float _timer;
	/// <summary>
	/// _step selects the stage run in Update, starting at 0. _timer counts seconds inside the timed
	/// steps 1, 2 and 5 and is reset to 0 when each of them ends.
	/// </summary>
	private	int _step;
	
	//============================================================================
	//============================================================================
	public GimmickTimeAttack() {}

	//============================================================================
	//============================================================================
	public override eGimmickType GetGimmickType() { return eGimmickType.TimeAttack; }

	/// <summary>
	/// 初期化
	/// </summary>
	protected override void Awake ()
	{
		//========
		// 基底クラス側の呼び出し
		base.Awake();
	}

	/// <summary>
	/// 開始
	/// </summary>
	protected override void Start ()
	{
		// The position is fixed before base.Start runs; (540, -960) is the centre of the 1080 ×
		// -1920 area used for the effects in step 3.
		Pos = new Vector3(540, -960);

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
		
		switch (_step)
		{
		case 0:
        {
			if (SingletonMonoBehaviour<SoundManager>.Instance)
			{
				SingletonMonoBehaviour<SoundManager>.Instance.StopBGM();
			}
			
			// シーンへのポインタ取得
			if (SingletonMonoBehaviour<BaseScene>.Instance)
			{
				// メインゲームシーンへのポインタ取得
				MainGameScene sp = (MainGameScene)SingletonMonoBehaviour<BaseScene>.Instance;
				if (sp)
				{
					sp.SetButtonEnable(false);
				}
			}

			// FindObjectOfType returns one active instance per type, so only the first popup of
			// each kind that it finds is closed.
			PopupFood popupFood = FindObjectOfType<PopupFood>();
			PopupFoodDescription popupFoodDesc = FindObjectOfType<PopupFoodDescription>();
			PopupGimmick popupGimmick = FindObjectOfType<PopupGimmick>();
			PopupGimmickDescription popupGimmickDesc = FindObjectOfType<PopupGimmickDescription>();

			if (popupFood)
				popupFood.ForceClose(true);
			if (popupFoodDesc)
				popupFoodDesc.ForceClose(true);
			if (popupGimmick)
				popupGimmick.ForceClose(true);
			if (popupGimmickDesc)
				popupGimmickDesc.ForceClose(true);

			// Step 0 runs for a single frame and then hands over to the timed pulse.
			_step++;
			break;
        }
		case 1:
			UpdateScaleAnim(0.12f);
			
			_timer += Time.deltaTime;
			// The comparison is strict, so step 1 ends on the first frame the accumulated time
			// exceeds 2 seconds.
			if (_timer > 2.0f)
			{
				_timer = 0;
				_step++;

                {
                    if (SingletonMonoBehaviour<SoundManager>.Instance)
                    {
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(
                            SoundManager.SE_Type.GimmickTimeAttack,
                            0f,
                            0,
                            true);
                    }
                }
            }
			break;
		case 2:
        {
			UpdateScaleAnim(0.12f);
			
			// Each frame the image is offset randomly by up to ±8 in x and y from _pos. Only
			// transform.localPosition changes, so the shake always centres on the unchanged _pos
			// and does not drift.
			Vector3 shakePos = new Vector3(_pos.x + (UnityEngine.Random.value*16.0f - 8.0f), _pos.y + (UnityEngine.Random.value*16.0f - 8.0f), 0.0f);
			transform.localPosition = shakePos;
			
			_timer += Time.deltaTime;
			if (_timer > 3.0f)
			{
				_timer = 0;
				_step++;

                {
                    if (SingletonMonoBehaviour<SoundManager>.Instance)
                    {
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(
                            SoundManager.SE_Type.GimmickTimeAttack2,
                            0f,
                            0,
                            true);
                    }
                }
            }
			break;
        }
		case 3:
        {
			// Without a BactManager the step returns without advancing, so it is retried every
			// frame.
			if (SingletonMonoBehaviour<BactManager>.Instance == null)
			{
				return;
			}
			
			// イヌの破壊
			List<InuBact> inuList = SingletonMonoBehaviour<BactManager>.Instance.GetInuBactList();
			if (inuList != null)
			{
				// The lists are walked from the end because a dog's AddDamage calls
				// BactManager.RemoveInuBact when its HP reaches 0; counting down keeps the
				// remaining indices valid if that shrinks the list. The damage of 100000 exceeds
				// even the Black dog's 5000 HP, which then begins its own death sequence instead
				// of vanishing.
				for (int i = inuList.Count-1; i >= 0; --i)
				{
					if (inuList[i] == null)	continue;
					inuList[i].AddDamage(100000);
				}
			}

			// ギミックの破壊
			List<BaseGimmick> gimmickList = SingletonMonoBehaviour<BactManager>.Instance.GetGimmickList();
			if (gimmickList != null)
			{
				for (int i = gimmickList.Count-1; i >= 0; --i)
				{
					if (gimmickList[i] == null)	continue;
					gimmickList[i].HP = 0;
				}
			}
			
			// 食材の破壊
			List<NekoFood> foodList = SingletonMonoBehaviour<BactManager>.Instance.GetFoodList();
			if (foodList != null)
			{
				for (int i = foodList.Count-1; i >= 0; --i)
				{
					if (foodList[i] == null)	continue;
					foodList[i].AddDamage(100000);
				}
			}
			
			// エフェクト発生
			if (SingletonMonoBehaviour<ParticleManager>.Instance)
			{
				// Eight EnemyDead effects at scale 2 appear at random points spread over x 0..1080
				// and y 0..-1920.
				for (int i = 0; i < 8; ++i)
				{
					Vector3 effectPos = new Vector3(UnityEngine.Random.value*1080.0f, UnityEngine.Random.value*-1920.0f);
					SingletonMonoBehaviour<ParticleManager>.Instance.Emit(ParticleManager.eType.EnemyDead, effectPos, 2.0f);
				}
			}
			
			if (SingletonMonoBehaviour<GameField>.Instance)
			{
				SingletonMonoBehaviour<GameField>.Instance.SetVive(64.0f);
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

			_step++;
			break;
        }
		// Cats are destroyed one frame after dogs, gimmicks and food.
		case 4:
        {
			// ネコの破壊
			List<NekoBact> nekoList = SingletonMonoBehaviour<BactManager>.Instance.GetNekoBactList();
			if (nekoList != null)
			{
				for (int i = nekoList.Count-1; i >= 0; --i)
				{
					if (nekoList[i] == null)	continue;
					nekoList[i].AddDamage(100000);
				}
			}
			
			_step++;
			break;
        }
		case 5:
        {
			// Scale and alpha are computed from _timer before it advances: at _timer 0.5 the image
			// is five times its size at half alpha, and alpha is clamped so it reaches 0 at 1.
			float scale = _timer*10.0f;
			float alpha = 1.0f - _timer;
			if (alpha < 0.0f)
			{
				alpha = 0.0f;
			}

			transform.localScale = new Vector3(scale, scale, scale);
			
			if (_mainImage)
			{
				_mainImage.color = new Color(1.0f,1.0f,1.0f,alpha);
			}

			_timer += Time.deltaTime;
			
			// After one second the image is hidden, and the next frame finishes the sequence.
			if (_timer >= 1.0f)
			{
				if (_mainImage)
				{
					_mainImage.gameObject.SetActive(false);
				}
				_timer = 0;
				_step++;
			}
			break;
        }
		case 6:
        {
			// The final step runs once, taking the gimmick out of the manager before GameManager
			// switches to time-attack settings.
			if (SingletonMonoBehaviour<BactManager>.Instance)
			{
				SingletonMonoBehaviour<BactManager>.Instance.RemoveGimmick(this);
			}
			
			// タイムアタックにおける設定
			SingletonMonoBehaviour<GameManager>.Instance.SetTimeAttack();

			// 自身を削除
			Destroy(gameObject);
			break;
        }
		}
	}
}
