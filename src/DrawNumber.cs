/*
 * Draws a non-negative number as a row of sprite digits in the UI, one child Image per digit, with
 * an optional sign and leading zeros. Awake builds the digit slots. SetNumber splits the value
 * with IntToArray, then picks each slot's sprite and x offset and starts its animation. Update
 * drives every slot's NumController while _drawTime runs down, and when that time ends the whole
 * row rises and fades for half a second before the object destroys itself. Each NumController
 * keeps its own pop state and writes position, scale and rotation to its RectTransform.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 数字描画クラス
/// </summary>
public class DrawNumber : MonoBehaviour
{

    /// <summary>
    /// 状態
    /// </summary>
    public enum State
    {
        None,
        Main,
        Out,
    }

    /// <summary>
    /// アニメーションタイプ
    /// </summary>
    public enum AnimationType
    {
        None,
        Pop,
        RightPop,
    };

    /// <summary>
    /// 寄せタイプ
    /// </summary>
    public enum Justification
    {
        Center,
        Right,
        Left,
    };

    /// <summary>
    /// 符号タイプ
    /// </summary>
    public enum SignType
    {
        None,
        Plus,
        Minus,
    };

    /// <summary>
    /// 数値の種類
    /// </summary>
    public enum NumType
    {
        /// <summary>
        /// Digit members 0 to 9 carry their own numeric values, so a digit from IntToArray casts
        /// straight to its sprite index. _numSprites must follow this order, with plus and minus at
        /// indices 10 and 11.
        /// </summary>
        NUM_0,
        NUM_1,
        NUM_2,
        NUM_3,
        NUM_4,
        NUM_5,
        NUM_6,
        NUM_7,
        NUM_8,
        NUM_9,
        NUM_PLUS,
        NUM_MINUS,

        MAX,
    }

    [SerializeField]
    Sprite[] _numSprites;

    [SerializeField]
    int _oneNumWidth = 48;

    [SerializeField]
    Color _color = Color.white;

    /// <summary>
    /// One slot per display position: index 0 is the ones digit and higher indices sit further
    /// left. Awake sizes the array to _maxDigit plus one but fills only the first _maxDigit, so the
    /// last entry stays null and every loop skips null slots.
    /// </summary>
    NumController[] _numParams;

    int _maxDigit = 16;

    /// <summary>
    /// Seconds the row stays in the Main state before the fade-out begins; Update counts it down.
    /// </summary>
    float _drawTime;

    State _state;

    /// <summary>
    /// Elapsed seconds of the fade-out; it is reset to zero on entering Out.
    /// </summary>
    float _timer;

    /// <summary>
	/// 数字分解
	/// </summary>
	public long[] IntToArray(long num)
    {
        long number = num;

        int digits = 1;
        long tmp = number;

        // Counts digits by dividing a copy by ten: 305 becomes 30 and then 3, giving three digits.
        // Values below 10, including 0, give one digit.
        while (10 <= tmp)
        {
            tmp /= 10;
            ++digits;
        }

        long[] int_array = new long[digits];

        // Fills the least significant digit first, so 305 yields {5, 0, 3}, and index i matches
        // the slot index SetNumber uses.
        for (int i = 0; i < digits; ++i)
        {
            int_array[i] = number % 10;
            number /= 10;
        }

        return int_array;
    }

    /// <summary>
    /// 表示
    /// </summary>
    public void SetNumber(
        long num,
        AnimationType type,
        float drawTime,
        SignType signType,
        Justification just,
        int showZeroNum = 0 //最低表示数
        )
    {
        // Slots exist only after Awake; before then this call draws nothing.
        if (_numParams == null)
        {
            return;
        }

        //全オフにして
        for (int i = 0; i < _maxDigit; ++i)
        {
            if (_numParams[i] == null)
            {
                continue;
            }

            _numParams[i].SetEnableDraw(false);
        }

        // Only the magnitude is drawn. The sign shown comes from signType alone, not from the sign
        // of num.
        if (num < 0)
        {
            num = -num;
        }

        long[] int_array = IntToArray(num);
        int length = int_array.Length;

        //寄せ
        float offsetX = 0.0f;
        // Offsets are x positions relative to the parent, and each later slot moves one
        // _oneNumWidth to the left. With three digits and width 48, Center starts the ones digit
        // at +48, so the digits sit at 48, 0 and -48. Right puts the ones digit at 0, and Left
        // starts it at 96 so the top digit lands at 0.
        switch (just)
        {
            case Justification.Center:
                offsetX = ((length - 1) * _oneNumWidth) * 0.5f;
                break;

            case Justification.Right:
                offsetX = 0.0f;
                break;

            case Justification.Left:
                offsetX = (length - 1) * _oneNumWidth;
                break;
        }

        float offsetPopTime = 0.0f;

        //数合わせ
        if (length < showZeroNum)
        {
            showZeroNum -= length;
        }
        else
        {
            showZeroNum = 0;
        }
        length += showZeroNum;

        //符号用
        bool isUseSign = false;

        // The sign takes one more slot, always the highest index and so the leftmost.
        if (signType == SignType.Plus || signType == SignType.Minus)
        {
            ++length;
            isUseSign = true;
        }

        int spriteIndex = 0;

        for (int i = 0; i < length; ++i)
        {
            if (_numParams[i] == null)
            {
                continue;
            }

            // The sign slot moves an extra half width left, so it sits 1.5 widths from the digit
            // beside it instead of one.
            if (isUseSign && (length - 1) == i)
            {
                switch (signType)
                {
                    case SignType.Plus:
                        spriteIndex = (int)NumType.NUM_PLUS;
                        break;

                    case SignType.Minus:
                        spriteIndex = (int)NumType.NUM_MINUS;
                        break;
                }

                offsetX -= _oneNumWidth * 0.5f;
            }
            else if (i >= int_array.Length)
            {
                spriteIndex = (int)NumType.NUM_0;
            }
            else
            {
                spriteIndex = (int)int_array[i];
            }

            // Without a sprite array the slot keeps whatever sprite it had but still animates.
            if (_numSprites != null)
            {
                _numParams[i].SetImageSprite(_numSprites[spriteIndex]);
            }
            _numParams[i].AnimationStart(type, new Vector3(offsetX, 0.0f, 0.0f), offsetPopTime);
            offsetX -= _oneNumWidth;

            // RightPop delays each slot 0.075 s more than the one to its right, so the ones digit
            // pops first; in a three-digit row the left digit waits 0.15 s.
            if (type == AnimationType.RightPop)
            {
                offsetPopTime += 0.075f;
            }
        }

        // With AnimationType.None, _state is left as it was. On a fresh object Update then does
        // nothing, _drawTime never runs down and this code never destroys the object.
        if (type != AnimationType.None)
        {
            _state = State.Main;
        }

        _drawTime = drawTime;
    }

    /// <summary>
    /// スケールの設定
    /// </summary>
    public void SetScale(Vector3 scale)
    {
        this.transform.localScale = scale;
    }

    /// <summary>
    /// Must run before SetNumber. It creates _maxDigit child GameObjects named by index, each with
    /// a RectTransform and an Image in _color, hidden until a number is set.
    /// </summary>
    void Awake()
    {
        GameObject obj = null;

        _numParams = new NumController[_maxDigit + 1];

        for (int i = 0; i < _maxDigit; ++i)
        {
            _numParams[i] = new NumController();

            obj = new GameObject("NUM_" + i.ToString());
            obj.transform.parent = this.transform;
            _numParams[i].SetRectTransform(obj.AddComponent<RectTransform>());

            _numParams[i].SetImage(obj.AddComponent<Image>(), _color);
            _numParams[i].SetEnableDraw(false);
        }
    }

    void Start()
    {
    }

    void Update()
    {
        switch (_state)
        {
            case State.None:
                break;

            // Slots move only while they are updated here, so pop animations advance only in Main
            // and Out.
            case State.Main:
                if (_numParams != null)
                {
                    for (int i = 0; i < _numParams.Length; ++i)
                    {
                        if (_numParams[i] == null)
                        {
                            continue;
                        }
                        _numParams[i].Update();
                    }
                }

                _drawTime -= Time.deltaTime;

                if (_drawTime < 0.0f)
                {
                    _state = State.Out;
                    _timer = 0.0f;
                }
                break;

            // The fade takes 0.5 s. At 0.25 s, rate is 0.5, alpha is 0.5 and every slot sits 16
            // units up. Once rate reaches 1 the object is destroyed before any further slot
            // update.
            case State.Out:
                _timer += Time.deltaTime;

                float maxTime = 0.5f;
                float rate = _timer / maxTime;
                float alpha = 1.0f - rate;

                float posY = rate * 32;

                if (rate >= 1.0f)
                {
                    Destroy(this.gameObject);
                    break;
                }

                if (_numParams != null)
                {
                    for (int i = 0; i < _numParams.Length; ++i)
                    {
                        if (_numParams[i] == null)
                        {
                            continue;
                        }
                        // The raised y goes into the slot's _pos and reaches the RectTransform
                        // through NumController.Update, which writes _pos plus _offsetPos each
                        // frame while the slot is in its Main state.
                        _numParams[i].SetLocalPosY(posY);
                        _numParams[i].SetAlpha(alpha);
                        _numParams[i].Update();
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Per-slot animator. AnimationStart stores the type, x offset and delay, and DrawNumber.Update
    /// then calls Update every frame, which runs InitAnimation once and UpdateMain after that.
    /// </summary>
    public class NumController
    {
        enum State
        {
            Idle,

            Init,
            Main,
        }

        State _state;
        int _step;
        float _timer;
        float _popWaitTime;

        /// <summary>
        /// _pos carries the animated bounce and the fade rise, while _offsetPos holds the fixed x
        /// placement from SetNumber; the two are summed when written to the transform.
        /// </summary>
        Vector3 _pos = Vector3.zero;
        Vector3 _offsetPos = Vector3.zero;
        Vector3 _angle = Vector3.zero;
        Vector3 _scale = Vector3.one;

        AnimationType _animType = AnimationType.RightPop;

        RectTransform _rect;
        Image _image;

        public void SetRectTransform(RectTransform rect)
        {
            _rect = rect;
        }

        public void SetImage(Image image, Color color)
        {
            _image = image;

            if (_image)
            {
                _image.raycastTarget = false;
                _image.color = color;
            }
        }

        public void SetImageSprite(Sprite sprite)
        {
            if (_image)
            {
                _image.sprite = sprite;
                // SetNativeSize sizes the Image from the sprite, so a digit's drawn width does not
                // depend on the _oneNumWidth spacing.
                _image.SetNativeSize();
            }
        }

        public void SetEnableDraw(bool draw)
        {
            if (_rect)
            {
                _rect.gameObject.SetActive(draw);
            }
        }

        public void SetAlpha(float alpha)
        {
            if (_image)
            {
                var col = _image.color;
                col.a = alpha;
                _image.color = col;
            }
        }

        public void SetLocalPosY(float setPosY)
        {
            _pos.y = setPosY;
        }

        public void AnimationStart(AnimationType type, Vector3 offsetPos, float popWaitTime)
        {
            _animType = type;
            _popWaitTime = popWaitTime;
            _offsetPos = offsetPos;

            // With None, the slot is placed and shown at once and stays Idle, so later Update
            // calls never touch its transform.
            if (type == AnimationType.None)
            {
                _state = State.Idle;

                if (_rect)
                {
                    _rect.localPosition = _pos + _offsetPos;
                    _rect.localScale = Vector3.one;
                    _rect.eulerAngles = Vector3.zero;
                }

                SetEnableDraw(true);
            }
            else
            {
                _state = State.Init;
            }
        }

        public void Update()
        {
            switch (_state)
            {
                case State.Idle:
                    //アイドル状態では特に何もしない
                    break;

                case State.Init:
                    InitAnimation();
                    _step = 0;

                    _state = State.Main;
                    _timer = 0.0f;
                    // goto case runs the first Main step in the same frame as the reset, so the
                    // slot is never drawn for a frame at its old transform.
                    goto case State.Main;

                case State.Main:
                    UpdateMain();
                    break;
            }
        }

        void UpdateMain()
        {
            if (_animType == AnimationType.None)
            {
                return;
            }

            switch (_animType)
            {
                case AnimationType.Pop:
                case AnimationType.RightPop:
                    UpdatePop();
                    break;
            }

            if (_rect)
            {
                _rect.localPosition = _pos + _offsetPos;
                _rect.localScale = _scale;
                _rect.eulerAngles = _angle;
            }
        }

        void InitAnimation()
        {
            SetEnableDraw(true);

            _pos = Vector3.zero;
            _angle = Vector3.zero;
            _scale = Vector3.one;

            switch (_animType)
            {
                case AnimationType.None:
                    break;

                case AnimationType.Pop:
                case AnimationType.RightPop:
                    // A 90-degree Y rotation turns the flat image edge-on, so the digit shows no
                    // face while it waits out its pop delay.
                    _angle.y = 90;
                    break;
            }
        }

        void UpdatePop()
        {
            switch (_step)
            {
                case 0:
                    _popWaitTime -= Time.deltaTime;

                    if (_popWaitTime < 0.0f)
                    {
                        ++_step;
                        // Step 0 waits out _popWaitTime; the goto lets the bounce begin in the
                        // same frame the delay expires.
                        goto case 1;
                    }
                    break;

                case 1:
                    _timer += Time.deltaTime;

                    // t grows at 6π per second, so rate_scale equals 6 times _timer and the pop
                    // lasts just over 1/6 s. At _timer = 1/12 s, t is π/2: y is 96, the Y angle is
                    // 90·(1 − sin π/4) ≈ 26.4 and the scale is 0.5 + 1 = 1.5.
                    float rate_wave = 6.0f;
                    float t = _timer * Mathf.PI * rate_wave;
                    float posY = Mathf.Sin(t);
                    float angle_y = 90.0f * (1.0f - Mathf.Sin(t * 0.5f));

                    _pos.y = posY * 96.0f;
                    _angle.y = angle_y;

                    float rate_scale = t / Mathf.PI;

                    _scale.x = (rate_scale + posY);
                    _scale.y = (rate_scale + posY);
                    _scale.z = (rate_scale + posY);

                    // At the end the values snap to rest and _step becomes 2, which matches no
                    // case. After that only the fade rise from SetLocalPosY changes _pos.
                    if (rate_scale > 1.0f)
                    {
                        _pos.y = 0.0f;
                        _angle.y = 0.0f;
                        _scale = Vector3.one;

                        ++_step;
                    }
                    break;
            }
        }
    }
}
