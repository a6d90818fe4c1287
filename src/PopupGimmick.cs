/*
 * Runs the gimmick menu, mirroring the food menu. Every frame it refreshes held NP, labels each
 * gimmick and enables its button by release state and cost. It then disables TimeAttack while a
 * time attack phase is in progress. A press first checks how many gimmicks of that type are
 * already placed. A Ready gimmick opens a Yes/No develop prompt held in _createPop; any other
 * gimmick opens its description. Update polls the prompt, and after a Yes it charges NP, records
 * the release, shows a description and notice, switches the scene to placing that gimmick and
 * closes this popup.
 */
using UnityEngine;

/// <summary>
/// ギミックに関するポップアップ全般.
/// 継承クラス.
/// </summary>
public class PopupGimmick : Popup
{
  /// <summary>
  /// Indexed by the gimmick type's integer value, so order must follow eGimmickType and hold at
  /// least MAX entries; TimeAttack is also addressed by its own index.
  /// </summary>
  [SerializeField] protected UnityEngine.UI.Button[] _buttons;                                //!< 押されたときに不可視にするボタン
  [SerializeField] protected UnityEngine.UI.Text[] _textGimmickNp;     //!< ギミックのNP表示テキスト
  [SerializeField] protected UnityEngine.UI.Text[] _textNoReleased;          //!< 未開発表示テキスト
  [SerializeField] protected UnityEngine.UI.Text _textCurrentNP;          //!< プレイヤーが今保持しているNPを表示するテキスト

  protected Popup _createPop = null;            //!< 製作ポップアップ.

  /// <summary>
  /// Set in ButtonGimmick and read in UpdateCreatePop once the develop prompt closes.
  /// </summary>
  protected BaseGimmick.eGimmickType _currentSelect;

