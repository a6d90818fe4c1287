/*
 * Shows a gimmick's picture in a removal popup. SetInfo selects the sprite by the gimmick type's
 * integer value and records the type in _setType.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ギミックリムーブに関するポップアップ全般.
/// 継承クラス.
/// </summary>
public class PopupGimmickRemove : Popup
{
  [SerializeField] protected Sprite[] _sprites;       //!< ギミックのスプライトデータ
  [SerializeField] protected Image _image;            //!< ギミックのスプライトとした画像

  protected BaseGimmick.eGimmickType _setType;

  /// <summary>
  /// Start関数.
  /// </summary>
  protected override void Start()
  {
    //親クラス側のStart呼出し.
    base.Start();
  }

  //ギミックの画像を設定(MainGameにて使用)
  public void SetInfo(BaseGimmick.eGimmickType type)
  {
    if (_image && (null != _sprites))
    {
      _image.sprite = _sprites[(int)type];
    }

    _setType = type;
  }
}
