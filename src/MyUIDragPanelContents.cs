/*
 * Passes press, drag and scroll events on this object to a MyUIDraggablePanel, which is set in the
 * inspector or else found among the parents at Start. Scrolling is treated as a drag, and neither
 * delta is passed on.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MyUIDragPanelContents : MonoBehaviour
{
    public MyUIDraggablePanel draggablePanel;

    void Start()
    {
        if (draggablePanel == null)
        {
            draggablePanel = NGUITools.FindInParents<MyUIDraggablePanel>(gameObject);
        }
    }

    void OnPress(bool pressed)
    {
        if (enabled && NGUITools.GetActive(gameObject) && draggablePanel != null)
        {
			draggablePanel.Press(pressed);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && draggablePanel != null)
        {
            draggablePanel.Drag();
        }
    }

    void OnScroll(float delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && draggablePanel != null)
        {
            draggablePanel.Drag();
        }
    }
}
