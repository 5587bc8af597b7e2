/*
 * Drives a four-player Unity menu in stages: players join by moving their own stick, then they
 * pick a game mode, claim characters, choose a mini and start. Each frame, Update first advances
 * the screen fade in transitionMenu and then branches on menuIndex. Below 2 it handles joining,
 * leaving, idle timeouts and which game mode buttons are enabled; from 2 up it handles character
 * claims. UI buttons and event triggers call the public methods, which only set shared fields
 * (menuIndex, characterName, miniChoose, index, the start flag) or write PlayerPrefs, and Update
 * acts on those fields on later frames. The final fade calls LevelLoader with a build index chosen
 * from the mini and the highest joined player.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// Marker objects for each player. An active marker is the only record that the player has
    /// joined, and P2 to P4 can each join only while the one before is active.
    /// </summary>
    [Header ("Players")]
    [SerializeField]
    private GameObject p1;
    [SerializeField]
    private GameObject p2;
    [SerializeField]
    private GameObject p3;
    [SerializeField]
    private GameObject p4;

    [Header("Game Mode Screen")]
    [SerializeField]
    private GameObject gameMode;
    [SerializeField]
    private GameObject randomizer;

    /// <summary>
    /// Shows the render for the game mode button currently selected, or neutralRender when none is.
    /// </summary>
    [SerializeField]
    private Image displayScreen;
    [SerializeField]
    private Button freeForAll;
    [SerializeField]
    private Button duosDuel;
    [SerializeField]
    private Button bossFight;
    [SerializeField]
    private Button solitaire;

    [SerializeField]
    private Button confirmSelection;

    [SerializeField]
    private Sprite renderSolitaire;
    [SerializeField]
    private Sprite renderBossFight;
    [SerializeField]
    private Sprite renderDuosDuel;
    [SerializeField]
    private Sprite renderFreeForAll;
    [SerializeField]
    private Sprite neutralRender;

    /// <summary>
    /// Shows the randomized boss or team result in a player color; the same text is written to
    /// PlayerPrefs.
    /// </summary>
    [SerializeField]
    private Text projectedResult;

    [Header("Character Selection")]
    [SerializeField]
    private GameObject characterSelection;

    [SerializeField]
    private Text description;
    /// <summary>
    /// Holds the pending character claim. It reads "..." in white when nothing is pending;
    /// otherwise it holds a player message whose color (blue, red, green or yellow for P1 to P4) is
    /// what Update reads to decide who gets the character.
    /// </summary>
    [SerializeField]
    private Text projectedResultCharacter;

    [Header("Mini Selection")]
    [SerializeField]
    private GameObject miniSelection;

    [SerializeField]
    private Image RenderMini;
    [SerializeField]
    private Sprite renderMiniPuzzle;

    /// <summary>
    /// Portraits per player. Black marks a claimed character, and a flash toward red warns that the
    /// player is about to time out.
    /// </summary>
    [Header("Render Images for all players")]

    [SerializeField]
    private Image imgP1;
    [SerializeField]
    private Image imgP2;
    [SerializeField]
    private Image imgP3;
    [SerializeField]
    private Image imgP4;

    /// <summary>
    /// Join prompts, shown pulsing for the next slot that can be joined.
    /// </summary>
    [Header("Render Input Images for all players")]
    [SerializeField]
    private Image controls1;
    [SerializeField]
    private Image controls2;
    [SerializeField]
    private Image controls3;
    [SerializeField]
    private Image controls4;

    /// <summary>
    /// Full-screen panel whose alpha transitionMenu fades, starting from whatever color the scene
    /// gives it.
    /// </summary>
    [Header("Fading Screen")]
    [SerializeField]
    private Image transitionPanel;

    [Header("Extras")]
    [SerializeField] 
    private Button exitGame;

    /// <summary>
    /// Filled in Start, so loops can reach the four prompt and portrait images in player order.
    /// </summary>
    private Image[] inputsArray;
    private Image[] allImagesPlayers;

    /// <summary>
    /// True once menuIndex reaches 2; it is recomputed on every frame in Update.
    /// </summary>
    private bool pastGameMode = false;
    /// <summary>
    /// Set by AddCount and consumed on the next Update, which assigns the pending character and
    /// clears this flag.
    /// </summary>
    private bool confirmCharacter = false;
    /// <summary>
    /// Set by StartGame. It makes transitionMenu fade out and load the chosen mini instead of scene
    /// 0.
    /// </summary>
    private bool startGame = false;

    /// <summary>
    /// Selects the RandomizePlayers branch: 0 for boss fight, 1 for duos duel.
    /// </summary>
    private int index = 0;
    /// <summary>
    /// Confirmed character claims, compared with countPlayers to decide when to leave character
    /// selection.
    /// </summary>
    private int charactersSelected = 0;
    /// <summary>
    /// Number of joined players. It rises on a join with a cap per slot and falls on a timeout.
    /// </summary>
    private int countPlayers = 0;
    /// <summary>
    /// Menu stage counter moved by buttons: below 2 the joining logic runs, and from 2 the
    /// character logic runs.
    /// </summary>
    private int menuIndex = 0;

    private string miniChoose = "";
    private string characterName = "";

    /// <summary>
    /// Seconds spent with player 1 not joined. At 60, transitionMenu fades out and loads scene 0.
    /// </summary>
    private float timerStart;
    /// <summary>
    /// Idle seconds per player. Only the newest joined player's timer grows; it starts flashing the
    /// portrait at 10 seconds for P1 or 50 for the others, and at 60 without input that player is
    /// removed.
    /// </summary>
    private float timerP1;
    private float timerP2;
    private float timerP3;
    private float timerP4;

    /// <summary>
    /// Normal scales of the markers, restored while the player's stick is at rest.
    /// </summary>
    private Vector3 sizeP1;
    private Vector3 sizeP2;
    private Vector3 sizeP3;
    private Vector3 sizeP4;

    /// <summary>
    /// Enlarged scales, half a unit bigger on each axis, used while the player's stick is moved.
    /// </summary>
    private Vector3 sizeMaxP1;
    private Vector3 sizeMaxP2;
    private Vector3 sizeMaxP3;
    private Vector3 sizeMaxP4;
    /// <summary>
    /// Caches each marker's normal scale and a scale 0.5 larger per axis (a scale of 1 becomes
    /// 1.5). It also builds the image arrays, resets the pending claim text and hooks up the exit
    /// button. Play is called on the AudioManager found in the scene, so one must exist.
    /// </summary>
    private void Start()
    {
        
        FindObjectOfType<AudioManager>().Play("Theme Song");
        // Unlocks the cursor so it can move over the menu buttons.
        Cursor.lockState = CursorLockMode.None;
        sizeMaxP1 = p1.transform.localScale + Vector3.one * 0.5f;
        sizeP1 = p1.transform.localScale;

        sizeMaxP2 = p2.transform.localScale + Vector3.one * 0.5f;
        sizeP2 = p2.transform.localScale;

        sizeMaxP3 = p3.transform.localScale + Vector3.one * 0.5f;
        sizeP3 = p3.transform.localScale;

        sizeMaxP4 = p4.transform.localScale + Vector3.one * 0.5f;
        sizeP4 = p4.transform.localScale;

        timerP1 = 0;
        timerP2 = 0;
        timerP3 = 0;
        timerP4 = 0;

        ///< Links every Image on an array to access easier
        #region Reference Object Images
        inputsArray = new Image[4];
        inputsArray[0] = controls1;
        inputsArray[1] = controls2;
        inputsArray[2] = controls3;
        inputsArray[3] = controls4;

        allImagesPlayers = new Image[4];
        allImagesPlayers[0] = imgP1;
        allImagesPlayers[1] = imgP2;
        allImagesPlayers[2] = imgP3;
        allImagesPlayers[3] = imgP4;
        #endregion

        ///< Initializes Object
        projectedResultCharacter.text = "...";
        projectedResultCharacter.color = Color.white;

        exitGame.onClick.AddListener(ExitGame);
    }

    ///< Force to quit the application.
    private void ExitGame() => Application.Quit();

    ///< Fades the screen in or out and loads the next scene once it is fully faded out
    private void transitionMenu()
    {
        // Fades in while timerStart is under 60 and no start was requested. Alpha drops by half
        // the frame time, so a fully opaque panel clears in two seconds, and the panel is hidden
        // once alpha reaches 0. Otherwise the panel fades out at one unit per second, going from
        // clear to opaque in one second.
        if (timerStart < 60 && !startGame)
        {
            Color color = transitionPanel.color;
            if (color.a > 0)
            {
                color.a -= Time.deltaTime / 2;
                transitionPanel.color = color;
            }
            else
            {
                if (transitionPanel.gameObject.activeSelf)
                {
                    transitionPanel.gameObject.SetActive(false);
                }
            }
        }
        else
        {
            // The panel is reactivated on every frame of the fade-out until it is opaque, because
            // the fade-in branch may have hidden it once alpha reached 0.
            if (transitionPanel.color.a < 1)
                transitionPanel.gameObject.SetActive(true);
            Color color = transitionPanel.color;
            if (color.a < 1)
            {
                color.a += Time.deltaTime;
                transitionPanel.color = color;
            }
            else
            {
                // Hiding the panel here stops the load from repeating. On later frames alpha stays
                // at 1, so the panel is not reactivated and neither branch runs again. Without
                // startGame, the fade came from the timerStart timeout, so scene 0 is loaded.
                if (transitionPanel.gameObject.activeSelf && !startGame)
                {
                    transitionPanel.gameObject.SetActive(false);
                    LevelLoader temp = FindObjectOfType<LevelLoader>();
                    temp.LoadLevel(0);
                }
                else if (startGame && transitionPanel.gameObject.activeSelf)
                {
                    transitionPanel.gameObject.SetActive(false);
                    // The mini chosen through MiniSelected decides which level loads.
                    CheckPlayers(miniChoose);
                }
            }
        }
    }

    ///< Loads the correct scene on runtime
    private void CheckPlayers(string text) 
    {
        // Maps the mini name and the highest joined player to a LevelLoader build index. For
        // "Puzzle", checked from P4 down: four players load 2, three load 3, two load 4 and one
        // loads 5. "Showdown" loads 7 whatever the player count, and any other text, such as the
        // empty starting miniChoose, loads nothing.
        LevelLoader temp = FindObjectOfType<LevelLoader>();
        switch(text)
        {
            case "Puzzle":
                if (p4.activeSelf)
                {
                    temp.LoadLevel(2);
                    break;
                }
                else if (p3.activeSelf)
                    temp.LoadLevel(3);
                else if(p2.activeSelf)
                    temp.LoadLevel(4);
                else if(p1.activeSelf)
                    temp.LoadLevel(5);
                break;
            case "Showdown":
                temp.LoadLevel(7);
                break;
        }
    }
    /// <summary>
    /// Runs the fade on every frame, then runs either the character claim logic or the join logic,
    /// depending on menuIndex.
    /// </summary>
    private void Update()
    {
        transitionMenu();

        ///< Resets the character selection state until the menu index passes the game mode screen
        if (menuIndex < 2)
        {
            // Going back below stage 2 discards confirmed claims, so character selection starts
            // over if it is reached again.
            charactersSelected = 0;
            pastGameMode = false;
            foreach (Image temp in allImagesPlayers)
            {
                // Only a claimed (black) portrait is reset, so the idle warning tint is kept.
                if (temp.color == Color.black)
                    temp.color = Color.white;
            }
        }
        else
            pastGameMode = true;
        
        if (pastGameMode) ///< Assigns a good behaviour while assigning character for every player
        {
            // Idle timers and timerStart are held at zero during and after character selection, so
            // no player is removed and the timeout fade cannot start.
            timerP1 *= 0f;
            timerP2 *= 0f;
            timerP3 *= 0f;
            timerP4 *= 0f;
            timerStart *= 0f;

            foreach (Image p in inputsArray) ///< Hides the input prompts
            {
                Color color = p.color;
                color.a = 1;
                p.color = color;

                p.gameObject.SetActive(false);
            }

            // Only the first player, in P1 to P4 order, who moves the stick this frame is
            // considered. A player whose portrait is already black cannot claim again, and P2 to
            // P4 must have joined. Because of the else-if chain, a later player's marker is
            // resized only while earlier players are still.
            if (characterSelection.activeSelf)
            {
                if (P1Activated())
                {
                    if (imgP1.color != Color.black)
                    {
                        projectedResultCharacter.text = "Este personaje es para P1";
                        projectedResultCharacter.color = Color.blue;
                    }
                }
                else if (P2Activated() && p2.activeSelf)
                {
                    if (imgP2.color != Color.black)
                    {
                        projectedResultCharacter.text = "Este personaje es para P2";
                        projectedResultCharacter.color = Color.red;
                    }
                }
                else if (P3Activated() && p3.activeSelf)
                {
                    if (imgP3.color != Color.black)
                    {
                        projectedResultCharacter.text = "Este personaje es para P3";
                        projectedResultCharacter.color = Color.green;
                    }
                }
                else if (P4Activated() && p4.activeSelf)
                {
                    if (imgP4.color != Color.black)
                    {
                        projectedResultCharacter.text = "Este personaje es para P4";
                        projectedResultCharacter.color = Color.yellow;
                    }
                }
            }

            // The text color written above identifies the player; white (nothing pending) matches
            // no branch. The claim is stored under "Character P1" to "Character P4".
            if (confirmCharacter)
            {
                if (projectedResultCharacter.color == Color.blue)
                {
                    imgP1.color = Color.black;
                    PlayerPrefs.SetString("Character P1", characterName);
                }
                else if (projectedResultCharacter.color == Color.red)
                {
                    imgP2.color = Color.black;
                    PlayerPrefs.SetString("Character P2", characterName);
                }
                else if (projectedResultCharacter.color == Color.green)
                {
                    imgP3.color = Color.black;
                    PlayerPrefs.SetString("Character P3", characterName);
                }
                else if (projectedResultCharacter.color == Color.yellow)
                {
                    imgP4.color = Color.black;
                    PlayerPrefs.SetString("Character P4", characterName);
                }
                projectedResultCharacter.text = "...";
                projectedResultCharacter.color = Color.white;
                confirmCharacter = false;
            }

            // With two players, two confirmed claims make charactersSelected 2 and move on to mini
            // selection. menuIndex rises by 1, so the claim branch keeps running, but the counter
            // restarts at 0.
            if(countPlayers == charactersSelected)
            {
                AddOrSubstractMenuIndex(1);
                charactersSelected = 0;

                miniSelection.SetActive(true);
                characterSelection.SetActive(false);
            }
        }
        else
        {   ///< Handles players joining and leaving before the game mode is chosen
            // Each player block follows the same chain: removal on timeout, join on stick input, a
            // warning flash, a pulsing prompt when the slot is open, or idle timing. Player 1
            // leaving also hides the P2 prompt and restarts timerStart.
            if (timerP1 >= 60 && !P1Activated())
            {
                countPlayers--;
                timerP1 *= 0f;
                controls2.gameObject.SetActive(false);
                p1.SetActive(false);
                timerStart *= 0f;
            }
            else if (P1Activated())
            {
                imgP1.color = Color.white;
                controls1.color = Color.white;
                controls1.gameObject.SetActive(false);
                p1.SetActive(true);
                timerP1 *= 0f;
                // The stick input is true on every frame it is held, so the cap keeps countPlayers
                // at 1 instead of adding one per frame.
                if (countPlayers < 1) countPlayers++;
            }
            else if (timerP1 >= 10 && p1.activeSelf)
            {
                timerP1 += Time.deltaTime;
                // Flashes the portrait toward red by lowering green and blue on even whole seconds
                // and raising them on odd ones. At timerP1 = 12.4 the integer part 12 is even, so
                // it darkens.
                if ((int)timerP1 % 2 == 0)
                    imgP1.color = new Color(1, imgP1.color.g - Time.deltaTime, imgP1.color.b - Time.deltaTime);
                else
                    imgP1.color = new Color(1, imgP1.color.g + Time.deltaTime, imgP1.color.b + Time.deltaTime);
            }
            else if (!p1.activeSelf)
            {
                // Counts time with P1 not joined, which transitionMenu uses for its 60-second
                // timeout, and pulses the P1 prompt's alpha with the same even/odd rule.
                timerStart += Time.deltaTime;
                controls1.gameObject.SetActive(true);
                if ((int)timerStart % 2 == 0)
                    controls1.color = new Color(1, 1, 1, controls1.color.a - Time.deltaTime);
                else
                    controls1.color = new Color(1, 1, 1, controls1.color.a + Time.deltaTime);
            }
            else
            {
                // Only the newest player builds up idle time; once P2 has joined, P1's timer is
                // held at zero.
                if (!p2.activeSelf)
                {
                    timerP1 += Time.deltaTime;
                }
                else
                    timerP1 *= 0f;
            }

            ///< Player 2
            if (timerP2 >= 60 && !P2Activated() && p2.activeSelf)
            {
                // P2 is removed only after 60 idle seconds. Its removal also resets timerP3 and
                // hides the P3 prompt, because P3 can only join while P2 is active.
                countPlayers--;
                timerP3 *= 0f;
                controls3.gameObject.SetActive(false);
                p2.SetActive(false);
                timerP2 *= 0f;
            }
            else if (P2Activated() && p1.activeSelf)
            {
                // Joining requires P1. It also clears P1's warning tint and timer, since P1 is no
                // longer the newest player.
                imgP2.color = Color.white;
                controls2.color = Color.white;
                controls2.gameObject.SetActive(false);
                p2.SetActive(true);
                timerP2 *= 0f;

                imgP1.color = Color.white;
                timerP1 *= 0f;
                // Capped at 2 for the same reason as P1's cap.
                if (countPlayers < 2) countPlayers++;
            }
            else if (timerP2 >= 50 && p2.activeSelf)
            {
                // Warning stage for P2, from 50 to 60 idle seconds.
                timerP2 += Time.deltaTime;

                if ((int)timerP2 % 2 == 0)
                    imgP2.color = new Color(1, imgP2.color.g - Time.deltaTime, imgP2.color.b - Time.deltaTime);
                else
                    imgP2.color = new Color(1, imgP2.color.g + Time.deltaTime, imgP2.color.b + Time.deltaTime);
            }
            else if (!p2.activeSelf && p1.activeSelf)
            {
                // Open slot: pulse the P2 prompt. timerP2 serves as the pulse clock here, and
                // joining resets it to 0.
                controls2.gameObject.SetActive(true);
                timerP2 += Time.deltaTime;
                if ((int)timerP2 % 2 == 0)
                    controls2.color = new Color(1, 1, 1, controls2.color.a - Time.deltaTime);
                else
                    controls2.color = new Color(1, 1, 1, controls2.color.a + Time.deltaTime);
            }
            else
            {
                // P2 builds up idle time only while it is the newest player; otherwise its timer
                // is held at zero.
                if (!p3.activeSelf && p2.activeSelf)
                {
                    timerP2 += Time.deltaTime;
                }
                else
                    timerP2 *= 0f;
            }

            ///< Player 3
            if (timerP3 >= 60 && !P3Activated() && p3.activeSelf)
            {
                // Removal works as for P2: it resets the P4 timer and hides the P4 prompt.
                countPlayers--;
                timerP4 *= 0f;
                controls4.gameObject.SetActive(false);
                p3.SetActive(false);
                timerP3 *= 0f;
            }
            else if (P3Activated() && p2.activeSelf)
            {
                // Joining requires P2 and clears P2's warning tint and timer.
                imgP3.color = Color.white;
                controls3.color = Color.white;
                controls3.gameObject.SetActive(false);
                p3.SetActive(true);
                timerP3 *= 0f;

                imgP2.color = Color.white;
                timerP2 *= 0f;
                if (countPlayers < 3) countPlayers++;
            }
            else if (timerP3 >= 50 && p3.activeSelf)
            {
                timerP3 += Time.deltaTime;

                if ((int)timerP3 % 2 == 0)
                    imgP3.color = new Color(1, imgP3.color.g - Time.deltaTime, imgP3.color.b - Time.deltaTime);
                else
                    imgP3.color = new Color(1, imgP3.color.g + Time.deltaTime, imgP3.color.b + Time.deltaTime);
            }
            else if (!p3.activeSelf && p2.activeSelf)
            {
                controls3.gameObject.SetActive(true);
                timerP3 += Time.deltaTime;
                if ((int)timerP3 % 2 == 0)
                    controls3.color = new Color(1, 1, 1, controls3.color.a - Time.deltaTime);
                else
                    controls3.color = new Color(1, 1, 1, controls3.color.a + Time.deltaTime);
            }
            else
            {
                if (!p4.activeSelf && p3.activeSelf)
                {
                    timerP3 += Time.deltaTime;
                }
                else
                    timerP3 *= 0f;
            }

            ///< Player 4
            if (timerP4 >= 60 && !P4Activated() && p4.activeSelf)
            {
                // P4 has no later prompt to hide.
                countPlayers--;
                p4.SetActive(false);
                timerP4 *= 0f;
            }
            else if (P4Activated() && p3.activeSelf)
            {
                imgP4.color = Color.white;
                controls4.color = Color.white;
                controls4.gameObject.SetActive(false);
                p4.SetActive(true);
                timerP4 *= 0f;

                imgP3.color = Color.white;
                timerP3 *= 0f;
                if (countPlayers < 4) countPlayers++;
            }
            else if (timerP4 >= 50 && p4.activeSelf)
            {
                timerP4 += Time.deltaTime;

                if ((int)timerP4 % 2 == 0)
                    imgP4.color = new Color(1, imgP4.color.g - Time.deltaTime, imgP4.color.b - Time.deltaTime);
                else
                    imgP4.color = new Color(1, imgP4.color.g + Time.deltaTime, imgP4.color.b + Time.deltaTime);
            }
            else if (!p4.activeSelf && p3.activeSelf)
            {
                controls4.gameObject.SetActive(true);
                timerP4 += Time.deltaTime;
                if ((int)timerP4 % 2 == 0)
                    controls4.color = new Color(1, 1, 1, controls4.color.a - Time.deltaTime);
                else
                    controls4.color = new Color(1, 1, 1, controls4.color.a + Time.deltaTime);
            }
            else
            {
                // A joined P4 is always the newest player, so its timer grows whenever no other
                // branch applied.
                if (p4.activeSelf)
                    timerP4 += Time.deltaTime;
            }
            // Button availability is refreshed on every frame of the joining stage.
            ChoosingGameMode();
        }
    }

    /****
     * Enables the game mode buttons that fit the number of joined players
     ***/
    private void ChoosingGameMode()
    {
        // Acts only while the game mode screen is shown. Solitaire needs P1 alone, free for all
        // needs P2, boss fight needs P3 and duos duel needs P4; since players join in order, each
        // means at least that many players. Unavailable buttons are grayed and their Button
        // component is turned off.
        if (gameMode.activeSelf)
        {
            // While a randomized result is on screen, idle timers are held at zero so no player
            // times out.
            if (randomizer.activeSelf)
            {
                timerP1 *= 0f;
                timerP2 *= 0f;
                timerP3 *= 0f;
                timerP4 *= 0f;
            }

            if (p1.activeSelf && !p2.activeSelf && !p3.activeSelf && !p4.activeSelf)
            {
                solitaire.enabled = true;
                solitaire.image.color = Color.white;
            }
            else
            {
                solitaire.enabled = false;
                solitaire.image.color = Color.gray;

            }

            if (p2.activeSelf)
            {
                freeForAll.enabled = true;
                freeForAll.image.color = Color.white;
            }
            else
            {
                freeForAll.enabled = false;
                freeForAll.image.color = Color.gray;
            }

            if (p3.activeSelf)
            {
                bossFight.enabled = true;
                bossFight.image.color = Color.white;
            }
            else
            {
                bossFight.enabled = false;
                bossFight.image.color = Color.gray;
            }

            if (p4.activeSelf)
            {
                duosDuel.enabled = true;
                duosDuel.image.color = Color.white;
            }
            else
            {
                duosDuel.enabled = false;
                duosDuel.image.color = Color.gray;
            }
        }
    }

    ///< Check gameObject activation through the input, but only specific input from the player
    private bool P1Activated()
    {
        // Returns true when either of P1's axes is off zero and enlarges the marker as feedback;
        // otherwise it restores the normal scale. Every call changes the scale, so the order in
        // which Update calls these decides which markers react.
        float HorizontalP1 = Input.GetAxis("HorizontalP1");
        float VerticalP1 = Input.GetAxis("VerticalP1");

        if (HorizontalP1 != 0 || VerticalP1 != 0)
        {
            p1.transform.localScale = sizeMaxP1;
            return true;
        }

        p1.transform.localScale = sizeP1;
        return false;

    }

    ///< Check gameObject activation through the input, but only specific input from the player
    private bool P2Activated()
    {
        // Same check as P1Activated, using P2's axes and marker.
        float HorizontalP2 = Input.GetAxis("HorizontalP2");
        float VerticalP2 = Input.GetAxis("VerticalP2");

        if (HorizontalP2 != 0 || VerticalP2 != 0)
        {
            p2.transform.localScale = sizeMaxP2;
            return true;
        }

        p2.transform.localScale = sizeP2;
        return false;

    }

    ///< Check gameObject activation through the input, but only specific input from the player
    private bool P3Activated()
    {
        // Same check, using P3's axes and marker.
        float HorizontalP3 = Input.GetAxis("HorizontalP3");
        float VerticalP3 = Input.GetAxis("VerticalP3");

        if (HorizontalP3 != 0 || VerticalP3 != 0)
        {
            p3.transform.localScale = sizeMaxP3;
            return true;
        }

        p3.transform.localScale = sizeP3;
        return false;

    }

     ///< Check gameObject activation through the input, but only specific input from the player
    private bool P4Activated()
    {
        // Same check, using P4's axes and marker.
        float HorizontalP4 = Input.GetAxis("HorizontalP4");
        float VerticalP4 = Input.GetAxis("VerticalP4");

        if (HorizontalP4 != 0 || VerticalP4 != 0)
        {
            p4.transform.localScale = sizeMaxP4;
            return true;
        }

        p4.transform.localScale = sizeP4;
        return false;
        
    }

    ///< Handle buttons to show a render on screen representing the selected game mode
    #region Handle texts to get index info
    public void FreeForAllSelection(bool selected)
    {
        // Called with true when the button is selected and false when it is left, so leaving any
        // of these buttons shows neutralRender.
        if (selected)
            displayScreen.sprite = renderFreeForAll;
        else
            displayScreen.sprite = neutralRender;
    }
    public void DuosDuelSelection(bool selected)
    {
        if (selected)
            displayScreen.sprite = renderDuosDuel;
        else
            displayScreen.sprite = neutralRender;
    }


    public void BossFightSelection(bool selected)
    {
        if (selected)
            displayScreen.sprite = renderBossFight;
        else
            displayScreen.sprite = neutralRender;
        
    }
    public void SolitaireSelection(bool selected)
    {
        if (selected)
            displayScreen.sprite = renderSolitaire;
        else
            displayScreen.sprite = neutralRender;
        
    }
    #endregion

    ///< Change sprite when player hovers on top of a mini
    public void MiniOnMousePointer(string selection)
    {
        // "Showdown" leaves the current sprite as it is; any unknown selection shows the neutral
        // render.
        switch (selection)
        {
            case "Puzzle":
                RenderMini.sprite = renderMiniPuzzle;
                break;
            case "Showdown":
                break;
            default:
                RenderMini.sprite = neutralRender;
                break;
        }
    }

    ///< Changes the description text to ask which player wants the character
    public void AssignCharacterToPlayer(string name)
    {
        // The name stays in characterName until a player confirms, and then Update stores it under
        // that player's key; a later call replaces it.
        description.text = "Quien quiera a \"" + name + "\" presione cualquier botón de su control.";
        characterName = name;
    }

    //< Random assignement through event trigger button
    public void SelectingBossFight(bool selected)
    {
        // The selected flag is ignored, so the randomizer runs on every call.
        index = 0;
        RandomizePlayers();
    }

    //< Random assignement through event trigger button
    public void SelectingDuosDuel(bool selected)
    {
        index = 1;
        RandomizePlayers();
    }

    ///< Confirms the pending character choice
    public void AddCount()
    {
        // Counts only while a claim is pending. Update applies it on the next frame and resets the
        // text to "...".
        if (projectedResultCharacter.text != "...")
        {
            charactersSelected++;
            confirmCharacter = true;
        }

    }

    ///< Set the string name on playerprefs
    public void SetGameMode(string name) => PlayerPrefs.SetString("Game Mode", name);

    ///< For events trigger/buttons through starting selecting characters
    public void AddOrSubstractMenuIndex(int indicator) => menuIndex += indicator;

    ///< For events trigger/buttons through selecting puzzle
    public void MiniSelected(string text) => miniChoose = text;

    ///< Begin game after pressing final event/trigger button
    public void StartGame() => startGame = true;

    ///< Serves as a helper method, randomly assigns the outcome of the game mode on playerprefs
    public void RandomizePlayers()
    {
        // Shows the randomizer panel, draws a random outcome for the mode in index and saves the
        // displayed text under "Outcome Generated". An index other than 0 or 1 draws nothing and
        // saves whatever text was already shown.
        float temp = 0;
        randomizer.SetActive(true);
        switch (index)
        {
            case 0:
                /// <summary>
                /// Boss Fight Mode
                /// Picks the player everyone else has to defeat
                /// </summary>
                if (p4.activeSelf)
                    temp = Random.Range(0f, 4f);
                else
                    temp = Random.Range(0f, 3f);

                // Truncating the float picks the player: a draw of 2.7 becomes 2 and names P3.
                // Without P4 the range stops at 3, so draws normally name P1 to P3.
                switch ((int)temp)
                {
                    case 0:
                        projectedResult.text = "Tienen que derrotar a P1";
                        projectedResult.color = Color.blue;
                        break;
                    case 1:
                        projectedResult.text = "Tienen que derrotar a P2";
                        projectedResult.color = Color.red;
                        break;
                    case 2:
                        projectedResult.text = "Tienen que derrotar a P3";
                        projectedResult.color = Color.green;
                        break;
                    default:
                        projectedResult.text = "Tienen que derrotar a P4";
                        projectedResult.color = Color.yellow;
                        break;
                }
                break;
            case 1:
                /// <summary>
                /// Duos Duel
                /// Picks the two teams
                /// </summary>
                projectedResult.color = Color.cyan;

                // The three pairings cover every split of four players into two pairs, with P1
                // always in team 1. Duos duel is only enabled once P4 has joined.
                temp = Random.Range(0f, 3f);
                switch ((int)temp)
                {
                    case 0:
                        projectedResult.text = "Equipo 1: P1 y P2 | Equipo 2: P3 y P4";
                        break;
                    case 1:
                        projectedResult.text = "Equipo 1: P1 y P3 | Equipo 2: P2 y P4";
                        break;
                    default:
                        projectedResult.text = "Equipo 1: P1 y P4 | Equipo 2: P2 y P3";
                        break;
                }
                break;
        }

        PlayerPrefs.SetString("Outcome Generated", projectedResult.text);
    }

}
