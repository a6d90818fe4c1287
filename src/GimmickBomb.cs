/*
 * Runs a 30-second gimmick that swallows each NekoBact overlapping a square around it and releases
 * new ones when its life runs out. Each frame UpdateNekoGet destroys the overlapping NekoBact and
 * adds to _onaka. UpdateHP then counts _hp down by Time.deltaTime and, at zero, unregisters from
 * BactManager, spawns one NekoBact per whole unit of _onaka, plays effects and destroys itself.
 * _onaka is the state carried from capture to release.
 */
using System.Collections.Generic;
using UnityEngine;

public class GimmickBomb : BaseGimmick
{
    public GimmickBomb()
    {

    }

    public override eGimmickType GetGimmickType()
    {
        return eGimmickType.Bomb;
    }

    protected override void Awake()
    {
        base.Awake();

        // Life is in seconds because UpdateHP subtracts Time.deltaTime, and _onaka starts at zero
        // so the release count covers only what this instance absorbed.
        _maxHp = 30.0f;
        _hp = _maxHp;
        _onaka = 0.0f;
    }

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        UpdateNekoGet();
        UpdateHP();
    }

    /// <summary>
    /// 窯内のネコ取得
    /// </summary>
    private void UpdateNekoGet()
    {
        bool isGetNeko = false;

        if (SingletonMonoBehaviour<BactManager>.Instance) {
            List<NekoBact> nekoList = SingletonMonoBehaviour<BactManager>.Instance.GetNekoBactList();
            List<NekoBact> getList = new List<NekoBact>();
            int defLeft = 0;
            int defTop = 0;
            int defRight = 0;
            int defBottom = 0;

            float size = 0;
            float half = 0;
            int targetLeft = 0;
            int targetTop = 0;
            int targetRight = 0;
            int targetBottom = 0;
            Vector3 pos = _pos;
            // The capture area is a 128-unit square centred on _pos and truncated to ints. For
            // _pos (500, -300) it spans x 436..564 and y -364..-236, and each NekoBact is boxed
            // with a half-width of Size × Pixel × 0.5.
            half = 64.0f;
            defLeft = (int)(pos.x - half);
            defTop = (int)(pos.y - half);
            defRight = (int)(pos.x + half);
            defBottom = (int)(pos.y + half);

            foreach (var neko in nekoList) {
                if (neko == null) {
                    continue;
                }

                size = neko.Size * neko.Pixel * 0.5f;
                targetLeft = (int)(neko.Pos.x - size);
                targetTop = (int)(neko.Pos.y - size);
                targetRight = (int)(neko.Pos.x + size);
                targetBottom = (int)(neko.Pos.y + size);
                if (Common.IsHitRect(defLeft, defRight, defTop, defBottom, targetLeft, targetRight, targetTop, targetBottom)) { // 当たるか
                    // Destruction is deferred until after the foreach so ForceDestroy is not
                    // called while nekoList is being enumerated.
                    getList.Add(neko);
                    if (neko.IsBombed == false) {
                        // A NekoBact not yet through a bomb adds 1.1 and a released one adds 1.0,
                        // so fractions build up: ten fresh captures add about 11. Because of
                        // truncation at release, a total just under 11 still gives only 10.
                        _onaka += 1.1f;
                    } else {
                        _onaka += 1.0f;
                    }
                    isGetNeko = true;
                }
            }

            for (int i = 0; i < getList.Count; i++) {
                getList[i].ForceDestroy();
            }
        }

        if (isGetNeko) {
            // The shock and the entry sound fire once per frame with any capture, and the sound is
            // not restarted while it is still playing.
            SetShock(1.25f);
            if (SingletonMonoBehaviour<SoundManager>.Instance && SingletonMonoBehaviour<SoundManager>.Instance.IsPlaySE(SoundManager.SE_Type.GimmickBombIn) == false) {
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.GimmickBombIn, 0, 0, true);
            }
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
            // The fraction is dropped by truncation, so an _onaka of 3.3 releases three.
            int nekoNum = (int)_onaka;

            NekoBact neko = null;
            for (int i = 0; i < nekoNum; i++) {
                neko = SingletonMonoBehaviour<BactManager>.Instance.CreateNekoBact(true);
                if (neko) {
                    neko.Pos = _pos;
                    neko.ChangeBactType(NekoBact.eBactType.Normal);
                    // Released NekoBact are marked IsBombed so that recapturing them adds only
                    // 1.0, and about half of them get SplitCount set to t_maxSplit.
                    neko.IsBombed = true;
                    if (Random.value < 0.5f) {
                        neko.SplitCount = NekoBact.t_maxSplit;
                    }
                    // Each one gets a random push of -24..24 on both axes, which scatters them
                    // from the shared start point.
                    Vector2 move = new Vector2(Random.value * 48.0f - 24.0f, Random.value * 48.0f - 24.0f);
                    neko.AddOtherMove(move);
                }
            }

            if (SingletonMonoBehaviour<SoundManager>.Instance) {
                SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.GimmickBomb, 0, 0, true);
            }
            if (SingletonMonoBehaviour<ParticleManager>.Instance) {
                SingletonMonoBehaviour<ParticleManager>.Instance.Emit(ParticleManager.eType.EnemyDead, _pos, 1.0f);
                SingletonMonoBehaviour<ParticleManager>.Instance.Emit(ParticleManager.eType.EnemyAppear, _pos, 1.0f);
            }

            if (SingletonMonoBehaviour<GameField>.Instance) {
                SingletonMonoBehaviour<GameField>.Instance.SetVive(32.0f);
            }
            GameObject.Destroy(gameObject);
        }
    }
}
