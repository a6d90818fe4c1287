/*
 * Flies a homing rocket at the nearest InuBact and, on contact, damages the InuBact around it
 * before destroying itself. Awake attaches a Rocket particle as a child. UpdateHorming then runs a
 * StateMachine step counter: step 0 picks a target and sets an upward move at 250 units per
 * second. Step 1 steers toward the target at up to 180° per second. Step 2 detaches and stops the
 * particle and destroys the rocket. SetTarget can preset _target, but step 0 clears it and
 * searches again.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GimmickRocketChild : BaseGimmick
{
    public enum eState
    {
        Main
    }
    protected StateMachine<eState> _state = new StateMachine<eState>();
    protected BaseObject _target;
    protected float _direction;
    protected GameObject _rocketParticle;

    public GimmickRocketChild()
    {

    }

    /// <summary>
    /// ターゲットセット
    /// </summary>
    public void SetTarget(BaseObject target)
    {
        _target = target;
    }

    protected override void Awake()
    {
        base.Awake();

        _maxHp = 60.0f;
        _hp = _maxHp;
        _onaka = 0.0f;

        // The particle is created only when none is attached and is parented at local zero so it
        // follows the rocket. Step 2 later moves it off the rocket before the rocket is destroyed.
        if (SingletonMonoBehaviour<ParticleManager>.Instance && _rocketParticle == null) {
            _rocketParticle = SingletonMonoBehaviour<ParticleManager>.Instance.Emit(ParticleManager.eType.Rocket, _pos, 1.0f);
            _rocketParticle.transform.parent = transform;
            _rocketParticle.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
        }
    }

    protected override void Start()
    {
        _enableAppearEffect = false;
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        UpdateHorming();
    }

    private void SerchTargetInu()
    {
        if (SingletonMonoBehaviour<BactManager>.Instance == null) {
            return;
        }

        List<InuBact> inuList = SingletonMonoBehaviour<BactManager>.Instance.GetInuBactList();

        // Distances are compared squared, which gives the same order as true distance. Null
        // entries are skipped, and _target stays unchanged when none is left.
        float minDist = float.MaxValue;
        int targetIndex = -1;
        for (int i = 0; i < inuList.Count; i++) {
            if (inuList[i] == null) {
                continue;
            }

            float dist = (_pos - inuList[i].Pos).sqrMagnitude;
            if (dist < minDist) {
                minDist = dist;
                targetIndex = i;
            }
        }
        if (targetIndex != -1) {
            _target = inuList[targetIndex];
        }
    }

    private void UpdateHorming()
    {
        switch (_state.CurrentStep) {
            case (int)eState.Main:
                _target = null;
                SerchTargetInu();
                // Speed is 250 units per second and the starting direction is straight up (+y).
                // goto case 1 lets the first move happen in the same frame.
                _speed = 50.0f * 5.0f; 
                _move.x = 0.0f;
                _move.y = 1.0f;

                _state.NextStep();
                goto case 1;
            case 1:
                // Without a target the rocket keeps flying along its current heading and searches
                // again every frame.
                if (_target == null) {
                    SerchTargetInu();
                    _pos += _move * _speed * Time.deltaTime;
                    transform.localPosition = _pos;
                } else {
                    if (_mainImage) {
                        // The sprite uses _direction from the previous frame, offset by -90 so
                        // that a heading of 90° (straight up) gives no rotation.
                        _mainImage.transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, _direction - 90.0f));
                    }
                    Vector3 targetPos = _target.Pos;
                    Vector3 myPos = Pos;
                    Vector3 targetVec = targetPos - myPos;

                    float moveDir = Mathf.Atan2(_move.y, _move.x) * Mathf.Rad2Deg;
                    float targetDir = Mathf.Atan2(targetVec.y, targetVec.x) * Mathf.Rad2Deg;
                    // Mathf.DeltaAngle returns the signed shortest turn from the current heading
                    // to the target direction, in -180..180.
                    float deltaAngle = Mathf.DeltaAngle(moveDir, targetDir);

                    _direction = moveDir;

                    // Turning is capped at 180° per second. At 60 fps the cap is 3°, so a 10°
                    // difference is closed over four frames (3, 3, 3, 1), while a 2° difference is
                    // taken at once.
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

                    // On a hit, each InuBact for which IsHitOther with 256 holds takes 40 damage
                    // and gets a hit particle. This includes the target only if it passes that
                    // test too.
                    if (IsHitOther(_target, 0.0f)) {
                        if (SingletonMonoBehaviour<BactManager>.Instance) {
                            List<InuBact> inuList = SingletonMonoBehaviour<BactManager>.Instance.GetInuBactList();
                            if (inuList != null) {
                                for (int i = 0; i < inuList.Count; i++) {
                                    if (inuList[i] == null) {
                                        continue;
                                    }
                                    if (IsHitOther(inuList[i], 256.0f)) {
                                        if (SingletonMonoBehaviour<ParticleManager>.Instance) {
                                            SingletonMonoBehaviour<ParticleManager>.Instance.Emit(ParticleManager.eType.BigRocketHit, inuList[i].Pos, 1.0f);
                                        }
                                        inuList[i].AddDamage(40);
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
                        // The break skips the step timer update below, so the next frame goes
                        // straight to step 2.
                        _state.NextStep();
                        break;
                    }
                }
                // The timer advances only on frames without a hit, and after 12 seconds in this
                // step the rocket gives up and moves to step 2.
                _state.UpdateStepTimer(Time.deltaTime);
                if (_state.StepTimer >= 12.0f) {
                    _state.NextStep();
                }
                break;

            case 2:
                if (_rocketParticle) {
                    // ParticleSystem.Stop stops emission by default, so the detached trail can
                    // finish its live particles after the rocket is destroyed.
                    _rocketParticle.transform.parent = transform.parent;
                    ParticleSystem ps = _rocketParticle.GetComponentInChildren<ParticleSystem>();
                    if (ps) {
                        ps.Stop();
                    }
                }
                GameObject.Destroy(gameObject);
                break;
        }
    }
}
