/*
 * Steers a navmesh enemy toward one of up to four players held by GameManagerShowdown. Start
 * caches the players' ShowdownController components and picks a first target. While the round has
 * started and is neither paused nor done, Update picks a new target every 15 seconds. Each frame
 * it also sets the agent's destination to that player's current position, so the chase follows a
 * moving player. Outside that state the agent is stopped.
 */
using UnityEngine;
using UnityEngine.AI;

public class EnemyAI : MonoBehaviour
{
    /// <summary>
    /// Target key, one of "p1" to "p4"; it is kept as the fallback when RandomizePlayer draws a
    /// player who is absent or has no lives left.
    /// </summary>
    private string placement = "p1";
    private ShowdownController p1;
    private ShowdownController p2;
    private ShowdownController p3;
    private ShowdownController p4;
    private NavMeshAgent agent;
    private GameManagerShowdown manager;
    private float timer;
    private Vector3 destine;
    //=================================
    private void Start()
    {
        agent = GetComponent<NavMeshAgent>();
        agent.speed = 5f;
        manager = FindObjectOfType<GameManagerShowdown>();
        // Only indices 0 to 3 are read; with fewer players the remaining fields stay null, which
        // RandomizePlayer checks before use.
        for (int i = 0; i < manager.allPlayers.Length; ++i)
        {
            if (i == 0) p1 = manager.allPlayers[i].GetComponent<ShowdownController>();
            if (i == 1) p2 = manager.allPlayers[i].GetComponent<ShowdownController>();
            if (i == 2) p3 = manager.allPlayers[i].GetComponent<ShowdownController>();
            if (i == 3) p4 = manager.allPlayers[i].GetComponent<ShowdownController>();
        }
        placement = RandomizePlayer();
    }
    //============================================
    private void Update()
    {
        if(!manager.done && !manager.paused && manager.start)
        {
            agent.isStopped = false;
            timer += Time.deltaTime;
            if(timer > 15f)
            {
                placement = RandomizePlayer();
                timer *= 0f;
            }
            // The destination is re-read from allPlayers every frame rather than taken from the
            // value RandomizePlayer stored, so it tracks the target as it moves.
            switch (placement)
            {
                case "p1":
                    destine = manager.allPlayers[0].transform.position;
                    break;

                case "p2":
                    destine = manager.allPlayers[1].transform.position;
                    break;

                case "p3":
                    destine = manager.allPlayers[2].transform.position;
                    break;

                case "p4":
                    destine = manager.allPlayers[3].transform.position;
                    break;
            }

            // No new destination is set once no players remain; the returned bool is not used
            // here.
            if (manager.remain > 0) MoveToLocation(destine);

        }
        else
        {
            agent.isStopped = true;
        }
    }

    public bool MoveToLocation(Vector3 targetPoint)
    {
        if(agent.SetDestination(targetPoint))
        {
            return false;
        }
        else
        {
            agent.isStopped = false;
            return true;
        }

    }

    private string RandomizePlayer()
    {
        string aux = placement;
        // Casting truncates, e.g. 2.7 picks case 2, so the four players are drawn about equally
        // often. A draw of a missing or lifeless player keeps the current target, so switching
        // away may take several 15-second periods.
        float rand = Random.Range(0f, 4f);
        switch ((int)rand)
        {
            case 0:
                if(p1 != null)
                {
                    if(p1.count > 0)
                    {
                        destine = p1.gameObject.transform.position;
                        aux = "p1";
                    }
                }
                break;
            case 1:
                if(p2 != null)
                {
                    if(p2.count > 0)
                    {
                        destine = p2.gameObject.transform.position;
                        aux = "p2";
                    }
                }
                break;
            case 2:
                if(p3 != null)
                {
                    if(p3.count > 0)
                    {
                        destine = p3.gameObject.transform.position;
                        aux = "p3";
                    }
                }
                break;
            case 3:
                if(p4 != null)
                {
                    if(p4.count > 0)
                    {
                        destine = p4.gameObject.transform.position;
                        aux = "p4";
                    }
                }
                break;
        }
        return aux;
    }
}
