/*
 * Runs one player's side of a puzzle race. The player pushes pieces into a "Finish" zone, and each
 * delivered piece starts a solve stage: the player must point the stick toward the right slot for
 * about one second to score it. The Puzzle component sets solveStage and hides the delivered
 * piece. Update then freezes the player, shows the solve UI and reads input; on success it raises
 * count and clears solveStage so pushing resumes. A shared GameManagerPuzzle gates all of this
 * with its start, pause and done flags, re-sorts players after each score, and is handed this
 * player as winner once count reaches the number of pieces.
 */
using UnityEngine.UI;
using UnityEngine;

public class PuzzleController : MonoBehaviour
{
    [Header("Mid-Game Objects")]
    [SerializeField] private Image slot1, slot2, slot3, slot4;
    /// <summary>
    /// UI shown only while a delivered piece is waiting to be solved.
    /// </summary>
    [SerializeField] private GameObject solveIt;
    /// <summary>
    /// Pieces this player must deliver; their number is the count needed to win.
    /// </summary>
    [SerializeField] private GameObject[] allPuzzles;
    /// <summary>
    /// One digit per piece; aux points at the digit currently being solved.
    /// </summary>
    [SerializeField] private Text txtNumber1, txtNumber2, txtNumber3, txtNumber4;
    [SerializeField] private Text actualCount;

    [Header("Input For Any Player (From GetAxis)")]
    [SerializeField] private string AxisHorizontal;
    [SerializeField] private string AxisVertical;
    [Header("Player Stats")]
    [SerializeField] private string playerName;

    /// <summary>
    /// Set true by a Puzzle piece reaching the Finish zone, and cleared here once that piece's
    /// digit is scored.
    /// </summary>
    [HideInInspector] public bool solveStage;
    /// <summary>
    /// Digits scored so far; reaching puzzles.Length makes this player the winner.
    /// </summary>
    [HideInInspector] public int count;

    private GameManagerPuzzle manager;
    private Puzzle[] puzzles;

    /// <summary>
    /// numN marks digit N as scored so it cannot be scored twice.
    /// </summary>
    private bool num1, num2, num3, num4;
    /// <summary>
    /// Last stick direction chosen. A centred stick leaves the last choice set, so the hold timer
    /// keeps running without holding the stick.
    /// </summary>
    private bool pos1, pos2, pos3, pos4;
    /// <summary>
    /// Seconds spent on the correct direction; one whole second scores.
    /// </summary>
    private float timer;
    /// <summary>
    /// -1 means no digit has been drawn yet. It is used only when there is a single piece.
    /// </summary>
    private float random=-1f;
    private Text aux = null;
    private float x;
    private float z;


    // Start is called before the first frame update
    void Start()
    {
        // Collects each piece's Puzzle component; the array length is the win target.
        puzzles = new Puzzle[allPuzzles.Length];
        int cont = 0;
        foreach (var item in allPuzzles)
        {
            puzzles[cont] = item.GetComponent<Puzzle>();
            cont++;
        }

        num1 = false; num2 = false; num3 = false; num4 = false;
        pos1 = false; pos2 = false; pos3 = false; pos4 = false;
        timer = 0;
        count = 0;
        solveStage = false;

        manager = FindObjectOfType<GameManagerPuzzle>();

        // Progress label, for example 0/3 at the start with three pieces.
        actualCount.text = "Piezas colocadas: " + count.ToString() + "/" + puzzles.Length.ToString();
        random = -1;
        
    }

