using UnityEngine;

public class CameraFollow : MonoBehaviour
{
    [SerializeField] private Transform target;

    // Update is called once per frame
    void Update()
    {
        // Fixed z of -3 keeps the camera in front of the 2D scene whatever the target's z.
        transform.position = new Vector3(target.position.x, target.position.y, -3);
    }
}
