/*
 * Fills one leaderboard row as "N." followed by name and score. For the player's entry it shows
 * "You" in place of the default "Player" name and tints the rank and name with the leaderboard's
 * player colour.
 */
using UnityEngine;

public class CLeaderboardRow : CInteractionBase
{
  public TextMesh _Rank;
  public TextMesh _Name;
  public TextMesh _Score;

  public void Init(int rank, string name, int score, bool isPlayer)
  {
    _Rank.text = string.Format("{0}.", rank);
    _Name.text = ((isPlayer) && (name == "Player")) ? "You" : name;
    _Score.text = score.ToString();
    if (isPlayer)
    {
      _Rank.color = _GameLogic._Leaderboards._Leaderboard._PlayerColor;
      _Name.color = _GameLogic._Leaderboards._Leaderboard._PlayerColor;
    }
  }

}
