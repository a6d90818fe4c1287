/*
 * Runs one state at a time. Each enum value maps to an optional BaseStateFunction, which gets
 * StateInit on entry, StateUpdate through UpdateCurrentState and StateExit on leaving. Next to the
 * state it keeps a step counter and two timers that the owner must advance, because nothing here
 * reads the clock.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// 状態用基底クラス
/// </summary>
public class BaseStateFunction 
{
	/// <summary>
	/// Subclasses override only the hooks they need; the defaults do nothing.
	/// </summary>
	public virtual void StateInit()
	{
	}
	public virtual void StateUpdate()
	{
	}
	public virtual void StateExit()
	{
	}
}
/// <summary>
/// ステートマシン 汎用型
/// </summary>
/// <typeparam name="EnumT">状態を表す列挙型を指定</typeparam>
public class StateMachine<EnumT> where EnumT : IConvertible
{
	/// <summary>
	/// 現在の状態
	/// </summary>
	private EnumT _currentState = default(EnumT);
	/// <summary>
	/// 状態経過時間
	/// </summary>
	private float _stateTimer = 0.0f;
	/// <summary>
	/// 現在のステップ
	/// </summary>
	private int _currentStep = 0;
	/// <summary>
	/// ステップ経過時間
	/// </summary>
	private float _stepTimer = 0.0f;
	/// <summary>
	/// 現在の処理
	/// </summary>
	private BaseStateFunction _currentStateFunction = null;
	/// <summary>
	/// 状態関数リスト
	/// </summary>
	List<BaseStateFunction> _listStateFunction = new List<BaseStateFunction>();
	
	/// <summary>
	/// 現在の状態を取得する
	/// </summary>
	public EnumT CurrentState
	{
		get { return _currentState; }
	}
	/// <summary>
	/// 状態経過時間のゲッター
	/// </summary>
	public float StateTimer
	{
		get
		{
			return _stateTimer;
		}
	}
	/// <summary>
	/// ステップのゲッター
	/// </summary>
	public int CurrentStep
	{
		get
		{
			return _currentStep;
		}
	}
	/// <summary>
	/// ステップ経過時間のゲッター
	/// </summary>
	public float StepTimer
	{
		get
		{
			return _stepTimer;
		}
	}
	/// <summary>
	/// ステート関数の追加
	/// </summary>
	public void RegistStateFunc(EnumT state, BaseStateFunction func)
	{
		if (_listStateFunction == null)
		{
			return;
		}
		// The integer value of the enum is the list index, so enums with gaps in their values
		// leave null entries.
		int id = state.ToInt32(null);

		if(_listStateFunction.Count <= id)
		{
			// For example, with 2 entries and state 5, count is 4, so indices 2 to 5 are added as
			// null before index 5 is set.
			int count = (id - _listStateFunction.Count)+1;
			for(int i = 0;i < count; i++)
			{
				_listStateFunction.Add(null);
			}
		}
		_listStateFunction[id] = func;
	}
	/// <summary>
	/// ステート関数の削除
	/// </summary>
	public void RemoveStateFunc()
	{
		//終了処理が未処理の場合は、実行しておく
		if(_currentStateFunction != null)
		{
			_currentStateFunction.StateExit();
			_currentStateFunction = null;
		}
		// CurrentState and the timers keep their values; until states are registered again,
		// ChangeState finds no function and runs no hooks.
		_listStateFunction.Clear();
	}
	/// <summary>
	/// 状態の変更
	/// </summary>
	/// <param name="state">次の状態</param>
	public void ChangeState(EnumT state)
	{
		//終了時関数が未処理の場合そちらを呼ぶ
		if(_currentStateFunction != null)
		{
			// StateExit runs even when changing to the same state, so re-entering a state restarts
			// it with StateInit.
			_currentStateFunction.StateExit();
			_currentStateFunction = null;
		}
		//状態の変更
		_currentState = state;
		//再生時間リセット
		_stateTimer = 0;
		//ステップ関連を全て初期状態に
		_currentStep = 0;
		_stepTimer = 0;
		//セットされたメソッドがあれば自動的にそれを実行する処理を開始
		int id = state.ToInt32(null);
		// A state with no registered function leaves _currentStateFunction null, and
		// UpdateCurrentState then does nothing.
		if( (_listStateFunction != null) && (id >= 0) && ( _listStateFunction.Count > id ) && (_listStateFunction[id] != null) )
		{
			_currentStateFunction = _listStateFunction[id];
		}

		if(_currentStateFunction != null)
		{
			_currentStateFunction.StateInit();
		}
	}
	/// <summary>
	/// 現在の状態の動作
	/// </summary>
	public void UpdateCurrentState() 
	{
		if(_currentStateFunction != null)
		{
			_currentStateFunction.StateUpdate();
		}
	}
	/// <summary>
	/// 現在のステートのステップを変更
	/// </summary>
	/// <param name="step"></param>
	public void ChangeStep(int step)
	{
		// Only the step timer is reset; the state timer keeps counting.
		_currentStep = step;
		_stepTimer = 0;
	}
	/// <summary>
	/// 現在のステートのステップを進める
	/// </summary>
	public void NextStep()
	{
		_currentStep ++;
		_stepTimer = 0;
	}
	/// <summary>
	/// ステート経過時間を記録(前提DeltaTime)
	/// </summary>
	/// <param name="time"></param>
	public void UpdateStateTimer(float time)
	{
		// Neither ChangeState nor UpdateCurrentState calls this, so the owner must add its frame
		// delta every frame for StateTimer to grow.
		_stateTimer += time;
	}
	/// <summary>
	/// ステップ経過時間を記録(前提DeltaTime)
	/// </summary>
	/// <param name="time"></param>
	public void UpdateStepTimer(float time)
	{
		_stepTimer += time;
	}
}
