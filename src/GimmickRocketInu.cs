/*
 * Flies a homing rocket to a random point on the field and damages the NekoBact near it there.
 * Awake attaches an InuRocket particle, and Start places the separate _target marker at the point
 * and emits start effects. Each frame UpdateImage blinks _targetImage, and UpdateHorming steers
 * toward the marker at up to 180° per second. On arrival the rocket damages nearby NekoBact, plays
 * effects and destroys both itself and the marker.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GimmickRocketInu : BaseGimmick
{
    [SerializeField] protected GameObject _target;
    [SerializeField] protected Image _targetImage;
    protected float _direction;
    protected GameObject _rocketParticle;
    private float _imageTimer;

    public enum eState
    {
        Main
    }
    protected StateMachine<eState> _state = new StateMachine<eState>();

    public GimmickRocketInu()
    {

    }

    /// <summary>
    /// ターゲットをセット
    /// </summary>
    public void SetTargetPos(Vector3 pos)
    {
        if (_target == null) {
            return;
        }
        // The marker is moved up to the rocket's parent so it stays at the chosen point instead of
        // travelling with the rocket. The position is then applied in that parent's local space,
        // the same space as the rocket's _pos.
        _target.transform.parent = transform.parent;
        _target.transform.localPosition = pos;
    }

    protected override void Awake()
    {
        base.Awake();

        _maxHp = 60.0f;
        _hp = _maxHp;
        _onaka = 0.0f;

        // The particle is created only when none is attached and is kept at the rocket's local
        // origin, so the trail follows it until step 2 detaches it.
        if (SingletonMonoBehaviour<ParticleManager>.Instance && _rocketParticle == null) {
            _rocketParticle = SingletonMonoBehaviour<ParticleManager>.Instance.Emit(ParticleManager.eType.InuRocket, _pos, 1.0f);
            _rocketParticle.transform.parent = transform;
            _rocketParticle.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }
    }

    protected override void Start()
    {
        _enableAppearEffect = false;
        base.Start();

        // The point is random within x 0..1080 and y 0..-1920.
        Vector3 pos = new Vector3(Random.value * 1080.0f, Random.value * -1920.0f);
        SetTargetPos(pos);
        if (SingletonMonoBehaviour<ParticleManager>.Instance) {
            SingletonMonoBehaviour<ParticleManager>.Instance.Emit(ParticleManager.eType.SetFood, Pos, 1.0f);
        }
        if (SingletonMonoBehaviour<GameField>.Instance) {
            SingletonMonoBehaviour<GameField>.Instance.SetVive(32.0f);
        }
    }

    protected override void Update()
    {
        base.Update();

        UpdateHorming();
        UpdateImage();
    }

    private void UpdateImage()
    {
        if (_targetImage == null) {
            return;
        }

        _imageTimer += Time.deltaTime;
        // Alpha is |sin(10·t)|, which repeats every π/10 ≈ 0.314 s. The marker is fully clear at t
        // = 0 and fully opaque at t ≈ 0.157 s, blinking about 3.2 times per second.
        float alpha = Mathf.Abs(Mathf.Sin(_imageTimer * 10.0f));
        Color color = new Color(1.0f, 1.0f, 1.0f, alpha);
        _targetImage.color = color;
    }

    private void UpdateHorming()
    {
        // With no marker assigned, UpdateHorming does nothing and the rocket stays where it is.
        if (_target == null) {
            return;
        }

        switch (_state.CurrentStep) {
            case 0:
                // Speed is 150 units per second, starting straight up. goto case 1 lets the first
                // move happen in the same frame.
                _speed = 50.0f * 3.0f;
                _move.x = 0.0f;
                _move.y = 1.0f;

                _state.NextStep();
                goto case 1;
            case 1:
                if (_mainImage) {
                    // The sprite uses _direction from the previous frame, offset by -90 so that a
                    // heading of 90° gives no rotation.
                    _mainImage.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, _direction - 90.0f));
                }
                Vector3 targetPos = _target.transform.localPosition;
                Vector3 myPos = Pos;
                Vector3 targetVec = targetPos - myPos;

                float moveDir = Mathf.Atan2(_move.y, _move.x) * Mathf.Rad2Deg;
                float targetDir = Mathf.Atan2(targetVec.y, targetVec.x) * Mathf.Rad2Deg;
                float deltaAngle = Mathf.DeltaAngle(moveDir, targetDir);

                _direction = moveDir;

                // The turn is capped at 180° per second. At 30 fps that is 6° per frame, so a
                // marker 90° off the heading takes 15 frames to line up with.
                float turnValue = 180.0f * Time.deltaTime;
                if (Mathf.Abs(deltaAngle) < turnValue) {
                    _direction += deltaAngle;
                } else if (deltaAngle > 0.0f) {
                    _direction += turnValue;
                } else {
                    _direction -= turnValue;
                }

                _move.x = Mathf.Cos(Mathf.Deg2Rad * _direction);
                _move.y = Mathf.Sin(Mathf.Deg2Rad * _direction);
                _pos += _move * _speed * Time.deltaTime;
                transform.localPosition = _pos;

                // Arrival means coming within 48 units of the marker, compared squared against
                // 2304 to avoid a square root.
                if ((_pos - _target.transform.localPosition).sqrMagnitude < 48.0f * 48.0f) {
                    if (SingletonMonoBehaviour<BactManager>.Instance) {
                        Vector2 selfPos = Vector2.zero;
                        Vector2 nekoPos = Vector2.zero;
                        List<NekoBact> nekoList = SingletonMonoBehaviour<BactManager>.Instance.GetNekoBactList();
                        if (nekoList != null) {
                            for (int i = nekoList.Count - 1; i >= 0; i--) {
                                if (nekoList[i] == null) {
                                    continue;
                                }
                                // A NekoBact takes 5 damage only if it passes IsHitOther with 48
                                // and its centre is also within 96 units of the rocket.
                                if (IsHitOther(nekoList[i], 48.0f)) {
                                    selfPos = new Vector2(_pos.x, _pos.y);
                                    nekoPos = new Vector2(nekoList[i].Pos.x, nekoList[i].Pos.y);
                                    if ((selfPos - nekoPos).sqrMagnitude < 96.0f * 96.0f) {
                                        nekoList[i].AddDamage(5);
                                    }
                                }
                            }
                        }
                    }
                    if (SingletonMonoBehaviour<ParticleManager>.Instance) {
                        SingletonMonoBehaviour<ParticleManager>.Instance.Emit(ParticleManager.eType.BigRocketHit, Pos, 1.0f);
                    }
                    if (SingletonMonoBehaviour<GameField>.Instance) {
                        SingletonMonoBehaviour<GameField>.Instance.SetVive(64.0f);
                    }
                    if (SingletonMonoBehaviour<SoundManager>.Instance) {
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.GimmickBomb, 0, 0, true);
                    }

                    _state.NextStep();
                }
                break;

            case 2:
                if (_rocketParticle) {
                    // The trail is moved to the rocket's parent and stopped so it can outlive the
                    // rocket. The marker is destroyed in the same frame as the rocket.
                    _rocketParticle.transform.parent = transform.parent;
                    ParticleSystem ps = _rocketParticle.GetComponentInChildren<ParticleSystem>();
                    if (ps) {
                        ps.Stop();
                    }
                }
                GameObject.Destroy(gameObject);
                GameObject.Destroy(_target.gameObject);
                break;
        }
    }
}
