/*
 * Turns this object's trigger into a weapon. Touching a player's weak point costs that player one
 * life, marks them immune, refreshes their lives text and the manager's ranking, then pushes them
 * through HitCollision. Touching an AI weak point destroys it. Any trigger entry while unpaused
 * and not regenerating, hit or not, starts a two-second cooldown. Update shows the cooldown by
 * painting the shield black and counts it only while the round is running.
 */
using UnityEngine;

public class Shield : MonoBehaviour
{
    private ShowdownController p1;
    private ShowdownController p2;
    private ShowdownController p3;
    private ShowdownController p4;
    private ShowdownController parentPlayer;
    private GameManagerShowdown manager;
    /// <summary>
    /// Colour captured in Start so it can be restored after the black cooldown tint.
    /// </summary>
    private Color actualColor;
    private float regenerateTime = 0f;
    private bool regeneration = false;
    //=============================================
    void Start()
    {
        actualColor = GetComponent<MeshRenderer>().material.color;
        manager = FindObjectOfType<GameManagerShowdown>();
        // Null when the shield is not under a player, such as on an enemy; the parentPlayer
        // comparisons below then exclude no one.
        parentPlayer = GetComponentInParent<ShowdownController>();
        for (int i = 0; i < manager.allPlayers.Length; ++i)
        {
            if (i == 0) p1 = manager.allPlayers[i].GetComponent<ShowdownController>();
            if (i == 1) p2 = manager.allPlayers[i].GetComponent<ShowdownController>();
            if (i == 2) p3 = manager.allPlayers[i].GetComponent<ShowdownController>();
            if (i == 3) p4 = manager.allPlayers[i].GetComponent<ShowdownController>();
        }
    }

    //=========================================
    void Update()
    {
        // The cooldown only advances during live play, so pausing or a finished round leaves the
        // shield frozen in its black state.
        if (regeneration && !manager.done && !manager.paused && manager.start)
        {
            regenerateTime += Time.deltaTime;
            GetComponent<MeshRenderer>().material.color = Color.black;
            if (regenerateTime >= 2f)
            {
                regenerateTime *= 0;
                GetComponent<MeshRenderer>().material.color = actualColor;
                regeneration = false;
            }
        }
    }
    //================================================
    private void OnTriggerEnter(Collider other)
    {
        if (!manager.paused && !regeneration)
        {
            GameObject auxPlayer = null;
            switch (other.gameObject.tag)
            {
                case "Weak Point P1":
                    // The guard skips the shield's own player, a player still marked immune from
                    // an earlier hit, and one already at zero lives, so count never goes below
                    // zero here.
                    if (parentPlayer != p1 && !p1.inmune && p1.count > 0)
                    {
                        p1.count--;
                        p1.inmune = true;
                        p1.actualCount.text = "Vidas: " + p1.count;
                        auxPlayer = p1.gameObject;
                        // Re-ranking right after the decrement keeps every placement text in step
                        // with the new life counts.
                        manager.SortPlayers();

                    }
                    break;
                case "Weak Point P2":
                    if (parentPlayer != p2 && !p2.inmune && p2.count > 0)
                    {
                        p2.count--;
                        p2.inmune = true;
                        p2.actualCount.text = "Vidas: " + p2.count;
                        auxPlayer = p2.gameObject;
                        manager.SortPlayers();
                    }
                    break;
                case "Weak Point P3":
                    if (parentPlayer != p3 && !p3.inmune && p3.count > 0)
                    {
                        p3.count--;
                        p3.inmune = true;
                        p3.actualCount.text = "Vidas: " + p3.count;
                        auxPlayer = p3.gameObject;
                        manager.SortPlayers();
                    }
                    break;
                case "Weak Point P4":
                    if (parentPlayer != p4 && !p4.inmune && p4.count > 0)
                    {
                        p4.count--;
                        p4.inmune = true;
                        p4.actualCount.text = "Vidas: " + p4.count;
                        auxPlayer = p4.gameObject;
                        manager.SortPlayers();
                    }
                    break;
                case "Weak Point AI":
                    if (parentPlayer != other.gameObject) Destroy(other.gameObject);
                    break;
            }
            // The shield's own player gives the push; an enemy's shield has none, so the first player
            // found gives it.
            if (auxPlayer != null) (parentPlayer != null ? parentPlayer : FindObjectOfType<ShowdownController>()).HitCollision(auxPlayer.GetComponent<Rigidbody>());
            // Set even when the tag matched nothing or the guard rejected the hit, so every
            // qualifying contact costs the shield its two seconds.
            regeneration = true;
        }
    }
}
