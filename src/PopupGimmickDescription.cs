/*
 * Fills one gimmick's description popup and acts on its buttons. SetInfo must run first, since
 * both handlers use the _setType it stores. Yes charges the gimmick's cost from saved NP when
 * enough is held. It then switches the MainGameScene to placing that gimmick and force-closes a
 * PopupGimmick found in the scene. OK only switches to placing mode without spending NP.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ギミックの説明に関するポップアップ全般.
/// 継承クラス.
/// </summary>
public class PopupGimmickDescription : Popup
{
  [SerializeField] protected Sprite[] _sprites;       //!< 選択されたギミックのスプライトデータ
  [SerializeField] protected Image _image;           //!< 選択されたギミックのスプライトとした画像
  [SerializeField] protected Text _textGimmickName;      //!< 選択されたギミックの名前テキスト
  [SerializeField] protected Text _textFravor;        //!< 選択されたギミックの機能説明テキスト 

  protected BaseGimmick.eGimmickType _setType;

  /// <summary>
  /// Start関数.
  /// </summary>
  protected override void Start()
  {
    //親クラス側のStart呼出し.
    base.Start();
  }

  //ギミックの名前と説明を設定(MainGameにて使用)
  public void SetInfo(BaseGimmick.eGimmickType type)
  {
    // Missing either text skips everything, including storing _setType.
    if (_textGimmickName == null) { return; }
    if (_textFravor == null) { return; }

    if (_image && (null!=_sprites))
    {
      // Sprites are indexed by the gimmick type's integer value, so the array must follow
      // eGimmickType order.
      _image.sprite = _sprites[(int)type];
    }
    _textGimmickName.text = BaseGimmick.GetGimmickNameText(type);
    _textFravor.text = BaseGimmick.GetFravorText(type);

    _setType = type;
  }

  /// <summary>
  /// この説明ポップアップの「はい」を押した時に呼ばれる関数.
  /// </summary>
  public override void ButtonPushYES()
  {
    // The base handler runs first, even when the NP check below then returns.
    base.ButtonPushYES();//継承元を動作

    BaseObject.eReleaseMode enable_release = BaseGimmick.IsReleaseGimmick(_setType);
    bool is_released = false;
    if (enable_release == BaseObject.eReleaseMode.Release) { is_released = true; }
    //SaveDataを取得
    SaveDataGlobal save_data = SaveDataManager.GetCurrentSaveData();
    if (save_data == null) { return; }

    long have_np = save_data.NekoPoint;//所持しているNPをlongで取得
    int nec_np = BaseGimmick.GetCost(_setType, is_released);
    // With a cost of 800 and 500 NP held, this returns with no charge and no mode change.
    if (nec_np > have_np) { return; }//必要なNPより所持しているNPが少ないなら即帰る

    save_data.NekoPoint -= BaseGimmick.GetCost(_setType, is_released);//必要コスト分をNPから減算する

    if (SingletonMonoBehaviour<BaseScene>.Instance)
    {
      MainGameScene to_mane = (MainGameScene)SingletonMonoBehaviour<BaseScene>.Instance;
      if (to_mane)
      {
        to_mane.ChangeGimmickSetMode(true, _setType);
      }
    }

    //ギミックポップアップを閉じる
    PopupGimmick to_pop = FindObjectOfType<PopupGimmick>();
    if (to_pop)
    {
      to_pop.ForceClose(false);
    }
  }

  /// <summary>
  /// この説明ポップアップの「OK」を押した時に呼ばれる関数.
  /// </summary>
  public override void ButtonPushOK()
  {
    // The base handler runs first; this path neither checks nor spends NP.
    base.ButtonPushOK();//継承元を動作

    if (SingletonMonoBehaviour<BaseScene>.Instance)
    {
      MainGameScene to_mane = (MainGameScene)SingletonMonoBehaviour<BaseScene>.Instance;
      if (to_mane)
      {
        to_mane.ChangeGimmickSetMode(true, _setType);
      }
    }
  }
}
