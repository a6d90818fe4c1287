/*
 * Holds the game-wide save state as public serializable fields: counts and points, time-attack
 * progress, released rare cats, foods and gimmicks, stored bacteria with their positions, and
 * sound and first-run flags. Field initializers give a new save its starting values, and the
 * constructor seeds the release lists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// グローバルセーブデータクラス
/// </summary>
[Serializable]
public class SaveDataGlobal
{
    /// <summary>
    /// 保存される細菌データ
    /// </summary>
    [Serializable]
    public class BactData
    {
        /// <summary>
        /// Flat record for one stored bacterium, with Pos holding its 2D position.
        /// </summary>
        public int ObjectType;
        public float Hp;
        public float MaxHp;
        public float Onaka;
        public int Type;
        public int SplitCount;
        public float DeadTimer;
        public bool isBombed;
        public bool isTraining;
        public float Param1;
        public float Param2;
        public float Param3;
        public float Param4;

        public Vector2 Pos = Vector2.zero;
    }

    /// <summary>
    /// 前回の終了時刻
    /// </summary>
    public string LastSaveTime = new System.DateTime(0).ToString();

    /// <summary>
    /// 発生餌の数
    /// </summary>
    public long AppearNekoNum;

    /// <summary>
    /// 発生餌のMax数
    /// </summary>
    public long AppearNekoMax;

    /// <summary>
    /// ネコポイントの数
    /// </summary>
    public long NekoPoint = 50;

    /// <summary>
    /// タイムアタック最終時間
    /// </summary>
    public float TimeAttackBestTime = 59940;

    /// <summary>
    /// タイムアタック現在の時間
    /// </summary>
    public float TimeAttackCurrentTime;

    /// <summary>
    /// タイムアタック現在の魔王段階
    /// </summary>
    public int TimeAttackCurrentPhase = 0;

    public List<int> ListReleaseRareNeko = new List<int>();

    public List<int> ListIsNewRareNeko = new List<int>();

    public List<int> ListReleaseFood = new List<int>();

    public List<int> ListReleaseGimmick = new List<int>();

    public List<BactData> ListBactDatas = new List<BactData>();

    public bool showReviewPop = true;

    public bool isFirstStartUp = true;

    public bool isFirstAllKill = true;

    public bool EnableSE = true;

    public bool EnableBGM = true;

    public bool EnableVoice = true;

    public SaveDataGlobal()
    {
        // Adds 0 to each of the three release lists so that entry is present from the start;
        // ListIsNewRareNeko and ListBactDatas start empty.
        if (ListReleaseRareNeko != null)
        {
            ListReleaseRareNeko.Add(0);
        }

        if (ListReleaseFood != null)
        {
            ListReleaseFood.Add(0);
        }

        if (ListReleaseGimmick != null)
        {
            ListReleaseGimmick.Add(0);
        }
    }
}
