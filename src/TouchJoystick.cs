/*
 * Holds a reference to the on-screen joystick's knob RectTransform.
 */
using UnityEngine;

public class TouchJoystick : MonoBehaviour
{
    public RectTransform knob;
}
