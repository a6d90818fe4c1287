/*
 * Fills one food's description popup and acts on its buttons. SetInfo must run first, because both
 * button handlers use the _setType it stores. Yes spends the food's cost from saved NP when enough
 * is held. It then switches the MainGameScene to placing that food and force-closes a PopupFood
 * found in the scene. OK only switches to placing mode and spends nothing.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// エサの説明に関するポップアップ全般.
/// 継承クラス.
/// </summary>
public class PopupFoodDescription : Popup
{
  [SerializeField] protected Sprite[] _sprites;       //!< 選択されたエサのスプライトデータ
  [SerializeField] protected Image _image;           //!< 選択されたエサのスプライトとした画像
  [SerializeField] protected Text _textFoodName;      //!< 選択されたエサの名前テキスト
  [SerializeField] protected Text _textFravor;        //!< 選択されたエサの機能説明テキスト 
  [SerializeField] protected Text _textStar;        //!< 選択されたエサの星表示テキスト 

  protected NekoFood.eFoodType _setType;

  /// <summary>
  /// Start関数.
  /// </summary>
  protected override void Start()
  {
    //親クラス側のStart呼出し.
    base.Start();
  }

  //エサの名前と説明を設定(MainGameにて使用)
  public void SetInfo(NekoFood.eFoodType type)
  {
    // If any of the three texts is missing, nothing is set, including _setType, so the handlers
    // would use its previous value.
    if (_textFoodName == null) { return; }
    if (_textFravor == null) { return; }
    if(_textStar==null) { return; }

    if (_image && (null!=_sprites))
    {
      // Sprites are indexed by the food type's integer value, so the array must follow eFoodType
      // order.
      _image.sprite = _sprites[(int)type];
    }
    _textFoodName.text = NekoFood.GetFoodNameText(type);
    _textFravor.text = NekoFood.GetFravorText(type);
    _textStar.text = NekoFood.GetStarText(type);

    _setType = type;
  }

  /// <summary>
  /// この説明ポップアップの「はい」を押した時に呼ばれる関数.
  /// </summary>
  public override void ButtonPushYES()
  {
    // The base handler runs first, even when NP turns out to be too low below.
    base.ButtonPushYES();//継承元を動作

    BaseObject.eReleaseMode enable_release = NekoFood.IsReleaseFood(_setType);
    bool is_released = false;
    if (enable_release == BaseObject.eReleaseMode.Release) { is_released = true; }
    //SaveDataを取得
    SaveDataGlobal save_data = SaveDataManager.GetCurrentSaveData();
    if (save_data == null) { return; }

    long have_np = save_data.NekoPoint;//所持しているNPをlongで取得
    int nec_np = NekoFood.GetCost(_setType, is_released);
    // A cost of 400 with 350 NP held returns here with no charge, no mode change and the food menu
    // left open.
    if (nec_np > have_np) { return; }//必要なNPより所持しているNPが少ないなら即帰る

    save_data.NekoPoint -= NekoFood.GetCost(_setType, is_released);//必要コスト分をNPから減算する

    if (SingletonMonoBehaviour<BaseScene>.Instance)
    {
      MainGameScene to_mane = (MainGameScene)SingletonMonoBehaviour<BaseScene>.Instance;
      if (to_mane)
      {
        to_mane.ChangeFoodSetMode(true, _setType);
      }
    }

    //エサポップアップを閉じる
    PopupFood to_pop = FindObjectOfType<PopupFood>();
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
    // The base handler runs first, and no NP is checked or spent on this path.
    base.ButtonPushOK();//継承元を動作

    if (SingletonMonoBehaviour<BaseScene>.Instance)
    {
      MainGameScene to_mane = (MainGameScene)SingletonMonoBehaviour<BaseScene>.Instance;
      if (to_mane)
      {
        to_mane.ChangeFoodSetMode(true, _setType);
      }
    }
  }
}
