using UnityEngine;

/// <summary>
/// Camera follow that keeps its own height and tracks the player on X and Z plus an offset.
/// </summary>
public class FollowPlayer : MonoBehaviour
{
    private Transform player;

    [SerializeField] private Vector3 offSet;

    private float startCamSize;
    private float camSize;

    // Damp smoothing test
    [SerializeField]
    private float smoothTime = 0.3f;
    private Vector3 velocity = Vector3.zero;

    // Use this for initialization
    void Start()
    {
        // Needs an object named "Player" in the scene.
        player = GameObject.Find("Player").transform;

        transform.position = new Vector3(player.position.x, transform.position.y, player.position.z) + offSet;
        transform.LookAt(player);
    }

    // Update is called once per frame
    void FixedUpdate()
    { 
        Vector3 target = new Vector3(player.position.x, transform.position.y, player.position.z) + offSet;

        // Damp smooths the movement towards target //
        transform.position = Vector3.SmoothDamp(transform.position, target, ref velocity, smoothTime);
    }
}
