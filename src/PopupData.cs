/*
 * Builds the data popup and keeps its cat-bacteria count current. Start shrinks the panel and
 * shows or hides the boss best-time row depending on the saved time attack best time. Update
 * rewrites the count text from the current save data every frame. The save, other-app, how-to-play
 * and ranking handlers ignore presses unless the popup is in Main mode, and each plays the select
 * sound before acting.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// データに関するポップアップ全般.
/// 継承クラス.
/// </summary>
public class PopupData : Popup
{
  /// <summary>
  /// Hidden in Start on both branches; when a best time is shown, the boss text takes over this
  /// button's local position.
  /// </summary>
  [SerializeField] protected Button _buttonBoss;
  [SerializeField] protected GameObject _bossTextBase;
  [SerializeField] protected Text _textBoss;     // ボスベストタイム
  [SerializeField] protected Text _textNeko;    // 累計ねこ細菌発生回数.
  
  protected Popup _createPop = null;            //!< 製作ポップアップ.

  protected NekoFood.eFoodType _currentSelect;

  /// <summary>
  /// Start関数.
  /// </summary>
  protected override void Start()
  {
    //親クラス側のStart呼出し.
    base.Start();

    SaveDataGlobal to_save = SaveDataManager.GetCurrentSaveData();
    if (to_save != null)
    {
      // The stored best time is truncated to int and compared with 59940. Equal hides the whole
      // boss row and shrinks the panel by 260. Any other value shrinks it by 120 and shows the
      // time.
      if ((int)to_save.TimeAttackBestTime == 59940)
      {
        if (_popupBase)
        {
          Vector2 size = _popupBase.sizeDelta;
          size.y -= 260.0f;
          _popupBase.sizeDelta = size;
        }

        if (_buttonBoss)
        {
          _buttonBoss.gameObject.SetActive(false);
        }

        if (_bossTextBase)
        {
          _bossTextBase.gameObject.SetActive(false);
        }
      }
      else
      {
        if (_popupBase)
        {
          Vector2 size = _popupBase.sizeDelta;
          size.y -= 120.0f;
          _popupBase.sizeDelta = size;
        }

        if (_buttonBoss && _bossTextBase)
        {
          // The text is moved onto the button's position before the button is hidden, so the row
          // stays in the same place without the button.
          _bossTextBase.transform.localPosition = _buttonBoss.transform.localPosition;
          _buttonBoss.gameObject.SetActive(false);
        }

        if (_textBoss)
        {
          _textBoss.text = "ボス討伐ベストタイム" + Common.GetTimeStringMin(to_save.TimeAttackBestTime);
        }
      }
    }

    UpdateNekoText();
  }

  protected override void Update()
  {
    base.Update();
    // Runs every frame, so the displayed total follows AppearNekoNum as it changes during play.
    UpdateNekoText();
  }

  private void UpdateNekoText()
  {
    SaveDataGlobal to_save = SaveDataManager.GetCurrentSaveData();
    if (to_save != null)
    {
      if (_textNeko)
      {
        _textNeko.text = "累計ねこ細菌生産数 " + to_save.AppearNekoNum;
      }
    }
  }

  /// <summary>
  /// ゲームのセーブボタンを押した時.
  /// </summary>
  public void ButtonSave()
  {
    if (_currentMode != Popup.PopMode.Main) { return; }

    //サウンド.
    if (SingletonMonoBehaviour<SoundManager>.Instance)
    {
      SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);
    }

    //ゲーム本体のSAVE関数呼出し.
    if (SingletonMonoBehaviour<GameManager>.Instance)
    {
      // The confirmation popup opens only when a GameManager exists, and only after ExecSave
      // returns.
      SingletonMonoBehaviour<GameManager>.Instance.ExecSave();
      if (SingletonMonoBehaviour<PopupManager>.Instance)
			{
        SingletonMonoBehaviour<PopupManager>.Instance.OpenPopup("セーブしました！", Popup.PopButtonType.OK, 0.0f);
			}
    }
  }

   public void ButtonApp()
  {
    if (_currentMode != Popup.PopMode.Main) { return; }

    //サウンド.
    if (SingletonMonoBehaviour<SoundManager>.Instance)
    {
      SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);
    }

    //開発者の別アプリのURLを開く
    Application.OpenURL(PostManager.t_AppAddress);

  }
  /// <summary>
  /// 遊び方ボタン.
  /// </summary>
  public void ButtonHowToPlay()
  {
    if (_currentMode != Popup.PopMode.Main) { return; }

    //サウンド.
    if (SingletonMonoBehaviour<SoundManager>.Instance)
    {
      SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);
    }

    //遊び方ポップアップを出す.
    if (SingletonMonoBehaviour<PopupManager>.Instance)
    {
      SingletonMonoBehaviour<PopupManager>.Instance.OpenHowToPlayPopup();
    }
  }

  public void ButtonRanking()
  {
    if (_currentMode != Popup.PopMode.Main) { return; }
    //サウンド
    if (SingletonMonoBehaviour<SoundManager>.Instance)
    {
      SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);

    }
   
    //ランキングポップアップ
    DefaultLeaderboad.ShowLeaderboardUI();
  }
}
