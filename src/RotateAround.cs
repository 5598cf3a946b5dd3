using UnityEngine;

public class RotateAround : MonoBehaviour
{
    Rigidbody2D rb;
    float RotationSpeed = 690;
    // Use this for initialization
    void Start ()
    {
        rb = GetComponent<Rigidbody2D>();
        // Both range bounds are 150, so every object gets the same push of (150, 150).
        rb.AddForce(new Vector2(Random.Range(150f, 150f), Random.Range(150f, 150f)));
    }
    
    // Update is called once per frame
    void Update ()
    {
        // Spins at 690 degrees per second whatever the frame rate.
        transform.Rotate(Vector3.forward * (RotationSpeed * Time.deltaTime));
    }
}
