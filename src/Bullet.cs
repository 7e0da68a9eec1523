/*
 * Moves a bullet in a straight line toward the point given to Init, turns it to face its heading,
 * and destroys it when lifeTime runs out. Other scripts set bulletState and call Reverse. A
 * reversed bullet that collides with another Bullet-tagged object destroys both, and every
 * destruction spawns the near-miss effect.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public float speed = 10f;
    public float lifeTime = 10f;

    private Vector3 direction;
    private bool initialized = false;

    public BulletStates bulletState;
    public GameObject nearMissEffectPrefab;

    public void Init(Vector3 targetPos)
    {
        // The heading is fixed once here and normalized, so speed is in units per second whatever
        // the target distance.
        direction = (targetPos - transform.position).normalized;
        initialized = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Until Init runs, the bullet neither moves nor ages.
        if (!initialized) return;
        lifeTime -= Time.deltaTime;

        if (lifeTime <= 0f)
        {
            Destroy(this.gameObject);
            return;
        }

        transform.position += direction * speed * Time.deltaTime;
        // The z angle comes from the heading. For example, a direction of (0,1) gives 90°, so the
        // sprite's +x axis points along travel.
        float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.Euler(0, 0, angle);

    }
    
    public void Reverse()
    {
        // The bullet flips back the way it came, and Update turns the sprite next frame.
        direction = -direction;
    }

    public void OnCollisionEnter2D(Collision2D collision)
    {
        if (!collision.collider.CompareTag("Bullet"))
            return;

        // Only the bullet in reversed state triggers the destruction; the other bullet's state is
        // not checked.
        if (this.bulletState != BulletStates.reversed)
        {
            return;
        }

        Destroy(collision.gameObject);
        Destroy(this.gameObject);
    }

    private void OnDestroy()
    {
        // This runs on every path to destruction: lifetime expiry, collision, or Destroy calls
        // from other scripts.
        Instantiate(nearMissEffectPrefab, this.gameObject.transform.position, Quaternion.identity);
    }
}
