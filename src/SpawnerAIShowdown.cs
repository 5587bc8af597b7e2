/*
 * Spawns one enemyAI copy as a child of this spawner every 5 seconds of unpaused time while
 * players remain and no result is decided. Time accumulates before the round starts, so the first
 * spawn comes right at start.
 */
using UnityEngine;

public class SpawnerAIShowdown : MonoBehaviour
{
    [SerializeField] private GameObject enemyAI;
    private float timer;
    private GameManagerShowdown manager;
    //======================================
    private void Start()
    {
        timer = 0;
        manager = FindObjectOfType<GameManagerShowdown>();
    }
    //=====================================================
    private void Update()
    {
        if(!manager.paused && manager.remain > 0 && !manager.done)
        {
            timer += Time.deltaTime;
            if (timer >= 5f && manager.start)
            {
                timer *= 0f;
                Instantiate(enemyAI, transform);
            }
        }
    }
}
