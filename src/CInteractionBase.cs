using UnityEngine;

/// <summary>
/// Base for components that reach the game logic; _GameLogic is read on every use, so it also
/// works on components made with new.
/// </summary>
public class CInteractionBase : MonoBehaviour
{
    protected CGameLogic _GameLogic
    {
        get { return CGameLogic.GetInstance(); }
    }
}
