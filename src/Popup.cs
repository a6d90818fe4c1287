/*
 * Runs one dialog through a fixed order of modes. Pop sets the text, buttons and delay; Update
 * shows the dialog when the delay runs out and plays the open animation. The buttons work only in
 * Main, closing plays the close animation, and End destroys the GameObject. Callers poll IsClose,
 * which turns true when the close animation starts, and then read GetResult. The dialog grows by
 * one line height for each newline in its text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Popup : MonoBehaviour
{
	public enum PopResult
	{
		OK,
		Yes,
		No,
	}

	protected enum PopMode
	{
		None,

		PopWait,
		OpenWait,

		Main,

		CloseWait,

		End,
	}

	public enum PopButtonType
	{
		OK,
		YesNo,
	}

	[SerializeField]
	protected RectTransform _popupBase;
	[SerializeField]
	protected Text _popupText;
	[SerializeField]
	protected RectTransform _rayBlock;
	[SerializeField]
	protected RectTransform _buttonOK;
	[SerializeField]
	protected RectTransform _buttonYES;
	[SerializeField]
	protected RectTransform _buttonNO;

	protected BasicAnimationController _animController;
	protected Popup _parentPopup;

	protected PopButtonType _currentPopButtonType;

	protected PopMode _currentMode;
	protected PopResult _currentResult;
	protected float _waitTime;

	/// <summary>
	/// For example, text with two newlines gives a height of 520 + 2 × 48 = 616.
	/// </summary>
	private static int t_baseHeight = 520;
	private static int t_oneLineHeight = 48;

	/// <summary>
	/// ポップアップサイズの自動調整
	/// </summary>
	[SerializeField]
	protected bool _enableAutoFixSize = true;

	/// <summary>
	/// 普通に使うときは、これ
	/// </summary>
	/// <returns></returns>
	public bool IsClose()
	{
		// The result is always set before the mode becomes CloseWait, so it can be read as soon as
		// this returns true.
		return _currentMode == PopMode.CloseWait || _currentMode == PopMode.End;
	}

	public PopResult GetResult()
	{
		return _currentResult;
	}

	/// <summary>
	/// 子ポップアップのセット
	/// </summary>
	/// <param name="parentPopup"></param>
	public void SetParentPopup(Popup parentPopup)
	{
		_parentPopup = parentPopup;
	}

	/// <summary>
	/// ポップアップを開く
	/// </summary>
	/// <param name="text">ポップアップ文章</param>
	/// <param name="type">ボタンタイプ</param>
	/// <param name="popWaitTime">ポップ待ち時間</param>
	public void Pop(string text , PopButtonType type , float popWaitTime = 0.0f )
	{
		_currentPopButtonType = type;
		if(_popupText != null && _popupBase != null)
		{
			if(_enableAutoFixSize)
			{
				//文字の大きさからサイズを調整する
				
				int count = CountChar(text , "\n");

				Vector2 newSize = _popupBase.sizeDelta;
				// Only the height changes; the width from the prefab is kept.
				newSize.y = t_baseHeight + (count * t_oneLineHeight);
				_popupBase.sizeDelta = newSize;
			}

			_popupText.text = text;

		}
		
		SetButtonActive(type);

		_currentMode = PopMode.PopWait;
		// With 0 the popup appears on the first Update, because one frame's deltaTime already
		// makes the value negative.
		_waitTime = popWaitTime;
	}


	public void ForceClose(bool playse = true)
	{
		// There is no Main check here, so this also closes a dialog that is still waiting or
		// opening; the result is OK for an OK dialog and No for a Yes/No dialog.
		if(_currentPopButtonType == PopButtonType.OK)
		{
			_currentResult = PopResult.OK;
		}
		if(_currentPopButtonType == PopButtonType.YesNo)
		{
			_currentResult = PopResult.No;
		}

		ClosePop(playse);
	}

	/// <summary>
	/// 文字列重複検索
	/// </summary>
	/// <param name="str"></param>
	/// <param name="c"></param>
	/// <returns></returns>
	public int CountChar(string str, string c)
	{
		// This counts removed characters, which equals the number of matches only when c is one
		// character. For example, "a\nb\nc" has length 5 and length 3 after removal, which gives
		// 2.
		return str.Length - str.Replace(c, string.Empty).Length;
	}

	protected virtual void Start()
	{
		_animController = GetComponentInChildren<BasicAnimationController>();
		// The popup starts hidden, so nothing shows until UpdatePopWait turns it on.
		SetPopupActive(false);
	}

	protected virtual void Update()
	{
		switch (_currentMode)
		{
		case PopMode.None:
			break;
		case PopMode.PopWait:
			UpdatePopWait();
			break;
		case PopMode.OpenWait:
			UpdateOpenWait();
			break;
		case PopMode.Main:
			UpdateMain();
			break;
		case PopMode.CloseWait:
			UpdateCloseWait();
			break;
		case PopMode.End:
			UpdateEnd();
			break;
		}
	}

	void UpdatePopWait()
	{
		//待機秒して表示
		_waitTime -= Time.deltaTime;
		if(_waitTime < 0 )
		{
			SetPopupActive(true);
			if(_animController)
			{
				_animController.SetAnimation(BasicAnimationController.AnimType.PopupOpen);
			}

			_currentMode = PopMode.OpenWait;
		}
	}

	void UpdateOpenWait()
	{
		// A BasicAnimationController must sit in the children; without one the dialog stays in
		// OpenWait, and later in CloseWait, for good.
		if(_animController && _animController.IsEndAnimation())
		{
			_currentMode = PopMode.Main;
		}
	}

	void UpdateMain()
	{
	}

	void UpdateCloseWait()
	{
		if(_animController && _animController.IsEndAnimation())
		{
			_currentMode = PopMode.End;
		}
	}

	void UpdateEnd()
	{
		// Destroying the whole GameObject ends this dialog, so showing another one needs a new
		// instance.
		Destroy(this.gameObject);
	}

	/// <summary>
	/// ポップアップの表示
	/// </summary>
	/// <param name="active"></param>
	private void SetPopupActive(bool active)
	{
		if(_popupBase)
		{
			_popupBase.gameObject.SetActive(active);
		}
		if(_rayBlock)
		{
			// The ray block is shown and hidden together with the base.
			_rayBlock.gameObject.SetActive(active);
		}
	}

	/// <summary>
	/// ボタン名変更
	/// </summary>
	/// <param name="buttonType"></param>
	/// <param name="setText"></param>
	protected void SetButtonName(PopResult buttonType , string setText)
	{
		// Writes to the first Text found under the chosen button; a button with no Text is left
		// unchanged.
		Text changeLabel = null;

		RectTransform buttonObject = null;
		switch (buttonType)
		{
		case PopResult.OK:
			buttonObject = _buttonOK;
			break;
		case PopResult.Yes:
			buttonObject = _buttonYES;
			break;
		case PopResult.No:
			buttonObject = _buttonNO;
			break;
		}
		if (buttonObject)
		{
			changeLabel = buttonObject.GetComponentInChildren<Text>();
			if (changeLabel)
			{
				changeLabel.text = setText;
			}
		}
	}

	/// <summary>
	/// ボタンの表示
	/// </summary>
	/// <param name="type"></param>
	protected void SetButtonActive(PopButtonType type)
	{
		// All buttons are hidden first and then only the ones for the type are shown, so reusing a
		// popup with another type leaves no stale button visible.
		if(_buttonOK)
		{
			_buttonOK.gameObject.SetActive(false);
		}
		if(_buttonYES)
		{
			_buttonYES.gameObject.SetActive(false);
		}
		if(_buttonNO)
		{
			_buttonNO.gameObject.SetActive(false);
		}

		switch(type)
		{
		case PopButtonType.OK:
			if(_buttonOK)
			{
				_buttonOK.gameObject.SetActive(true);
			}
			break;
		case PopButtonType.YesNo:
			if(_buttonYES)
			{
				_buttonYES.gameObject.SetActive(true);
			}
			if(_buttonNO)
			{
				_buttonNO.gameObject.SetActive(true);
			}
			break;
		}
	}

	/// <summary>
	/// ポップアップを閉じる
	/// </summary>
	protected void ClosePop(bool playSe = true)
	{
		if(playSe && SingletonMonoBehaviour<SoundManager>.Instance)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.PopClose);
		}

		if(_animController)
		{
			_animController.SetAnimation(BasicAnimationController.AnimType.PopupClose);
		}
		// From here on IsClose is true and the buttons ignore presses, because they act only in
		// Main.
		_currentMode = PopMode.CloseWait;
	}

	public virtual void ButtonPushOK()
	{
		if(_currentMode != PopMode.Main)
		{
			return;
		}

		_currentResult = PopResult.OK;

		// OK and Yes play Select and then close without the close sound, while No closes with the
		// default PopClose sound, so each press gives exactly one sound.
		if(SingletonMonoBehaviour<SoundManager>.Instance)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);
		}

		ClosePop(false);
	}
	public virtual void ButtonPushYES()
	{
		if(_currentMode != PopMode.Main)
		{
			return;
		}

		_currentResult = PopResult.Yes;

		if(SingletonMonoBehaviour<SoundManager>.Instance)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.Select);
		}

		ClosePop(false);
	}
	public virtual void ButtonPushNO()
	{
		if(_currentMode != PopMode.Main)
		{
			return;
		}

		_currentResult = PopResult.No;
		ClosePop();
	}
}
