/*
 * Moves a player with a CharacterController. The horizontal axis turns the character, the vertical
 * axis moves it along its facing, and gravity builds up in a separate vertical velocity. Start
 * fetches the puzzle or the showdown manager and the player's controller, according to the flags.
 * Update runs movement only while that manager has started and is neither paused nor done, and the
 * player's controller allows it. If both flags are set, puzzle wins and showdown is ignored.
 */
using UnityEngine;

public class CharacterMovement : MonoBehaviour
{
    [Header("Character Controller")]
    [SerializeField] CharacterController control = null;
    [SerializeField] float speed = 9f, gravity = -19.6f, groundDistance = 0.1f;
    [SerializeField] Transform groundCheck = default;
    [SerializeField] LayerMask groundMask = default, target = default;
    [SerializeField] bool isGrounded = false;

    [Header("Input For Any Player (From GetAxis)")]
    [SerializeField] string AxisHorizontal = null;
    [SerializeField] string AxisVertical = null;

    [Header("Which Mini has been chosen? (Script Only)")]
    [SerializeField] bool puzzle = false;
    [SerializeField] Puzzle[] puzzles = default;
    private GameManagerPuzzle managerPuzzle;
    private PuzzleController playerPuzzle;

    [SerializeField] public bool showdown = false;
    private GameManagerShowdown managerShowdown;
    private ShowdownController playerShowdown;

    private Vector3 velocityY;
    private float x, z;

    private void Start()
    {
        if (puzzle)
        {
            managerPuzzle = FindObjectOfType<GameManagerPuzzle>();
            playerPuzzle = gameObject.GetComponent<PuzzleController>();
        }
        else if (showdown)
        {
            managerShowdown = FindObjectOfType<GameManagerShowdown>();
            playerShowdown = gameObject.GetComponent<ShowdownController>();
        }
    }

    private void Update()
    {
        if (puzzle)
        {
            // Puzzle movement stops while the player is in the solve stage or once count equals
            // the number of assigned puzzles.
            if (!playerPuzzle.solveStage && playerPuzzle.count != puzzles.Length && !managerPuzzle.done && !managerPuzzle.paused && managerPuzzle.start)
            {
                CharacterControllerForPlayer();
            }
        }
        else if (showdown)
        {
            if (playerShowdown.count > 0 && !managerShowdown.done && !managerShowdown.paused && managerShowdown.start)
            {
                CharacterControllerForPlayer();
            }
        }
    }

    private void CharacterControllerForPlayer()
    {
        GetComponent<Rigidbody>().isKinematic = false;
        isGrounded = Physics.CheckSphere(groundCheck.position, groundDistance, groundMask);
        if (isGrounded && velocityY.y < 0)
        {
            // Landing resets the built-up fall speed to a small downward value, so the controller
            // keeps being pushed onto the ground.
            velocityY.y = -2f;
        }
        x = Input.GetAxis(AxisHorizontal);
        z = Input.GetAxis(AxisVertical);

        // Full axis input turns 120 degrees per second, so x = 0.5 gives 60.
        transform.Rotate(Vector3.up * x * 120 * Time.deltaTime);
        Vector3 move = transform.forward * z;

        control.Move(move * speed * Time.deltaTime);
        velocityY.y += gravity * Time.deltaTime;
        control.Move(velocityY * Time.deltaTime);
    }
}
