/*
 * Each frame on desktop, turns the mouse and the Interact key into pointer events, and mouse-wheel
 * movement into hotbar slot steps.
 */
using UnityEngine;

[AddComponentMenu("Daldenix/Input/MouseManager")]
public class MouseManager : MonoBehaviour
{
    public PointerManager pointerManager;

    private void Update()
    {
        if (GameManager.IsMobile()) {
            return;
        }

        if (Zone.IsActive() && !GameGui.main.IsModal()) {
            pointerManager.OnPointerMove(Input.mousePosition); // Hover

            // Only one of down, held or up fires per frame, in that order of priority, and the
            // left button and Interact key count alike.
            if (Input.GetMouseButtonDown(0) || KeyboardManager.main.IsKeyDown("Interact")) {
                pointerManager.OnPointerDown(Input.mousePosition);
            } else if (Input.GetMouseButton(0) || KeyboardManager.main.IsKeyHeld("Interact")) {
                pointerManager.OnPointerHeld(Input.mousePosition);
            } else if (Input.GetMouseButtonUp(0) || KeyboardManager.main.IsKeyUp("Interact")) {
                pointerManager.OnPointerUp();
            }

            // Handle scrolling
            if (Input.GetAxis("Mouse Wheel") != 0.0F && !pointerManager.IsPointerBlockedByGui()) {
                float rawScroll = Input.GetAxis("Mouse Wheel");
                // Rounds away from zero so any wheel movement moves at least one slot, e.g. 0.1
                // gives 1 and -0.1 gives -1.
                int scroll = rawScroll > 0 ? (int) Mathf.Ceil(rawScroll) : (int) Mathf.Floor(rawScroll);
                Messenger.Broadcast("activeHotbarSlotIncremented", scroll);
            }
        }
    }
}
