/*
 * Gives a hover car model two visual motions. First, a forward tilt that grows while accelerating
 * and shrinks while decelerating, with its limit scaled by the ratio of current speed to topSpeed.
 * Second, a steady up-and-down bob between two bounds, run in Update. Init must run first, because
 * it sets topSpeed and derives the bob bounds from the model's starting local height.
 */
using UnityEngine;

public class HoverEngine : MonoBehaviour, ISpecialEngine {

    public Transform carModelTranform;    
    public float maxAngleForward;
    public float angleAccel;
    public float angleDeccel;
    public float bobingAmplitude;
    public float bobingSpeed;

    private float curBobPos;
    private bool moveUp;
    private float minBob;
    private float maxBob;

    private float curAngle;
    private float topSpeed;

    private float accel;
    private float deccel;

    public void Init(float topSpeed, float accel, float deccel)
    {
        this.topSpeed = topSpeed;
        this.accel = accel;
        this.deccel = deccel;

        curBobPos = carModelTranform.localPosition.y;
        // The bounds are centred on the starting height. For example, y 1.0 with amplitude 0.2
        // gives 0.9 to 1.1.
        minBob = curBobPos - bobingAmplitude/2;
        maxBob = curBobPos + bobingAmplitude/2;
    }

    public void Accelerate(float curSpeed)
    {
        // Only the upper limit scales with speed. For example, with maxAngleForward 10 at half of
        // top speed, the angle tops out at 5, and an angle above that is pulled down at once. The
        // lower limit stays at −10.
        curAngle = Mathf.Clamp(curAngle + angleAccel * Time.deltaTime, -maxAngleForward, maxAngleForward * coeff(curSpeed));
        // Only the x tilt changes; the yaw stays fixed at 90.
        carModelTranform.localRotation = Quaternion.Euler(curAngle, 90, 0);
    }

    public void Deccelerate(float curSpeed)
    {
        // This mirrors Accelerate: the lower limit scales with speed and the upper stays at
        // maxAngleForward.
        curAngle = Mathf.Clamp(curAngle - angleDeccel * Time.deltaTime, -maxAngleForward*coeff(curSpeed), maxAngleForward);
        carModelTranform.localRotation = Quaternion.Euler(curAngle, 90, 0);
    }

    private float coeff(float curSpeed)
    {
        return curSpeed / topSpeed;
    }
    
    private void Update()
    {
        if (moveUp)
        {
            // The clamp stops the bob exactly at the bound, so Approximately can then detect it
            // and reverse direction. moveUp starts false, so the first movement is downward.
            curBobPos = Mathf.Clamp(curBobPos + bobingSpeed * Time.deltaTime, minBob, maxBob);
            SetPosition(curBobPos);
            if (Mathf.Approximately(curBobPos, maxBob))
            {
                moveUp = false;
            }
        }
        else
        {
            curBobPos = Mathf.Clamp(curBobPos - bobingSpeed * Time.deltaTime, minBob, maxBob);
            SetPosition(curBobPos);
            if (Mathf.Approximately(curBobPos, minBob))
            {
                moveUp = true;
            }
        }
    }

    private void SetPosition(float y)
    {
        var newPos = carModelTranform.localPosition;
        newPos.y = y;
        carModelTranform.localPosition = newPos;
    }
}
