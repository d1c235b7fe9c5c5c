/*
 * Destroys an obstacle whose ObstacleComponent, found on or above an entering obstacle-tagged
 * collider, passes CheckPlayerHurt.
 */
using UnityEngine;
public class CleanObstacleShipEatTrigger :MonoBehaviour
{
    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Obstacle"))
        {
            ObstacleComponent ob = col.GetComponentInParent<ObstacleComponent>();
            if (ob != null && ob.CheckPlayerHurt())
            {
                ob.OnDestroy();
            }
        }
    }

}
