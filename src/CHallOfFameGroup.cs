/*
 * Builds one titled group of hall-of-fame rows under _ItemsHandle, taking the row prefab and
 * spacing from the shared hall-of-fame settings. Clear must run before refilling, because each
 * row's position comes from the count of _Rows.
 */
using UnityEngine;
using System.Collections.Generic;

public class CHallOfFameGroup : CInteractionBase
{
  public TextMesh _Name;
  public TextMesh _Best;
  public GameObject _ItemsHandle;
  public List<CHallOfFameRow> _Rows;

  public void Clear()
  {
    _Rows.Clear();
    CUtils.DestroyChildren(_ItemsHandle.transform);
  }

  public void AddRow(string name, int score, bool isPlayer)
  {
  
    GameObject pref = GameObject.Instantiate(_GameLogic._Leaderboards._HallOfFame._RowPrefab);
    CHallOfFameRow row = pref.GetComponent<CHallOfFameRow>();
    row.transform.parent = _ItemsHandle.transform;
    // Each new row sits one _RowHeight below the previous one, so the third row lands at y = -2 *
    // _RowHeight.
    row.transform.localPosition = new Vector3(0f, -_GameLogic._Leaderboards._HallOfFame._RowHeight * _Rows.Count, 0f);
    row.Init(name, score, isPlayer);
    _Rows.Add(row);
  }

  public void Init(int victoryCount)
  {
    // 1 gives "1 victory"; any other count, such as 0 or 5, gives the plural.
    _Name.text = (victoryCount == 1) ? string.Format("{0} victory", victoryCount) : string.Format("{0} victories", victoryCount);
  }

}
