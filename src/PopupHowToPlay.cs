/*
 * Pages through six how-to-play screens. Each page pairs a sprite with a fixed text, and the page
 * counter wraps at both ends. The OK button reads "つぎへ" and advances on every page except the
 * last, where it reads "とじる" and closes the popup. Start shows the first page.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 遊び方に関するポップアップ全般.
/// 継承クラス.
/// </summary>
public class PopupHowToPlay : Popup
{
  [SerializeField] protected Sprite[] _sprites;       //!< 遊び方の画像たち
  [SerializeField] protected Image _mainImage;            //!< メインの遊び方スプライト
  [SerializeField] protected Text _textPauge;        //!< ページテキスト
  [SerializeField] protected Text _textSetumei;      //!< 説明文

  protected int _pauge = 0;             //!< ページ数
  /// <summary>
  /// Matches the six text cases 0 to 5 in ChangePauge; the sprite array needs at least this many
  /// entries.
  /// </summary>
  private static readonly int t_paugeNum = 6;//全ページ数

  /// <summary>
  /// ページ数変更
  /// </summary>
  /// <param name="pauge">変更するページ</param>
  public void ChangePauge(int pauge)
  {
    if (_mainImage == null) { return; }
    if (_sprites == null) { return; }
    // A page beyond the sprite array returns before the image, text or button name changes.
    if (_sprites.Length <= pauge) { return; }
    if (_textSetumei == null) { return; }

    _mainImage.sprite = _sprites[pauge];

    switch (pauge)
    {
      case 0:
        _textSetumei.text ="ねこ細菌研究所へようこそ！\nここに来たということは、\nあなたも可愛いねこ細菌の魅力に\n取り憑かれてしまったのですね？\n\nえっ、違うんですか。しょぼん。";
        break;
      case 1:
        _textSetumei.text = "では、早速説明を。\nあなたにはねこ細菌の天敵である\nいぬ細菌を排除してほしいのです。\nこんな奴ら。ムカツク。";
        break;
      case 2:
        _textSetumei.text = "まずは左下のエサボタンを押して、\nねこ細菌の近くに\nエサを配置してみましょう。"; 
        break;
      case 3:
        _textSetumei.text = "すると、ねこ細菌達は\nエサを食べ始め、\nおなかがいっぱいになると分裂し\nどんどん数が増えていきます。\nたまに突然変異を起こすので、\n面白い形のねこ細菌が見れるかも\nしれません。";
        break;
      case 4:
        _textSetumei.text = "ねこ細菌が増えてきたら、\n指でねこ細菌を押して、\nいぬ細菌の近くに移動させましょう。\nあとはねこ細菌達が頑張って\nいぬ細菌をどんどん倒していきます。";
        break;
      case 5:
        _textSetumei.text = "いぬ細菌を倒したら、\nねこポイント(NP)が沢山貰えます。\nNPを貯めて、新しいエサの開発や\nギミックの開発を行い、\nいぬ細菌を効率よく倒しましょう！\nそれでは良い結果を\n期待しています。";
        break;
      default:
        break;
    }

    // Only the last page relabels the OK button as close; every other page labels it next.
    if (pauge == t_paugeNum - 1)
    {
      SetButtonName(PopResult.OK, "とじる");
    }
    else
    {
      SetButtonName(PopResult.OK, "つぎへ");
    }
  }

  /// <summary>
  /// Start関数.
  /// </summary>
  protected override void Start()
  {
    //親クラス側のStart呼出し.
    base.Start();

    // Adding 0 leaves _pauge at 0 but still draws page 0 and sets the "1/6" counter.
    AddPauge(0);
  }

  /// <summary>
  /// ページをあっぷだうんちしてくれる関数.
  /// </summary>
  /// <param name="add">プラスinteger</param>
  void AddPauge(int add)
  {
    _pauge += add;
    // Wraps in both directions: going back from page 0 gives 5, and going forward from 5 gives 0.
    if (_pauge < 0) { _pauge = t_paugeNum - 1; }
    if (_pauge >= t_paugeNum) { _pauge = 0; }

    ChangePauge(_pauge);

    if (_textPauge)
    {
      // Shown one-based, so _pauge 0 reads "1/6".
      _textPauge.text = (_pauge + 1).ToString() + "/" + t_paugeNum.ToString();
    }
  }

  /// <summary>
  /// ボタンが押されると呼ばれる反応関数.
  /// </summary>
  public void ButtonRight()
  {
    //サウンド.
    if (SingletonMonoBehaviour<SoundManager>.Instance)
    {
      SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);
    }

    AddPauge(1);
  }

  /// <summary>
  /// ボタンが押されると呼ばれる反応関数.
  /// </summary>
  public void ButtonLeft()
  {
    //サウンド.
    if (SingletonMonoBehaviour<SoundManager>.Instance)
    {
      SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);
    }

    AddPauge(-1);
  }

  /// <summary>
  /// OKボタンが押された時の反応関数.
  /// </summary>
  public override void ButtonPushOK()
  {
    if (_currentMode != Popup.PopMode.Main) { return; }

    //サウンド.
    if (SingletonMonoBehaviour<SoundManager>.Instance)
    {
      SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);
    }

    // On the last page OK closes the popup. On any other page it advances through ButtonRight,
    // which plays the select sound a second time.
    if (_pauge == t_paugeNum - 1)
    {
      ClosePop(false);//自殺
    }
    else
    {
      ButtonRight();
    }
  }
}
