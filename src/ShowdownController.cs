/*
 * Tracks one player's lives, a three-second hit immunity and win or loss in a showdown round,
 * reading and writing shared state on the GameManagerShowdown. Each frame Update chooses one of
 * three states: alive and running, out of lives, or halted by pause, not started or done.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowdownController : MonoBehaviour
{
    [Header("Mid-Game Objects")]
    [SerializeField] GameObject hitWarning;
    [SerializeField] public Text actualCount;
    [Header("Player Stats")]
    [SerializeField] string playerName;

    GameManagerShowdown manager;
    [HideInInspector] public bool inmune;
    [HideInInspector] public int count;

    float timer;
    
    /// <summary>
    /// Lives are set in Awake, so the count is 3 before Start shows "Vidas: 3".
    /// </summary>
    void Awake() { count = 3; }

    void Start() {
        manager = FindObjectOfType<GameManagerShowdown>();

        timer = 0f;
        actualCount.text = "Vidas: " + count.ToString();
        inmune = false;
    }

    void Update() {
        if (count > 0 && !manager.done && !manager.paused && manager.start) {
            if (hitWarning.activeSelf) hitWarning.SetActive(false);

            GetComponent<Rigidbody>().isKinematic = false;

            // The warning hidden at the top of this branch is shown again here, so it stays
            // visible for the whole three seconds of immunity.
            if (inmune) {
                timer += Time.deltaTime;

                hitWarning.SetActive(true);
                if (timer >= 3f) {
                    hitWarning.SetActive(false);

                    timer *= 0f;
                    inmune = false;
                }
            }

            // The last player standing claims the win, but not in Solitaire mode.
            if (manager.remain == 1 && !manager.done && PlayerPrefs.GetString("Game Mode") != "Solitaire") {
                manager.winner = this.gameObject;
                manager.nameWinner = playerName;

                manager.done = true;
            }
        }
        else if (count <= 0 && !manager.done && !manager.paused && manager.start) {
            // The warning doubles as a once-only flag, so remain drops a single time when lives
            // reach zero.
            if (!hitWarning.activeSelf) { 
                hitWarning.SetActive(true); 
                manager.remain--;
            }
        }
        else if (!(manager.start && !manager.paused) || manager.done) {
            GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    /// <summary>
    /// Pushes the other body with ten times this body's velocity, in world axes.
    /// </summary>
    public void HitCollision(Rigidbody playerCollided) { playerCollided.AddForce(GetComponent<Rigidbody>().velocity * 10f); }
}