  /// <summary>
  /// テキストにギミックのNPを入力.
  /// </summary>
  private void SetNPText()
  {
    if (_textGimmickNp == null) { return; }
    // The loop indexes up to MAX-1, so a shorter array leaves every cost label unset.
    if (_textGimmickNp.Length < (int)BaseGimmick.eGimmickType.MAX) { return; }

    BaseGimmick.eGimmickType type = BaseGimmick.eGimmickType.Nabe;
    BaseObject.eReleaseMode enable_release = BaseObject.eReleaseMode.Unknown;

    for (int i = 0; i < (int)BaseGimmick.eGimmickType.MAX; ++i)
		{
      type = (BaseGimmick.eGimmickType)i;
      enable_release = BaseGimmick.IsReleaseGimmick(type);

      bool is_released = false;
      if (enable_release == BaseObject.eReleaseMode.Release) { is_released = true; }

      // The cost depends on whether the gimmick is already released, so the label may change after
      // development.
      _textGimmickNp[i].text = BaseGimmick.GetCost(type, is_released) + " NP";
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

    // Runs before the button refresh, so an NP deduction made here is reflected in the same
    // frame's button states.
    UpdateCreatePop();

    UpdateButtonFromNP();
    UpdateNPText();
  }

 

  /// <summary>
  /// ギミック製作ポップアップの更新処理.
  /// </summary>
  private void UpdateCreatePop()
  {
    if (_createPop)
    {
      if (_createPop.IsClose())
      {
        // Only Yes develops the gimmick; any other result just clears _createPop below.
        if (_createPop.GetResult() == Popup.PopResult.Yes)
        {
          SaveDataGlobal save_data = SaveDataManager.GetCurrentSaveData();
          if (save_data != null)
          {
            BaseObject.eReleaseMode enable_release = BaseGimmick.IsReleaseGimmick(_currentSelect);
            bool is_released = false;
            if (enable_release == BaseObject.eReleaseMode.Release) { is_released = true; }

            // The cost is looked up with the release state read before the gimmick is added to
            // ListReleaseGimmick.
            save_data.NekoPoint -= BaseGimmick.GetCost(_currentSelect, is_released);
            save_data.ListReleaseGimmick.Add((int)_currentSelect);
          }

          //説明ポップアップ出力
          SingletonMonoBehaviour<PopupManager>.Instance.OpenGimmickDescPopup(
             _currentSelect,
             PopButtonType.OK
          );

          SingletonMonoBehaviour<PopupManager>.Instance.OpenPopup(
            "" + "「" + BaseGimmick.GetGimmickNameText(_currentSelect) + "」" +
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
              to_mane.ChangeGimmickSetMode(true, _currentSelect);
            }
          }

          //自殺する
          ForceClose(false);
        }

        // Cleared whenever the prompt has closed, so each prompt is handled once.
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
    // Both the button and label arrays need at least MAX entries; otherwise no button is updated.
    if (_buttons.Length < (int)BaseGimmick.eGimmickType.MAX) { return; }
    if (_textNoReleased == null) { return; }
    if (_textNoReleased.Length < (int)BaseGimmick.eGimmickType.MAX) { return; }

    SaveDataGlobal save_data = SaveDataManager.GetCurrentSaveData();
    if (save_data == null) { return; }

    long have_np = save_data.NekoPoint;//所持しているNPをlongで取得

    BaseGimmick.eGimmickType type = BaseGimmick.eGimmickType.Nabe;
    
    for(int i=0;i<(int)BaseGimmick.eGimmickType.MAX;++i)
		{
      type =(BaseGimmick.eGimmickType)i;
      BaseObject.eReleaseMode enable_release = BaseGimmick.IsReleaseGimmick(type);

      bool is_released = false;
      if (enable_release == BaseObject.eReleaseMode.Release) { is_released = true; }

      // Release hides the label with a grey disabled colour, Ready shows "開発可能" with grey, and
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

      // Unknown is never interactable. Otherwise the button is enabled only when cost is at most
      // held NP: cost 1000 with 999 NP disables it.
      if (enable_release == BaseObject.eReleaseMode.Unknown)
      {
        _buttons[i].interactable = false;
      }
      else
      {
        long cost = BaseGimmick.GetCost(type, is_released);//リリースに必要なNPをフラグによって取得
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

    
    // Checked after the loop, so a nonzero TimeAttackCurrentPhase disables the TimeAttack button
    // even when NP would allow it.
    if (save_data.TimeAttackCurrentPhase != 0)
		{
      _buttons[(int)BaseGimmick.eGimmickType.TimeAttack].interactable = false;

    }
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
  /// ギミックの説明ポップアップを出す.
  /// </summary>
  /// <param name="type">ギミックのタイプ</param>
  protected void ShowPop(BaseGimmick.eGimmickType type)
  {
    if (SingletonMonoBehaviour<PopupManager>.Instance)
    {
      SingletonMonoBehaviour<PopupManager>.Instance.OpenGimmickDescPopup(
              type,
              PopButtonType.YesNo
          );
    }
  }

  /// <summary>
  /// ギミック用ボタンが押された時の反応.
  /// </summary>
  /// <param name="type">ギミックのタイプ</param>
  public void ButtonGimmick(int type)
  {
    if (_currentMode != Popup.PopMode.Main) { return; }

    // The int is cast directly, so the button value must equal the gimmick type's integer value.
    BaseGimmick.eGimmickType set_type = (BaseGimmick.eGimmickType)type;

    //SE
    if (SingletonMonoBehaviour<SoundManager>.Instance)
    {
      SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);
    }

    if (SingletonMonoBehaviour<BactManager>.Instance)
    {
      int count = 0;
      // Counts placed gimmicks of the chosen type, skipping null entries; other types don't count
      // toward the limit.
      foreach (var gim in SingletonMonoBehaviour<BactManager>.Instance.GetGimmickList())
      {
        if (gim==null) { continue; }
        if (gim.GetGimmickType() == set_type)
        {
          count++;
        }
      }
      // The limit of three is enforced only when a PopupManager exists to show the notice; without
      // one the press proceeds.
      if (count >= 3 && SingletonMonoBehaviour<PopupManager>.Instance)
      {
        SingletonMonoBehaviour<PopupManager>.Instance.OpenPopup("同じギミックは3つまで設置可能です。", PopButtonType.OK, 0.0f);
        return;
      }
    }

    _currentSelect = set_type;

    //IsReleaseGimmickを使って選んだギミックがリリースされているかを知る
    BaseObject.eReleaseMode enable_set = BaseGimmick.IsReleaseGimmick(_currentSelect);

    // Only Ready gimmicks get the develop prompt; Release and Unknown open the description popup.
    if (enable_set== BaseObject.eReleaseMode.Ready)//ギミックが開発可能状態なら
    {
      _createPop = SingletonMonoBehaviour<PopupManager>.Instance.OpenPopup("" + "「" + BaseGimmick.GetGimmickNameText(_currentSelect) + "」" + "\nを開発しますか？"
        
        , PopButtonType.YesNo, 0.0f);
    }
    else//開発されているなら説明ポップアップ
    {
      ShowPop(set_type);
    }
  }
}
