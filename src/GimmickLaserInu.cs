/*
 * Plays a one-shot laser sweep followed by a field-wide blast, then destroys itself, stepping
 * through a StateMachine counter. Step 0 turns _laser through a full circle at 180° per second
 * while _halo pulses. Step 1 waits half a second. Step 2 emits eight random explosion particles,
 * shakes the field, plays a sound and has a 30% chance per NekoBact of damaging it once.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GimmickLaserInu : BaseGimmick
{
    [SerializeField] protected GameObject _laser;
    [SerializeField] protected GameObject _halo;
    protected float _direction;
    protected GameObject _rocketParticle;
    private float _laserAngle;

    public enum eState
    {
        Main
    }
    protected StateMachine<eState> _state = new StateMachine<eState>();

    public GimmickLaserInu()
    {

    }

    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Start()
    {
        _enableAppearEffect = false;
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        switch (_state.CurrentStep) {
            case (int)eState.Main:
                // At 180° per second the angle passes 360 after about two seconds; for example,
                // 0.5 s in gives 90.
                _laserAngle += Time.deltaTime * 180.0f;

                if (_laser) {
                    // The z rotation starts at 180 and falls as _laserAngle grows, so the laser
                    // turns clockwise.
                    _laser.transform.localEulerAngles = new Vector3(0.0f, 0.0f, -_laserAngle + 180.0f);
                }
                if (_halo) {
                    // The halo's x and y scale follow 0.5 + 0.5·sin(angle), so they swing between
                    // 0 and 1 over the turn: 1 at 90°, 0.5 at 180° and 0 at 270°.
                    float scale = Mathf.Sin(_laserAngle * Mathf.Deg2Rad) * 0.5f;
                    _halo.transform.localScale = new Vector3(0.5f + scale, 0.5f + scale, _laserAngle);
                }

                // Once past a full turn both objects are hidden and the step advances, so the
                // sweep runs only once.
                if (_laserAngle > 360.0f) {
                    if (_laser) {
                        _laser.transform.localEulerAngles = new Vector3(0.0f, 0.0f, 0.0f);
                        _laser.gameObject.SetActive(false);
                    }
                    if (_halo) {
                        _halo.gameObject.SetActive(false);
                    }
                    _state.NextStep();
                }
                break;

            case 1:
                _state.UpdateStepTimer(Time.deltaTime);
                if (_state.StepTimer > 0.5f) {
                    _state.NextStep();
                }
                break;

            case 2:
                for (int i = 0; i < 8; i++) {
                    // Each particle point is random within x 0..1080 and y 0..-1920.
                    Vector3 effectPos = new Vector3(Random.value * 1080.0f, -(Random.value * 1920.0f));
                    SingletonMonoBehaviour<ParticleManager>.Instance.Emit(ParticleManager.eType.EnemyDead, effectPos, 1.0f);
                }
                if (SingletonMonoBehaviour<GameField>.Instance) {
                    SingletonMonoBehaviour<GameField>.Instance.SetVive(64.0f);
                }
                if (SingletonMonoBehaviour<SoundManager>.Instance) {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.GimmickBomb, 0, 0, true);
                }

                if (SingletonMonoBehaviour<BactManager>.Instance) {
                    List<NekoBact> nekos = SingletonMonoBehaviour<BactManager>.Instance.GetNekoBactList();
                    if (nekos != null) {
                        // The list is walked backwards, and each live NekoBact has a 30% chance of
                        // taking 1 to 5 damage, since Random.Range with ints excludes the upper
                        // bound 6.
                        for (int i = nekos.Count - 1; i >= 0; i--) {
                            if (nekos[i] == null) {
                                continue;
                            }
                            if (Random.value < 0.3f) {
                                nekos[i].AddDamage(Random.Range(1, 6));
                            }
                        }
                    }
                }

                // Destroying here ends the sequence, so step 2 runs in a single frame.
                GameObject.Destroy(gameObject);
                break;
        }
    }
}