    // Update is called once per frame
    void Update()
    {
        // Runs when no sudden-death preference is stored, or when the manager's flag for this
        // player (one for P1, two for P2, ...) is set. Otherwise this player is ignored entirely.
        if (PlayerPrefs.GetString("Sudden Death Puzzle") == "" || playerName == "P1" && manager.one || playerName == "P2" && manager.two
            || playerName == "P3" && manager.three || playerName == "P4" && manager.four)
        {
            // Pushing phase: no piece is waiting and the game is running, so the solve UI stays
            // hidden.
            if (!solveStage && count != puzzles.Length && !manager.done && !manager.paused && manager.start)
            {
                solveIt.SetActive(false);
            }
            else
            {
                if (!manager.done && !manager.paused && manager.start)
                {
                    // Solve phase: the body is made kinematic so the player stops moving while the
                    // stick picks a slot.
                    this.GetComponent<Rigidbody>().isKinematic = true;
                    if (count != puzzles.Length)
                    {
                        solveIt.SetActive(true);
                        // With several pieces the digit follows count: 0 gives txtNumber1, 1 gives
                        // txtNumber2, and so on up to 3.
                        switch (count)
                        {
                            case 0:
                                // With one piece a digit is drawn once and kept, because random
                                // stays non-negative on later frames. For example, a draw of 2.7
                                // truncates to 2 and picks txtNumber3.
                                if (puzzles.Length == 1 && random == -1)
                                {
                                    random = Random.Range(0f, 4f);
                                    switch ((int)random)
                                    {
                                        case 0:
                                            aux = txtNumber1;
                                            break;
                                        case 1:
                                            aux = txtNumber2;
                                            break;
                                        case 2:
                                            aux = txtNumber3;
                                            break;
                                        case 3:
                                            aux = txtNumber4;
                                            break;
                                    }
                                }
                                else if (puzzles.Length != 1)
                                    aux = txtNumber1;
                                break;
                            case 1:
                                aux = txtNumber2;
                                break;
                            case 2:
                                aux = txtNumber3;
                                break;
                            case 3:
                                aux = txtNumber4;
                                break;
                        }

                        aux.gameObject.SetActive(true);

                        // Horizontal input is checked first, so it wins over vertical when both
                        // pass the 0.1 dead zone. Right gives slot4/pos1, left slot2/pos2, up
                        // slot1/pos3, down slot3/pos4.
                        x = Input.GetAxis(AxisHorizontal);
                        z = Input.GetAxis(AxisVertical);
                        if (x >= 0.1f)
                        {
                            aux.transform.position = slot4.transform.position;
                            pos1 = true; pos2 = false; pos3 = false; pos4 = false;
                        }
                        else if (x <= -0.1f)
                        {
                            aux.transform.position = slot2.transform.position;
                            pos2 = true; pos1 = false; pos3 = false; pos4 = false;
                        }
                        else if (z >= 0.1f)
                        {
                            aux.transform.position = slot1.transform.position;
                            pos3 = true; pos1 = false; pos2 = false; pos4 = false;
                        }
                        else if (z <= -0.1f)
                        {
                            aux.transform.position = slot3.transform.position;
                            pos4 = true; pos1 = false; pos2 = false; pos3 = false;
                        }

                        // With several pieces, digit N scores only when count is N-1 and posN is
                        // set, so count 0 needs a push right. With one piece, the drawn index
                        // chooses the digit instead.
                        if (puzzles.Length != 1 && !num1 && pos1 && count == 0 || puzzles.Length == 1 && !num1 && pos1 && (int)random == 0)
                        {
                            timer += Time.deltaTime;
                            // Green rises by deltaTime each frame. Starting from black after a
                            // reset, it reaches full about when the timer reaches one second.
                            aux.color = new Color(0, aux.color.g + Time.deltaTime, 0, 1);
                            // Truncation makes this true once a whole second has been accumulated.
                            if ((int)timer == 1)
                            {
                                aux.color = Color.green;
                                num1 = true;
                                solveStage = false;
                                count++;
                                timer *= 0;
                                solveIt.SetActive(false);
                                // Score recorded. Clearing solveStage makes the next frame hide
                                // the UI and return to pushing.
                                manager.SortPlayers();
                            }
                        }
                        else if (puzzles.Length != 1 && !num2 && pos2 && count == 1 || puzzles.Length == 1 && !num2 && pos2 && (int)random == 1)
                        {
                            timer += Time.deltaTime;
                            aux.color = new Color(0, aux.color.g + Time.deltaTime, 0, 1);
                            if ((int)timer == 1)
                            {
                                aux.color = Color.green;
                                num2 = true;
                                solveStage = false;
                                count++;
                                timer *= 0;
                                solveIt.SetActive(false);
                                manager.SortPlayers();
                            }
                        }
                        else if (puzzles.Length != 1 && !num3 && pos3 && count == 2 || puzzles.Length == 1 && !num3 && pos3 && (int)random == 2)
                        {
                            timer += Time.deltaTime;
                            aux.color = new Color(0, aux.color.g + Time.deltaTime, 0, 1);
                            if ((int)timer == 1)
                            {
                                aux.color = Color.green;
                                num3 = true;
                                solveStage = false;
                                count++;
                                timer *= 0;
                                solveIt.SetActive(false);
                                manager.SortPlayers();
                            }
                        }
                        else if (puzzles.Length != 1 && !num4 && pos4 && count == 3 || puzzles.Length == 1 && !num4 && pos4 && (int)random == 3)
                        {
                            timer += Time.deltaTime;
                            aux.color = new Color(0, aux.color.g + Time.deltaTime, 0, 1);
                            if ((int)timer == 1)
                            {
                                aux.color = Color.green;
                                num4 = true;
                                solveStage = false;
                                count++;
                                timer *= 0;
                                solveIt.SetActive(false);
                                manager.SortPlayers();
                            }
                        }
                        else
                        {
                            // Any other direction, or no direction chosen yet, drops the held time
                            // and shows the digit black.
                            timer *= 0;
                            aux.color = Color.black;
                        }
                        actualCount.text = "Piezas colocadas: " + count.ToString() + "/" + puzzles.Length.ToString();
                    }
                    else
                    {
                        // All pieces scored: this player is handed to the manager, and setting
                        // done stops the solve logic on later frames.
                        manager.winner = this.gameObject;
                        manager.nameWinner = playerName;
                        manager.done = true;
                    }
                }
                else if (!manager.start || manager.paused || manager.done)
                {
                    this.GetComponent<Rigidbody>().isKinematic = true;
                }
            }
        }
      
    }

    /// <summary>
    /// The force comes from this player's current velocity, so a faster hit pushes the piece
    /// harder.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.CompareTag("Puzzle"))
        {
            // Pushes the touched piece using this player's velocity as a world-space force. Faster
            // contact gives a stronger push.
            collision.rigidbody.AddForce(this.GetComponent<Rigidbody>().velocity);
        }
    }
}
