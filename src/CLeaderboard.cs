/*
 * Shows the weekly leaderboard. UpdateData clears the view and asks the backend for current
 * results, and the callback builds the ranked rows, the player's last-week row and the countdown.
 * A coroutine started by Init refreshes the countdown about once a minute. Reaching a top-three
 * rank sets saved flags that the shop re-checks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CLeaderboard : CInteractionBase
{
  public Color _PlayerColor;
  public GameObject _RowPrefab;
  public GameObject _ItemsHandle;
  public List<CLeaderboardRow> _Rows;
  public TextMesh _Countdown;
  public float _RowHeight;
  public TextMesh _LastWeekLabel;
  public CLeaderboardRow _LastWeekRow;
  public GameObject _HaventPlayed;

  private int _CurrentWeek;

  public void Init()
  {
    StartCoroutine(CountdownWorker());
  }

  public void UpdateData()
  {
    Clear();
    // Rows appear only in the callback; on any status other than 200 the view stays cleared and
    // the countdown stays hidden.
    _GameLogic._BackendHelper.CurrentResults(_GameLogic._UUID, OnCurrentResultsCompleted);
  }

  public void Clear()
  {
    _Rows.Clear();
    CUtils.DestroyChildren(_ItemsHandle.transform);
    _LastWeekLabel.gameObject.SetActive(false);
    _LastWeekRow.gameObject.SetActive(false);
    _HaventPlayed.SetActive(false);
    _Countdown.gameObject.SetActive(false);
  }

  public void AddRow(int rank, string name, int score, bool isPlayer)
  {
  
    GameObject pref = GameObject.Instantiate(_RowPrefab);
    CLeaderboardRow row = pref.GetComponent<CLeaderboardRow>();
    row.transform.parent = _ItemsHandle.transform;
    row.transform.localPosition = new Vector3(0f, -_RowHeight * _Rows.Count, 0f);
    row.Init(rank, name, score, isPlayer);
    _Rows.Add(row);
  }
  
  private IEnumerator CountdownWorker()
  {
    while (true)
    {
      RefreshCountdown();
      // Waits until the next whole minute, for example 15 seconds at hh:mm:45.
      yield return new WaitForSeconds(60 - System.DateTime.UtcNow.Second);
    }
  }

  public void RefreshCountdown()
  {
    var utcNow = System.DateTime.UtcNow;
    // Shifts DayOfWeek so Monday is 0 and Sunday is 6, then adds the days left until next Monday
    // at midnight UTC; on Wednesday (3) that is 7 - 2 = 5 days, and on Sunday 7 - 6 = 1.
    var weekEnd = new System.DateTime(utcNow.Year, utcNow.Month, utcNow.Day) 
                  + System.TimeSpan.FromDays(7 - ((int)utcNow.DayOfWeek + 6)%7);
    var delta = weekEnd - utcNow;
    // Clamped so the display never shows negative time.
    if (delta < System.TimeSpan.Zero)
      delta = System.TimeSpan.Zero;
    _Countdown.text = string.Format("<color=#FCF2A6FF>Week {3} ends in</color> {0}d:{1:00}h:{2:00}m", delta.Days, delta.Hours, delta.Minutes, _CurrentWeek);
  }

  private void OnCurrentResultsCompleted (Hashtable ht, int status)
  {
    Debug.Log(string.Format("OnCurrentResultsCompleted ({0})", status));

    if (status == 200)
    {
      var obj = CBackendUtils.GetObject<CCurrentResultsDataObject>(ht, "data");
      _CurrentWeek = obj.week;
      _Countdown.gameObject.SetActive(true);
      RefreshCountdown();

      if (obj.currentWeek != null)
      {
        for (int i = 0; i < obj.currentWeek.Count; i++)
        {
          var item = obj.currentWeek[i];
          // A player UUID marks the player's own entry, and ranks count on from firstRank; a list
          // starting at 41 gives its third item rank 43.
          var isPlayer = item.playerUUID != null;
          var rank = obj.firstRank + i;
          AddRow(rank, item.playerName, item.score, isPlayer);

          if (isPlayer)
          {
            // Each weekly flag is set and saved only once, and the shop re-checks availability
            // after it changes.
            if (rank == 1 && !_GameLogic._PersistentData._Weekly1st)
            {
              _GameLogic._PersistentData._Weekly1st = true;
              _GameLogic._PersistentData.Save();
              _GameLogic._Shop.UpdateAvailability();
            }

            if (rank == 2 && !_GameLogic._PersistentData._Weekly2nd)
            {
              _GameLogic._PersistentData._Weekly2nd = true;
              _GameLogic._PersistentData.Save();
              _GameLogic._Shop.UpdateAvailability();
            }

            if (rank == 3 && !_GameLogic._PersistentData._Weekly3rd)
            {
              _GameLogic._PersistentData._Weekly3rd = true;
              _GameLogic._PersistentData.Save();
              _GameLogic._Shop.UpdateAvailability();
            }
          }
        }
      }

      _LastWeekLabel.gameObject.SetActive(true);
      // A last-week entry with a player UUID is shown as the player's row; otherwise the
      // not-played notice appears instead.
      if (obj.lastWeek.playerUUID != null)
      {
        _LastWeekRow.gameObject.SetActive(true);
        _LastWeekRow.Init(obj.lastWeek.rank, obj.lastWeek.playerName, obj.lastWeek.score, true);
      }
      else
      {
        _HaventPlayed.SetActive(true);
      }
    }
  }
}
