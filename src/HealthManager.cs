/*
 * Counts hits from Bullet-tagged triggers and ends the run on the last one. It hides the heat UI,
 * stops the spawner, clears bullets, plays death effects and endgame animations, and shows the
 * restart button. BulletSpawner.RestartGame later refills hitpoints from MaxHealth.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HealthManager : MonoBehaviour
{
    public int MaxHealth = 5;

    public int hitpoints = 2;
    public BulletSpawner spawner;

    public GameObject deathEffectPrefab;

    public GameObject player;

    public Animator scoreAnimation;
    public Animator heatButtonAnimator;
    public GameObject restartButton;


    private bool isDead = false;

    private void Awake()
    {
        scoreAnimation.StopPlayback();
        // The Inspector value of hitpoints is overwritten, so each scene starts at full health.
        hitpoints = MaxHealth;
    }
    void OnTriggerEnter2D(Collider2D collision)
    {

        // The hitpoints > 0 check ignores any hits that arrive after death.
        if (collision.CompareTag("Bullet") && hitpoints > 0)
        {
            hitpoints--;
            if (hitpoints <= 0)
            {

                Debug.Log("Player is dead!");
                ScoreManager.Instance.heatBar.gameObject.SetActive(false);
                ScoreManager.Instance.heatButton.gameObject.SetActive(false);
                VFXManager.Instance.ScreenShake(0.5f, 1f);

                spawner.gameEnded = true;
                // Stops the current pattern part-way through, since gameEnded alone would only end
                // the loop after the pattern finished.
                spawner.StopAllCoroutines();
                Instantiate(deathEffectPrefab, player.transform.position, Quaternion.identity);
                VFXManager.Instance.SlowMo(0.1f, 4f);

                // Only active Bullet-tagged objects are found and destroyed.
                var bullets = GameObject.FindGameObjectsWithTag("Bullet").ToList();
                bullets.ForEach(b => Destroy(b));


                StartCoroutine(WaitForScoreAnimation());

                player.SetActive(false);
                scoreAnimation.Play("ScoreTextEndgame");
                heatButtonAnimator.Play("HeatButtonEndgame");
                // The button is shown straight away here, and WaitForScoreAnimation shows it again
                // when the animation ends.
                restartButton.SetActive(true);
            }
        }
    }

    IEnumerator WaitForScoreAnimation()
    {
        // 1 frame so Animator updates
        scoreAnimation.Play("ScoreTextEndgame");
        // Waits one frame so the Animator state reflects the Play call.
        yield return null;

        while (true)
        {
            // A normalizedTime of at least 1 on this state means one full play has finished.
            AnimatorStateInfo state = scoreAnimation.GetCurrentAnimatorStateInfo(0);

            // Wait until it's playing the animation and it's finished
            if (state.IsName("ScoreTextEndgame")
                && state.normalizedTime >= 1f)
                break;

            yield return null;
        }
        RestartButton();

    }

    public void RestartButton()
    {
        restartButton.SetActive(true);

    }


}
