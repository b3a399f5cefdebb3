/*
 * Rebuilds the hall of fame list. UpdateData clears it and asks the backend for the entries,
 * passing 10, and OnHofCompleted lays them out as groups of equal wins. Rows are stacked downward
 * by _CurrentHeight. A row with a playerUUID sets a persistent flag once.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class CHallOfFame : CInteractionBase
{
	public GameObject _GroupPrefab;
	public GameObject _RowPrefab;
	public GameObject _EmptyLabel;
	public int _RowHeight;
	public int _GroupHeight;
	public GameObject _ItemsHandle;
	
	public List<CHallOfFameGroup>	_Groups;
	
	float _CurrentHeight;
	
	public void Init ()
	{
	}
	
	public void UpdateData ()
	{
		Clear ();

		_GameLogic._BackendHelper.Hof ( _GameLogic._UUID, 10, OnHofCompleted );
	}
	
	public void Clear ()
	{
		_CurrentHeight = 0.0f;
		
		_Groups.Clear ();
		
		CUtils.DestroyChildren ( _ItemsHandle.transform );

		_EmptyLabel.SetActive ( false );
	}

	/// <summary>
	/// Setting the parent keeps the world position, so localPosition is set afterward to place the
	/// group at the current depth.
	/// </summary>
	public CHallOfFameGroup AddGroup ( int victoryCount )
	{
		GameObject go = Instantiate (_GroupPrefab);
		
		CHallOfFameGroup group = go.GetComponent <CHallOfFameGroup>();
		group.transform.parent = _ItemsHandle.transform;
		
		group.transform.localPosition = new Vector3 ( 0.0f, -_CurrentHeight, 0.0f );
		
		group.Init(victoryCount);
		
		_Groups.Add ( group );
		
		return group;
	}
	
	public void OnHofCompleted (Hashtable ht, int status)
	{
		Debug.Log ( string.Format ( "OnHofCompleted ({0})", status ) );
		
		if (status == 200)
		{
			CHofDataObject data = CBackendUtils.GetObject <CHofDataObject>(ht, "data");
			
			Debug.Log ( string.Format ( "Hof hofCount: {0} player: {1}", data.hof == null ? "null" : data.hof.Count.ToString (), data.player.playerName ?? "null" ) );
			
			if (data.hof != null)
			{
				int prevWins = -1;
				
				CHallOfFameGroup hallOfFameGroup = null;
				
				_EmptyLabel.SetActive ( data.hof.Count == 0 );
				
				
				foreach ( CHofItemDataObject hofItem in data.hof )
				{
					// A new group opens whenever wins changes, and the gap is added only after a
					// group with wins above 0. Example: wins 5, 5, 3 put group 5 at 0 and group 3
					// at -(2 × _RowHeight + _GroupHeight).
					if (hofItem.wins != prevWins)
					{
						if (prevWins > 0)
						{
							_CurrentHeight += _GroupHeight;
						}
						
						prevWins = hofItem.wins;
						hallOfFameGroup = AddGroup ( hofItem.wins );
						
						// Only the first group shows _Best.
						hallOfFameGroup._Best.gameObject.SetActive ( _Groups.Count == 1 );
					}
					
					hallOfFameGroup.AddRow ( hofItem.playerName, hofItem.best, hofItem.playerUUID != null );
					_CurrentHeight += _RowHeight;
					
					// The first such row sets the flag, saves and refreshes the shop; later rows
					// skip this because the flag is already true.
					if (hofItem.playerUUID != null && _GameLogic._PersistentData._HallOfFamer == false)
					{
						_GameLogic._PersistentData._HallOfFamer = true;
						_GameLogic._PersistentData.Save ();
						_GameLogic._Shop.UpdateAvailability ();
					}
				}
			}
		}
	}
}
