/*
 * Shows the same cat description as PopupZukanDescription, with Yes and No handlers for sharing.
 * Yes passes the stored type to PostManager.PostTwieetRare and marks the popup as shared without
 * calling the base handler. No runs the base handler. If Yes was pressed first, it then has
 * GameManager call ExecAppearFriend(0) thirty times, with a sound each time.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupZukanDescriptionRelease : Popup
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

    // 共有モードかどうか
    protected bool _isShare;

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
        if (_textFravor == null) { return; }
        if (_textStar == null) { return; }


        // 画像を設定する
        if (_image && _sprites != null)
        {
            _image.sprite = _sprites[(int)type];
        }


        _textNekoName.text = NekoBact.GetNekoNameText(type);
        _textFravor.text = NekoBact.GetFravorText(type);
        _textStar.text = NekoBact.GetStarText(type);

        // Yes reads this later, so SetInfo must have run first.
        _setType = type;
    }

    // 押されたら共有する
    public override void ButtonPushYES()
    {
        // 共有
        if ( SingletonMonoBehaviour<PostManager>.Instance )
        {
            // When no PostManager exists this is skipped silently, but _isShare is still set.
            SingletonMonoBehaviour<PostManager>.Instance.PostTwieetRare( _setType );
        }

        // 共有モードを有効
        _isShare = true;
    }

    public override void ButtonPushNO()
    {
        // The base close handling runs before the share check.
        base.ButtonPushNO();


        // 共有モードならねこ召喚
        if (_isShare)
        {
            if ( SingletonMonoBehaviour<GameManager>.Instance )
            {
                // Thirty calls, each followed by one GimmickNekoShoot sound.
                for ( int i = 0; i < 30; ++i )
                {
                    SingletonMonoBehaviour<GameManager>.Instance.ExecAppearFriend( 0 );

                    // SE再生
                    if (SingletonMonoBehaviour<SoundManager>.Instance)
                    {
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.GimmickNekoShoot);
                    }
                }
            }
        }

    }


}
