/*
 * Keeps an elapsed-seconds count and shows it as minutes, seconds and milliseconds on up to three
 * DrawNumber displays. SetTime overwrites the count and UpdateTime adds the frame's
 * Time.deltaTime, and both then redraw through SetText. SetText can also be called directly to
 * show a value without storing it.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameTimer : MonoBehaviour
{
    [SerializeField] protected DrawNumber _milliNum;
    [SerializeField] protected DrawNumber _secNum;
    [SerializeField] protected DrawNumber _minNum;
    protected float _timerSec;

    public float GetTimeSec()
    {
        return _timerSec;
    }

    /// <summary>
    /// タイマーを指定時間にセット
    /// </summary>
    public void SetTime(float second)
    {
        _timerSec = second;
        SetText(_timerSec);
    }

    /// <summary>
    /// 指定時間をタイマーに表示
    /// </summary>
    public void SetText(float second)
    {
        // The value is split by truncation. For example, 125.678 gives sec 125 and min 2, leaving
        // sec 5 after 120 is removed, and the fraction 0.678 is shown as 678.
        float s = second;
        int sec = (int)s;
        int min = sec / 60;
        sec -= (min * 60);
        float milli = s - (int)s;
        if (milli >= 1.0f) {
            milli = 0.0f;
        }
        // Each display is optional and an unassigned one is skipped. All three are drawn
        // right-justified with no animation or sign, with a final argument of 3 for milliseconds
        // and 2 for seconds and minutes.
        if (_milliNum) {
            _milliNum.SetNumber((int)(milli * 1000.0f), DrawNumber.AnimationType.None, 0.0f, DrawNumber.SignType.None, DrawNumber.Justification.Right, 3);
        }
        if (_secNum) {
            _secNum.SetNumber(sec, DrawNumber.AnimationType.None, 0.0f, DrawNumber.SignType.None, DrawNumber.Justification.Right, 2);
        }
        if (_minNum) {
            _minNum.SetNumber(min, DrawNumber.AnimationType.None, 0.0f, DrawNumber.SignType.None, DrawNumber.Justification.Right, 2);
        }
    }

    /// <summary>
    /// タイマー更新
    /// </summary>
    public void UpdateTime()
    {
        _timerSec += Time.deltaTime;
        SetText(_timerSec);
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
