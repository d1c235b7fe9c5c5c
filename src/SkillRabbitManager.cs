/*
 * Fires skill projectiles once per interval while the game runs, using rabbit effects or bullets
 * depending on the type given to Init. Each tick aims first at a qualifying enemy, then at a
 * nearby obstacle ahead of the player. Failing both, it launches an untargeted shot in a scattered
 * direction while shots remain. On the first tick with nothing to fire, the object deactivates
 * itself.
 */
using UnityEngine;

public class SkillRabbitManager : MonoBehaviour
{
    public int maxCount = 6;
    public Transform[] start;
    public float interval;         
    
    private float distance;    
    private int index;  
    private float curTime;  
    /// <summary>
    /// Limits only untargeted shots; targeted shots also use it up while it is above zero.
    /// </summary>
    private int count;
    private int type;


    public void Init(int type)
    {
        index = 0;
        // Starting at interval makes the first Update after Init fire at once.
        curTime = interval;
        count = maxCount;
        this.type = type;
    }

    void Update()
    {
        if (Master.GameState == GameState.Running)
        {
            if (curTime < interval)
            {
                curTime += Time.deltaTime;
            }
            else
            {
                // Sorting runs just before the search, so the first qualifying entry in enemyList
                // order wins.
                BulletManager.instance.SkillSortEnemy();
                curTime = 0f;
                if (!CheckRabbitCanUse())
                {
                    gameObject.SetActive(false);
                }
            }
        }
    }


    bool CheckRabbitCanUse()
    {
        for (int i = 0; i < BulletManager.instance.enemyList.Count; i++)
        {
            EnemyBase enemy = BulletManager.instance.enemyList[i].GetComponent<EnemyBase>();
            // Carrot bosses qualify only when CheckRest returns true; other enemies pass this
            // gate.
            if (!(enemy is CarrotBoss) || (enemy as CarrotBoss).CheckRest())
            {
                // Because forward is unit length, the dot product is how far ahead the enemy lies,
                // so enemies behind or nearer ahead than minShootDistance are skipped.
                if (!enemy.isSkillShoot && enemy.CanShoot() && Vector3.Dot(PlayerControl.Instance.trans.forward, enemy.transform.position - PlayerControl.Instance.trans.position) >= BulletManager.instance.minShootDistance)
                {
                    float dis = Vector3.Distance(PlayerControl.Instance.trans.position, enemy.transform.position);
                    // Range uses straight-line distance: an enemy 10 ahead and 3 aside is about
                    // 10.4 away.
                    if (dis <= distance)
                    {
                        // The mark keeps later ticks from choosing the same enemy again.
                        enemy.isSkillShoot = true;
                        CreateRabbit(enemy.GetComponentInChildren<Collider>());
                        if (count > 0)
                            count--;
                        return true;
                    }
                }
            }
        }

          
        // Obstacles are searched only when no enemy qualified, within the same radius on the
        // Obstacle layer.
        Collider[] cols = Physics.OverlapSphere(PlayerControl.Instance.trans.position, distance, 1 << LayerMask.NameToLayer("Obstacle"));

        for (int i = 0; i < cols.Length; i++)
        {
            ObstacleComponent obstacle = cols[i].GetComponentInParent<ObstacleComponent>();
            // Any positive forward projection is enough here, unlike the minShootDistance
            // threshold used for enemies.
            if (obstacle != null && cols[i].CompareTag("Obstacle") && !obstacle.skillProtected && obstacle.CheckPlayerHurt() && !obstacle.CheckHitFly() && !obstacle.isSkillShoot && Vector3.Dot(PlayerControl.Instance.trans.forward, cols[i].transform.position - PlayerControl.Instance.trans.position) > 0)
            {
                obstacle.isSkillShoot = true;
                CreateRabbit(cols[i]);
                if (count > 0)
                    count--;
                return true;
            }
        }

        // Only this fallback needs count above zero, so targeted shots continue after the count
        // runs out.
        if (count > 0)
        {
            count--;
            CreateRabbit();
            return true;
        }

        return false;
    }

    void CreateRabbit(Collider collider = null)
    {
        // Wrapping before use cycles the start points: with three points, shots leave from 0, 1,
        // 2, 0 and so on.
        if (index >= start.Length)
            index = 0;

        GameObject rabbitResource = type == 0 ? SkillManager.Instance.rabbitEffect : SkillManager.Instance.bulletEffect;
        GameObject rabbit = Instantiate(rabbitResource);
        rabbit.transform.position = start[index].position;
        rabbit.transform.rotation = start[index].rotation;

        rabbit.SetActive(true);

        if (collider == null)
        {
            // The start point must carry a SkillStartRandom. The heading is its forward axis
            // turned by a random angle about its right axis, then by another about its up axis.
            SkillStartRandom random = start[index].GetComponent<SkillStartRandom>();
            Vector3 direct = rabbit.transform.forward;
            Vector3 finalDirect = Quaternion.AngleAxis(UnityEngine.Random.Range(random.randomAngle.rotate_x.minAngle, random.randomAngle.rotate_x.maxAngle), start[index].right) * direct;
            finalDirect = Quaternion.AngleAxis(UnityEngine.Random.Range(random.randomAngle.rotate_y.minAngle, random.randomAngle.rotate_y.maxAngle), start[index].up) * finalDirect;
            
            if (type == 0)
            {
                SkillRabbit skillrabbit = rabbit.GetComponent<SkillRabbit>();
                skillrabbit.Init(finalDirect, distance);
            }
            else
            {
                Bullet bullet = rabbit.GetComponent<Bullet>();
                bullet.SetForwardDirection(finalDirect, distance);
				// Only the bullet variant is registered with BulletManager.
				BulletManager.instance.AddSkillBullet (bullet);
            }
        }
        else
        {
            if (type == 0)
            {
                SkillRabbit skillrabbit = rabbit.GetComponent<SkillRabbit>();
                skillrabbit.Init(collider);
            }
            else
            {
                Bullet bullet = rabbit.GetComponent<Bullet>();
                bullet.SetForwardTarget(collider, -1f);
				BulletManager.instance.AddSkillBullet (bullet);
            }
            
        }
        index++;
    }

    /// <summary>
    /// This is the only writer of distance, which bounds both target searches and is passed to
    /// untargeted shots.
    /// </summary>
    public float Distance
    {
        set{
            distance = value;
        }
    }
}
