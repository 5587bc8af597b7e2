/*
 * Editor-created asset type that pairs a character name with its model object.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "NewCharacter", menuName = "Scriptable Objects/Character")]
public class SOCharacter : ScriptableObject
{
    public string characterName;

    public GameObject characterModel;
}
