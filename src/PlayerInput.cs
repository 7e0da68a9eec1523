/*
 * On each pointer press, reverses every tracked bullet that is in the point or near-miss zone and
 * marks the near-miss ones for deletion. It then tells ScoreManager whether the press caught a
 * near miss, so the multiplier grows or resets. The bullets list is the one BulletSpawner assigns.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using System.Collections.Generic;

public class PlayerInput : MonoBehaviour
{

    public List<GameObject> bullets = new List<GameObject>();

    private void Update()
    {
        // Destroyed bullets compare equal to null under Unity's equality, so they are cleared
        // every frame, even without a press.
        bullets.RemoveAll(b => b == null);
        if (!Pointer.current.press.wasPressedThisFrame)
            return;
        bool isNearMiss = false;
        if(NearMissManager.bulletInZone)
        {
            // The feedback plays whenever the flag is set, whether or not a bullet gets reversed.
            VFXManager.Instance.SlowMo(0.2f, 0.8f);
            VFXManager.Instance.ScreenShake(0.1f, 0.1f);
        }
        foreach (GameObject bullet_object in bullets)
        {
            if (bullet_object == null) continue;
            Bullet bullet = bullet_object.GetComponent<Bullet>();
            if (bullet == null) continue;

            // A near-miss bullet is reversed here and then also marked for deletion below.
            if (bullet.bulletState == BulletStates.inPointZone || bullet.bulletState == BulletStates.inNearMissZone)
            {
                bullet.Reverse();
                
            }

            if(bullet.bulletState == BulletStates.inNearMissZone)
            {
                bullet.bulletState = BulletStates.markForDeletion;
                isNearMiss = true;
            }
                    


        }
        // A press that catches no near miss sets the multiplier back to 0.
        ScoreManager.Instance.NearMissMultiplierManager(isNearMiss);
    }
    public bool nearMissPlayerManager(Bullet bullet)
    {
        if(bullet.bulletState == BulletStates.inNearMissZone)
            return true;
        return false;
    }
}
