using UnityEngine;

/// <summary>
/// This script simply makes the attached transform spin at the specified speed.
/// </summary>
public class AbsoluteSpin : MonoBehaviour
{
	/// <summary>
	/// Added straight to a Euler angle in degrees, so 360 gives one turn per second.
	/// </summary>
	public float RotationsPerSecond;
	/// <summary>
	/// Whether the angle is reset to its initial value when the component is enabled.
	/// </summary>
	public bool ResetOnEnable;

    private Transform _mTrans;

    protected float DefaultAngle;
    /// <summary>
    /// Only z is ever changed, so x and y are forced to 0 every frame.
    /// </summary>
    protected Vector3 Angles;

	// Use this for initialization
	void Start () 
    {
		_mTrans  = transform;
        DefaultAngle = _mTrans.eulerAngles.z;
        Angles.z = DefaultAngle;
	}

	private void OnEnable()
	{
        // Without the reset, the spin resumes from the angle it stopped at.
        if (ResetOnEnable)
        {
            Angles.z = DefaultAngle;
        }
	}

	// Update is called once per frame
	void Update () 
    {
        ApplyDelta(Time.deltaTime);
	}

    public void ApplyDelta(float delta)
    {
        Angles.z += RotationsPerSecond * delta;
        _mTrans.eulerAngles = Angles;
    }
}
