using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Linq;
using System;

/// <summary>
/// Drives one arena round: countdown into play, a shared round clock, ranking by remaining lives,
/// then either a winner or a sudden-death rematch stored in PlayerPrefs.
/// </summary>
public class GameManagerShowdown : MonoBehaviour
{
    [Header("Players Prefab")]
    [SerializeField] public GameObject[] allPlayers;
    [Header("Winner")]
    [SerializeField] private Text game;
    [SerializeField] private Text txtWinner;
    [Header("Pause Menu")]
    [SerializeField] private Button btnResume;
    [SerializeField] private Button btnBack;
    [SerializeField] private GameObject pauseMenu;
    [SerializeField] private GameObject logo;
    [Header("All Players")]
    [SerializeField] private GameObject player1;
    [SerializeField] private GameObject player1GO;
    [SerializeField] private GameObject player2;
    [SerializeField] private GameObject player2GO;
    [SerializeField] private GameObject player3;
    [SerializeField] private GameObject player3GO;
    [SerializeField] private GameObject player4;
    [SerializeField] private GameObject player4GO;
    [SerializeField] private Text placementP1;
    [SerializeField] private Text placementP2;
    [SerializeField] private Text placementP3;
    [SerializeField] private Text placementP4;
    [SerializeField] private Text timerLeftP1;
    [SerializeField] private Text timerLeftP2;
    [SerializeField] private Text timerLeftP3;
    [SerializeField] private Text timerLeftP4;
    [Header("UI Related")]
    [SerializeField] private Camera spectator;
    [SerializeField] private Camera winnerCamera;
    [SerializeField] private GameObject startingPanel;
    [SerializeField] private Image transitionImage;
    [SerializeField] private Text theFinalCountdown;
    [Header("AI Related")]
    [SerializeField] private GameObject spawner1;
    [SerializeField] private GameObject spawner2;
    [SerializeField] private GameObject spawner3;
    [SerializeField] private GameObject spawner4;
    [SerializeField] private GameObject spawner5;
    [SerializeField] private GameObject spawner6;

    [HideInInspector] public GameObject winner;
    [HideInInspector] public bool done;
    [HideInInspector] public bool paused;
    [HideInInspector] public string nameWinner;
    [HideInInspector] public int remain;
    private float timer;
    [HideInInspector] public bool start = false;
    /// <summary>
    /// Round length in seconds for a normal round, 361 so the clock shows 06:00 for the first
    /// second; a sudden-death rematch resets it to 61 in Start.
    /// </summary>
    private float countdown = 361f;
    private int countPlayers = 0;
    [HideInInspector] public bool one = false;
    [HideInInspector] public bool two = false;
    [HideInInspector] public bool three = false;
    [HideInInspector] public bool four = false;

    private ShowdownController controlP1;
    private ShowdownController controlP2;
    private ShowdownController controlP3;
    private ShowdownController controlP4;
    /// <summary>
    /// -1 means the result has not been decided yet; Update uses it as the "evaluate once" flag, so
    /// it must stay below any possible life count until then.
    /// </summary>
    private int maxScore = -1;
    /// <summary>
    /// Number of players tied with the current top score, not counting the leader itself; zero
    /// means a clear winner.
    /// </summary>
    private int repeatedScores = 0;
    private int countSpawners = 0;
    private int countSpawnersHelper = 0;
    private int[] positions;
    private string[] players;
    private string reference = "";
    private bool doOnce = false;
    private bool anotherDoOnce = false;
    private bool doOnceForSpawners = false;
    //==============================================================
    private void Start()
    {
        btnResume.onClick.AddListener(Continue);
        winner = FindObjectOfType<ShowdownController>().gameObject;
        Cursor.lockState = CursorLockMode.Locked;
        done = false;
        paused = false;
        // Pre-game seconds: the fade and the "starts in" text run from this value down past zero
        // before play begins.
        timer = 13;
        //==============
        for (int i = 0; i < allPlayers.Length; ++i)
        {
            if (i == 0) controlP1 = allPlayers[i].GetComponent<ShowdownController>();
            if (i == 1) controlP2 = allPlayers[i].GetComponent<ShowdownController>();
            if (i == 2) controlP3 = allPlayers[i].GetComponent<ShowdownController>();
            if (i == 3) controlP4 = allPlayers[i].GetComponent<ShowdownController>();
        }
        // An empty "Sudden Death Showdown" entry means a normal round; otherwise it holds the
        // space-separated names of the tied players to bring back.
        if (PlayerPrefs.GetString("Sudden Death Showdown") == "")
        {
            if (controlP1 != null) countPlayers++;
            if (controlP2 != null) countPlayers++;
            if (controlP3 != null) countPlayers++;
            if (controlP4 != null) countPlayers++;
        }
        else
        {
            
            countdown = 61;
            // Split() with no arguments splits on whitespace, so "P1 P3" yields two entries;
            // unknown tokens are ignored.
            string[] arrayAux = PlayerPrefs.GetString("Sudden Death Showdown").Split();
            for(int i = 0; i < arrayAux.Length; ++i)
            {
                if(arrayAux[i] == "P1") 
                {
                    countPlayers++;
                    one = true;
                }
                else if(arrayAux[i] == "P2")
                { 
                    countPlayers++;
                    two = true;
                }
                else if(arrayAux[i] == "P3")
                {
                    countPlayers++;
                    three = true;
                }
                else if(arrayAux[i] == "P4")
                {
                    countPlayers++;
                    four = true;
                }
            }
            // Players not named in the rematch list are removed from the scene before the round
            // starts.
            if (!one) Destroy(player1GO);
            if (!two) Destroy(player2GO);
            if (!three) Destroy(player3GO);
            if (!four) Destroy(player4GO);
        }
        // Both arrays are sized to the player count, and SortPlayers fills one slot per player in
        // the round, so those counts match.
        positions = new int[countPlayers];
        players = new string[countPlayers];
        remain = countPlayers;
        SortPlayers();
        //====================================
        FindObjectOfType<AudioManager>().Play("Mini Starter");
        print(placementP1.text);
    }

