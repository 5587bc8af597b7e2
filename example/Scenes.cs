// The host's scenes, built in code since scene files are not written: each build index as the
// game's code loads it. Art and sounds are named placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Each scene builder creates GameObjects through Obj and its helpers, then adds behaviours through
/// Add, which fills their fields from given values or from objects found by name. What a behaviour
/// can find therefore depends on what was built before it.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Index i pairs a name with PlayerColors[i] in Characters; the names also label the character
    /// buttons.
    /// </summary>
    public static readonly string[] CharacterNames = { "Rayo", "Luna", "Roca", "Brisa" };
    static readonly Color[] PlayerColors = { Color.blue, Color.red, Color.green, Color.yellow };
    /// <summary>The players the Showdown arena holds: those who joined when the menu started the game.</summary>
    static int showdownPlayers;

    public static void Register()
    {
        // Stays four unless the menu's startGame sets it, so a Showdown loaded directly, or loaded
        // after Register runs again, holds four players.
        showdownPlayers = 4;
        Engine.Register(0, Title);
        Engine.Register(1, Menu);
        // Build indices 2 to 5 are the Puzzle arena for 4, 3, 2 and 1 players, each with four
        // pieces.
        Engine.Register(2, () => Puzzle(4, 4));
        Engine.Register(3, () => Puzzle(3, 4));
        Engine.Register(4, () => Puzzle(2, 4));
        Engine.Register(5, () => Puzzle(1, 4));
        // The rematch after a tie: the Showdown arena when a Showdown tie is stored, else the
        // 4-player Puzzle arena with one piece a player.
        Engine.Register(6, () =>
        {
            if (PlayerPrefs.GetString("Sudden Death Showdown") != "")
                Showdown();
            else
                Puzzle(4, 1);
        });
        Engine.Register(7, Showdown);
    }

    static void Title()
    {
        Audio("Starter");
        Loader();
        var title = Obj("Title");
        title.AddComponent<Image>();
        Text("txtPress", title, "Presiona cualquier tecla");
        // Scoped to title, so StartUI fields named like objects under it are wired from those
        // objects.
        Add<StartUI>(title, title);
    }

    static void Menu()
    {
        Audio("Theme Song");
        Loader();
        // The lambdas below capture these variables, not their values. They stay null until the
        // behaviours are added at the end of the builder, and clicks read them then.
        MenuManager menu = null;
        SettingsMenu settings = null;
        var menuObject = Obj("MenuManager");
        var settingsObject = Obj("SettingsMenu");
        var mainMenu = Obj("mainMenu");
        // Every panel but mainMenu starts hidden; the buttons show and hide them.
        var gameMode = Obj("gameMode", null, false);
        var characterSelection = Obj("characterSelection", null, false);
        var miniSelection = Obj("miniSelection", null, false);
        var settingsPanel = Obj("settingsPanel", null, false);
        Btn("play", mainMenu, () =>
        {
            menu.AddOrSubstractMenuIndex(1);
            gameMode.SetActive(true);
            mainMenu.SetActive(false);
        });
        Btn("settings", mainMenu, () => settingsPanel.SetActive(true));
        Btn("exitGame", mainMenu, null);
        // The portraits and join prompts stay on screen through every step of the menu.
        var given = new List<(string, object)>();
        var portraits = new GameObject[4];
        for (int n = 1; n <= 4; n++)
        {
            // Portraits start hidden; startGame counts the ones shown to size the Showdown arena.
            portraits[n - 1] = Obj("p" + n, null, false);
            given.Add(("imgP" + n, portraits[n - 1].AddComponent<Image>()));
            Img("controls" + n, null, Color.white, false);
        }
        // One sprite serves as the starting picture of both displayScreen and RenderMini, and as
        // the neutralRender value.
        var neutral = new Sprite { name = "neutralRender" };
        given.Add(("neutralRender", neutral));
        foreach (string render in new[] { "renderSolitaire", "renderBossFight", "renderDuosDuel", "renderFreeForAll", "renderMiniPuzzle" })
            given.Add((render, new Sprite { name = render }));

        Img("displayScreen", gameMode, Color.white).sprite = neutral;
        Btn("solitaire", gameMode, () =>
        {
            menu.SetGameMode("Solitaire");
            menu.SolitaireSelection(true);
        });
        Btn("freeForAll", gameMode, () =>
        {
            menu.SetGameMode("Free For All");
            menu.FreeForAllSelection(true);
        });
        Btn("bossFight", gameMode, () =>
        {
            menu.SetGameMode("Boss Fight");
            menu.BossFightSelection(true);
            menu.SelectingBossFight(true);
        });
        Btn("duosDuel", gameMode, () =>
        {
            menu.SetGameMode("Duos Duel");
            menu.DuosDuelSelection(true);
            menu.SelectingDuosDuel(true);
        });
        Text("projectedResult", Obj("randomizer", gameMode, false));
        Btn("confirmSelection", gameMode, () =>
        {
            menu.AddOrSubstractMenuIndex(1);
            characterSelection.SetActive(true);
            gameMode.SetActive(false);
        });
        Btn("back", gameMode, () =>
        {
            menu.AddOrSubstractMenuIndex(-1);
            mainMenu.SetActive(true);
            gameMode.SetActive(false);
        });

        Text("description", characterSelection);
        Text("projectedResultCharacter", characterSelection);
        foreach (string name in CharacterNames)
            Btn(name, characterSelection, () => menu.AssignCharacterToPlayer(name));
        Btn("confirmCharacter", characterSelection, () => menu.AddCount());

        Img("RenderMini", miniSelection, Color.white).sprite = neutral;
        foreach (string mini in new[] { "Puzzle", "Showdown" })
        {
            Btn("mini" + mini, miniSelection, () =>
            {
                menu.MiniOnMousePointer(mini);
                menu.MiniSelected(mini);
            });
        }
        Btn("startGame", miniSelection, () =>
        {
            // The count is at most four, since there are four portraits, which keeps
            // PlayerColors[n - 1] in range in Showdown.
            showdownPlayers = portraits.Count(p => p.activeSelf);
            menu.StartGame();
        });

        // Listeners call through the settings variable, which holds the SettingsMenu only after
        // the builder's last line.
        Obj("volume", settingsPanel).AddComponent<Slider>().onValueChanged.AddListener(v => settings.SetVolume(v));
        Obj("resolutionDropdown", settingsPanel).AddComponent<Dropdown>().onValueChanged.AddListener(i => settings.SetResolution(i));
        var quality = Obj("qualityDropdown", settingsPanel).AddComponent<Dropdown>();
        // Six quality options, indices 0 to 5.
        quality.AddOptions(new List<string> { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" });
        quality.onValueChanged.AddListener(i => settings.SetQuality(i));
        Obj("fullscreen", settingsPanel).AddComponent<Toggle>().onValueChanged.AddListener(on => settings.SetFullscreen(on));
        Obj("eightDEffect", settingsPanel).AddComponent<Toggle>().onValueChanged.AddListener(on => settings.Change8DEffect(on));
        Btn("closeSettings", settingsPanel, () => settingsPanel.SetActive(false));

        Img("transitionPanel", null, Color.black);
        // Added last so that every menu object exists when fields are matched by name. With scope
        // null the search covers the whole scene, and the given values take precedence.
        menu = Add<MenuManager>(menuObject, null, given.ToArray());
        settings = Add<SettingsMenu>(settingsObject, null);
    }

    /// <summary>What the Puzzle and Showdown scenes share: sounds, cameras, panels, pause menu.</summary>
    static void Arena()
    {
        // Three of these names end in Song and so loop.
        Audio("Mini Starter", "Normal Game Song", "Sudden Death Song", "Game Done", "Winner Song");
        Loader();
        Obj("spectator", at: new Vector3(0f, 20f, -20f)).AddComponent<Camera>();
        Obj("winnerCamera", null, false, at: new Vector3(0f, 6f, -12f)).AddComponent<Camera>();
        Img("startingPanel", null, Color.white);
        Text("theFinalCountdown", null);
        Text("game", null, "Fin del juego", false);
        Text("txtWinner", null, "", false);
        // btnResume sits in the hidden pauseMenu and gets no listener here.
        Btn("btnResume", Obj("pauseMenu", null, false), null);
        // The LevelLoader is looked up at click time and asked for build index 1, the menu.
        Btn("btnBack", null, () => Object.FindObjectOfType<LevelLoader>().LoadLevel(1), false);
        Img("transitionImage", null, Color.black);
    }

    static void Puzzle(int players, int pieces)
    {
        Arena();
        SOCharacter[] characters = Characters();
        var bodies = new GameObject[players];
        for (int n = 1; n <= players; n++)
        {
            // Player rigs stand 20 apart on x, so player 3 is at x = 40.
            float x = (n - 1) * 20f;
            var rig = Obj("player" + n + "Complete");
            var hud = Obj("player" + n, rig);
            Text("scoreboardP" + n, hud);
            Text("timerLeftP" + n, hud);
            Text("actualCount", hud);
            // The solve panel: slot1 up, slot2 left, slot3 down, slot4 right; a marker a piece.
            var solveIt = Obj("solveIt", rig, false);
            Vector3[] slots = { new Vector3(0f, 1f, 0f), new Vector3(-1f, 0f, 0f), new Vector3(0f, -1f, 0f), new Vector3(1f, 0f, 0f) };
            for (int s = 1; s <= 4; s++)
            {
                Img("slot" + s, solveIt, Color.white, at: slots[s - 1]);
                Text("txtNumber" + s, solveIt, s.ToString(), false);
            }
            var body = Body("P" + n, rig, new Vector3(x, 0f, 0f));
            var pieceObjects = new GameObject[pieces];
            for (int k = 1; k <= pieces; k++)
            {
                // Pieces are 2 apart and five ahead on z, starting 3 left of the player. Four
                // pieces sit at x−3, x−1, x+1 and x+3; a single piece sits at x−3.
                pieceObjects[k - 1] = Obj("PieceP" + n + "_" + k, rig, tag: "Puzzle", at: new Vector3(x - 3f + 2f * (k - 1), 0f, 5f));
                pieceObjects[k - 1].AddComponent<Rigidbody>();
                pieceObjects[k - 1].AddComponent<Collider>();
                // The Puzzle's player field is given the body rather than searched for by name.
                Add<Puzzle>(pieceObjects[k - 1], rig, ("player", body));
            }
            // The goal stands ten ahead of the player and is tagged Finish.
            Obj("GoalP" + n, rig, tag: "Finish", at: new Vector3(x, 0f, 10f)).AddComponent<Collider>();
            // Added after the HUD, the solve panel and the pieces so that fields scoped to the rig
            // find them; the axis names match the ones Host's axis command accepts.
            Add<PuzzleController>(body, rig, ("allPuzzles", pieceObjects), ("AxisHorizontal", "HorizontalP" + n), ("AxisVertical", "VerticalP" + n), ("playerName", "P" + n));
            Player(body, n, characters, ("puzzle", true), ("puzzles", pieceObjects.Select(p => p.GetComponent<Puzzle>()).ToArray()));
            bodies[n - 1] = body;
        }
        // Added after all rigs exist, with every player body.
        Add<GameManagerPuzzle>(Obj("GameManager"), null, ("allPlayers", bodies));
    }

    static void Showdown()
    {
        Arena();
        SOCharacter[] characters = Characters();
        // Sized by showdownPlayers, so the count picked in the menu decides how many rigs are
        // built.
        var bodies = new GameObject[showdownPlayers];
        for (int n = 1; n <= showdownPlayers; n++)
        {
            // Players take the corners: player 1 at (−8, 0, −8), player 2 at (8, 0, −8), player 3
            // at (−8, 0, 8) and player 4 at (8, 0, 8).
            var at = new Vector3(n % 2 == 1 ? -8f : 8f, 0f, n <= 2 ? -8f : 8f);
            var rig = Obj("player" + n + "GO");
            var hud = Obj("player" + n, rig);
            Text("placementP" + n, hud);
            Text("timerLeftP" + n, hud);
            Text("actualCount", hud);
            Img("hitWarning", hud, Color.red, false);
            var body = Body("P" + n, rig, at);
            Shield("ShieldP" + n, body, PlayerColors[n - 1]);
            // The weak point sits one up and one behind the body and is tagged with its player's
            // number, for example Weak Point P2.
            Obj("WeakPointP" + n, body, tag: "Weak Point P" + n, at: at + new Vector3(0f, 1f, -1f)).AddComponent<Collider>();
            Add<ShowdownController>(body, rig, ("playerName", "P" + n));
            Player(body, n, characters, ("showdown", true));
            bodies[n - 1] = body;
        }
        // The enemy is built with its shield child and then turned into a prefab. MakePrefab takes
        // both out of the scene's objects, so they are never woken or updated, only copied.
        var enemy = Obj("Enemy", tag: "Weak Point AI");
        enemy.AddComponent<NavMeshAgent>();
        enemy.AddComponent<Collider>();
        enemy.AddComponent<EnemyAI>();
        Shield("ShieldEnemy", enemy, new Color(0.5f, 0f, 0.5f));
        Engine.MakePrefab(enemy);
        for (int s = 1; s <= 6; s++)
            Add<SpawnerAIShowdown>(Obj("spawner" + s, null, false, at: new Vector3(-15f + 6f * (s - 1), 0f, 15f)), null, ("enemyAI", enemy));
        Add<GameManagerShowdown>(Obj("GameManager"), null, ("allPlayers", bodies));
    }

    static GameObject Body(string name, GameObject rig, Vector3 at)
    {
        // The Head child, two above the body, is what AssignCharacter later gets as headPosition.
        var body = Obj(name, rig, at: at);
        Obj("Head", body, at: at + new Vector3(0f, 2f, 0f));
        body.AddComponent<Rigidbody>();
        body.AddComponent<CharacterController>();
        body.AddComponent<Collider>();
        return body;
    }

    /// <summary>Movement on the player's own axes and the character model picked in the menu.</summary>
    static void Player(GameObject body, int n, SOCharacter[] characters, params (string, object)[] mode)
    {
        // The mode entries come first in the array, and Add takes the first entry with a field's
        // name, so a mode entry would win over a fixed entry of the same name. groundCheck is the
        // body's own transform.
        Add<CharacterMovement>(body, body, mode.Concat(new (string, object)[] { ("control", body.GetComponent<CharacterController>()), ("groundCheck", body.transform),
            ("AxisHorizontal", "HorizontalP" + n), ("AxisVertical", "VerticalP" + n) }).ToArray());
        Add<AssignCharacter>(body, body, ("characters", characters), ("headPosition", Named(body, "Head", typeof(GameObject))), ("playerID", n));
    }

    static void Shield(string name, GameObject owner, Color color)
    {
        // Placed one up and one forward of the owner's position at the moment it is built.
        var shield = Obj(name, owner, at: owner.transform.position + new Vector3(0f, 1f, 1f));
        shield.AddComponent<MeshRenderer>().material.color = color;
        shield.AddComponent<Collider>();
        shield.AddComponent<Shield>();
    }

    /// <summary>Four characters with placeholder models, kept as prefab assets.</summary>
    static SOCharacter[] Characters()
    {
        // Each call builds four new models, one per name and coloured by index, and takes them out
        // of the scene as prefabs, so every arena has its own set.
        return CharacterNames.Select((name, i) =>
        {
            var model = Obj(name + "Model");
            model.AddComponent<MeshRenderer>().material.color = PlayerColors[i];
            Engine.MakePrefab(model);
            var character = ScriptableObject.CreateInstance<SOCharacter>();
            // name and characterName both get the character's name.
            character.name = character.characterName = name;
            character.characterModel = model;
            return character;
        }).ToArray();
    }

    /// <summary>The AudioManager with the scene's sounds; the songs loop.</summary>
    static void Audio(params string[] names)
    {
        // Every clip is named after its sound and lasts two seconds; loop is set only for names
        // ending in Song.
        Sound[] sounds = names.Select(name => new Sound
        {
            name = name,
            clip = new AudioClip { name = name, length = 2f },
            volume = 1f,
            pitch = 1f,
            loop = name.EndsWith("Song"),
        }).ToArray();
        Add<AudioManager>(Obj("AudioManager"), null, ("sounds", sounds));
    }

    static void Loader()
    {
        var loader = Obj("LevelLoader");
        // The loading screen, with its slider and progressText, starts hidden under the loader,
        // which is also the scope for LevelLoader's fields.
        var screen = Obj("loadingScreen", loader, false);
        Obj("slider", screen).AddComponent<Slider>();
        Text("progressText", screen);
        Add<LevelLoader>(loader, loader);
    }

    /// <summary>
    /// at is a world position, set after parenting, so a child built with the default sits at the
    /// origin rather than at its parent. SetActive comes last.
    /// </summary>
    static GameObject Obj(string name, GameObject parent = null, bool active = true, string tag = "Untagged", Vector3 at = default)
    {
        var go = new GameObject(name) { tag = tag };
        go.transform.SetParent(parent?.transform);
        go.transform.position = at;
        go.SetActive(active);
        return go;
    }

    static Text Text(string name, GameObject parent, string text = "", bool active = true)
    {
        var t = Obj(name, parent, active).AddComponent<Text>();
        t.text = text;
        return t;
    }

    static Image Img(string name, GameObject parent, Color color, bool active = true, Vector3 at = default)
    {
        var image = Obj(name, parent, active, at: at).AddComponent<Image>();
        image.color = color;
        return image;
    }

    static Button Btn(string name, GameObject parent, UnityAction onClick, bool active = true)
    {
        var go = Obj(name, parent, active);
        go.AddComponent<Image>();
        var button = go.AddComponent<Button>();
        // A null onClick leaves the button with no listener.
        if (onClick != null)
            button.onClick.AddListener(onClick);
        return button;
    }

    /// <summary>
    /// Adds a behaviour and wires its fields as the scene would: the values given, else the
    /// object (or its component) named like the field under scope, or anywhere when scope is null.
    /// </summary>
    static T Add<T>(GameObject go, GameObject scope, params (string name, object value)[] given) where T : Component, new()
    {
        T component = go.AddComponent<T>();
        // Only fields declared on T itself are filled, public or private; inherited fields are
        // left as they are.
        foreach (FieldInfo f in typeof(T).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
        {
            // A missing name gives the default tuple, whose value is null, so the search by name
            // runs; a given null also falls back to it. For example, a Slider field named slider,
            // scoped to the loader, finds the slider object and gets its Slider.
            object value = given.FirstOrDefault(g => g.name == f.Name).value ?? Named(scope, f.Name, f.FieldType);
            // With neither a given value nor a match by name, the field keeps its initial value.
            if (value != null)
                f.SetValue(component, value);
        }
        return component;
    }

    static object Named(GameObject scope, string name, Type type)
    {
        // Strings, numbers, arrays and other non-Unity types are never looked up; they come only
        // from given values.
        if (!typeof(Object).IsAssignableFrom(type))
            return null;
        // Takes the first object in creation order with the name, within scope and its descendants
        // (scope itself included), or anywhere when scope is null.
        GameObject go = Engine.Objects.FirstOrDefault(o => o.name == name && (scope == null || Under(o.transform, scope)));
        if (go == null)
            return null;
        // A GameObject field gets the object itself; any other field gets the object's first
        // component of that type, or null.
        return type == typeof(GameObject) ? go : Engine.ComponentsOf(go).FirstOrDefault(type.IsInstanceOfType);
    }

    /// <summary>
    /// Walks up the parents until it reaches scope or runs past the root.
    /// </summary>
    static bool Under(Transform t, GameObject scope) => t != null && (t.gameObject == scope || Under(t.parent, scope));
}
