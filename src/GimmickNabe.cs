/*
 * Runs a 60-second gimmick that spawns a Normal NekoBact with Onaka 0.5 at its own position every
 * 5 seconds, then removes itself. UpdateNekoAppear accumulates Time.deltaTime in _appearTimer, and
 * UpdateHP counts _hp down. At zero the gimmick unregisters from BactManager and destroys its
 * GameObject.
 */
using UnityEngine;

public class GimmickNabe : BaseGimmick
{
    public GimmickNabe()
    {

    }

    public override eGimmickType GetGimmickType()
    {
        return eGimmickType.Nabe;
    }

    protected readonly static float t_appearTimeSpan = 5.0f;
    protected float _appearTimer;

    protected override void Awake()
    {
        base.Awake();

        _maxHp = 60.0f;
        _hp = _maxHp;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        UpdateNekoAppear();
        UpdateHP();
    }

    /// <summary>
    /// 窯内のネコ更新
    /// </summary>
    private void UpdateNekoAppear()
    {
        _appearTimer += Time.deltaTime;
        // The timer is reset to zero rather than reduced by the span, so any overshoot past 5
        // seconds is dropped and the next spawn comes a full 5 seconds later.
        if (_appearTimer >= t_appearTimeSpan) {
            NekoBact neko = SingletonMonoBehaviour<BactManager>.Instance.CreateNekoBact(true);
            neko.ChangeBactType(NekoBact.eBactType.Normal);
            neko.Onaka = 0.5f;
            neko.Pos = _pos;

            _appearTimer = 0.0f;
            SetShock(1.25f);
        }
    }

    /// <summary>
    /// 寿命更新
    /// </summary>
    private void UpdateHP()
    {
        _hp -= Time.deltaTime;
        UpdateGauge((int)_hp, (int)_maxHp);

        if (_hp <= 0.0f) {
            if (SingletonMonoBehaviour<BactManager>.Instance) {
                SingletonMonoBehaviour<BactManager>.Instance.RemoveGimmick(this);
            }
            GameObject.Destroy(gameObject);
        }
    }
}
