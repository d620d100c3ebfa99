/*
 * Destroys whatever object collides with this one in 2D physics.
 */
using UnityEngine;

public class CoinDestroyer : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        Destroy(collision.gameObject);
    }
}
