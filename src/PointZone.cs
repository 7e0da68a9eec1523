/*
 * The outer trigger zone. Bullets that enter get inPointZone, so a press can reverse them. On exit
 * each bullet earns a distance-based normal point and is set active.
 */
using UnityEngine;

public class PointZone : MonoBehaviour
{
    [SerializeField] private PlayerInput playerInput;
    public BulletSpawner spawner;
    [SerializeField] float maxNearMissDistance = 2f; // farthest edge distance
    [SerializeField] float nearMissDificultyRatio;
    public static bool bulletInZone = false;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (!collision.CompareTag("Bullet"))
            return;
        bulletInZone = true;
        collision.GetComponent<Bullet>().bulletState = BulletStates.inPointZone;

    }

    void OnTriggerExit2D(Collider2D collision)
    {
        // Bullet crossed the final barier (point zone)
        if (!collision.CompareTag("Bullet"))
            return;

        // Uses the same scale as NearMissManager: 1 point at maxNearMissDistance or beyond, up to
        // 10 at the centre.
        float distance = Vector2.Distance(transform.position, collision.transform.position);

        float normalized = Mathf.Clamp01(1f - distance / maxNearMissDistance);

        int scoreValue = Mathf.RoundToInt(Mathf.Lerp(1f, 10f, normalized));

        ScoreManager.Instance.AddNormalPoint(scoreValue);

        // Setting active takes the bullet out of the states that a press reverses.
        collision.GetComponent<Bullet>().bulletState = BulletStates.active;

        bulletInZone = false;
    }
}
