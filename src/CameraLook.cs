/*
 * Turns its object to follow mouse or joystick input within separate yaw and pitch limits. Update
 * reads the axes and caps each at maxRotateSpeedAmount. LateUpdate adds them into a target angle
 * per axis, eases an applied angle toward it with SmoothDamp and writes the local rotation. The
 * two static flags are shared by every instance. While Fire2 is held nothing turns, but the stored
 * angles are kept.
 */
using UnityEngine;

public class CameraLook : MonoBehaviour
{
    [Header("General Settings")]
   
    public static bool allowCameraMovement;
    public static bool useJoystick;

    [Header("Horizontal Look")]
    public bool allowAxisX;
    public float maxRotateSpeedAmount = 5f;
    public float smoothTime = 1f;
    public float slowDownKoef = 1f;
    public float sensitivityX = 2f;
    public float minimumX = -25f;
    public float maximumX = 25f;

    [Header("Vertical Look")]
    public bool allowAxisY;
    public float sensitivityY = 2f;
    public float minimumY = -80f;
    public float maximumY = 80f;


    private Transform myTransform;

    /// <summary>
    /// The rotation fields are targets that input builds up; the desired fields are the eased
    /// angles actually applied. xVol and yVol carry SmoothDamp's velocity from one frame to the
    /// next.
    /// </summary>
    float desiredRotationX = 0.0f;
    float desiredRotationY = 0.0f;
    float rotationX = 0.0f;
    float rotationY = 0.0f;

    float xVol = 0f;
    float yVol = 0f;

    float inputX;
    float inputY;


    void Awake()
    {
        myTransform = GetComponent<Transform>();
        slowDownKoef = 1f;
    }

    void Start()
    {
        allowCameraMovement = true;
    }

    void Update()
    {

        if (!useJoystick)
        {
            inputX = Mathf.Clamp(Input.GetAxis("Mouse X"), -maxRotateSpeedAmount, maxRotateSpeedAmount);
            inputY = Mathf.Clamp(Input.GetAxis("Mouse Y"), -maxRotateSpeedAmount, maxRotateSpeedAmount);
        }
        else
        {
            inputX = Mathf.Clamp(Input.GetAxis("Joy X"), -maxRotateSpeedAmount, maxRotateSpeedAmount);
            inputY = Mathf.Clamp(Input.GetAxis("Joy Y"), -maxRotateSpeedAmount, maxRotateSpeedAmount);
        }
    }

    void LateUpdate()
    {
        if (allowCameraMovement) // THIS ALLOWS CONTROLS TO BE TURNED OFF
        {
            if (!Input.GetButton("Fire2"))
            {
                // Horizontal Look
                if (allowAxisX) // THIS ALLOWS MOVEMENT ON THIS AXIS TO BE TURNED OFF
                {
                    // Example: inputX 0.5, sensitivityX 2 and slowDownKoef 1 add 1 degree to the
                    // target each frame. SmoothDamp's smooth time is deltaTime times smoothTime,
                    // so the lag scales with frame time.
                    rotationX += (inputX * sensitivityX) * slowDownKoef;
                    desiredRotationX = Mathf.SmoothDamp(desiredRotationX, rotationX, ref xVol, Time.deltaTime * smoothTime);

                    // The target is limited only after SmoothDamp has read it, so the applied
                    // angle is clamped again below.
                    if (rotationX < minimumX) // IF LOOKING LEFT BEYOND THIS POINT, STOP
                    {
                        rotationX = minimumX;
                    }

                    if (rotationX > maximumX) // IF LOOKING RIGHT BEYOND THIS POINT, STOP
                    {
                        rotationX = maximumX;
                    }

                    // Rebuilds the rotation from the current x and z Euler angles and a new yaw.
                    // The vertical block does the same for pitch, so neither axis overwrites the
                    // other.
                    myTransform.localRotation = Quaternion.Euler(myTransform.localEulerAngles.x, Mathf.Clamp(desiredRotationX, minimumX, maximumX), myTransform.localEulerAngles.z);
                }

                // Vertical Look
                if (allowAxisY) // THIS ALLOWS MOVEMENT ON THIS AXIS TO BE TURNED OFF
                {
                    // The input is subtracted because a positive x angle pitches the view down, so
                    // moving the mouse up looks up.
                    rotationY -= (inputY * sensitivityY) * slowDownKoef;
                    desiredRotationY = Mathf.SmoothDamp(desiredRotationY, rotationY, ref yVol, Time.deltaTime * smoothTime);

                    if (rotationY < minimumY) // IF LOOKING DOWN BEYOND THIS POINT, STOP
                    {
                        rotationY = minimumY;
                    }

                    if (rotationY > maximumY) // IF LOOKING UP BEYOND THIS POINT, STOP
                    {
                        rotationY = maximumY;
                    }

                    myTransform.localRotation = Quaternion.Euler(Mathf.Clamp(desiredRotationY, minimumY, maximumY), myTransform.localEulerAngles.y, myTransform.localEulerAngles.z);
                }
            }
           
        }
    }
}
