/*
 * Fills a cat description popup for one bact type with its sprite and with the name, favourite and
 * star texts from NekoBact, and keeps the type in _setType.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupZukanDescription : Popup
{
    [SerializeField]
    protected Sprite[] _sprites;
    [SerializeField]
    protected Image _image;
    // 番号
    [SerializeField]
    protected Text _textNekoName;
    // 好物
    [SerializeField]
    protected Text _textFravor;
    // レア度
    [SerializeField]
    protected Text _textStar;

    // 現在設定されているタイプ
    protected NekoBact.eBactType _setType;

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// 情報を設定
    /// </summary>
    public void SetInfo(NekoBact.eBactType type)
    {
        // UIがセットされてないと動作しない
        if (_textNekoName == null) { return; }
        // All three texts must be assigned, or nothing changes, not even the image.
        if (_textFravor == null) { return; }
        if (_textStar == null) { return; }


        // 画像を設定する
        if (_image && _sprites != null )
        {
            // The sprite array is indexed by the enum's integer value.
            _image.sprite = _sprites[(int)type];
        }


        _textNekoName.text = NekoBact.GetNekoNameText(type);
        _textFravor.text = NekoBact.GetFravorText(type);
        _textStar.text = NekoBact.GetStarText(type);

        _setType = type;
    }
}
