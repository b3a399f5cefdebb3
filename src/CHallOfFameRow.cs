/*
 * Fills one hall-of-fame row, showing "You" for the player's own default "Player" name.
 */
using UnityEngine;

public class CHallOfFameRow : MonoBehaviour
{
  public TextMesh _Name;
  public TextMesh _Score;

  public void Init(string name, int score, bool isPlayer)
  {
    _Name.text = ((isPlayer) && (name == "Player")) ? "You" : name;
    _Score.text = score.ToString();
  }

}
