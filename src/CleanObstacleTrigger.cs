/*
 * Knocks obstacles away instead of destroying them. When an obstacle-tagged collider enters and
 * passes CheckPlayerHurt, the obstacle is sent flying along this object's forward and up axes and,
 * in level mode, counted toward the level target.
 */
using UnityEngine;

public class CleanObstacleTrigger : MonoBehaviour {
    public float duration = 0;

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Obstacle"))
        {
            ObstacleComponent ob = col.GetComponentInParent<ObstacleComponent>();
            if (ob != null && ob.CheckPlayerHurt())
            {

                // The CheckHitFly guard covers both the knock and the progress increment, so
                // progress is added only when OnHitFly is called.
                if (!ob.CheckHitFly())
                {
                    ob.OnHitFly(transform.forward, transform.up);

                    if (GameControl.instance.isLevelMode)
                    {
                        if (LevelModelManager.Instance.CompareTarget(LevelType.GetObstacle, ob.obstacleID))
                        {
                            LevelModelManager.Instance.AddLevelTargetProgress(1f);
                        }
                    }



                }
            
            }
        }
        

    }


}
