/*
 * Runs the field's play loop. Every frame it advances auto-save; in the Main state it spawns Inu
 * objects on a timer scaled by the Neko count and Neko objects on a fixed timer. In the TimeAttack
 * state it steps through a numbered sequence: ready text, a scripted wave, a Black Inu and a final
 * stage with the boss gauge, then back to Main. BactManager owns the field objects, and the
 * SaveDataGlobal from SaveDataManager is the source Start rebuilds from and the list ExecSave
 * rewrites. TimeAttackCurrentPhase is saved at each phase change, so a restart picks up the same
 * phase.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One shared instance, reached by other code through
/// SingletonMonoBehaviour&lt;GameManager&gt;.Instance.
/// </summary>
public class GameManager : SingletonMonoBehaviour<GameManager>
{
    #region DEFINE
    //定数
    public static readonly float t_enemyAppearTimeSpan = 120.0f;
    /// <summary>
    /// Seconds between Neko spawns at a time rate of 1; UpdateAppearFriend scales how fast its
    /// timer fills, not this span.
    /// </summary>
    public static readonly float t_friendAppearTimeSpan = 3.0f;
    /// <summary>
    /// Seconds of accumulated frame time between automatic saves. Any call to ExecSave, manual or
    /// automatic, restarts this count.
    /// </summary>
    public static readonly float t_autoSaveSpan = 10.0f;

    /// <summary>
    /// Top-level states for _state; the TimeAttack state also uses the state machine's step number
    /// to track its progress.
    /// </summary>
    public enum eState
    {
        Main, //メイン
        TimeAttack, //タイムアタック
    }
    #endregion

    #region VARIABLE
    //時間討伐モード中のタイマー
    [SerializeField]
    protected GameTimer _timeAttackTimer = null;

    //ボス用のゲージのベース
    [SerializeField]
    protected GameObject _bossGaugeBase = null;

    //ボス用のゲージ
    [SerializeField]
    protected Gauge _bossGauge = null;


    //ゲームステート（メインゲーム用）
    protected StateMachine< eState > _state = new StateMachine<eState>();

    //ready文字
    [SerializeField]
    protected GameObject _ready = null;

    //敵とかの出現
    protected float _enemyAppearTimer = 0.0f;
    /// <summary>
    /// Seconds accumulated toward the next Neko spawn; cleared whenever the Neko count is at its
    /// cap, so a spawn always waits a full span after the count drops.
    /// </summary>
    protected float _friendAppearTimer = 0.0f;

    //セーブして更新した時間
    protected float _saveTimer = 0.0f;

    // Set in Start: Unity also sends OnApplicationPause(false) after Awake, before Start has
    // loaded the saved objects, and Start adds the dogs for that time itself.
    protected bool _isStarted = false;
    #endregion

    #region PROPERTY

    /// <summary>
    /// Seconds since the last ExecSave, read-only for other code.
    /// </summary>
    public float SaveTimer
    {
        get
        {
            return _saveTimer;
        }
    }
    #endregion

    #region PUBLIC_METHOD
    //最大数いぬの数を見る
    public static int GetInuAppearMAX()
    {
        // Returns 0 when there is no BactManager or no Neko list, so callers that compare against
        // it stop spawning in that case.
        if (SingletonMonoBehaviour<BactManager>.Instance == null)
        {
            return 0;
        }

        List<NekoBact> list = SingletonMonoBehaviour<BactManager>.Instance.GetNekoBactList();
        if (list == null)
        {
            return 0;
        }
        // The cap comes from the summed HP of every live NekoBact, with null list entries skipped.
        float hp = 0.0f;
        foreach (NekoBact neko in list)
        {
            if (neko == null)
            {
                continue;
            }
            hp += neko.HP;
        }

        // Each tier is a half-open range on the HP total; for example a total of 600 falls in the
        // under-750 tier and gives 5, and anything at 4500 or above gives 16.
        int appearMax = 1;
        if (hp < 100)
        {
            appearMax = 1;
        }
        else if (hp < 150)
        {
            appearMax = 2;
        }
        else if (hp < 250)
        {
            appearMax = 3;
        }
        else if (hp < 500)
        {
            appearMax = 4;
        }
        else if (hp < 750)
        {
            appearMax = 5;
        }
        else if (hp < 1000)
        {
            appearMax = 6;
        }
        else if (hp < 1250)
        {
            appearMax = 7;
        }
        else if (hp < 1500)
        {
            appearMax = 8;
        }
        else if (hp < 1750)
        {
            appearMax = 9;
        }
        else if (hp < 2000)
        {
            appearMax = 10;
        }
        else if (hp < 2500)
        {
            appearMax = 11;
        }
        else if (hp < 3000)
        {
            appearMax = 12;
        }
        else if (hp < 3500)
        {
            appearMax = 13;
        }
        else if (hp < 4000)
        {
            appearMax = 14;
        }
        else if (hp < 4500)
        {
            appearMax = 15;
        }
        else
        {
            appearMax = 16;
        }

        // The HP-based cap is then lowered to a second cap chosen by the highest level in
        // ListReleaseFood; when that list is null, no second cap applies.
        SaveDataGlobal data = SaveDataManager.GetCurrentSaveData();
        if (data.ListReleaseFood != null)
        {
            // Starts at 0, so an empty list or a list holding only non-positive levels is treated
            // as level 0 and gives a cap of 1.
            int releaseLevel = 0;
            int max = 0;
            foreach (int level in data.ListReleaseFood)
            {
                if (level > releaseLevel)
                {
                    releaseLevel = level;
                }
            }
            // Levels 0 to 7 give level+1, levels 8 and 9 give 10 and 12, and any higher level
            // gives 16. Example: HP total 600 gives 5, highest level 2 gives 3, so 3 is returned.
            switch (releaseLevel)
            {
                case 0:
                    {
                        max = 1;
                    }
                    break;
                case 1:
                    {
                        max = 2;
                    }
                    break;
                case 2:
                    {
                        max = 3;
                    }
                    break;
                case 3:
                    {
                        max = 4;
                    }
                    break;
                case 4:
                    {
                        max = 5;
                    }
                    break;
                case 5:
                    {
                        max = 6;
                    }
                    break;
                case 6:
                    {
                        max = 7;
                    }
                    break;
                case 7:
                    {
                        max = 8;
                    }
                    break;
                case 8:
                    {
                        max = 10;
                    }
                    break;
                case 9:
                    {
                        max = 12;
                    }
                    break;
                default:
                    {
                        max = 16;
                    }
                    break;
            }

            // Only lowers the value: the result is the smaller of the HP tier and the level cap.
            if (appearMax > max)
            {
                appearMax = max;
            }
        }

        return appearMax;
    }

    //ボスのゲージの表示切り替え
    public void ShowBossGauge( bool active )
    {
        // Does nothing when no gauge base is assigned in the inspector.
        if( _bossGaugeBase )
        {
            _bossGaugeBase.SetActive( active );
        }
    }

    //ボスのゲージの増減
    public void UpdateBossGauge( int num , int max )
    {
        // Passes the current and maximum values straight to the gauge; skipped when no gauge is
        // assigned.
        if( _bossGauge )
        {
            _bossGauge.SetParam( num , max );
        }
    }
    //時間討伐モードを始める
    public void SetTimeAttack()
    {
        // Returns early when TimeAttack is already the current state, so a repeated call does not
        // call ChangeState again.
        if (_state.CurrentState == eState.TimeAttack)
        {
            return;
        }

        _state.ChangeState(eState.TimeAttack);
    }
    #endregion

    #region PRIVATE_METHOD
    //セーブした時間からいぬを追加するか判断
    private void AddInuFromSaveTime()
    {
        // Adds Inu objects for the time since the last save: one per full five minutes, limited by
        // the room left under GetInuAppearMAX.
        SaveDataGlobal data = SaveDataManager.GetCurrentSaveData();
        if (data == null)
        {
            return;
        }

        //前回のセーブ時間
        if ( new System.DateTime( 0 ) == System.DateTime.Parse( data.LastSaveTime ) )
        {
            return;
        }

        // The current count includes objects already restored, which is why Start calls
        // SetFieldObjectFromSaveData before this method.
        int maxNum = GetInuAppearMAX();
        int currentNum = 0;
        if (SingletonMonoBehaviour<BactManager>.Instance)
        {
            currentNum = SingletonMonoBehaviour<BactManager>.Instance.GetInuBactNum();
        }

        // Room left under the cap. Example: a cap of 3 with 1 Inu on the field leaves room for 2.
        int appearLimitNum = maxNum - currentNum;
        if (appearLimitNum <= 0)
        {
            return;
        }

        // Elapsed time runs from the parsed LastSaveTime to the local DateTime.Now.
        System.TimeSpan span = System.DateTime.Now.Subtract(System.DateTime.Parse(data.LastSaveTime));

        //分
        int minute = (int)span.TotalMinutes;

        // Integer division drops partial intervals: 23 minutes gives 4, and 4 minutes gives 0,
        // which returns below.
        int appearNum = minute / 5;

        //回数
        if (appearNum <= 0)
        {
            return;
        }

        //上限数確認して回数を制限
        if (appearNum > appearLimitNum)
        {
            // Continuing the example, 4 earned spawns with room for 2 gives 2.
            appearNum = appearLimitNum;
        }

        for (int i = 0; i < appearNum; ++i)
        {
            // Each call rolls a type from the current Neko HP total without the appear effect, and
            // each call also plays the appear sound.
            ExecAppearEnemy(false);
        }
    }

    //セーブしているオブジェクト生成以後独自の生成はしない！
    private void SetFieldObjectFromSaveData()
    {
        // Rebuilds every saved object through BactManager from its ObjectType, copying the fields
        // ExecSave wrote. Entries that are null, or whose type matches no case, are skipped.
        SaveDataGlobal data = SaveDataManager.GetCurrentSaveData();
        if (data == null)
        {
            return;
        }

        if (SingletonMonoBehaviour<BactManager>.Instance == null)
        {
            return;
        }

        foreach (SaveDataGlobal.BactData bactData in data.ListBactDatas)
        {
            if (bactData == null)
            {
                continue;
            }

            // The saved ObjectType and Type are plain ints, cast back to the enums that ExecSave
            // stored from.
            switch (( BaseObject.eType )bactData.ObjectType )
            {
                case BaseObject.eType.Neko:
                    {
                        // Neko entries are the only ones that restore SplitCount, DeadTimer, the
                        // bombed flag and training, matching the extra fields ExecSave writes only
                        // for NekoBact.
                        NekoBact neko = SingletonMonoBehaviour<BactManager>.Instance.CreateNekoBact(false);
                        neko.ChangeBactType((NekoBact.eBactType)bactData.Type);
                        neko.Pos = bactData.Pos;
                        neko.HP = bactData.Hp;
                        neko.MAXHP = bactData.MaxHp;
                        neko.Onaka = bactData.Onaka;
                        neko.SplitCount = bactData.SplitCount;
                        neko.DeadTimer = bactData.DeadTimer;
                        neko.IsBombed = bactData.isBombed;
                        if (bactData.isTraining)
                        {
                            neko.SetTraining();
                        }
                        // Every restored object has its appear effect turned off; only new spawns
                        // may show it.
                        neko.EnableAppearEffect = false;
                    }
                    break;
                case BaseObject.eType.Inu:
                    {
                        InuBact inu = SingletonMonoBehaviour<BactManager>.Instance.CreateInuBact();
                        inu.SetBactType((InuBact.eInuType)bactData.Type);
                        inu.Pos = bactData.Pos;
                        inu.HP = bactData.Hp;
                        inu.MAXHP = bactData.MaxHp;
                        inu.Onaka = bactData.Onaka;
                        // Size is recomputed after HP is set, so it reflects the restored HP.
                        inu.UpdateSizeFromHP();
                        inu.EnableAppearEffect = false;
                    }
                    break;
                case BaseObject.eType.Food:
                    {
                        NekoFood food = SingletonMonoBehaviour<BactManager>.Instance.CreateNekoFood();
                        food.SetType((NekoFood.eFoodType)bactData.Type);
                        food.Pos = bactData.Pos;
                        food.HP = bactData.Hp;
                        food.MAXHP = bactData.MaxHp;
                        food.Onaka = bactData.Onaka;
                        // Same order as for Inu: HP first, then the size derived from it.
                        food.UpdateSizeFromHP();
                        food.EnableAppearEffect = false;
                    }
                    break;
                case BaseObject.eType.Gimmick:
                    {
                        // The gimmick kind is passed to the factory rather than set afterwards,
                        // and no size update follows.
                        BaseGimmick gimmick = SingletonMonoBehaviour<BactManager>.Instance.CreateGimmick((BaseGimmick.eGimmickType)bactData.Type);
                        gimmick.Pos = bactData.Pos;
                        gimmick.HP = bactData.Hp;
                        gimmick.MAXHP = bactData.MaxHp;
                        gimmick.Onaka = bactData.Onaka;
                        gimmick.EnableAppearEffect = false;
                    }
                    break;
            }
        }
    }
    #endregion

    #region CYCLE_METHOD

    protected override void Awake()
    {
        base.Awake();

    }

    private void OnApplicationPause(bool pause)
    {
        // Only a resume (pause false) after Start has run adds Inu for the time away.
        if (!pause && _isStarted)
        {
            SaveDataGlobal data = SaveDataManager.GetCurrentSaveData ();
            if (data != null) {
                // Phase 0 means no time attack is in progress; during a time attack, time away
                // adds nothing.
                if (data.TimeAttackCurrentPhase == 0) {
                    AddInuFromSaveTime ();
                }
            }
        }
    }

    private void Start()
    {
        // Set first, so any later resume event may add Inu for time away.
        _isStarted = true;

        //セーブからフィールド上のオブジェクト生成
        SetFieldObjectFromSaveData();

        SaveDataGlobal data = SaveDataManager.GetCurrentSaveData();
        if ( data != null )
        {
            // With phase 0 the Main state continues; any other phase resumes the time attack.
            if ( data.TimeAttackCurrentPhase == 0 )
            {
                AddInuFromSaveTime();

                //不具合用
                if (SingletonMonoBehaviour<BactManager>.Instance && SingletonMonoBehaviour<BactManager>.Instance.GetInuBactNum() == 0)
                {
                    InuBact inu = SingletonMonoBehaviour<BactManager>.Instance.CreateInuBact();
                    inu.Pos = new Vector3 (540, -320);
                }

                //サウンついか
                if ( SingletonMonoBehaviour<SoundManager>.Instance )
                {
                    // Main BGM starts only on this branch; time-attack music is chosen later by
                    // the step sequence.
                    SingletonMonoBehaviour<SoundManager> .Instance.PlayBGM( SoundManager.BGM_Type.Main , 0.0f , false , true );
                }
            }
            else
            {
                //続きからリスタート
                if ( _timeAttackTimer )
                {
                    // Restores the saved clock before entering TimeAttack. Step 0 keeps this value
                    // only for phases 2 and 3; for phase 1 it resets the timer to zero and starts
                    // the run over.
                    _timeAttackTimer.SetTime( data.TimeAttackCurrentTime );
                    _timeAttackTimer.gameObject.SetActive( true );
                }

                // Step 0 of UpdateTimeAttack reads the saved phase on the next Update and jumps to
                // the matching step.
                SetTimeAttack();
            }

        }
    }

    /// <summary>
    /// 場所指定付き
    /// </summary>
    public void SetEnemy(InuBact.eInuType type, Vector3 pos, bool enableApperEff)
    {
        // Creates one Inu of the given type at an exact position; the flag decides whether it
        // shows its appear effect.
        if (SingletonMonoBehaviour<BactManager>.Instance == null)
        {
            return;
        }
        InuBact inu = SingletonMonoBehaviour<BactManager>.Instance.CreateInuBact();
        inu.SetBactType( type);
        inu.EnableAppearEffect = enableApperEff;
        inu.Pos = pos;
    }

    /// <summary>
    /// 設置場所は外周からランダム
    /// </summary>
    public void SetEnemy(InuBact.eInuType type, bool enableApperEff = true)
    {
        // Picks a uniformly random point with x from 128 to 1080 and y from -480 to 0, then places
        // the Inu there through the positioned overload.
        if (SingletonMonoBehaviour<BactManager>.Instance == null)
        {
            return;
        }
        Vector2 v = new Vector2(128 + Random.value * 952, Random.value * -480f);
        SetEnemy(type, v, enableApperEff);
    }

    /// <summary>
    /// 敵登場タイミングでの抽選
    /// </summary>
    public void ExecAppearEnemy( bool enableAppaerEff = true )
    {
        // Chooses one Inu type from the summed HP of all live NekoBact and spawns it at a random
        // position. With no BactManager or no Neko list, nothing spawns and no sound plays.
        if (SingletonMonoBehaviour<BactManager>.Instance == null)
        {
            return;
        }
        List <NekoBact> list = SingletonMonoBehaviour<BactManager>.Instance.GetNekoBactList();
        if (list == null)
        {
            return;
        }
        float hp = 0.0f;
        foreach (NekoBact neko in list)
        {
            if (neko == null)
            {
                continue;
            }
            hp += neko.HP;
        }

        // One roll serves every threshold in the chosen tier. The thresholds rise within a tier,
        // so each band is the gap between two values.
        float val = Random.value;
        // Below 250 total HP only Normal appears; higher tiers bring in Red, then Green from 850,
        // then White from 1600.
        if (hp < 250)
        {
            SetEnemy(InuBact.eInuType.Normal, enableAppaerEff);
        }
        else if (hp < 450)
        {
            if (val < 0.9f)
            {
                SetEnemy(InuBact.eInuType.Normal, enableAppaerEff);
            }
            else
            {
                SetEnemy(InuBact.eInuType.Red, enableAppaerEff);
            }
        }
        else if (hp < 650)
        {
            if (val < 0.85f)
            {
                SetEnemy(InuBact.eInuType.Normal, enableAppaerEff);
            }
            else
            {
                SetEnemy(InuBact.eInuType.Red, enableAppaerEff);
            }
        }
        else if (hp < 850)
        {
            if (val < 0.8f)
            {
                SetEnemy(InuBact.eInuType.Normal, enableAppaerEff);
            }
            else
            {
                SetEnemy(InuBact.eInuType.Red, enableAppaerEff);
            }
        }
        else if (hp < 1050)
        {
            // In this tier Red takes the band from 0.05 to 0.75 (70%), Green 5%, and Normal the
            // remaining 25%.
            if (val < 0.05f)
            {
                SetEnemy(InuBact.eInuType.Green, enableAppaerEff);
            }
            else if (val < 0.75f)
            {
                SetEnemy(InuBact.eInuType.Red, enableAppaerEff);
            }
            else
            {
                SetEnemy(InuBact.eInuType.Normal, enableAppaerEff);
            }
        }
        else if (hp < 1200)
        {
            if (val < 0.075f)
            {
                SetEnemy(InuBact.eInuType.Green, enableAppaerEff);
            }
            else if (val < 0.6f)
            {
                SetEnemy(InuBact.eInuType.Red, enableAppaerEff);
            }
            else
            {
                SetEnemy(InuBact.eInuType.Normal, enableAppaerEff);
            }
        }
        else if (hp < 1400)
        {
            if (val < 0.1f)
            {
                SetEnemy(InuBact.eInuType.Green, enableAppaerEff);
            }
            else if (val < 0.55f)
            {
                SetEnemy(InuBact.eInuType.Red, enableAppaerEff);
            }
            else
            {
                SetEnemy(InuBact.eInuType.Normal, enableAppaerEff);
            }
        }
        else if (hp < 1600)
        {
            // Example: a total of 1500 lands here; a roll of 0.3 is at least 0.125 and below 0.5,
            // so Red spawns. The chances are Green 12.5%, Red 37.5%, Normal 50%.
            if (val < 0.125f)
            {
                SetEnemy(InuBact.eInuType.Green, enableAppaerEff);
            }
            else if (val < 0.5f)
            {
                SetEnemy(InuBact.eInuType.Red, enableAppaerEff);
            }
            else
            {
                SetEnemy(InuBact.eInuType.Normal, enableAppaerEff);
            }
        }
        else if (hp < 1800)
        {
            if (val < 0.01f)
            {
                SetEnemy(InuBact.eInuType.White, enableAppaerEff);
            }
            else if (val < 0.15f)
            {
                SetEnemy(InuBact.eInuType.Green, enableAppaerEff);
            }
            else if (val < 0.55f)
            {
                SetEnemy(InuBact.eInuType.Red, enableAppaerEff);
            }
            else
            {
                SetEnemy(InuBact.eInuType.Normal, enableAppaerEff);
            }
        }
        else if (hp < 2000)
        {
            if (val < 0.02f)
            {
                SetEnemy(InuBact.eInuType.White, enableAppaerEff);
            }
            else if (val < 0.2f)
            {
                SetEnemy(InuBact.eInuType.Green, enableAppaerEff);
            }
            else if (val < 0.65f)
            {
                SetEnemy(InuBact.eInuType.Red, enableAppaerEff);
            }
            else
            {
                SetEnemy(InuBact.eInuType.Normal, enableAppaerEff);
            }
        }
        else if (hp < 2200)
        {
            if (val < 0.05f)
            {
                SetEnemy(InuBact.eInuType.White, enableAppaerEff);
            }
            else if (val < 0.3f)
            {
                SetEnemy(InuBact.eInuType.Green, enableAppaerEff);
            }
            else if (val < 0.7f)
            {
                SetEnemy(InuBact.eInuType.Red, enableAppaerEff);
            }
            else
            {
                SetEnemy(InuBact.eInuType.Normal, enableAppaerEff);
            }
        }
        else if (hp < 2400)
        {
            if (val < 0.08f)
            {
                SetEnemy(InuBact.eInuType.White, enableAppaerEff);
            }
            else if (val < 0.4f)
            {
                SetEnemy(InuBact.eInuType.Green, enableAppaerEff);
            }
            else if (val < 0.75f)
            {
                SetEnemy(InuBact.eInuType.Red, enableAppaerEff);
            }
            else
            {
                SetEnemy(InuBact.eInuType.Normal, enableAppaerEff);
            }
        }
        else if (hp < 2500)
        {
            if (val < 0.1f)
            {
                SetEnemy(InuBact.eInuType.White, enableAppaerEff);
            }
            else if (val < 0.5f)
            {
                SetEnemy(InuBact.eInuType.Green, enableAppaerEff);
            }
            else if (val < 0.8f)
            {
                SetEnemy(InuBact.eInuType.Red, enableAppaerEff);
            }
            else
            {
                SetEnemy(InuBact.eInuType.Normal, enableAppaerEff);
            }
        }
        else if (hp < 2600)
        {
            if (val < 0.15f)
            {
                SetEnemy(InuBact.eInuType.White, enableAppaerEff);
            }
            else if (val < 0.55f)
            {
                SetEnemy(InuBact.eInuType.Green, enableAppaerEff);
            }
            else if (val < 0.95f)
            {
                SetEnemy(InuBact.eInuType.Red, enableAppaerEff);
            }
            else
            {
                SetEnemy(InuBact.eInuType.Normal, enableAppaerEff);
            }
        }
        else if (hp < 2700)
        {
            if (val < 0.2f)
            {
                SetEnemy(InuBact.eInuType.White, enableAppaerEff);
            }
            else if (val < 0.6f)
            {
                SetEnemy(InuBact.eInuType.Green, enableAppaerEff);
            }
            else if (val < 0.95f)
            {
                SetEnemy(InuBact.eInuType.Red, enableAppaerEff);
            }
            else
            {
                SetEnemy(InuBact.eInuType.Normal, enableAppaerEff);
            }
        }
        else if (hp < 2800)
        {
            if (val < 0.3f)
            {
                SetEnemy(InuBact.eInuType.White, enableAppaerEff);
            }
            else if (val < 0.7f)
            {
                SetEnemy(InuBact.eInuType.Green, enableAppaerEff);
            }
            else if (val < 0.95f)
            {
                SetEnemy(InuBact.eInuType.Red, enableAppaerEff);
            }
            else
            {
                SetEnemy(InuBact.eInuType.Normal, enableAppaerEff);
            }
        }
        else if (hp < 2900)
        {
            if (val < 0.4f)
            {
                SetEnemy(InuBact.eInuType.White, enableAppaerEff);
            }
            else if (val < 0.8f)
            {
                SetEnemy(InuBact.eInuType.Green, enableAppaerEff);
            }
            else if (val < 0.95f)
            {
                SetEnemy(InuBact.eInuType.Red, enableAppaerEff);
            }
            else
            {
                SetEnemy(InuBact.eInuType.Normal, enableAppaerEff);
            }
        }
        else
        {
            // At 2900 HP and above: White 50%, Green 40%, Red 5%, Normal 5%.
            if (val < 0.5f)
            {
                SetEnemy(InuBact.eInuType.White, enableAppaerEff);
            }
            else if (val < 0.9f)
            {
                SetEnemy(InuBact.eInuType.Green, enableAppaerEff);
            }
            else if (val < 0.95f)
            {
                SetEnemy(InuBact.eInuType.Red, enableAppaerEff);
            }
            else
            {
                SetEnemy(InuBact.eInuType.Normal, enableAppaerEff);
            }
        }

        //サウンド追加
        if (SingletonMonoBehaviour<SoundManager>.Instance)
        {
            // Plays once per call, whichever type was chosen.
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.InuAppear, 0.0f, 0.0f, true);
        }
    }

    public void ExecAppearFriend(float onaka = 0.5f)
    {
        // Spawns one Normal NekoBact at a random point with x from 0 to 1080 and y from -1920 to
        // -960. Onaka defaults to 0.5; the scripted wave passes 1.0.
        if (SingletonMonoBehaviour<BactManager>.Instance == null)
        {
            return;
        }

        Vector2 v = new Vector2(Random.value * 1080, -960 + Random.value * -960f);
        NekoBact neko = SingletonMonoBehaviour<BactManager>.Instance.CreateNekoBact(true);
        neko.ChangeBactType(NekoBact.eBactType.Normal);
        neko.Onaka = onaka;
        neko.Pos = v;
    }

    /// <summary>
    /// Auto-save is advanced before the state switch, so it runs in both states every frame.
    /// </summary>
    private void Update()
    {
        //自動でセーブ
        UpdateAutoSave();

        switch (_state.CurrentState)
        {
            // Both regular spawners run only in Main; TimeAttack uses its own scripted spawns and
            // faster Neko spawns.
            case eState.Main:
                {
                    //敵出現
                    UpdateAppearEnemy();

                    //味方出現
                    UpdateAppearFriend();
                }
                break;
            case eState.TimeAttack:
                {
                    //時間討伐
                    UpdateTimeAttack();
                }
                break;
        }
    }

    private void UpdateTimeAttack()
    {
        // Each case is one step. Most steps run once and call NextStep, while steps 1, 4, 6, 7, 10
        // and 12 wait across frames on a timer or on the Inu count.
        switch( _state.CurrentStep )
        {
            case 0:
                {
                    //セーブで続き確認
                    int phase = 0;
                    SaveDataGlobal data = SaveDataManager.GetCurrentSaveData();
                    if( data != null )
                    {
                        // With no save data the phase stays 0 and a fresh run begins.
                        phase = data.TimeAttackCurrentPhase;
                    }

                    //1フェーズ終わって2フェーズ中
                    if( phase == 2 )
                    {
                        // Phase 2 means the first wave was already spawned and saved, so the run
                        // skips ahead to the boss music and the wait for all Inu to fall.
                        _state.ChangeStep( 3 );
                        return;
                    }

                    //最終ボスから
                    if( phase == 3 )
                    {
                        // Phase 3 means the Black Inu was already spawned and saved, so the run
                        // skips to the last stage, which shows the boss gauge.
                        _state.ChangeStep( 9 );
                        return;
                    }

                    //タイマースタート
                    if( _timeAttackTimer )
                    {
                        _timeAttackTimer.gameObject.SetActive( true );
                        // A fresh run always starts the clock from zero.
                        _timeAttackTimer.SetTime( 0.0f );
                    }

                    //入る
                    if( data != null )
                    {
                        // Phase 1 is saved at once, so a restart during the ready text comes back
                        // into TimeAttack instead of Main.
                        data.TimeAttackCurrentPhase = 1;
                    }
                    ExecSave();

                    if( _ready )
                    {
                        _ready.SetActive( true );
                    }

                    _state.NextStep();
                }
                break;
            case 1:
                {
                    // The step timer counts up with frame time; the ready text stays up for just
                    // over three seconds.
                    _state.UpdateStepTimer( Time.deltaTime );
                    if( _state.StepTimer > 3.0f )
                    {
                        if( _ready )
                        {
                            _ready.SetActive( false );
                        }
                        _state.NextStep();
                    }
                }
                break;
            case 2:
                {
                    //敵出現
                    AppearEnemyTimeAttackPhase1();

                    //2フェーズに移行
                    SaveDataGlobal data = SaveDataManager.GetCurrentSaveData();
                    if( data != null )
                    {
                        data.TimeAttackCurrentPhase = 2;
                    }
                    ExecSave();

                    _state.NextStep();
                }
                break;
            case 3:
                { 
                    if (SingletonMonoBehaviour<SoundManager>.Instance)
                    {
                        SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(SoundManager.BGM_Type.Boss, 0.0f, false, true);
                    }

                    //ゲームボタン有効
                    if (SingletonMonoBehaviour<BaseScene>.Instance)
                    {
                        // The scene singleton is cast straight to MainGameScene before its game
                        // buttons are turned on.
                        MainGameScene mainGameSc = (MainGameScene)SingletonMonoBehaviour<BaseScene>.Instance;
                        if (mainGameSc)
                        {
                            mainGameSc.SetButtonEnable(true);
                        }
                    }

                    _state.NextStep();
                }
                // Falls through after NextStep, so step 4's spawning, timer and Inu check also run
                // in this same frame.
                goto case 4;
            case 4:
                //プレイヤーキャラ大量出現
                UpdateAppearFriend(200, 5.0f);

                //タイマー更新
                if(_timeAttackTimer)
                {
                    // The run clock advances only during steps 4 and 10.
                    _timeAttackTimer.UpdateTime();
                }

                //いぬを全部倒した
                if(SingletonMonoBehaviour<BactManager>.Instance)
                {
                    int inuNum = SingletonMonoBehaviour<BactManager>.Instance.GetInuBactNum();
                    // The step moves on only when no Inu remain, checked every frame.
                    if( inuNum == 0 )
                    {
                        _state.NextStep();
                    }
                }
                break;
            case 5:
                // Silence before the two-second pause that follows.
                if (SingletonMonoBehaviour<SoundManager>.Instance)
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.StopBGM();
                }
                _state.NextStep();
                break;
            case 6:
                {
                    _state.UpdateStepTimer( Time.deltaTime );
                    if( _state.StepTimer > 2.0f )
                    {
                        if( _ready )
                        {
                            _ready.SetActive( false );
                        }

                        if (SingletonMonoBehaviour<SoundManager>.Instance)
                        {
                            // Starts the music for the shaking stage after the two-second wait.
                            SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(SoundManager.BGM_Type.Gogogogo, 0.0f, true, false);
                        }

                        _state.NextStep();
                    }
                }
                break;
            case 7:
                //揺らす
                if( SingletonMonoBehaviour<GameField>.Instance)
                {
                    // The shake call is repeated every frame for the five seconds this step lasts.
                    SingletonMonoBehaviour<GameField>.Instance.SetVive( 16.0f );
                }
                _state.UpdateStepTimer( Time.deltaTime );
                if( _state.StepTimer > 5.0f )
                {
                    _state.NextStep();
                }
                break;
            case 8:
                {
                    //敵出現
                    AppearEnemyTimeAttackPhase2();

                    //3フェーズに移行
                    SaveDataGlobal data = SaveDataManager.GetCurrentSaveData();
                    if( data != null )
                    {
                        data.TimeAttackCurrentPhase = 3;
                    }
                    ExecSave();

                    _state.NextStep();
                }
                break;
            case 9:
                // Also the entry step when resuming from phase 3: last-boss music plays and the
                // boss gauge is shown.
                if (SingletonMonoBehaviour<SoundManager>.Instance)
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(SoundManager.BGM_Type.LastBoss, 0.0f, false, true);
                }

                //ゲージ表示ON
                ShowBossGauge( true );

                _state.NextStep();
                break;
            case 10:
                //プレイヤーキャラ大量出現
                UpdateAppearFriend(200, 5.0f);

                //タイマー更新
                if( _timeAttackTimer )
                {
                    _timeAttackTimer.UpdateTime();
                }
                
                //いぬを全部倒した
                if(SingletonMonoBehaviour<BactManager>.Instance)
                {
                    int inuNum = SingletonMonoBehaviour<BactManager>.Instance.GetInuBactNum();
                    if( inuNum == 0 )
                    {
                        _state.NextStep();
                    }
                }
                break;
            case 11:
                //クリア
                {
                    SaveDataGlobal data = SaveDataManager.GetCurrentSaveData();
                    // Both the save data and the timer are needed; phase 0 then makes the next
                    // Start resume in Main.
                    if( data != null && _timeAttackTimer )
                    {
                        data.TimeAttackCurrentPhase = 0;
                        //ハイスコア
                        if( _timeAttackTimer.GetTimeSec() < data.TimeAttackBestTime )
                        {
                            data.TimeAttackBestTime = _timeAttackTimer.GetTimeSec();
                        }
                    }
                    // The save also records the final clock value, since ExecSave reads the phase
                    // before this point only through data, which is now 0, so the run clock is not
                    // stored.
                    ExecSave();

                    if (SingletonMonoBehaviour<SoundManager>.Instance)
                    {
                        SingletonMonoBehaviour<SoundManager>.Instance.StopBGM();
                    }

                    _state.NextStep();
                }
                break;
            case 12:
                _state.UpdateStepTimer( Time.deltaTime );
                // A six-second pause before the result popup.
                if( _state.StepTimer > 6.0f )
                {
                    _state.NextStep();
                }
                break;
            case 13:
                {
                    //もどるボタン
                    string str = "おめでとう！\nいぬ細菌ボスに勝利しました！\n\n<color=red>討伐タイム " + Common.GetTimeStringMin(_timeAttackTimer.GetTimeSec()) + "</color>\n\nベスト討伐タイムはいつでも\nデータボタンから表示出来ます。";

                    // The score is the time in hundredths of a second, truncated by the cast:
                    // 83.456 seconds reports 8345.
                    DefaultLeaderboad.ReportScore(DefaultLeaderboad.eRankingType.Boss, (long)(_timeAttackTimer.GetTimeSec() * 100f));

                    //サウンド
                    if ( SingletonMonoBehaviour<SoundManager>.Instance)
                    {
                        SingletonMonoBehaviour<SoundManager>.Instance.PlaySE( SoundManager.SE_Type.Event, 0.0f, 0.0f, true );
                    }

                    if ( SingletonMonoBehaviour<PopupManager>.Instance )
                    {
                        // Shows the congratulation text with the formatted run time and a single
                        // OK button.
                        SingletonMonoBehaviour<PopupManager>.Instance.OpenPopup( str , Popup.PopButtonType.OK );
                    }

                    //ゲージ表示OFF
                    ShowBossGauge( false );

                    _state.NextStep();
                }
                break;
            case 14:
                if (SingletonMonoBehaviour<SoundManager>.Instance)
                {
                    SingletonMonoBehaviour<SoundManager>.Instance.PlayBGM(SoundManager.BGM_Type.Main, 0.0f, false, true);
                }
                // The return to Main switches to the regular spawners on the next Update.
                _state.ChangeState( eState.Main );
                break;
        }
    }

    //セーブ
    public void ExecSave()
    {
        // Rewrites the whole object list from the current field, then writes the save through
        // SaveDataManager. With no save data nothing is saved and the auto-save timer keeps
        // counting.
        SaveDataGlobal data = SaveDataManager.GetCurrentSaveData();
        if (data == null)
        {
            return;
        }

        // Cleared first, so the list holds exactly the live objects in the order Neko, Inu, Food,
        // gimmicks, which SetFieldObjectFromSaveData reads back.
        data.ListBactDatas.Clear();

        // Bact
        foreach (NekoBact neko in SingletonMonoBehaviour<BactManager>.Instance.GetNekoBactList())
        {
            if (neko == null)
            {
                continue;
            }

            // Neko entries carry SplitCount, DeadTimer, training and bombed state on top of the
            // common fields.
            SaveDataGlobal.BactData bactData = new SaveDataGlobal.BactData();
            bactData.ObjectType = (int)neko.GetObjectType();
            bactData.Pos = neko.Pos;
            bactData.Hp = neko.HP;
            bactData.MaxHp = neko.MAXHP;
            bactData.Onaka = neko.Onaka;
            bactData.SplitCount = neko.SplitCount;
            bactData.DeadTimer = neko.DeadTimer;
            bactData.isTraining = neko.IsTraining;
            bactData.isBombed = neko.IsBombed;

            // Type stores the Neko kind, which SetFieldObjectFromSaveData casts back to
            // NekoBact.eBactType.
            bactData.Type = (int)neko.GetNekoType();

            data.ListBactDatas.Add(bactData);
        }

        // Inu
        foreach ( InuBact inu in SingletonMonoBehaviour<BactManager>.Instance.GetInuBactList() )
        {
            if (inu == null)
            {
                continue;
            }

            SaveDataGlobal.BactData bactData = new SaveDataGlobal.BactData();
            bactData.ObjectType = (int)inu.GetObjectType();
            bactData.Pos = inu.Pos;
            bactData.Hp = inu.HP;
            bactData.MaxHp = inu.MAXHP;
            bactData.Onaka = inu.Onaka;

            // For Inu, Type is the Inu kind, cast back to InuBact.eInuType on restore.
            bactData.Type = (int)inu.GetInuType();

            data.ListBactDatas.Add(bactData);
        }

        // Food
        foreach ( NekoFood food in SingletonMonoBehaviour<BactManager>.Instance.GetFoodList() )
        {
            if (food == null)
            {
                continue;
            }

            SaveDataGlobal.BactData bactData = new SaveDataGlobal.BactData();
            bactData.ObjectType = (int)food.GetObjectType();
            bactData.Pos = food.Pos;
            bactData.Hp = food.HP;
            bactData.MaxHp = food.MAXHP;
            bactData.Onaka = food.Onaka;

            // For food, Type is the food kind, restored through NekoFood.eFoodType.
            bactData.Type = (int)food.GetFoodType();

            data.ListBactDatas.Add(bactData);
        }

        foreach( BaseGimmick gimmick in SingletonMonoBehaviour<BactManager>.Instance.GetGimmickList() )
        {
            if (gimmick == null)
            {
                continue;
            }

            SaveDataGlobal.BactData bactData = new SaveDataGlobal.BactData();
            bactData.ObjectType = (int)gimmick.GetObjectType();
            bactData.Pos = gimmick.Pos;
            bactData.Hp = gimmick.HP;
            bactData.MaxHp = gimmick.MAXHP;
            bactData.Onaka = gimmick.Onaka;

            // For gimmicks, Type is the gimmick kind, which restore passes to CreateGimmick.
            bactData.Type = (int)gimmick.GetGimmickType();

            data.ListBactDatas.Add(bactData);
        }

        //時間討伐時は時計を保存
        if( data.TimeAttackCurrentPhase != 0 )
        {
            // The clock is stored only while a time attack is in progress, which Start hands back
            // to the timer on resume.
            if( _timeAttackTimer )
            {
                data.TimeAttackCurrentTime = _timeAttackTimer.GetTimeSec();
            }
        }

        // Reset before writing, so even a manual save pushes the next auto-save a full span away.
        _saveTimer = 0.0f;

        SaveDataManager.ExecSave();
    }
    #endregion

    #region PRIVATE_METHOD

    //自動セーブ
    private void UpdateAutoSave()
    {
        // Adds frame time and saves once the total reaches the span; ExecSave resets the total to
        // zero.
        _saveTimer += Time.deltaTime;
        if( _saveTimer >= t_autoSaveSpan )
        {
            ExecSave();
        }
    }

    public void AppearEnemyTimeAttackPhase1()
    {
        // Adds 200 Neko objects with Onaka 1.0, with no cap and no check of the current count.
        for(int i = 0 ; i < 200; ++i)
        {
            ExecAppearFriend( 1.0f );    
        }

        // Five Green Inu are placed on a 320-unit arc around this center, with a White Inu at the
        // center.
        Vector3 center = new Vector3 (540, -280, 0);
        int greenNum = 5;
        float rad = Mathf.PI / 2.0f;
        Vector3 v = Vector3.zero;
        for ( int i = 0 ; i < greenNum ; ++i)
        {
            v = center;
            v.x += Mathf.Sin( rad ) * 320;
            v.y += Mathf.Cos( rad ) * 320;
            SetEnemy(InuBact.eInuType.Green, v, true );
            // The step is integer division of 180 by greenNum - 1, so greenNum must be at least 2.
            // With 5 the step is 45 degrees: from 90 to 270 degrees the points run (860,-280),
            // about (766,-506), (540,-600), about (314,-506) and (220,-280), a half circle below
            // the center.
            rad += ( ( 180 / ( greenNum - 1 ) ) * Mathf.Deg2Rad );
        }
        SetEnemy(InuBact.eInuType.White, center, true );

        //サウンド追加
        if (SingletonMonoBehaviour<SoundManager>.Instance)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.InuAppear, 0.0f, 0.0f, true);
        }
    }

    public void AppearEnemyTimeAttackPhase2()
    {
        // A single Black Inu at the same center that phase 1 uses, followed by the appear sound
        // and the bomb sound.
        Vector3 v = new Vector3 (540, -280, 0);
        SetEnemy(InuBact.eInuType.Black, v, true );

        //サウンド追加
        if (SingletonMonoBehaviour<SoundManager>.Instance)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.InuAppear, 0.0f, 0.0f, true);
        }

        //サウンド追加
        if (SingletonMonoBehaviour<SoundManager>.Instance)
        {
            SingletonMonoBehaviour<SoundManager>.Instance.PlaySE(SoundManager.SE_Type.GimmickBomb, 0.0f, 0.0f, true);
        }
    }

    //敵の出現処理
    private void UpdateAppearEnemy()
    {
        if ( SingletonMonoBehaviour<BactManager>.Instance == null)
        {
            return;
        }

        int currentInuNum = SingletonMonoBehaviour<BactManager>.Instance.GetInuBactNum();
        // Counting stops while the Inu count is at the cap, but the timer keeps its value, so a
        // spawn can follow soon after the count drops.
        if ( currentInuNum >= GetInuAppearMAX() )
        {
            return;
        }

        _enemyAppearTimer += Time.deltaTime;

        //菌数
        int nekoNum = SingletonMonoBehaviour<BactManager>.Instance.GetNekoBactNum();
        // Below 50 Neko the span stays at the full base value; the 1.0 here is never used in that
        // case.
        float addRate = 1.0f;
        float timeSpan = t_enemyAppearTimeSpan;
        if ( nekoNum >= 50 )
        {
            // Each 1000 Neko above 50 moves the rate from 0 to 1, and it is clamped at 1.
            addRate = ( nekoNum - 50 ) / 1000.0f;
            if (addRate >= 1.0f)
            {
                addRate = 1.0f;
            }

            // The span is 12 + 108 × (1 − rate) seconds with the base of 120. For example, 550
            // Neko give a rate of 0.5 and 66 seconds, and 1050 or more Neko give the floor of 12
            // seconds.
            timeSpan = t_enemyAppearTimeSpan * 0.1f + t_enemyAppearTimeSpan * 0.9f * ( 1.0f - addRate );
        }

        if( timeSpan <= _enemyAppearTimer)
        {
            // One Inu per interval, with its appear effect; the timer then restarts from zero.
            ExecAppearEnemy(true);
            _enemyAppearTimer = 0.0f;
        }
    }

    //プレイヤーキャラの出現処理
    private void UpdateAppearFriend(int max = 10, float timeRate = 1.0f )
    {
        if ( SingletonMonoBehaviour<BactManager>.Instance == null)
        {
            return;
        }

        int currentNekoNum = SingletonMonoBehaviour<BactManager>.Instance.GetNekoBactNum ();
        // At or above the cap the timer is cleared, not just paused.
        if ( currentNekoNum >= max )
        {
            _friendAppearTimer = 0.0f;
            return;
        }

        // timeRate scales how fast the timer fills: 1 gives one Neko every 3 seconds, 5 gives one
        // every 0.6 seconds.
        _friendAppearTimer += Time.deltaTime * timeRate;

        if( t_friendAppearTimeSpan <= _friendAppearTimer)
        {
            ExecAppearFriend(0.5f);
            _friendAppearTimer = 0.0f;
        }
    }
    #endregion
}
