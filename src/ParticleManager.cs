/*
 * Pools particle objects per eType. Emit reuses an inactive pooled object of the requested type if
 * one exists; otherwise it instantiates that type's prefab and adds it to the pool. Each type has
 * its own list and a cursor that remembers where the last search stopped. Every emitted object is
 * parented under the game field and placed at a local position and uniform scale.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// パーティクルマネージャ
/// </summary>
public class ParticleManager : SingletonMonoBehaviour<ParticleManager>
{
    public enum eType
    {
        EnemyDead,
        Attack,
        AttackFood,
        SetFood,
        NekoBomb,
        EnemyAppear,
        Rocket,
        BigRocketHit,
        InuRocket,
        MAX
    }

    [SerializeField]
    protected GameObject[]  _particlePrefab;

    /// <summary>
    /// プレハブ保存リスト配列
    /// </summary>
    protected List<GameObject>[]   _listsCreateParticles;

    /// <summary>
    /// Per-type search cursor into the matching pool list; it wraps to 0 when it passes the end.
    /// </summary>
    protected int[]    _lastPoolingIDs;

    protected override void Awake()
    {
        base.Awake();

        _listsCreateParticles = new List<GameObject>[(int)eType.MAX];
        _lastPoolingIDs = new int[(int)eType.MAX];

        for (int i = 0; i < (int)eType.MAX; ++i)
        {
            _listsCreateParticles[i] = new List<GameObject>();
        }
    }

    /// <summary>
    /// pos and scale are local to the field transform. With no GameField instance the parent is
    /// cleared, so they apply relative to the scene root.
    /// </summary>
    protected void SetField(Transform trans, Vector3 pos, float scale)
    {
        Transform fieldTransform = null;

        if (SingletonMonoBehaviour<GameField>.Instance)
        {
            fieldTransform = SingletonMonoBehaviour<GameField>.Instance.GetFieldTransform();
        }

        trans.parent = fieldTransform;
        trans.localScale = Vector3.one * scale;
        trans.localPosition = pos;
    }

    /// <summary>
    /// パーティクル発生
    /// </summary>
    public GameObject Emit(eType type, Vector3 pos, float scale = 1.0f)
    {
        int typeIndex = (int)type;

        if (_listsCreateParticles[typeIndex] == null)
        {
            return null;
        }

        GameObject obj = null;

        //使われていないものがあれば、それを使う
        for(int i = 0; i < _listsCreateParticles[typeIndex].Count; ++i)
        {
            if(_lastPoolingIDs[typeIndex] >= _listsCreateParticles[typeIndex].Count)
            {
                _lastPoolingIDs[typeIndex] = 0;
            }

            obj = _listsCreateParticles[typeIndex][_lastPoolingIDs[typeIndex]];

            if (obj == null)
            {
                _lastPoolingIDs[typeIndex]++;
                continue;
            }
            
            if(!obj.activeSelf)
            {
                obj.SetActive(true);
                SetField(obj.transform, pos, scale);
                
                _lastPoolingIDs[typeIndex]++;

                return obj;
            }
            _lastPoolingIDs[typeIndex]++;
        }

        if(_particlePrefab == null)
        {
            return null;
        }

        if(_particlePrefab.Length <= typeIndex)
        {
            return null;
        }

        //ないなら作る
        obj = Instantiate(_particlePrefab[typeIndex]);
        SetField(obj.transform, pos, scale);

        // New objects join the pool already active and count as free only once something
        // deactivates them.
        _listsCreateParticles[typeIndex].Add(obj);

        return obj;
    }

    void Start () {
		
	}

    void Update () {
		
	}
}
