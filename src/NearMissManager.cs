/*
 * A trigger zone that marks entering bullets inNearMissZone and scores each one when it leaves. If
 * PlayerInput has marked the bullet for deletion, it also adds heat and is destroyed. Any other
 * bullet becomes reversed, so it can destroy other bullets on collision.
 */
using UnityEngine;

public class NearMissManager : MonoBehaviour
{
    [SerializeField] private PlayerInput playerInput;
    public BulletSpawner spawner;
    [SerializeField] float maxNearMissDistance = 2f; // farthest edge distance
    [SerializeField] float nearMissDificultyRatio;
    /// <summary>
    /// Static so that PlayerInput can read it without a reference to this zone.
    /// </summary>
    public static bool bulletInZone = false;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.CompareTag("Bullet"))
            return;
        bulletInZone = true;
        collision.GetComponent<Bullet>().bulletState = BulletStates.inNearMissZone;
        
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (!collision.CompareTag("Bullet"))
            return;

        float distance = Vector2.Distance(transform.position, collision.transform.position);

        // Nearer exits score more: distance 0 gives 10, and maxNearMissDistance or beyond gives 1.
        // For example, distance 1 with max 2 gives 0.5, Lerp gives 5.5, and rounding gives 6.
        float normalized = Mathf.Clamp01(1f - distance / maxNearMissDistance);

        int scoreValue = Mathf.RoundToInt(Mathf.Lerp(1f, 10f, normalized));

        ScoreManager.Instance.AddNearMiss(scoreValue);

        if (collision.GetComponent<Bullet>().bulletState == BulletStates.markForDeletion)
        {
            // Adauga la bara
            ScoreManager.Instance.AddHeat(scoreValue);
            collision.GetComponent<Bullet>().bulletState = BulletStates.inactive;
            // The bullet is removed from the shared list before it is destroyed.
            playerInput.bullets.Remove(collision.gameObject);
            Destroy(collision.gameObject);
        }
        else
        {
            // Bullets that were not pressed in time leave reversed.
            collision.GetComponent<Bullet>().bulletState = BulletStates.reversed;
        }

        bulletInZone = false;




    }
}
