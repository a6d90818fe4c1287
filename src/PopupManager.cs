/*
 * Creates popup windows from prefabs assigned in the Inspector and places them under a UI canvas.
 * Each Open method calls BasicCreateFromPrefab, which finds and caches the canvas, instantiates
 * the prefab and parents it. It then fetches that method's Popup-derived component and calls Pop
 * with a button type. Description popups also get SetInfo with the chosen type. _canvasRoot is
 * shared by all Open methods and looked up lazily. Every Open method returns null when no canvas
 * is found, its prefab is unassigned, or the prefab lacks the expected component.
 */
using UnityEngine;

/// <summary>
/// ポップアップ表示マネージャ
/// </summary>
public class PopupManager : SingletonMonoBehaviour<PopupManager>
{
	// 表示が出来る種類
	public enum eType
	{
		/// <summary>
		/// The only declared kind; nothing in this class reads eType.
		/// </summary>
		Popup = 0,
	};

	/// <summary>
	/// Inspectorから設定出来るように
	/// </summary>
	[SerializeField]
	protected GameObject _popupPrefab;
    /// <summary>
    /// Like _popupPrefab, each prefab field here feeds exactly one Open method; leaving one
    /// unassigned makes that method return null instead of creating anything.
    /// </summary>
    [SerializeField]
    protected GameObject _foodPopupPrefab;
    [SerializeField]
    protected GameObject _foodDescPopupPrefab;
    [SerializeField]
    protected GameObject _nekoZukanPopupPrefab;
    [SerializeField]
    protected GameObject _nekoDescPopupPrefab;
    [SerializeField]
    protected GameObject _gimmickPopupPrefab;
    [SerializeField]
    protected GameObject _gimmickDescPopupPrefab;
    [SerializeField]
    protected GameObject _nekoDescReleasePopupPrefab;
    [SerializeField]
    protected GameObject _gimmickRemove;
    [SerializeField]
    protected GameObject _dataPopupPrefab;
    [SerializeField]
    protected GameObject _reviewPopupPrefab;
    [SerializeField]
    protected GameObject _howToPlayPopupPrefab;

    /// <summary>
    /// 置き場
    /// </summary>
    protected Canvas _canvasRoot;

    /// <summary>
    /// Looks up the canvas early; the result is not needed here, because BasicCreateFromPrefab
    /// repeats the lookup whenever _canvasRoot is still unset.
    /// </summary>
    void Start()
    {
        CheckCanvasRoot();
    }