    private void Continue()
    {
        paused = false;
        pauseMenu.SetActive(false);
        player1.SetActive(true);
        if (player2 != null) player2.SetActive(true);
        if (player3 != null) player3.SetActive(true);
        if (player4 != null) player4.SetActive(true);
        if (logo != null) logo.SetActive(true);
    }

    /// <summary>
    /// Refreshes each player's on-screen position from their remaining lives; called at start, on
    /// every hit and when the round ends.
    /// </summary>
    public void SortPlayers()
    {
        // P2-P4 are entered only when their placement text exists, so a scene's UI decides who is
        // ranked; in sudden death only the flagged players are, as the arrays are sized to them and
        // the others' placements are still present until their deferred Destroy.
        int p = 0;
        bool all = PlayerPrefs.GetString("Sudden Death Showdown") == "";
        if (all || one)
        {
            positions[p] = controlP1.count;
            players[p++] = "P1";
        }
        //=================
        if (placementP2 != null && (all || two))
        {
            positions[p] = controlP2.count;
            players[p++] = "P2";
        }
        if (placementP3 != null && (all || three))
        {
            positions[p] = controlP3.count;
            players[p++] = "P3";
        }
        if (placementP4 != null && (all || four))
        {
            positions[p] = controlP4.count;
            players[p++] = "P4";
        }
        // Pair swap over every i, j that leaves the arrays in descending order of lives, e.g.
        // counts 1,3,2 become 3,2,1, keeping each name with its count.
        for (int i = 0; i < positions.Length; ++i)
        {
            for (int j = 0; j < positions.Length; ++j)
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
        // Ties still get different positions, in whatever order the sort left them.
        int pos = 1;
        for (int i = 0; i < positions.Length; ++i)
        {
            string placement = "Posición: " + pos++;
            if (players[i] == "P1")
            {
                placementP1.text = placement;
            }
            else if (players[i] == "P2" && placementP2 != null)
            {
                placementP2.text = placement;
            }
            else if (players[i] == "P3" && placementP3 != null)
            {
                placementP3.text = placement;
            }
            else if (players[i] == "P4" && placementP4 != null)
            {
                placementP4.text = placement;
            }
        }
    }

    /// <summary>
    /// Builds the winner text for the current game mode and, for the team modes, stores the team
    /// line in reference for the tie checks in Update.
    /// </summary>
    private void GetResult()
    {
        switch (PlayerPrefs.GetString("Game Mode"))
        {
            case "Solitaire":
                txtWinner.text = "Ganador:\n" + nameWinner;
                break;

            case "Free For All":
                txtWinner.text = "Ganador:\n" + nameWinner;
                break;
            case "Duos Duel":
            case "Boss Fight":
                // A "|" in the generated outcome marks team pairs, which tells Duos Duel apart
                // from Boss Fight.
                string[] split = PlayerPrefs.GetString("Outcome Generated").Split();
                string groupDuosOrBoss = "";
                for (int i = 0; i < split.Length; ++i)
                {
                    if (split[i].Contains("|"))
                    {
                        groupDuosOrBoss = "Duos Duel";
                        break;
                    }
                    else
                    {
                        groupDuosOrBoss = "Boss Fight";
                    }
                }
                if (groupDuosOrBoss == "Duos Duel")
                {
                    groupDuosOrBoss = "";
                    int count = 0;
                    bool answer = false;
                    // Players are read in pairs; the list resets at the third name, so it ends on
                    // the pair that holds the winner, e.g. "P1 P2 | P3 P4" with winner P4 gives
                    // "P3 | P4 | ".
                    for (int i = 0; i < split.Length; ++i)
                    {
                        if (split[i] == "P1" || split[i] == "P2" || split[i] == "P3" || split[i] == "P4")
                        {
                            count++;
                            if (split[i] == nameWinner)
                            {
                                answer = true;
                            }
                            if (count == 3)
                            {
                                groupDuosOrBoss = "";
                            }
                            groupDuosOrBoss += split[i] + " | ";
                            if (count % 2 == 0 & answer == true)
                            {
                                break;
                            }
                        }
                    }
                    txtWinner.text = "Equipo ganador:\n| " +
                               groupDuosOrBoss;
                }
                else
                {
                    groupDuosOrBoss = "";
                    // In Boss Fight the boss is whichever listed player matches the winner;
                    // otherwise the text reports the last listed player as beaten.
                    for (int i = 0; i < split.Length; ++i)
                    {
                        if (split[i] == "P1" || split[i] == "P2" || split[i] == "P3" || split[i] == "P4")
                        {
                            if (split[i] == nameWinner)
                            {
                                groupDuosOrBoss = "¡Wow! " + split[i] + " les ganó a todos.\nEl jefe gana.";
                                break;
                            }
                            else
                            {
                                groupDuosOrBoss = "¡Felicidades! Han derrotado a " + split[i] + "\nEl equipo gana.";
                            }
                        }
                    }
                    txtWinner.text = groupDuosOrBoss;
                }
                reference = groupDuosOrBoss;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Before play: fades the transition image out and shows the start countdown. After the round
    /// is over with time run out, fades it back in and loads scene 6 once fully opaque.
    /// </summary>
    private void StartEndTransition()
    {
        Color aux = transitionImage.color;

        if (start == false)
        {
            if (aux.a > 0f)
            {
                aux.a -= Time.deltaTime / 2;
                transitionImage.color = aux;
            }
            else
            {
                if (transitionImage.gameObject.activeSelf)
                {
                    transitionImage.gameObject.SetActive(false);
                }
            }
            timer -= Time.deltaTime;
            // Only whole seconds 5 to 1 are shown; 0 shows the start cry and a negative timer
            // starts the round.
            if ((int) timer < 6 && (int) timer > 0 )
            {
                theFinalCountdown.text = "El juego comenzará en " + ((int)timer).ToString() + "s";
            }
            else
            {
                if (timer < 0)
                {
                    startingPanel.SetActive(false);
                    theFinalCountdown.gameObject.SetActive(true);
                    start = true;

                    if (PlayerPrefs.GetString("Sudden Death Showdown") == "") FindObjectOfType<AudioManager>().Play("Normal Game Song");
                    else FindObjectOfType<AudioManager>().Play("Sudden Death Song");
                }
                else if ((int) timer == 0)
                {
                    if (PlayerPrefs.GetString("Sudden Death Showdown") == "") theFinalCountdown.text = "¡Vamoooooos!";
                    else theFinalCountdown.text = "¡A ganaaaaaaar!";
                }
            }
        }
        else
        {
            // The return fade waits until at least 3 seconds have passed since the round ended,
            // reusing timer, which Update counts back up from the start countdown's end.
            if ((int)timer >= 3 && countdown <=0 && !done)
            {
                transitionImage.gameObject.SetActive(true);

                if (aux.a < 1f)
                {
                    aux.a += Time.deltaTime / 2;
                    transitionImage.color = aux;
                }
                else
                {
                    LevelLoader loader =  FindObjectOfType<LevelLoader>();
                    loader.LoadLevel(6);
                }
            }
        }
        
    }
    //==============================================================
    private void Update()
    {
        StartEndTransition();
        // The round ends on a decided result, time out, one player left outside Solitaire, or
        // nobody left.
        if ((done || countdown <= 0) || (remain == 1 && PlayerPrefs.GetString("Game Mode") != "Solitaire") || remain <= 0)
        {
            spectator.gameObject.SetActive(false);
            winnerCamera.gameObject.SetActive(true);
            // Plays the end-of-round sound once, not every frame.
            if (!doOnce)
            {
                if (PlayerPrefs.GetString("Sudden Death Showdown") == "") FindObjectOfType<AudioManager>().Stop("Normal Game Song");
                else FindObjectOfType<AudioManager>().Stop("Sudden Death Song");

                FindObjectOfType<AudioManager>().Play("Game Done");
                doOnce = true;
            }
            // Runs the winner decision once; a tie that leads to sudden death leaves done false
            // and maxScore set, so it is not redone.
            if (maxScore == -1 && done == false)
            {
                SortPlayers();
                string auxString = "";
                // Because players is sorted descending, the first entry sets maxScore and every
                // later equal count adds to the tie and to auxString.
                for (int i = 0; i < countPlayers; ++i)
                {
                    if (positions[i] > maxScore)
                    {
                        if (players[i] == "P1") winner = controlP1.gameObject;
                        if (players[i] == "P2" && controlP2 != null) winner = controlP2.gameObject;
                        if (players[i] == "P3" && controlP3 != null) winner = controlP3.gameObject;
                        if (players[i] == "P4" && controlP4 != null) winner = controlP4.gameObject;
                        maxScore = positions[i];
                        repeatedScores = 0;
                        nameWinner = players[i];
                        auxString = players[i];
                    }
                    else if (positions[i] == maxScore)
                    {
                        repeatedScores++;
                        auxString += " " + players[i];
                    }
                }
                if (remain <= 0)
                {
                    done = true;
                    print("Todos muertos, empate general");
                }
                else if (repeatedScores == 0)
                {
                    done = true;
                    print("No hay empate, gana " + nameWinner);
                }
                else if (repeatedScores != 0 && PlayerPrefs.GetString("Game Mode") == "Free For All")
                {
                    PlayerPrefs.SetString("Sudden Death Showdown", auxString);
                    print("Muerte súbita entre " + auxString + " en Free For All");
                }
                else if (repeatedScores > 1 && PlayerPrefs.GetString("Game Mode") == "Duos Duel")
                {
                    PlayerPrefs.SetString("Sudden Death Showdown", auxString);
                    print("Muerte súbita entre " + auxString + " en Duos Duel");
                }
                else if(repeatedScores > 2 && PlayerPrefs.GetString("Game Mode") == "Boss Fight")
                {
                    PlayerPrefs.SetString("Sudden Death Showdown", auxString);
                    print("Muerte súbita entre " + auxString + " en Boss Fight");
                }
                else if (repeatedScores == 1 && PlayerPrefs.GetString("Game Mode") == "Duos Duel")
                {
                    GetResult();
                    // A Duos tie counts as a win when both tied players are in the winner's team
                    // line, i.e. two or more matches against reference.
                    string[] auxCompare = reference.Split();
                    int count = 0;
                    for(int i = 0; i < auxCompare.Length; ++i)
                    {
                        for(int j = 0; j < auxString.Split().Length; ++j)
                        {
                            if(auxCompare[i] == auxString.Split()[j])
                            {
                                count++;
                                break;
                            }
                        }
                    }
                    if (count > 1)
                    {
                        done = true;
                        print("No hay empate, gana " + nameWinner);
                    }
                    else
                    {
                        PlayerPrefs.SetString("Sudden Death Showdown", auxString);
                        print("Muerte súbita entre " + auxString + " en Duos Duel");
                    }
                }
                else if (repeatedScores > 0 && repeatedScores < 3 && PlayerPrefs.GetString("Game Mode") == "Boss Fight")
                {
                    GetResult();
                    // A Boss Fight tie is settled only if none of the tied players appears in the
                    // result line.
                    string[] auxCompare = reference.Split();
                    bool countingFight = false;
                    for (int i = 0; i < auxCompare.Length; ++i)
                    {
                        if (auxCompare[i] == "P1" || auxCompare[i] == "P2" || auxCompare[i] == "P3" || auxCompare[i] == "P4")
                        {
                            for (int j = 0; j < auxString.Split().Length; ++j)
                            {
                                if (auxCompare[i] == auxString.Split()[j])
                                {
                                    countingFight = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (!countingFight)
                    {
                        done = true;
                        print("No hay empate, gana " + nameWinner);
                    }
                    else
                    {
                        PlayerPrefs.SetString("Sudden Death Showdown", auxString);
                        print("Muerte súbita entre " + auxString + " en Boss Fight");
                    }
                }
            }
            Cursor.lockState = CursorLockMode.None;
            player1.SetActive(false);
            if (player2 != null) player2.SetActive(false);
            if (player3 != null) player3.SetActive(false);
            if (player4 != null) player4.SetActive(false);
            if (logo != null) logo.SetActive(false);
            // Counts up again from the end of the start countdown; the winner close-up waits until
            // it reaches 3.
            timer += Time.deltaTime;
            if ((int)timer >= 3 && done)
            {
                if (!anotherDoOnce)
                {
                    FindObjectOfType<AudioManager>().Stop("Game Done");
                    FindObjectOfType<AudioManager>().Play("Winner Song");
                    anotherDoOnce = true;
                }

                if(remain > 0) winnerCamera.transform.LookAt(winner.transform);
                // Zooms the winner camera in by 10 degrees of field of view per second and stops
                // once below 5; clearing the rematch key here means a finished result never sends
                // the next round into sudden death.
                if (winnerCamera.fieldOfView >= 5f)
                {
                    PlayerPrefs.SetString("Sudden Death Showdown", "");
                    btnBack.gameObject.SetActive(true);
                    game.gameObject.SetActive(false);
                    txtWinner.gameObject.SetActive(true);
                    if (remain > 0) GetResult();
                    else txtWinner.text = "No hay jugadores en pie, empate general.";
                    winnerCamera.fieldOfView -= Time.deltaTime * 10;
                }
            }
            else
            {
                game.gameObject.SetActive(true);
            }

        }
        else if (start == true)
        {
            if (PlayerPrefs.GetString("Game Mode") == "Solitaire")
            {
                // Solitaire turns on one more spawner each minute of the clock, from the first
                // second below 360 down to below 60.
                switch (countSpawners)
                {
                    case 0:
                        if ((int)countdown < 360 && !spawner1.activeSelf)
                        {
                            spawner1.SetActive(true);
                            countSpawners++;
                        }
                        break;
                    case 1:
                        if ((int)countdown < 300 && !spawner2.activeSelf)
                        {
                            spawner2.SetActive(true);
                            countSpawners++;
                        }
                        break;
                    case 2:
                        if ((int)countdown < 240 && !spawner3.activeSelf)
                        {
                            spawner3.SetActive(true);
                            countSpawners++;
                        }
                        break;
                    case 3:
                        if ((int)countdown < 180 && !spawner4.activeSelf)
                        {
                            spawner4.SetActive(true);
                            countSpawners++;
                        }
                        break;
                    case 4:
                        if ((int)countdown < 120 && !spawner5.activeSelf)
                        {
                            spawner5.SetActive(true);
                            countSpawners++;
                        }
                        break;
                    case 5:
                        if ((int)countdown < 60 && !spawner6.activeSelf)
                        {
                            spawner6.SetActive(true);
                            countSpawners++;
                        }
                        break;
                }

            }
            // Escape only pauses; resuming happens through the Resume button.
            if (Input.GetKeyDown(KeyCode.Escape) && !paused) paused = !paused;
            if (paused == true)
            {
                Cursor.lockState = CursorLockMode.None;
                pauseMenu.SetActive(true);
                player1.SetActive(false);
                if (player2 != null) player2.SetActive(false);
                if (player3 != null) player3.SetActive(false);
                if (player4 != null) player4.SetActive(false);
                if (logo != null) logo.SetActive(false);
            }
            else
            {
#if UNITY_EDITOR
                if (Input.GetKey(KeyCode.Space))
                {
                    // In the editor, holding Space runs the clock 35 times faster for testing.
                    countdown -= Time.deltaTime * 35;
                }
                else
#endif
                {
                    countdown -= Time.deltaTime;
                }
                Cursor.lockState = CursorLockMode.Locked;
                // Formats as MM:SS with leading zeros, e.g. 125.7 seconds shows 02:05;
                // non-positive time shows 00:00.
                string auxLeft = (countdown > 0) ?
                (((int)countdown / 60) < 10 ? "0" : "") + (int)countdown / 60 + ":" + (((int)countdown % 60) < 10 ? "0" : "") + (int)countdown % 60 :
                "00:00";
                timerLeftP1.text = auxLeft;
                if (timerLeftP2 != null) timerLeftP2.text = auxLeft;
                if (timerLeftP3 != null) timerLeftP3.text = auxLeft;
                if (timerLeftP4 != null) timerLeftP4.text = auxLeft;
            }
        }




    }
}
