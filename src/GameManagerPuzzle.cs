using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Runs a puzzle round: start countdown, match clock, pause menu, ranking, tie handling per game
/// mode, and the winner camera.
/// </summary>
public class GameManagerPuzzle : MonoBehaviour
{
    [Header("Players Prefab")]
    [SerializeField] GameObject[] allPlayers = null;

    [Header("Winner")]
    [SerializeField] Text game = null;
    [SerializeField] Text txtWinner = null;

    [Header("Pause Menu")]
    [SerializeField] Button btnResume = null;
    [SerializeField] Button btnBack = null;
    [SerializeField] GameObject pauseMenu = null, logo = null;

    [Header("All Players' Canvas (Complete is for Sudden Death)")]
    [SerializeField] GameObject player1 = null;
    [SerializeField] GameObject player1Complete = null, player2 = null, player2Complete = null, player3 = null, player3Complete = null, player4 = null, player4Complete = null;
    [SerializeField] Text scoreboardP1 = null, scoreboardP2 = null, scoreboardP3 = null, scoreboardP4 = null, timerLeftP1 = null, timerLeftP2 = null, timerLeftP3 = null, timerLeftP4 = null;

    [Header("UI Related")]
    [SerializeField] Camera spectator = null;
    [SerializeField] Camera winnerCamera = null;
    [SerializeField] GameObject startingPanel = null;
    [SerializeField] Image transitionImage = null;
    [SerializeField] Text theFinalCountdown = null;

    [HideInInspector] public GameObject winner;
    [HideInInspector] public bool done, paused;
    [HideInInspector] public string nameWinner;
    [HideInInspector] public bool start = false, one = false, two = false, three = false, four = false;

    /// <summary>
    /// 361 seconds gives a six-minute clock that first shows 06:00; sudden death uses 61, showing
    /// 01:00.
    /// </summary>
    private float countdown = 361f, timer;
    private PuzzleController controlP1, controlP2, controlP3, controlP4;
    private int[] positions;
    private int countPlayers = 0, maxScore = -1, repeatedScores = 0;
    private string[] players;
    private string reference = "";

    private bool doOnce = false, anotherDoOnce = false;

    private void Start()
    {
        btnResume.onClick.AddListener(Continue);
        winner = FindObjectOfType<PuzzleController>().gameObject;
        Cursor.lockState = CursorLockMode.Locked;
        done = false;
        paused = false;
        // 13 seconds before start: the panel stays up, then the text counts 5 to 1, then the start
        // cry shows at 0.
        timer = 13;
        for (int i = 0; i < allPlayers.Length; i++) // Collect the info about each player
        {
            if (i == 0)
                controlP1 = allPlayers[i].GetComponent<PuzzleController>();
            if (i == 1)
                controlP2 = allPlayers[i].GetComponent<PuzzleController>();
            if (i == 2)
                controlP3 = allPlayers[i].GetComponent<PuzzleController>();
            if (i == 3)
                controlP4 = allPlayers[i].GetComponent<PuzzleController>();
        }
        // An empty "Sudden Death Puzzle" value means a normal round; otherwise it holds the tied
        // player names separated by spaces.
        if (PlayerPrefs.GetString("Sudden Death Puzzle") == "")
        {
            if (controlP1 != null)
                countPlayers++;
            if (controlP2 != null)
                countPlayers++;
            if (controlP3 != null)
                countPlayers++;
            if (controlP4 != null)
                countPlayers++;
        }
        else
        {
            countdown = 61;
            // Split with no arguments splits on whitespace, so "P1 P3" yields two names and sets
            // one and three.
            string[] getPlayerNames = PlayerPrefs.GetString("Sudden Death Puzzle").Split();
            for (int i = 0; i < getPlayerNames.Length; i++)
            {
                if (getPlayerNames[i] == "P1") { countPlayers++; one = true; }
                else if (getPlayerNames[i] == "P2") { countPlayers++; two = true; }
                else if (getPlayerNames[i] == "P3") { countPlayers++; three = true; }
                else if (getPlayerNames[i] == "P4") { countPlayers++; four = true; }
            }
            // Players not in the sudden death lose their Complete canvas object.
            if (!one) Destroy(player1Complete);
            if (!two) Destroy(player2Complete);
            if (!three) Destroy(player3Complete);
            if (!four) Destroy(player4Complete);
        }
        // Both arrays are sized to the players counted above, and SortPlayers fills one slot per
        // player in the round, so the two agree.
        positions = new int[countPlayers];
        players = new string[countPlayers];
        SortPlayers();
        FindObjectOfType<AudioManager>().Play("Mini Starter");
    }

