/*
 * Holds one joystick's name, axis and value readings, and converts the axis to an angle.
 */
using UnityEngine;

[System.Serializable]
public class MovingJoystick
{
    public string joystickName;

    public Vector2 joystickAxis;
    public Vector2 joystickValue;

    public EasyJoystick joystick;

    public float Axis2Angle(bool inDegree = true)
    {
        // Passing x before y measures clockwise from up: (1,0) gives 90 degrees, (0,1) gives 0.
        float result = Mathf.Atan2(joystickAxis.x, joystickAxis.y);

        if (inDegree)
        {
            return result * Mathf.Rad2Deg; 
        }
        else
        {
            return result;
        }
    }
}
