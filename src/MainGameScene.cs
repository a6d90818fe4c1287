/*
 * Drives the main play screen: each frame it runs the handler for the current state (normal play,
 * food placement or gimmick placement), then redraws the neko-point count, the current creature
 * count and the record count. The home buttons open popups through PopupManager. The public
 * ChangeFoodSetMode and ChangeGimmickSetMode hide the buttons and enter a set state. A set state
 * waits for popups to close, places the item at the clamped tap point, saves, and returns to Main.
 * Start handles the first launch, the occasional review prompt and the banner ad.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// メインゲームのシーン
/// </summary>
public class MainGameScene : BaseScene {

	// 
	// 定数・列舉子定義
	//

	/// <summary>
	/// 状態
	/// </summary>
	public enum eState {
		Main,			// メイン
		/// <summary>
		/// FoodSet and GimmickSet each step through three steps: 0 waits for popups to close, 1
		/// places the item on a tap, and 2 restores the buttons and returns to Main.
		/// </summary>
		FoodSet,		// エサセットモード
		GimmickSet,    // ギミックおきモード
	}

	// 
	// インスペクタ参照用メンバ
	//

	/// <summary>
	/// ネコ数描画用
	/// </summary>
	[SerializeField]
	protected DrawNumber _nekoNum = null;
	/// <summary>
	/// NP数描画用
	/// </summary>
	[SerializeField]
	protected DrawNumber _npNum = null;
	/// <summary>
	/// ネコ最大数描画用
	/// </summary>
	[SerializeField]
	protected DrawNumber _nekoMaxNum = null;

	/// <summary>
	/// セットモードUI
	/// </summary>
	[SerializeField]
	protected GameObject _objSetMask = null;

	/// <summary>
	/// セットモードテキスト
	/// </summary>
	[SerializeField]
	protected Text _objSetText = null;

	/// <summary>
	/// エサボタン
	/// </summary>
	[SerializeField]
	protected Button _buttonFood = null;

	/// <summary>
	/// オブジェクトボタン
	/// </summary>
	[SerializeField]
	protected Button _buttonGimmick = null;

	/// <summary>
	/// 図鑑ボタン
	/// </summary>
	[SerializeField]
	protected Button _buttonZukan = null;

	/// <summary>
	/// オプションボタン
	/// </summary>
	[SerializeField]
	protected Button _buttonOption = null;

	/// <summary>
	/// シェアボタン
	/// </summary>
	[SerializeField]
	protected Button _buttonShare = null;

	// 
	// プライべードメンバ
	//
	/// <summary>
	/// セットしようとしているえさ
	/// </summary>
	protected NekoFood.eFoodType _setFoodType;
	/// <summary>
	/// セットしようとしているぎみっく
	/// </summary>
	protected BaseGimmick.eGimmickType _setGimmickType;

	/// <summary>
	/// 状態
	/// </summary>
	protected StateMachine<eState> _state = new StateMachine<eState>();

	/// <summary>
	/// ボタンが有効かどうか
	/// </summary>
	protected bool _enableHomeButtons = true;
	
	//
	// メソッド定義
	//

	/// <summary>
	/// 更新前処理
	/// </summary>
	protected override void Awake() {
		base.Awake();
	}

	/// <summary>
	/// ボタンの有効切り替え
	/// </summary>
	public void SetButtonEnable(bool active) {
		// Only ButtonFood, ButtonZukan, ButtonGimmick and ButtonOption read this flag. ButtonShare
		// and the set modes ignore it.
		_enableHomeButtons = active;
	}

	/// <summary>
	/// ボタンの全アクティブ切り替え
	/// </summary>
	public void SetAllButtonActive(bool active) {
		// Each button is null-checked, so a button left unassigned in the Inspector is skipped
		// instead of stopping the others.
		if(_buttonFood) {
			_buttonFood.gameObject.SetActive(active);
		}
		if(_buttonGimmick) {
			_buttonGimmick.gameObject.SetActive(active);
		}
		if(_buttonZukan) {
			_buttonZukan.gameObject.SetActive(active);
		}
		if(_buttonOption) {
			_buttonOption.gameObject.SetActive(active);
		}
		if(_buttonShare) {
			_buttonShare.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// セットモード中かどうか
	/// </summary>
	public bool IsSetMode() {
		// Stays true through step 2 of a set state, until that step switches back to Main.
		return (_state.CurrentState != eState.Main);
	}

	/// <summary>
	/// えさおいてもーど切り替え
	/// </summary>
	public void ChangeFoodSetMode(bool active, NekoFood.eFoodType setFoodType) {
		if(_objSetMask) {
			_objSetMask.SetActive(active);
		}
		if(active && _objSetText) {
			_objSetText.text = "エサを置く位置を\nタップしてね！";
		}

		// Only activation hides the buttons and changes state. Calling with false just hides the
		// mask and stores the type, and the buttons come back in step 2 of UpdateFoodSet.
		if(active) {
			SetAllButtonActive(false);
			_state.ChangeState(eState.FoodSet);
		}
		// Stored even when deactivating. UpdateFoodSet reads the chosen type in step 1 before its
		// closing call overwrites it with Lv1.
		_setFoodType = setFoodType;
	}

	/// <summary>
	/// ギミックおいてもーど切り替え
	/// </summary>
	public void ChangeGimmickSetMode(bool active, BaseGimmick.eGimmickType setGimmickType) {
		if(_objSetMask) {
			_objSetMask.SetActive(active);
		}
		if(active && _objSetText) {
			_objSetText.text = "ギミックを置く位置を\nタップしてね！";
		}

		if(active) {
			SetAllButtonActive(false);
			_state.ChangeState(eState.GimmickSet);
		}
		// Same as the food case: the closing call in UpdateGimmickSet overwrites this with Nabe
		// only after the gimmick has been created with the chosen type.
		_setGimmickType = setGimmickType;
	}

	/// <summary>
	/// 開始処理
	/// </summary>
	protected override void Start () {
		base.Start();

		// 初回起動時処理
		{
			SaveDataGlobal saveData = SaveDataManager.GetCurrentSaveData();
			// The flag is cleared and saved straight away, so the how-to popup appears on the
			// first start only. The review prompt is only considered on later starts.
			if(saveData.isFirstStartUp) {
				if(SingletonMonoBehaviour<PopupManager>.Instance) {
					SingletonMonoBehaviour<PopupManager>.Instance.OpenHowToPlayPopup();
				}
				saveData.isFirstStartUp = false;
				SaveDataManager.ExecSave();
			}else{
				// 2%の確率でレビューを催促する
				if(saveData.showReviewPop && Random.value < 0.02f && SingletonMonoBehaviour<PopupManager>.Instance) {
					SingletonMonoBehaviour<PopupManager>.Instance.OpenReviewPopup();
				}
			}
		}
		
		if(SingletonMonoBehaviour<AdMobManager>.Instance) {
			// Requested on every Start of this scene.
			SingletonMonoBehaviour<AdMobManager>.Instance.ShowBanner(true);
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update () {
		// State handling runs before the redraw, so an item placed this frame is reflected in the
		// counts drawn this frame.
		switch(_state.CurrentState) {
		case eState.Main:
			UpdateMain();
			break;
		case eState.FoodSet:
			UpdateFoodSet();
			break;
		case eState.GimmickSet:
			UpdateGimmickSet();
			break;
		}

		// ネコ数などの表示を更新
		UpdateNPNum();
		UpdateNekoNum();
	}

	/// <summary>
	/// 更新メイン
	/// </summary>
	void UpdateMain() {
		{
			SaveDataGlobal saveData = SaveDataManager.GetCurrentSaveData();
			if(saveData != null) {
				// The check repeats every frame while the flag is set, and stops once the first
				// extinction clears it.
				if(saveData.isFirstAllKill) {
					int inuNum = 0;
					// いまだにいぬは残っているか
					if(SingletonMonoBehaviour<BactManager>.Instance) {
						inuNum = SingletonMonoBehaviour<BactManager>.Instance.GetInuBactNum();
					}
					// If there is no BactManager, inuNum stays 0 and counts as extinct.
					if(inuNum == 0) {
						// 初回いぬ絶滅
						saveData.isFirstAllKill =  false;
						// The cleared flag is saved before the popup opens, so the message is not
						// shown again on a later launch.
						if(SingletonMonoBehaviour<GameManager>.Instance) {
							SingletonMonoBehaviour<GameManager>.Instance.ExecSave();
						}
						if(SingletonMonoBehaviour<PopupManager>.Instance) {
							SingletonMonoBehaviour<PopupManager>.Instance.OpenPopup("いぬ細菌を全滅させました！\nしかしながら、時間が経つと\nまた湧いて出てきます...\n\nアプリを終了中も\n増えるみたいなので、\nアプリ終了後10分程度置いて\nもう一度起動してみてね！", Popup.PopButtonType.OK);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// えさセット更新
	/// </summary>
	void UpdateFoodSet() {
		switch(_state.CurrentStep) {
		case 0:
			// Taps are read for placement only once no Popup object remains in the scene.
			if(FindObjectOfType<Popup>() == null) {
				_state.NextStep();
			}
			break;
		case 1:
			if(Input.GetMouseButtonDown(0)) {
				// えさ作る
				NekoFood food = SingletonMonoBehaviour<BactManager>.Instance.CreateNekoFood();
				if(food) {
					// _setFoodType still holds the type passed to ChangeFoodSetMode(true, ...) at
					// this point.
					food.SetType(_setFoodType);
					
					Vector3 pos = Common.GetTouchFieldPos();
					// うごけるはんいちょうせい
					if(pos.x > 1080f) { pos.x = 1080f; }
					if(pos.x < 0f) { pos.x = 0f; }
					if(pos.y < -1920f) { pos.y = -1920f; }
					if(pos.y > 0f) { pos.y = 0f; }
						
					food.Pos = pos;
				}

				// Plays even when CreateNekoFood returned nothing, and the mode still ends.
				if(SingletonMonoBehaviour<SoundManager>.Instance) {
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.SetFood);
				}

				// えさおいてもーど終了
				ChangeFoodSetMode(false, NekoFood.eFoodType.Lv1);
				
				// Saves right after placing, so the new food is part of the saved data.
				if(SingletonMonoBehaviour<GameManager>.Instance) {
					SingletonMonoBehaviour<GameManager>.Instance.ExecSave();
				}
				
				// Step 2 runs on the next frame. Until then the state remains FoodSet and
				// IsSetMode stays true.
				_state.NextStep();
			}
			break;
		case 2:
			SetAllButtonActive(true);
			
			_state.ChangeState(eState.Main);
			break;
		}
	}

	/// <summary>
	/// ギミックセット更新
	/// </summary>
	void UpdateGimmickSet() {
		switch(_state.CurrentStep) {
		case 0:
			if(FindObjectOfType<Popup>() == null) {
				_state.NextStep();
			}
			break;
		case 1:
			if(Input.GetMouseButtonDown(0)) {
				// ギミック作る
				BaseGimmick gim = SingletonMonoBehaviour<BactManager>.Instance.CreateGimmick(_setGimmickType);
				// If no gimmick was created, nothing is placed, but the sound, the save and the
				// mode exit still happen.
				if(gim) {
					Vector3 pos = Common.GetTouchFieldPos();
					// うごけるはんいちょうせい
					if(pos.x > 1080f) { pos.x = 1080f; }
					if(pos.x < 0f) { pos.x = 0f; }
					if(pos.y < -1920f) { pos.y = -1920f; }
					if(pos.y > 0f) { pos.y = 0f; }
					
					gim.Pos = pos;
				}

				if(SingletonMonoBehaviour<SoundManager>.Instance) {
					// Gimmick placement reuses the SetFood sound effect.
					SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.SetFood);
				}

				// ギミックおいてもーど終了
				ChangeGimmickSetMode(false, BaseGimmick.eGimmickType.Nabe);
				
				if(SingletonMonoBehaviour<GameManager>.Instance) {
					SingletonMonoBehaviour<GameManager>.Instance.ExecSave();
				}
				
				// As with food, step 2 on the next frame restores the buttons and switches back to
				// Main.
				_state.NextStep();
			}
			break;
		case 2:
			SetAllButtonActive(true);

			_state.ChangeState(eState.Main);
			break;
		}
	}

	/// <summary>
	/// NP数を描き換え
	/// </summary>
	void UpdateNPNum() {
		// 参照確認
		if(_npNum == null) {
			return;
		}
		// The NP value comes from save data, yet the display is left unchanged whenever
		// BactManager is absent.
		if(SingletonMonoBehaviour<BactManager>.Instance == null) {
			return;
		}

		// セーブデータ取得
		SaveDataGlobal saveData = SaveDataManager.GetCurrentSaveData();
		if(saveData == null) {
			return;
		}
		
		// NPを描画
		_npNum.SetNumber(saveData.NekoPoint, DrawNumber.AnimationType.None, 0.0f, DrawNumber.SignType.None, DrawNumber.Justification.Right);
	}

	/// <summary>
	/// ねこ数を描き換え
	/// </summary>
	void UpdateNekoNum() {
		// 参照確認
		if(_nekoNum == null) {
			return;
		}
		if(_nekoMaxNum == null) {
			return;
		}
		if(SingletonMonoBehaviour<BactManager>.Instance == null) {
			return;
		}

		// 現在数を描画
		int bactNum = SingletonMonoBehaviour<BactManager>.Instance.GetNekoBactNum();
		// The count is redrawn every frame without animation, right-justified.
		_nekoNum.SetNumber(bactNum, DrawNumber.AnimationType.None, 0.0f, DrawNumber.SignType.None, DrawNumber.Justification.Right);

		// The record is updated and drawn only while a SaveDataManager instance exists, so without
		// one the max display keeps its last value.
		if(SingletonMonoBehaviour<SaveDataManager>.Instance) {
			// これまでの最大値描画
			SaveDataGlobal saveData = SaveDataManager.GetCurrentSaveData();
			if(saveData != null) {
				// Keeps a running maximum. With a stored 12, a count of 15 stores and shows 15,
				// while a count of 10 still shows 12.
				if(bactNum > saveData.AppearNekoMax) {
					saveData.AppearNekoMax = bactNum;
				}
				_nekoMaxNum.SetNumber(saveData.AppearNekoMax, DrawNumber.AnimationType.None, 0.0f, DrawNumber.SignType.None, DrawNumber.Justification.Right);
			}
		}
	}

	//
	// ボタンイベント
	//

	public void ButtonFood() {
		// Returns before any popup or sound, so a disabled button gives no feedback at all.
		if(_enableHomeButtons == false) {
			return;
		}
		if(SingletonMonoBehaviour<PopupManager>.Instance) {
			SingletonMonoBehaviour<PopupManager>.Instance.OpenFoodPopup();
		}
		if(SingletonMonoBehaviour<SoundManager>.Instance) {
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);
		}
	}
	public void ButtonZukan() {
		if(_enableHomeButtons == false) {
			return;
		}
		if(SingletonMonoBehaviour<PopupManager>.Instance) {
			SingletonMonoBehaviour<PopupManager>.Instance.OpenNekoZukanPopup();
		}
		if(SingletonMonoBehaviour<SoundManager>.Instance) {
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);
		}
	}

	public void ButtonGimmick() {
		if(_enableHomeButtons == false) {
			return;
		}
		if(SingletonMonoBehaviour<PopupManager>.Instance) {
			SingletonMonoBehaviour<PopupManager>.Instance.OpenGimmickPopup();
		}
		if(SingletonMonoBehaviour<SoundManager>.Instance) {
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);
		}
	}

	public void ButtonOption() {
		if(_enableHomeButtons == false) {
			return;
		}
		if(SingletonMonoBehaviour<SoundManager>.Instance) {
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);
		}
        if (SingletonMonoBehaviour<PopupManager>.Instance) {
            SingletonMonoBehaviour<PopupManager>.Instance.OpenDataPopup();
        }
    }

    /// <summary>
    /// Unlike the other handlers, this one does not check _enableHomeButtons, so sharing works even
    /// while buttons are disabled.
    /// </summary>
    public void ButtonShare() {
		if(SingletonMonoBehaviour<SoundManager>.Instance) {
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);
		}

		if(SingletonMonoBehaviour<PostManager>.Instance) {
			SingletonMonoBehaviour<PostManager>.Instance.PostTwieetDisplay();
		}
	}
}
