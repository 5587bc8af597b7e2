using UnityEngine;

/// <summary>
/// A pushable piece owned by one player's controller.
/// </summary>
public class Puzzle : MonoBehaviour
{
    [Header("Player Prefab")]
    [SerializeField] private GameObject player;

    private Vector3 initial;
    private PuzzleController controller;

    // Start is called before the first frame update
    void Start()
    {
        initial = this.transform.position;
        controller = player.GetComponent<PuzzleController>();
    }

    // Update is called once per frame
    void Update()
    {
        // A piece that falls below y = -2 is put back at its start position, at rest.
        if (this.transform.position.y < -2)
        {
            this.transform.position = initial;
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }
    }

    private void OnCollisionEnter(Collision collision)
    {
        // A goal hit is ignored while a solve is pending, so only one piece waits at a time. The
        // piece is then disabled and never collides again.
        if (collision.gameObject.CompareTag("Finish") && !controller.solveStage)
        {
            controller.solveStage = true;
            this.gameObject.SetActive(false);
        }
    }
}
