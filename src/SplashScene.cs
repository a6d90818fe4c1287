/*
 * Holds the splash for three seconds, then asks MySceneManager to load the Main scene with a 0.25
 * argument, exactly once. Pressing after the first half second jumps the timer to 3.0, so the load
 * starts on the next frame.
 */
using UnityEngine;

/// <summary>
/// ゲーム起動直後のシーン
/// </summary>
public class SplashScene : BaseScene {

	// 
	// プライべードメンバ
	//
	// 経過時間
	private float _timer;
	// 演出終わり
	private bool _end;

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
	/// 開始処理
	/// </summary>
	protected override void Start () {
		base.Start();
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update () {
		// おわっていたらなにもしない
		if(_end) {
			return;
		}

		// 経過判定
		_timer += Time.deltaTime;
		if(_timer > 3.0f) {
			// ３秒たったら遷移
			SingletonMonoBehaviour<MySceneManager>.Instance.LoadScene(MySceneManager.Scene.Main, 0.25f);
			
			// フラグを立てて二週目にならないようにする
			_end = true;
		}

		// タップでスキップ
		if(_timer > 0.5f && Input.GetMouseButton(0)) {
			// タイマーを飛ばす
			_timer = 3.0f;
		}
	}
}
