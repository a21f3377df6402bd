using UnityEngine;

/// <summary>
/// Turns the piece on its holder with the Horizontal and Vertical axes.
/// </summary>
public class RotateObject : MonoBehaviour
{
    public float rotateSpeed = 90f;
    float rotationX;
    float rotationY;

    void Update()
    {
        // Degrees per second at full axis input.
        rotationY -= Input.GetAxis("Horizontal") * rotateSpeed * Time.deltaTime;
        rotationX += Input.GetAxis("Vertical") * rotateSpeed * Time.deltaTime;
        transform.localRotation = Quaternion.Euler(rotationX, rotationY, 0);
    }

    /// <summary>
    /// Called every frame while a new piece is fetched, so it arrives unturned.
    /// </summary>
    public void SetRotationsToZero()
    {
        rotationX = 0;
        rotationY = 0;
        transform.localRotation = Quaternion.Euler(0, 0, 0);
    }
}
