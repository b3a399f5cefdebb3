using UnityEngine;

/// <summary>
/// Base for widgets that take drag, select and click input; the default handlers do nothing.
/// </summary>
public class CScrollWidget : FUIWidget
{
    public EScrollDirection _Direction;

    public virtual void StartDrag() { }
    public virtual void EndDrag() { }
    public virtual void Drag(Vector2 delta) { }

    public virtual void Select(bool selected) { }
    public virtual void Click() { }

    // FUIRoot routes its input steps through FUIWidget's handlers; a drag that moved cancels the click on release
    public override void OnDragStart() { StartDrag(); }
    public override void OnDragEnd() { EndDrag(); }
    public override void OnDrag(Vector2 delta) { if (delta != Vector2.zero) _Dragging = true; Drag(delta); }
    public override void OnSelect(bool selected) { Select(selected); }
    public override void OnClick() { Click(); }
}
