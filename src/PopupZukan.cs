/*
 * Shows the cat picture book as pages of four image slots, seven pages in all, mapping slot id on
 * page _pauge to the bact type _pauge*4+id. Start draws the first page, and the left and right
 * buttons step through pages with wraparound. ChangeButtonAndSprite paints each slot from the
 * current save data. A slot is black and not clickable unless its type is in ListReleaseRareNeko,
 * and it shows a NEW badge when the type is in ListIsNewRareNeko. Tapping a slot opens the
 * description popup through PopupManager and clears that type's NEW flag.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class PopupZukan : Popup
{
    [SerializeField]
    protected Sprite[] _sprites;
    [SerializeField]
    protected Image[] _nekoImages;
    [SerializeField]
    protected Image[] _newImages;

    [SerializeField]
    protected Text _textPauge;

    // 現在のページ
    protected int _pauge = 0;

    /// <summary>
    /// ボタン、画像の設定
    /// </summary>
    public void ChangeButtonAndSprite(int id, NekoBact.eBactType type )
    {
        // チェック
        if ( _nekoImages == null ) { return; }
        // An out-of-range slot or type leaves the slot untouched instead of throwing.
        if ( _nekoImages.Length <= id ) { return; }
        if ( _newImages == null ) { return; }
        if ( _newImages.Length <= id ) { return; }
        if ( _sprites == null ) { return; }
        if ( _sprites.Length <= (int)type ) { return; }

        // スプライト入れ替え
        _nekoImages[id].sprite = _sprites[ (int)type ];

        // 何も解放されてないと、ボタン機能無効、黒にする
        Button button = _nekoImages[id].GetComponent<Button>();
        if ( button )
        {
            button.interactable = false;
        }

        // Every slot starts locked and dark; only the save data checks below can unlock it, so
        // missing save data leaves it locked.
        _nekoImages[id].color = Color.black;

        // New表示解除
        _newImages[id].gameObject.SetActive( false );
        
        // 解放済みのみ表示解除
        SaveDataGlobal saveDataGlobal = SaveDataManager.GetCurrentSaveData();
        if ( saveDataGlobal != null )
        {
            // Both lists must exist; if either is null, neither unlocking nor the NEW badge is
            // applied.
            if ( saveDataGlobal.ListReleaseRareNeko != null
                && saveDataGlobal.ListIsNewRareNeko != null )
            {
                // 解放済み
                if ( saveDataGlobal.ListReleaseRareNeko.Contains( (int)type ) )
                {
                    if ( button )
                    {
                        button.interactable = true;
                    }
                    _nekoImages[id].color = Color.white;
                }

                // NEW感知
                if ( saveDataGlobal.ListIsNewRareNeko.Contains( (int)type ) )
                {
                    _newImages[id].gameObject.SetActive( true );
                }
            }

            

        }
    }
    

    // 開始
    protected override void Start()
    {
        base.Start();


        // Adding zero draws page one without moving.
        AddPauge( 0 );
    }

    /// <summary>
    /// 説明画面を表示
    /// </summary>
    protected void ShowPop( NekoBact.eBactType type )
    {
        if ( SingletonMonoBehaviour<PopupManager>.Instance )
        {
            SingletonMonoBehaviour<PopupManager>.Instance.OpenNekoZukanDescPopup( type );
        }
    }

    // 1ページの画像数
    private static readonly int t_onePaugeImageNum = 4;
    // ネコ図鑑の画像のページ数
    private static readonly int t_paugeNum = 7;

    // タイプを取得
    public NekoBact.eBactType GetBactTypeFromID( int id )
    {
        // Example: page index 2, slot 3 gives 2*4+3 = 11.
        return (NekoBact.eBactType)( _pauge*t_onePaugeImageNum + id );
    }

    /// <summary>
    /// ページを追加
    /// </summary>
    private void AddPauge(int add)
    {
        _pauge += add;
        // Wraps around: stepping left from 0 gives 6, and stepping right from 6 gives 0.
        if (_pauge  < 0 )
        {
            _pauge = t_paugeNum-1;
        }
        if (_pauge >= t_paugeNum )
        {
            _pauge = 0;
        }


        // The four fixed calls match t_onePaugeImageNum.
        ChangeButtonAndSprite(0, GetBactTypeFromID(0));
        ChangeButtonAndSprite(1, GetBactTypeFromID(1));
        ChangeButtonAndSprite(2, GetBactTypeFromID(2));
        ChangeButtonAndSprite(3, GetBactTypeFromID(3));

        if (_textPauge)
        {
            // Shown one-based, so index 0 reads 1/7.
            _textPauge.text = (_pauge+1).ToString() + "/" + t_paugeNum.ToString();
        }
    }

    public void ButtonRight()
    {
        AddPauge(1);
    }

    public void ButtonLeft()
    {
        AddPauge(-1);
    }

    /// <summary>
    /// Nekoボタンが押された
    /// </summary>
    public void ButtonNeko( int id )
    {
        // 純粋なメイン画面でないと動かない
        if (_currentMode != PopMode.Main)
        {
            // Taps are ignored unless the popup is in its Main mode.
            return;
        }

        if (SingletonMonoBehaviour<SoundManager>.Instance)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select );
        }

        ShowPop(GetBactTypeFromID(id));

        SaveDataGlobal saveDataGlobal = SaveDataManager.GetCurrentSaveData();
        if (saveDataGlobal != null && saveDataGlobal.ListIsNewRareNeko != null )
        {
            // 押されたらNEWの判定を解除する
            saveDataGlobal.ListIsNewRareNeko.Remove( (int)GetBactTypeFromID(id) );
            // Redraws the slot so the NEW badge disappears at once.
            ChangeButtonAndSprite( id, GetBactTypeFromID(id) );
        }
    }
    
}
