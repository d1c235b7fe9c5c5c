/*
 * On entering an obstacle-tagged collider, finds its ObstacleComponent and tests CheckPlayerHurt
 * and whether skillControl is assigned; roadDir starts at 0.
 */
using UnityEngine;
public class CleanObstacleShipEatItemTrigger : MonoBehaviour
{
    [DortanorInspectorLabel("人物控制器")]
    public SkillControl skillControl;
    [DortanorInspectorLabel("道路位置（1，2，3）")]
    public int roadDir = 0;

    void OnTriggerEnter(Collider col)
    {
        if (col.CompareTag("Obstacle"))
        {
            ObstacleComponent ob = col.GetComponentInParent<ObstacleComponent>();
            if (ob != null && ob.CheckPlayerHurt())
            {
                if (skillControl != null)
                {
                }
            }
        }
    }
}
