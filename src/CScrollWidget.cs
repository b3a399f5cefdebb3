using UnityEngine;

/// <summary>
/// Base for widgets that take drag, select and click input; the default handlers do nothing.
/// </summary>
public class CScrollWidget : MonoBehaviour
{
    public EScrollDirection _Direction;

    public virtual void StartDrag() { }
    public virtual void EndDrag() { }
    public virtual void Drag(Vector2 delta) { }

    public virtual void Select(bool selected) { }
    public virtual void Click() { }
}
