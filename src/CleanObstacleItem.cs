/*
 * Moves an object in a straight line along the heading it had when enabled and destroys it once
 * lifeTime has passed. An obstacle-tagged collider it touches is destroyed if its
 * ObstacleComponent passes CheckPlayerHurt, and in level mode that obstacle is counted toward the
 * level target.
 */
using UnityEngine;

public class CleanObstacleItem : MonoBehaviour {
    public float speed = 20;
    public float lifeTime = 1f;
    private Transform tr;
    private Vector3 moveDir;
    private float time;
    void OnEnable()
    {
        tr = transform;
        // The heading is captured once per enable, so rotating the object later does not steer it.
        moveDir = tr.forward.normalized;
        time = 0;
    }

	void Update () {
        time += Time.deltaTime;

        // The comparison is strict, so with lifeTime 1 the object still moves on a frame where
        // time equals exactly 1.
        if (time>lifeTime)
        {
            Destroy(gameObject);
        }
        else
        {
            // moveDir is already in world space.
            tr.Translate(moveDir * Time.deltaTime * speed, Space.World);
        }
        
    }

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Obstacle"))
        {
            ObstacleComponent ob = col.GetComponentInParent<ObstacleComponent>();
            if (ob != null && ob.CheckPlayerHurt())
            {
                ob.OnDestroy();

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