    private void StartEndTransition()
    {
        Color smoothFadeAwayImage = transitionImage.color;
        if (!start)
        {
            if (smoothFadeAwayImage.a > 0)
            {
                smoothFadeAwayImage.a -= Time.deltaTime / 2;
                transitionImage.color = smoothFadeAwayImage;
            }
            else
            {
                if (transitionImage.gameObject.activeSelf)
                {
                    transitionImage.gameObject.SetActive(false);
                }
            }
            timer -= Time.deltaTime;
            // Casting truncates, so the 5 to 1 text shows while timer is in [1, 6) and "0" covers
            // [0, 1).
            if ((int)timer < 6 && (int)timer > 0)
            { 
                theFinalCountdown.text = "El juego comenzará en " + ((int)timer).ToString() + "s";
            }
            else if (timer < 0)
            {
                startingPanel.SetActive(false);
                theFinalCountdown.gameObject.SetActive(true);
                start = true;
                if (PlayerPrefs.GetString("Sudden Death Puzzle") == "")
                    FindObjectOfType<AudioManager>().Play("Normal Game Song");
                else
                    FindObjectOfType<AudioManager>().Play("Sudden Death Song");
            }
            else if ((int)timer == 0)
            {
                if (PlayerPrefs.GetString("Sudden Death Puzzle") == "")
                    theFinalCountdown.text = "¡Vamoooooos!";
                else
                    theFinalCountdown.text = "¡A ganaaaaaaar!";
            }
        }
        else
        {
            // After the clock runs out with no winner, the screen fades in and the scene reloads
            // after the fade; done blocks this path.
            if ((int)timer >= 3 && countdown <= 0 && !done)
            {
                transitionImage.gameObject.SetActive(true);
                if (smoothFadeAwayImage.a < 1)
                {
                    smoothFadeAwayImage.a += Time.deltaTime / 2;
                    transitionImage.color = smoothFadeAwayImage;
                }
                else
                {
                    // Load victory scene
                    LevelLoader load = FindObjectOfType<LevelLoader>();
                    // Scene 6 is loaded to play the next round.
                    load.LoadLevel(6);
                }
            }
        }
    }

