using UnityEngine;

/// <summary>
/// 起動シーン
/// </summary>
public class BootScene : BaseScene
{
	/// <summary>
	/// 初期化（生成時に一回のみ呼ばれる）
	/// </summary>
    override protected void Awake()
    {
        base.Awake();

        // バックグラウンド動作の設定
        Application.runInBackground = true;
        Application.targetFrameRate = 60;

        // スリープ禁止
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }

    /// <summary>
    /// 開始
    /// </summary>
    override protected void Start ()
    {
        // 基底クラスの開始
        base.Start();


        // スプラッシュ画面へ
        SingletonMonoBehaviour<MySceneManager>.Instance.LoadScene(MySceneManager.Scene.Splash,0.25f);
    }
}
