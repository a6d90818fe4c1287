/*
 * Runs the food menu. Every frame it refreshes the held NP and labels each food, and enables a
 * food's button only when the food is not Unknown and its cost fits the held NP. A press on a
 * Ready food opens a Yes/No develop prompt and stores it in _createPop; any other food opens a
 * description popup. Update polls that prompt, and _currentSelect carries the chosen food from the
 * press to the poll. After a Yes, the cost is taken from save data and the food is recorded as
 * released. A description and a notice then open, the scene switches to placing that food, and
 * this popup closes itself.
 */
using UnityEngine;

/// <summary>
/// 餌に関するポップアップ全般.
/// 継承クラス.
/// </summary>
public class PopupFood : Popup
{
  /// <summary>
  /// Indexed by the food type's integer value, so element order must follow eFoodType; at least MAX
  /// entries are needed.
  /// </summary>
  [SerializeField] protected UnityEngine.UI.Button[] _buttons;      //!< 押されたときに不可視にするボタン
  [SerializeField] protected UnityEngine.UI.Text[] _textFoodNp;     //!< エサのNP表示テキスト
  [SerializeField] protected UnityEngine.UI.Text[] _textNoReleased; //!< 未開発表示テキスト
  [SerializeField] protected UnityEngine.UI.Text _textCurrentNP;    //!< プレイヤーが今保持しているNPを表示するテキスト

  protected Popup _createPop = null;            //!< 製作ポップアップ.

  /// <summary>
  /// Set in ButtonFood and read later in UpdateCreatePop once the develop prompt closes.
  /// </summary>
  protected NekoFood.eFoodType _currentSelect;

  /// <summary>
  /// テキストにエサのNPを入力.
  /// </summary>
  private void SetNPText()
  {
    if (_textFoodNp == null) { return; }
    // The loop indexes up to MAX-1, so a shorter array skips all cost labels instead of writing
    // part of them.
    if (_textFoodNp.Length < (int)NekoFood.eFoodType.MAX) { return; }

    NekoFood.eFoodType type = NekoFood.eFoodType.Lv1;
    BaseObject.eReleaseMode enable_release = BaseObject.eReleaseMode.Unknown;

    for (int i = 0; i < (int)NekoFood.eFoodType.MAX; ++i)
		{
      type = (NekoFood.eFoodType)i;
      enable_release = NekoFood.IsReleaseFood(type);

      bool is_released = false;
      if (enable_release == BaseObject.eReleaseMode.Release) { is_released = true; }

      // The cost lookup is told whether the food is already released, so the same food may show a
      // different price before and after release; a cost of 500 reads "500 NP".
      _textFoodNp[i].text = NekoFood.GetCost(type, is_released) + " NP";
    }
  }

  /// <summary>
  /// Start関数.
  /// </summary>
  protected override void Start()
  {
    //親クラス側のStart呼出し.
    base.Start();

    SetNPText();

    // Runs once here so the buttons are correct on the first frame, before the first Update.
    UpdateButtonFromNP();
    UpdateNPText();
  }

  /// <summary>
  /// Update関数.
  /// </summary>
  protected override void Update()
  {
    //親クラス側のUpdate呼出し.
    base.Update();

    // The prompt is handled before the buttons refresh, so an NP deduction made here is reflected
    // in the same frame.
    UpdateCreatePop();

    UpdateButtonFromNP();
    UpdateNPText();
  }

  /// <summary>
  /// プレイヤーが今保持しているNPを表示するテキストの更新処理
  /// </summary>
  private void UpdateNPText()
  {
    if (_textCurrentNP)
    {
      SaveDataGlobal save_data = SaveDataManager.GetCurrentSaveData();
      if (save_data != null)
      {
        _textCurrentNP.text = "所持NP " + save_data.NekoPoint.ToString();
      }
    }
  }

