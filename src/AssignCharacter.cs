/*
 * Sets up this player's character at scene start. It builds the PlayerPrefs key "Character P" plus
 * playerID, reads the saved name, and instantiates the model of each SOCharacter with that name
 * under headPosition. If no entry matches, it logs a warning instead.
 */
using UnityEngine;

public class AssignCharacter : MonoBehaviour
{
    [Header("Character Selection")]
    [SerializeField] SOCharacter[] characters;

    [Header("Character Placement")]
    [SerializeField] GameObject headPosition;

    [Header("Player To Apply")]
    [Range(1,4)] [SerializeField] public int playerID;

    private string getString;

    private void Start()
    {
        GameObject characterModel = null;
        getString = "Character P" + playerID.ToString();
        string name = PlayerPrefs.GetString(getString);
        // All entries are checked. If several share the name, each is instantiated, and only the
        // last one stays in characterModel.
        foreach (SOCharacter character in characters)
        {
            if (character.characterName == name)
                characterModel = Instantiate(character.characterModel, headPosition.transform);
        }
        if (characterModel != null)
            characterModel.transform.SetParent(headPosition.transform);
        else
            Debug.LogWarning("No character for Player " + playerID.ToString() + "!");
    }
}
