/*
 * Plays the PopupOpen or PopupClose state of an Animator on a child object. It reports the
 * animation as finished once its own frame-time counter, reset in SetAnimation, reaches the
 * current state's length.
 */
using UnityEngine;

public class BasicAnimationController : MonoBehaviour
{
	public enum AnimType
	{
		PopupOpen,
		PopupClose,
	}

	Animator _animator;
	float _currentAnimPlayTime;

	/// <summary>
	/// アニメーター存在チェック
	/// </summary>
	/// <returns></returns>
	private bool CheckAnimator()
	{
		if(_animator)
		{
			return true;
		}
		_animator = GetComponentInChildren<Animator>();
		if(_animator == null)
		{
			return false;
		}
		return true;
	}

	void Start()
	{
		CheckAnimator();
	}

	/// <summary>
	/// アニメーションを設定
	/// </summary>
	public void SetAnimation(AnimType type)
	{
		if(!CheckAnimator())
		{
			return;
		}

		//固定引数
		float fixTime = 0.3f;

		switch(type)
		{
		case AnimType.PopupOpen:
			// 0.3 is passed as CrossFade's normalized transition duration on layer 0, and the
			// Animator must contain states with these names.
			_animator.CrossFade("PopupOpen", fixTime, 0);
			break;
		case AnimType.PopupClose:
			_animator.CrossFade("PopupClose", fixTime, 0);
			break;
		}

		_currentAnimPlayTime = 0;
	}

	/// <summary>
	/// アニメーション終了判定
	/// </summary>
	/// <returns></returns>
	public bool IsEndAnimation()
	{
		if(!CheckAnimator())
		{
			// With no Animator every animation counts as finished, so anything waiting on it moves
			// on at once.
			return true;
		}

		if(_animator.GetCurrentAnimatorStateInfo(0).length <= _currentAnimPlayTime)
		{
			return true;
		}
		return false;
	}

	void Update()
	{
		_currentAnimPlayTime += Time.deltaTime;
	}
}
