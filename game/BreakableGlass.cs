/*
 * Swaps an intact glass object for its shard object when something on layer 11 collides with this
 * object or enters its trigger.
 */
using UnityEngine;

public class BreakableGlass : MonoBehaviour
{
    public GameObject Glass;
    public GameObject GlassShards;

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Shards are enabled before the glass is hidden. Later hits just set the same states again.
    /// </summary>
    void BreakTheGlass()
    {
        GlassShards.SetActive(true);
        Glass.SetActive(false);
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.layer == 11)
        {
            BreakTheGlass();

        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.layer == 11)
        {
            BreakTheGlass();
        }
    }
}
