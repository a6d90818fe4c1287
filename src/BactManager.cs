/*
 * Keeps the registry of objects on the play field and builds them. Each Create method instantiates
 * a prefab, parents it under the GameField's field transform and adds it to its typed list and to
 * the shared all-object list, and each Remove method takes it out of both. Neko bacteria go
 * through a pool that is searched first, so inactive instances are re-initialised rather than
 * re-instantiated. Other code reads the live lists through the getters, so collision and push
 * checks see exactly what is registered here. GameField must exist with a field transform before
 * any Create call succeeds.
 */
using System.Collections.Generic;
using UnityEngine;

public class BactManager : SingletonMonoBehaviour<BactManager>
{
	// ==============================================================
	[SerializeField]
	protected GameObject _nekoBactPrefab;
	[SerializeField]
	protected GameObject _inuBactPrefab;
	[SerializeField]
	protected GameObject _nekoFoodPrefab;
	[SerializeField]
	protected GameObject[] _gimmickPrefab;

	// ==============================================================
	protected SaveDataGlobal _saveData;
	protected List<NekoBact> _listNekoBact = new List<NekoBact>();
	protected List<InuBact> _listInuBact = new List<InuBact>();
	protected List<NekoFood> _listFood = new List<NekoFood>();
	protected List<BaseGimmick> _listGimmick = new List<BaseGimmick>();
	/// <summary>
	/// Holds the same objects as the four typed lists combined; each Create and Remove method here
	/// updates both so they stay paired.
	/// </summary>
	protected List<BaseObject> _listAllObject = new List<BaseObject>();
	// ==============================================================
	protected int _lastPoolingID = 0;
	protected List<NekoBact> _listNekoBactPool = new List<NekoBact>();
	// ==============================================================
	public List<NekoBact> GetNekoBactList()
	{
		return _listNekoBact;
	}
	public List<InuBact> GetInuBactList()
	{
		return _listInuBact;
	}
	public List<NekoFood> GetFoodList()
	{
		return _listFood;
	}
	public List<BaseGimmick> GetGimmickList()
	{
		return _listGimmick;
	}
	public List<BaseObject> GetAllObjectList()
	{
		return _listAllObject;
	}
	public int GetNekoBactNum()
	{
		if (_listNekoBact == null)
		{
			return 0;
		}
		return _listNekoBact.Count;
	}
	public int GetInuBactNum()
	{
		if (_listInuBact == null)
		{
			return 0;
		}
		return _listInuBact.Count;
	}
	public int GetFoodNum()
	{
		if (_listFood == null)
		{
			return 0;
		}
		return _listFood.Count;
	}
	public int GetGimmickNum()
	{
		if (_listGimmick == null)
		{
			return 0;
		}
		return _listGimmick.Count;
	}
	// ==============================================================
	void Start()
	{
	}
	void Update()
	{
	}
	/// <summary>
	/// Removal only unregisters the object from its typed list and the all-object list; it neither
	/// destroys nor deactivates the GameObject, and an object not in the lists is ignored.
	/// </summary>
	public void RemoveNekoFood( NekoFood food )
	{
		_listFood.Remove( food );
		_listAllObject.Remove( food );
	}
	public void RemoveNekoBact( NekoBact bact )
	{
		_listNekoBact.Remove( bact );
		_listAllObject.Remove( bact );
	}
	public void RemoveInuBact( InuBact bact )
	{
		_listInuBact.Remove( bact );
		_listAllObject.Remove( bact );
	}
	public void RemoveGimmick( BaseGimmick gim )
	{
		_listGimmick.Remove( gim );
		_listAllObject.Remove( gim );
	}
	/// <summary>
	/// Returns null without instantiating when the prefab, the GameField or its field transform is
	/// missing, so callers must check the result.
	/// </summary>
	public InuBact CreateInuBact()
	{
		if( _inuBactPrefab == null )
		{
			return null;
		}
		if( GameField.Instance == null )
		{
			return null;
		}
		Transform fieldTransform = GameField.Instance.GetFieldTransform();
		if( fieldTransform == null )
		{
			return null;
		}
		GameObject go = GameObject.Instantiate( _inuBactPrefab );
		Common.SetParent2D( go.transform, fieldTransform );
		InuBact inu = go.GetComponent<InuBact>();
		_listInuBact.Add( inu );
		_listAllObject.Add( inu );
		return inu;
	}
	/// <summary>
	/// isAddNekoNum decides whether the save data's AppearNekoNum counter is bumped; pass false for
	/// spawns that should not be counted.
	/// </summary>
	public NekoBact CreateNekoBact( bool isAddNekoNum = true )
	{
		GameObject go = null;
		if( _listNekoBactPool != null )
		{
			// Ring search over the pool starting at the cursor, at most one full lap. Null and
			// still-active entries are skipped, and the first inactive one is re-initialised
			// through InitNekoAndReborn and reused. Example: a pool of 3 with the cursor at 2,
			// entry 2 active and entry 0 inactive: the cursor wraps to 0, entry 0 is reused and
			// the cursor is left at 1.
			for( int i = 0; i < _listNekoBactPool.Count; i++ )
			{
				if( _lastPoolingID >= _listNekoBactPool.Count )
				{
					_lastPoolingID = 0;
				}
				if( _listNekoBactPool[_lastPoolingID] == null )
				{
					_lastPoolingID++;
					continue;
				}
				if( _listNekoBactPool[_lastPoolingID].gameObject.activeSelf )
				{
					_lastPoolingID++;
					continue;
				}
				_listNekoBactPool[_lastPoolingID].InitNekoAndReborn();
				go = _listNekoBactPool[_lastPoolingID].gameObject;
				_lastPoolingID++;
				break;
			}
		}
		if( GameField.Instance == null )
		{
			return null;
		}
		Transform fieldTransform = GameField.Instance.GetFieldTransform();
		if( fieldTransform == null )
		{
			return null;
		}
		// With no free pool entry, a fresh instance is made and added to the pool so it can be
		// recycled later once inactive.
		if( go == null )
		{
			if( _nekoBactPrefab == null )
			{
				return null;
			}
			go = GameObject.Instantiate( _nekoBactPrefab );
			NekoBact bact = go.GetComponent<NekoBact>();
			if( bact )
			{
				_listNekoBactPool.Add( bact );
			}
		}
		// Reused and new instances are both re-parented and registered here, so a recycled
		// bacterium re-enters the active lists.
		Common.SetParent2D( go.transform, fieldTransform );
		NekoBact nb = go.GetComponent<NekoBact>();
		_listNekoBact.Add( nb );
		_listAllObject.Add( nb );

		if( isAddNekoNum == true )
		{
			// The save data is fetched once and cached; if none exists yet, the counter is skipped
			// and the lookup is retried on the next spawn.
			if( _saveData == null )
			{
				_saveData = SaveDataManager.GetCurrentSaveData();
			}
			if( _saveData != null )
			{
				_saveData.AppearNekoNum++;
			}
		}
		return nb;
	}
	public NekoFood CreateNekoFood()
	{
		if( _nekoFoodPrefab == null )
		{
			return null;
		}
		if( GameField.Instance == null )
		{
			return null;
		}
		Transform fieldTransform = GameField.Instance.GetFieldTransform();
		if( fieldTransform == null )
		{
			return null;
		}
		GameObject go = GameObject.Instantiate( _nekoFoodPrefab );
		Common.SetParent2D( go.transform, fieldTransform );
		NekoFood food = go.GetComponent<NekoFood>();
		_listFood.Add( food );
		_listAllObject.Add( food );
		return food;
	}
	public BaseGimmick CreateGimmick( BaseGimmick.eGimmickType type )
	{
		// The enum value indexes _gimmickPrefab directly, so the inspector array must follow
		// eGimmickType order with Nabe at 0; a type past the end returns null.
		int typeInt = (int)type;
		if( _gimmickPrefab == null )
		{
			return null;
		}
		if( _gimmickPrefab.Length <= typeInt )
		{
			return null;
		}
		if( GameField.Instance == null )
		{
			return null;
		}
		Transform fieldTransform = GameField.Instance.GetFieldTransform();
		if( fieldTransform == null )
		{
			return null;
		}
		GameObject go = GameObject.Instantiate( _gimmickPrefab[ typeInt ] );
		Common.SetParent2D( go.transform, fieldTransform );
		BaseGimmick gim = go.GetComponent<BaseGimmick>();
		_listGimmick.Add( gim );
		_listAllObject.Add( gim );
		return gim;
	}
}