    /// <summary>
    /// CanvasRootがアタッチされているかチェック
    /// </summary>
    private bool CheckCanvasRoot()
    {
        // A cached canvas ends the search; Unity's bool conversion is false for a destroyed
        // Canvas, so one lost on a scene change is looked up again.
        if ( _canvasRoot )
        {
            return true;
        }

        // 置き場探し
        GameObject go = GameObject.Find("UICanvas");
        // The object named UICanvas is preferred over any other canvas in the scene.
        if ( go )
        {
            // If UICanvas has no Canvas component this stays null, and the method returns false
            // without trying the type search below.
            _canvasRoot = go.GetComponent<Canvas>();
        }
        else
        {
            // Fallback when no UICanvas object exists: any active Canvas found by type, with no
            // control over which one is picked when several exist.
            _canvasRoot = GameObject.FindObjectOfType(typeof(Canvas)) as Canvas;
        }

        if ( _canvasRoot )
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// プレハブから作成
    /// </summary>
    protected GameObject BasicCreateFromPrefab( GameObject prefab )
    {
        // Canvasルートチェック
        if ( !CheckCanvasRoot() ) { return null; }
        // プレハブチェック
        if ( prefab == null ) { return null; }


        // インスタンスを作成
        GameObject go = GameObject.Instantiate(prefab);

        // 親設定
        Common.SetParent2D( go.transform, _canvasRoot.transform );

       
        // The caller gets the bare instance and fetches its own component; the canvas check runs
        // before the prefab check, so a missing canvas returns null even for a valid prefab.
        return go;
    }

    /// <summary>
    /// ポップアップを表示
    /// </summary>
    public Popup OpenPopup( string text, Popup.PopButtonType buttonType, float popWaitTime = 0.0f )
    {
        // 基礎部分を生成
        GameObject go = BasicCreateFromPrefab( _popupPrefab );
        // 生成失敗
        if ( go == null ) { return null; }


        // スクリプトを取得
        Popup popup = go.GetComponent<Popup>();
        // Only this method forwards caller text and popWaitTime to Pop; every other Open method
        // passes an empty string and omits the wait argument.
        if ( popup )
        {
            // セットアップ
            popup.Pop( text, buttonType, popWaitTime );
        }
        

        // Null here means either creation failed or the prefab carries no Popup component.
        return popup;
    }

    /// <summary>
    /// えさマップ画面を表示
    /// </summary>
    public PopupFood OpenFoodPopup()
    {
        // 基礎部分を生成
        GameObject go = BasicCreateFromPrefab(_foodPopupPrefab);
        // 生成失敗
        if (go == null) { return null; }


        // スクリプトを取得
        PopupFood popup = go.GetComponent<PopupFood>();
        if (popup)
        {
            // セットアップ
            popup.Pop(string.Empty, Popup.PopButtonType.OK);
        }

        return popup;
    }

    /// <summary>
    /// えさ解説
    /// </summary>
    public Popup OpenFoodDescPopup(NekoFood.eFoodType type, Popup.PopButtonType buttonType = Popup.PopButtonType.YesNo )
    {
        // 基礎部分を生成
        GameObject go = BasicCreateFromPrefab(_foodDescPopupPrefab);
        // 生成失敗
        if (go == null) { return null; }


        // スクリプトを取得
        PopupFoodDescription popup = go.GetComponent<PopupFoodDescription>();
        if (popup)
        {
            // セットアップ
            popup.Pop(string.Empty, buttonType);
            // SetInfo is applied after Pop, so the food type's content is set on an already popped
            // window; buttonType is YesNo unless the caller overrides it.
            popup.SetInfo(type);
        }

        return popup;
    }

    /// <summary>
    /// ねこ図鑑
    /// </summary>
    public PopupZukan OpenNekoZukanPopup()
    {
        // 基礎部分を生成
        GameObject go = BasicCreateFromPrefab(_nekoZukanPopupPrefab);
        // 生成失敗
        if (go == null) { return null; }

        // スクリプトを取得
        PopupZukan popup = go.GetComponent<PopupZukan>();
        if (popup)
        {
            // セットアップ
            popup.Pop(string.Empty, Popup.PopButtonType.OK);
        }

        return popup;
    }

    /// <summary>
    /// ねこ解説
    /// </summary>
    public PopupZukanDescription OpenNekoZukanDescPopup(NekoBact.eBactType type )
    {
        // 基礎部分を生成
        GameObject go = BasicCreateFromPrefab(_nekoDescPopupPrefab);
        // 生成失敗
        if (go == null) { return null; }


        // スクリプトを取得
        PopupZukanDescription popup = go.GetComponent<PopupZukanDescription>();
        if (popup)
        {
            // セットアップ
            popup.Pop(string.Empty, Popup.PopButtonType.OK);
            // Unlike the food and gimmick description popups, this one is fixed to an OK button,
            // and callers cannot choose the button type.
            popup.SetInfo(type);
        }

        return popup;
    }

    /// <summary>
    /// ギミック図鑑
    /// </summary>
    public PopupGimmick OpenGimmickPopup()
    {
        // 基礎部分を生成
        GameObject go = BasicCreateFromPrefab(_gimmickPopupPrefab);
        // 生成失敗
        if (go == null) { return null; }

        // スクリプトを取得
        PopupGimmick popup = go.GetComponent<PopupGimmick>();
        if (popup)
        {
            // セットアップ
            popup.Pop(string.Empty, Popup.PopButtonType.OK);
        }

        return popup;
    }

    /// <summary>
    /// ギミック解説
    /// </summary>
    public PopupGimmickDescription OpenGimmickDescPopup(BaseGimmick.eGimmickType type, Popup.PopButtonType buttonType = Popup.PopButtonType.YesNo)
    {
        // 基礎部分を生成
        GameObject go = BasicCreateFromPrefab(_gimmickDescPopupPrefab);
        // 生成失敗
        if (go == null) { return null; }


        // スクリプトを取得
        PopupGimmickDescription popup = go.GetComponent<PopupGimmickDescription>();
        if (popup)
        {
            // セットアップ
            popup.Pop(string.Empty, buttonType);
            // Same order as the food description: Pop with the caller's button type, YesNo by
            // default, then SetInfo with the gimmick type.
            popup.SetInfo(type);
        }

        return popup;
    }

    /// <summary>
    /// ねこ解説(共有)
    /// </summary>
    public PopupZukanDescriptionRelease OpenZukanDescReleasePopup(NekoBact.eBactType type)
    {
        // 基礎部分を生成
        GameObject go = BasicCreateFromPrefab(_nekoDescReleasePopupPrefab);
        // 生成失敗
        if (go == null) { return null; }


        // スクリプトを取得
        PopupZukanDescriptionRelease popup = go.GetComponent<PopupZukanDescriptionRelease>();
        // The shareable cat description always opens with Yes and No buttons, which
        // PopupZukanDescriptionRelease handles as share and close.
        if (popup)
        {
            // セットアップ
            popup.Pop(string.Empty, Popup.PopButtonType.YesNo);
            popup.SetInfo(type);
        }

        return popup;
    }

    /// <summary>
    /// ギミック削除ポップアップ
    /// </summary>
    public PopupGimmickRemove OpenGimmickRemovePopup(BaseGimmick.eGimmickType type)
    {
        // 基礎部分を生成
        GameObject go = BasicCreateFromPrefab(_gimmickRemove);
        // 生成失敗
        if (go == null) { return null; }


        // スクリプトを取得
        PopupGimmickRemove popup = go.GetComponent<PopupGimmickRemove>();
        if (popup)
        {
            // セットアップ
            popup.Pop(string.Empty, Popup.PopButtonType.YesNo);
            // Gimmick removal also uses Yes and No; the gimmick type reaches
            // PopupGimmickRemove.SetInfo after the window is popped.
            popup.SetInfo(type);
        }


        return popup;
    }

    /// <summary>
    /// データ移行表示
    /// </summary>
    public PopupData OpenDataPopup()
    {
        // 基礎部分を生成
        GameObject go = BasicCreateFromPrefab(_dataPopupPrefab);
        // 生成失敗
        if (go == null) { return null; }

        // スクリプトを取得
        PopupData popup = go.GetComponent<PopupData>();
        if (popup)
        {
            // セットアップ
            popup.Pop(string.Empty, Popup.PopButtonType.OK);
        }

        return popup;
    }

    /// <summary>
    /// レビュー表示
    /// </summary>
    public ReviewPopup OpenReviewPopup()
    {
        // 基礎部分を生成
        GameObject go = BasicCreateFromPrefab(_reviewPopupPrefab);
        // 生成失敗
        if (go == null) { return null; }

        // スクリプトを取得
        ReviewPopup popup = go.GetComponent<ReviewPopup>();
        if (popup)
        {
            // セットアップ
            popup.Pop(string.Empty, Popup.PopButtonType.OK);
        }

        return popup;
    }

    /// <summary>
    /// あそびかた
    /// </summary>
    public PopupHowToPlay OpenHowToPlayPopup()
    {
        // 基礎部分を生成
        GameObject go = BasicCreateFromPrefab(_howToPlayPopupPrefab);
        // 生成失敗
        if (go == null) { return null; }

        // スクリプトを取得
        PopupHowToPlay popup = go.GetComponent<PopupHowToPlay>();
        // The data, review and how-to-play popups take no arguments and open with no text and an
        // OK button, like the food map.
        if (popup)
        {
            // セットアップ
            popup.Pop(string.Empty, Popup.PopButtonType.OK);
        }

        return popup;
    }

}