  /// <summary>
  /// エサ製作ポップアップの更新処理.
  /// </summary>
  private void UpdateCreatePop()
  {
    if (_createPop)
    {
      if (_createPop.IsClose())
      {
        // Only a Yes result develops the food; any other result just clears _createPop below.
        if (_createPop.GetResult() == Popup.PopResult.Yes)
        {
          SaveDataGlobal save_data = SaveDataManager.GetCurrentSaveData();
          if (save_data != null)
          {
            BaseObject.eReleaseMode enable_release = NekoFood.IsReleaseFood(_currentSelect);
            bool is_released = false;
            if (enable_release == BaseObject.eReleaseMode.Release) { is_released = true; }

            // The cost is looked up with the release state read before the food is added to
            // ListReleaseFood on the next line.
            save_data.NekoPoint -= NekoFood.GetCost(_currentSelect, is_released);
            save_data.ListReleaseFood.Add((int)_currentSelect);
          }

          //説明ポップアップ出力
          SingletonMonoBehaviour<PopupManager>.Instance.OpenFoodDescPopup(
             _currentSelect,
             PopButtonType.OK
          );

          // The "developed" notice is opened after the description popup.
          SingletonMonoBehaviour<PopupManager>.Instance.OpenPopup(
            "" + "「" + NekoFood.GetFoodNameText(_currentSelect) + "」" +
            "\nを開発しました！",
            PopButtonType.OK, 0.0f);


          //SE
          if (SingletonMonoBehaviour<SoundManager>.Instance)
          {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Event);
          }

          if (SingletonMonoBehaviour<BaseScene>.Instance)
          {
            // The explicit cast requires the current scene to be a MainGameScene.
            MainGameScene to_mane = (MainGameScene)SingletonMonoBehaviour<BaseScene>.Instance;
            if (to_mane)
            {
              to_mane.ChangeFoodSetMode(true, _currentSelect);
            }
          }

          //自殺する
          ForceClose(false);
        }

        // Cleared whenever the prompt has closed, whatever the result, so each prompt is acted on
        // only once.
        _createPop = null;
      }
    }
  }

  /// <summary>
  /// プレイヤーのNPを確認してボタンの有効無効と未開発表示を設定
  /// </summary>
  private void UpdateButtonFromNP()
  {
    if (_buttons == null) { return; }
    // Both the button and label arrays must hold at least MAX entries; otherwise no button or
    // label is updated.
    if (_buttons.Length < (int)NekoFood.eFoodType.MAX) { return; }
    if (_textNoReleased == null) { return; }
    if (_textNoReleased.Length < (int)NekoFood.eFoodType.MAX) { return; }

    SaveDataGlobal save_data = SaveDataManager.GetCurrentSaveData();
    if (save_data == null) { return; }

    // Held NP is read once and compared against every food in this pass.
    long have_np = save_data.NekoPoint;//所持しているNPをlongで取得

    NekoFood.eFoodType type = NekoFood.eFoodType.Lv1;

    for (int i = 0; i < (int)NekoFood.eFoodType.MAX; ++i)
		{
      type = (NekoFood.eFoodType)i;
      BaseObject.eReleaseMode enable_release = NekoFood.IsReleaseFood(type);

      bool is_released = false;
      if (enable_release == BaseObject.eReleaseMode.Release) { is_released = true; }

      // Release hides the label and uses a grey disabled colour. Ready shows "開発可能" with grey.
      // Unknown shows "開発不可" with black.
      switch (enable_release)
      {
        case BaseObject.eReleaseMode.Release:
          _textNoReleased[i].gameObject.SetActive(false);

          var col_release = _buttons[i].colors;
          col_release.disabledColor = new Color(0.5f, 0.5f, 0.5f);
          _buttons[i].colors = col_release;
          break;
        case BaseObject.eReleaseMode.Ready:
          _textNoReleased[i].text = "開発可能";
          _textNoReleased[i].gameObject.SetActive(true);

          var col_ready = _buttons[i].colors;
          col_ready.disabledColor = new Color(0.5f, 0.5f, 0.5f);
          _buttons[i].colors = col_ready;
          break;
        case BaseObject.eReleaseMode.Unknown:
          _textNoReleased[i].text = "開発不可";
          _textNoReleased[i].gameObject.SetActive(true);

          var col_unknown = _buttons[i].colors;
          col_unknown.disabledColor = new Color(0.0f, 0.0f, 0.0f);
          _buttons[i].colors = col_unknown;
          break;
      }

      // Unknown foods are never interactable. Any other food is enabled only when its cost is no
      // more than the held NP: a cost of 300 disables the button with 250 NP and enables it with
      // 300 NP.
      if (enable_release == BaseObject.eReleaseMode.Unknown)
      {
        _buttons[i].interactable = false;
      }
      else
      {
        long cost = NekoFood.GetCost(type, is_released);//リリースに必要なNPをフラグによって取得
        //必要なNPと所持NPを比較
        if (cost <= have_np)//所持しているNPがリリースに必要なNP以上の場合
        {
          _buttons[i].interactable = true;//ボタンを有効にする
        }
        else
        {
          _buttons[i].interactable = false;//ボタンを無効にする
        }
      }
    }
  }

  /// <summary>
  /// エサの説明ポップアップを出す.
  /// </summary>
  /// <param name="type">餌のタイプ</param>
  protected void ShowPop(NekoFood.eFoodType type)
  {
    // Opens the description with Yes/No buttons, unlike the OK-only description opened after
    // developing.
    if (SingletonMonoBehaviour<PopupManager>.Instance)
    {
      SingletonMonoBehaviour<PopupManager>.Instance.OpenFoodDescPopup(
              type,
              PopButtonType.YesNo
          );
    }
  }

  /// <summary>
  /// エサ用ボタンが押された時の反応.
  /// </summary>
  /// <param name="type">餌のタイプ</param>
  public void ButtonFood(int type)
  {
    if (_currentMode != Popup.PopMode.Main) { return; }

    //SE
    if (SingletonMonoBehaviour<SoundManager>.Instance)
    {
      SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);
    }

    if (SingletonMonoBehaviour<BactManager>.Instance)
    {
      // With three or more foods already placed, a notice replaces the whole action and no food is
      // selected; the check is skipped when no BactManager exists.
      if (SingletonMonoBehaviour<BactManager>.Instance.GetFoodNum() >= 3)
      {
        if (SingletonMonoBehaviour<PopupManager>.Instance)
        {
          SingletonMonoBehaviour<PopupManager>.Instance.OpenPopup("エサは3つまで設置可能です。", PopButtonType.OK, 0.0f);
        }

        return;
      }
    }

    // This cast is always overwritten by the switch below.
    NekoFood.eFoodType set_type = (NekoFood.eFoodType)type;

    //押したものによってエサを選択
    switch (type)
    {
      // Button values 1 to 10 map to Lv1 to Lv10. Any other value, including 0, falls to default
      // and selects Lv1.
      case 1:
      default: set_type = NekoFood.eFoodType.Lv1; break;
      case 2: set_type = NekoFood.eFoodType.Lv2; break;
      case 3: set_type = NekoFood.eFoodType.Lv3; break;
      case 4: set_type = NekoFood.eFoodType.Lv4; break;
      case 5: set_type = NekoFood.eFoodType.Lv5; break;
      case 6: set_type = NekoFood.eFoodType.Lv6; break;
      case 7: set_type = NekoFood.eFoodType.Lv7; break;
      case 8: set_type = NekoFood.eFoodType.Lv8; break;
      case 9: set_type = NekoFood.eFoodType.Lv9; break;
      case 10: set_type = NekoFood.eFoodType.Lv10; break;
    }

    _currentSelect = set_type;

    //IsReleaseFoodを使って選んだエサがリリースされているかを知る
    BaseObject.eReleaseMode enable_set = NekoFood.IsReleaseFood(_currentSelect);

    // Only Ready foods get the develop prompt; Release and Unknown both go to the description
    // popup.
    if (enable_set == BaseObject.eReleaseMode.Ready)//エサが開発可能状態なら
    {
      // Stored so that UpdateCreatePop can poll the prompt each frame until it closes.
      _createPop = SingletonMonoBehaviour<PopupManager>.Instance.OpenPopup("「" + NekoFood.GetFoodNameText(_currentSelect) + "」\nを開発しますか？"

          , PopButtonType.YesNo, 0.0f);

    }
    else//開発されているなら説明ポップアップ
    {
      ShowPop(set_type);
    }
  }
}