    private void Continue()
    {
        paused = false;
        pauseMenu.SetActive(false);
        player1.SetActive(true);
        if (player2 != null)
            player2.SetActive(true);
        if (player3 != null)
            player3.SetActive(true);
        if (player4 != null)
            player4.SetActive(true);
        if (logo != null)
            logo.SetActive(true);
    }
    private void Update()
    {
        StartEndTransition();
        // End of round: either a winner is set or the clock has run out.
        if (done || countdown <= 0)
        {
            spectator.gameObject.SetActive(false);
            winnerCamera.gameObject.SetActive(true);
            #region Sounds
            if (!doOnce)
            {
                if (PlayerPrefs.GetString("Sudden Death Puzzle") == "")
                    FindObjectOfType<AudioManager>().Stop("Normal Game Song");
                else
                    FindObjectOfType<AudioManager>().Stop("Sudden Death Song");
                FindObjectOfType<AudioManager>().Play("Game Done");
                doOnce = true;
            }
            #endregion
            // maxScore stays -1 until the first end-of-round evaluation, so ranking and tie checks
            // run only once.
            if (maxScore == -1 && !done)
            {
                SortPlayers();
                string ties = "";
                for (int i = 0; i < countPlayers; i++)
                {
                    // Positions are sorted high to low, so the first entry sets maxScore and each
                    // later equal score counts as one repeat.
                    if (positions[i] > maxScore)
                    {
                        // A tie keeps nameWinner as the first player at the top score in sorted
                        // order.
                        if (players[i] == "P1")
                            winner = controlP1.gameObject;
                        if (players[i] == "P2" && controlP2 != null)
                            winner = controlP2.gameObject;
                        if (players[i] == "P3" && controlP3 != null)
                            winner = controlP3.gameObject;
                        if (players[i] == "P4" && controlP4 != null)
                            winner = controlP4.gameObject;
                        maxScore = positions[i];
                        repeatedScores = 0;
                        nameWinner = players[i];
                        ties = players[i];
                    }
                    else if (positions[i] == maxScore)
                    {
                        repeatedScores++;
                        ties = ties + " " + players[i];
                    }
                }
                // Check for sudden death or end of the game
                if (repeatedScores == 0)
                {
                    done = true;
                    print("No hay empate, gana " + nameWinner);
                }
                else if (repeatedScores != 0 && PlayerPrefs.GetString("Game Mode") == "Free For All")
                {
                    PlayerPrefs.SetString("Sudden Death Puzzle", ties);
                    print("Muerte súbita entre " + ties + " en " + PlayerPrefs.GetString("Game Mode"));
                }
                else if (repeatedScores > 1 && PlayerPrefs.GetString("Game Mode") == "Duos Duel")
                {
                    PlayerPrefs.SetString("Sudden Death Puzzle", ties);
                    print("Muerte súbita entre " + ties + " en " + PlayerPrefs.GetString("Game Mode"));
                }
                else if (repeatedScores > 2 && PlayerPrefs.GetString("Game Mode") == "Boss Fight")
                {
                    PlayerPrefs.SetString("Sudden Death Puzzle", ties);
                    print("Muerte súbita entre " + ties + " en " + PlayerPrefs.GetString("Game Mode"));
                }
                else if (repeatedScores == 1 && PlayerPrefs.GetString("Game Mode") == "Duos Duel")
                {
                    // GetResult fills reference with the team text that holds nameWinner, which is
                    // then compared with the tied names.
                    GetResult();

                    string[] check1 = reference.Split();
                    int count = 0;
                    for (int i = 0; i < check1.Length; i++)
                    {
                        for (int k = 0; k < ties.Split().Length; k++)
                        {
                            if (check1[i] == ties.Split()[k])
                            {
                                count++;
                                break;
                            }
                        }
                    }
                    // Two tied names in the winning team mean the tie is inside one team, so that
                    // team wins outright.
                    if (count > 1)
                    {
                        done = true;
                        print("No hay empate, gana " + nameWinner);
                    }
                    else
                    {
                        PlayerPrefs.SetString("Sudden Death Puzzle", ties);
                        print("Muerte súbita entre " + ties + " en " + PlayerPrefs.GetString("Game Mode"));
                    }
                }
                else if (repeatedScores > 0 && repeatedScores < 3 && PlayerPrefs.GetString("Game Mode") == "Boss Fight")
                {
                    GetResult();
                    // In Boss Fight, reference holds a player name only when the boss is
                    // nameWinner.
                    string[] check2 = reference.Split();
                    bool success = false;
                    for (int i = 0; i < check2.Length; i++)
                    {
                        if (check2[i] == "P1" || check2[i] == "P2" || check2[i] == "P3" || check2[i] == "P4")
                        {
                            for (int j = 0; j < ties.Split().Length; j++)
                            {
                                if (check2[i] == ties.Split()[j])
                                {
                                    success = true;
                                    break;
                                }
                            }
                        }
                    }
                    // With no named player in reference the boss is not tied at the top, so the
                    // team wins without sudden death.
                    if (!success)
                    {
                        done = true;
                        print("No hay empate, gana " + nameWinner);
                    }
                    else
                    {
                        PlayerPrefs.SetString("Sudden Death Puzzle", ties);
                        print("Muerte súbita entre " + ties + " en " + PlayerPrefs.GetString("Game Mode"));
                    }
                }
            }
            Cursor.lockState = CursorLockMode.None;
            player1.SetActive(false);
            if (player2 != null)
                player2.SetActive(false);
            if (player3 != null)
                player3.SetActive(false);
            if (player4 != null)
                player4.SetActive(false);
            if (logo != null)
                logo.SetActive(false);
            // timer was below zero at start and now counts up again from there to time the end
            // sequence.
            timer += Time.deltaTime;
            // The winner reveal waits until timer reaches 3 again after the round ends.
            if ((int)timer >= 3 && done)
            {
                #region Sounds
                if (!anotherDoOnce)
                {
                    FindObjectOfType<AudioManager>().Stop("Game Done");
                    FindObjectOfType<AudioManager>().Play("Winner Song");
                    anotherDoOnce = true;
                }
                #endregion
                winnerCamera.transform.LookAt(winner.transform);
                // Zooms in by 10 degrees per second until the field of view drops below 10; the
                // sudden death key is cleared each frame here.
                if (winnerCamera.fieldOfView >= 10)
                {
                    PlayerPrefs.SetString("Sudden Death Puzzle", "");
                    btnBack.gameObject.SetActive(true);
                    game.gameObject.SetActive(false);
                    txtWinner.gameObject.SetActive(true);
                    GetResult();
                    winnerCamera.fieldOfView -= Time.deltaTime * 10;
                }
            }
            else
                game.gameObject.SetActive(true);
        }
        else if (start)
        {
            // Escape can only pause; leaving the pause goes through the Resume button.
            if (Input.GetKeyDown(KeyCode.Escape) && !paused)
                paused = !paused;
            if (paused)
            {
                Cursor.lockState = CursorLockMode.None;
                pauseMenu.SetActive(true);
                player1.SetActive(false);
                if (player2 != null)
                    player2.SetActive(false);
                if (player3 != null)
                    player3.SetActive(false);
                if (player4 != null)
                    player4.SetActive(false);
                if (logo != null)
                    logo.SetActive(false);
            }
            else
            {
                #region Other Player Test
#if UNITY_EDITOR
                if (Input.GetKey(KeyCode.Space))                
                    countdown -= Time.deltaTime * 35;
                else
#endif
                    countdown -= Time.deltaTime;
                #endregion
                Cursor.lockState = CursorLockMode.Locked;
                // Formats whole seconds as mm:ss, e.g. 125.7 gives "02:05"; a negative clock shows
                // "00:00".
                string secondsValue = countdown > 0 ? ((int)countdown / 60).ToString("00") + ":" + ((int)countdown % 60).ToString("00") : "00:00";
                timerLeftP1.text = secondsValue;
                if (timerLeftP2 != null)
                    timerLeftP2.text = secondsValue;
                if (timerLeftP3 != null)
                    timerLeftP3.text = secondsValue;
                if (timerLeftP4 != null)
                    timerLeftP4.text = secondsValue;
            }
        }
    }
    /// <summary>
    /// Fills scores in P1..P4 order for the players in the round (the scoreboards present, or the
    /// tied players in sudden death), sorts high to low and writes each player's rank.
    /// </summary>
    public void SortPlayers()
    {
        int index = 0;
        // In sudden death only the flagged players are ranked: the arrays are sized to them, and the
        // others' scoreboards are still present until their deferred Destroy.
        bool all = PlayerPrefs.GetString("Sudden Death Puzzle") == "";
        if (all || one)
        {
            positions[index] = controlP1.count;
            players[index++] = "P1";
        }
        if (scoreboardP2 != null && (all || two)) // If it's duo or quartet
        {
            positions[index] = controlP2.count;
            players[index++] = "P2";
        }
        if (scoreboardP3 != null && (all || three))
        {
            positions[index] = controlP3.count;
            players[index++] = "P3";
        }
        if (scoreboardP4 != null && (all || four))
        {
            positions[index] = controlP4.count;
            players[index++] = "P4";
        }
        #region Sorting System
        // Swaps whenever position i beats position j across all pairs; this leaves the array in
        // descending order, e.g. 1,3,2 becomes 3,2,1.
        for (int i = 0; i < positions.Length; i++)
        {
            for (int j = 0; j < positions.Length; j++)
            {
                if (positions[i] > positions[j])
                {
                    int aux = positions[i];
                    positions[i] = positions[j];
                    positions[j] = aux;
                    string auxPlayers = players[i];
                    players[i] = players[j];
                    players[j] = auxPlayers;
                }
            }
        }
        #endregion
        #region Rankings
        for (int i = 0; i < positions.Length; i++)
        {
            // Ties get different ranks here, ordered by where they end up after the swaps.
            string actualRanking = "Posición " + (i + 1).ToString();
            if (players[i] == "P1")
            {
                scoreboardP1.text = actualRanking;
            }
            else if (players[i] == "P2" && scoreboardP2 != null)
            {
                scoreboardP2.text = actualRanking;
            }
            else if (players[i] == "P3" && scoreboardP3 != null)
            {
                scoreboardP3.text = actualRanking;
            }
            else if (players[i] == "P4" && scoreboardP4 != null)
            {
                scoreboardP4.text = actualRanking;
            }
        }
        #endregion
    }
    /// <summary>
    /// Builds the winner text for the current mode and stores it in reference for the tie checks.
    /// </summary>
    private void GetResult()
    {
        switch (PlayerPrefs.GetString("Game Mode"))
        {
            case "Solitaire":
            case "Free For All":
                txtWinner.text = "Ganador:\n" + nameWinner;
                break;
            case "Duos Duel":
            case "Boss Fight":
                string[] getValue = PlayerPrefs.GetString("Outcome Generated").Split();
                string getOutcome = "";
                int counted = 0;
                bool foundWinner = false;
                for (int i = 0; i < getValue.Length; i++)
                {
                    // Any token containing "|" means the stored outcome lists teams; otherwise it
                    // lists a boss.
                    if (getValue[i].Contains("|"))
                    {
                        getOutcome = "Duos Duel";
                        break;
                    }
                    getOutcome = "Boss Fight";
                }
                if (getOutcome == "Duos Duel")
                {
                    getOutcome = "";
                    for (int i = 0; i < getValue.Length; i++)
                    {
                        if (getValue[i] == "P1" || getValue[i] == "P2" || getValue[i] == "P3" || getValue[i] == "P4")
                        {
                            counted++;
                            if (getValue[i] == nameWinner)
                            {
                                foundWinner = true;
                            }
                            // After two players the text restarts, so the second pair replaces the
                            // first unless the first pair held the winner.
                            if (counted == 3)
                            {
                                getOutcome = "";
                            }
                            getOutcome += getValue[i] + " | ";
                            // Stops after a complete pair that includes the winner, so the text
                            // names that team.
                            if (counted % 2 == 0 & foundWinner)
                                break;
                        }
                    }
                    txtWinner.text = "Equipo ganador:\n| " + getOutcome;
                }
                else
                {
                    getOutcome = "";
                    for (int i = 0; i < getValue.Length; i++)
                    {
                        // The loop stops at nameWinner; otherwise the last player name listed is
                        // given as the beaten boss.
                        if (getValue[i] == "P1" || getValue[i] == "P2" || getValue[i] == "P3" || getValue[i] == "P4")
                        {
                            if (getValue[i] == nameWinner)
                            {
                                getOutcome = "¡Wow! " + getValue[i] + " les ganó a todos.\nEl jefe gana.";
                                break;
                            }
                            else
                                getOutcome = "¡Felicidades! Han derrotado a " + getValue[i] + "\nEl equipo gana.";
                        }
                    }
                    txtWinner.text = getOutcome;
                }
                reference = getOutcome;
                break;
        }
    }
}
