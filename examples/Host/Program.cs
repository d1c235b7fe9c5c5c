using System;
using System.Linq;
using UnityEngine;

// The host's part: it builds the scene (Scene.cs), runs frames and acts as the player as the
// game's screens would. Each block runs one job and prints what the game's own code computed.

Scene s = Scene.Build();
Console.WriteLine("1. equip");
s.bulletManager.SetBulletPrefab(2, 3);
// Bullet_2 is the spread gun; equipping it also moves the shoot point, which the tests expect at
// (0, 1.5, 1.1).
Console.WriteLine("Bullet_2: spread " + s.bulletManager.CheckScatteredBulletType() + ", shoot point " + s.bulletManager.shootPoint.localPosition);
// A type below one keeps the equipped prefab and pool and only stores the count.
s.bulletManager.SetBulletPrefab(0, 5);
Console.WriteLine("type 0 keeps it: spread " + s.bulletManager.CheckScatteredBulletType());

Console.WriteLine("2. press an enemy");
s.bulletManager.SetBulletPrefab(1, 1);
Enemy enemy = s.AddEnemy<Enemy>(new Vector3(4, 0, 30), 2);
Vector3 aim = Scene.Center(enemy);
s.Press(aim);
Console.WriteLine("shoot side " + s.player.animator.GetInteger("ShootDir") + ", click mark at " + s.tips.clickMark.position + ", bullets flying " + Scene.Bullets().Length);
// Half a second is enough for the bullet to reach z = 30 and take one hp.
Scene.Run(0.5f);
Console.WriteLine("enemy hp " + enemy.hp);
// The bullet stays out of the pool until its hit effect ends, so it is read a full second later.
Scene.Run(1);
Bullet first = Scene.Bullets()[0];
Console.WriteLine("a second after the hit the bullet is pooled: " + !first.gameObject.activeSelf);
s.Press(aim);
Console.WriteLine("the next shot reuses it: " + (Scene.Bullets().Length == 1 && first.gameObject.activeSelf));
Scene.Run(1.5f);
Console.WriteLine("enemy hp " + enemy.hp + ", active " + enemy.gameObject.activeSelf);
// Too far aside (x = 25) or behind the player (z = -4): neither press fires.
Enemy aside = s.AddEnemy<Enemy>(new Vector3(25, 0, 30), 1);
s.Press(Scene.Center(aside));
Enemy behind = s.AddEnemy<Enemy>(new Vector3(0, 0, -4), 1);
s.Press(Scene.Center(behind));
Console.WriteLine("enemy too far aside or behind: bullets flying " + Scene.Bullets().Count(b => b.gameObject.activeSelf));
// At z = 100 both lie beyond attack distance; only the boss is shot at any range.
Enemy far = s.AddEnemy<Enemy>(new Vector3(0, 0, 100), 1);
CarrotBoss boss = s.AddEnemy<CarrotBoss>(new Vector3(6, 0, 100), 1);
s.Press(Scene.Center(far));
s.Press(Scene.Center(boss));
Scene.Run(1.5f);
Console.WriteLine("beyond attack distance: enemy hp " + far.hp + ", boss hp " + boss.hp);

Console.WriteLine("3. press the ground and the sky");
s = Scene.Build();
s.bulletManager.SetBulletPrefab(1, 1);
s.Press(new Vector3(0, 0, -5));
Console.WriteLine("the ground behind the player: bullets " + Scene.Bullets().Length);
s.Press(new Vector3(0, 0, 20));
Scene.Run(1);
Console.WriteLine("ground: the bullet ends at " + Scene.Bullets()[0].transform.position);
s = Scene.Build();
s.bulletManager.SetBulletPrefab(1, 1);
// The sky holds nothing to hit, so the bullet ends at attack distance, which the tests put near
// 60.
s.Press(new Vector3(0, 30, 60));
Scene.Run(1);
Console.WriteLine("sky: the bullet ends at " + Scene.Bullets()[0].transform.position + ", " + Vector3.Distance(Scene.Bullets()[0].transform.position, s.bulletManager.shootPoint.position) + " from the shoot point");

Console.WriteLine("4. spread shot");
s = Scene.Build();
s.bulletManager.SetBulletPrefab(2, 5);
Enemy[] row = { s.AddEnemy<Enemy>(new Vector3(0, 0, 20), 3), s.AddEnemy<Enemy>(new Vector3(0, 0, 40), 3) };
s.Press(Scene.Center(row[0]));
Console.WriteLine("bullets " + Scene.Bullets().Length);
Scene.Run(0.7f);
Console.WriteLine("passed through: enemy hp " + row[0].hp + " and " + row[1].hp);
Console.WriteLine("one reached its range, the group ended: " + Scene.Bullets().All(b => b.isEffectHit));

Console.WriteLine("5. lightning chain");
s = Scene.Build();
s.bulletManager.SetBulletPrefab(3, 3);
Enemy[] chain = { s.AddEnemy<Enemy>(new Vector3(0, 0, 20), 2), s.AddEnemy<Enemy>(new Vector3(8, 0, 25), 2), s.AddEnemy<Enemy>(new Vector3(-8, 0, 35), 2), s.AddEnemy<Enemy>(new Vector3(0, 0, 70), 2) };
s.Press(Scene.Center(chain[0]));
Scene.Run(2);
Console.WriteLine("hp " + string.Join(", ", chain.Select(e => e.hp)) + " (the last is beyond attack distance), bullets " + Scene.Bullets().Length);

Console.WriteLine("6. curve shot");
s = Scene.Build();
s.bulletManager.SetBulletPrefab(4, 1);
Enemy curved = s.AddEnemy<Enemy>(new Vector3(0, 0, 50), 2);
s.Press(Scene.Center(curved));
Scene.Run(0.2f);
Console.WriteLine("on its path at " + Scene.Bullets()[0].transform.position);
Scene.Run(0.5f);
Console.WriteLine("enemy hp " + curved.hp);

Console.WriteLine("7. delayed blast");
s = Scene.Build();
s.bulletManager.SetBulletPrefab(5, 1);
// The second enemy is about 6.3 from the first, inside the blast radius; the third is 20 away.
Enemy[] blast = { s.AddEnemy<Enemy>(new Vector3(0, 0, 30), 3), s.AddEnemy<Enemy>(new Vector3(6, 0, 32), 3), s.AddEnemy<Enemy>(new Vector3(0, 0, 50), 3) };
s.Press(Scene.Center(blast[0]));
Scene.Run(0.4f);
Console.WriteLine("hit: hp " + string.Join(", ", blast.Select(e => e.hp)));
Scene.Run(0.5f);
Console.WriteLine("blast: hp " + string.Join(", ", blast.Select(e => e.hp)) + " (the last is beyond the radius)");

Console.WriteLine("8. light skill");
s = Scene.Build();
s.bulletManager.SetBulletPrefab(1, 1);
s.skillManager.isLightEffect = true;
Enemy lit = s.AddEnemy<Enemy>(new Vector3(0, 0, 30), 3);
s.Press(Scene.Center(lit));
// The light skill shoots from SpawnManager's pool, so the effect is found by its clone name, not
// among pool bullets.
GameObject effect = GameObject.Find("BulletEffect(Clone)");
Console.WriteLine("a bullet from SpawnManager: " + (effect != null) + ", pool bullets " + Scene.Bullets().Length);
Scene.Run(1.5f);
Console.WriteLine("enemy killed: " + lit.CheckDead() + ", the effect went back: " + !effect.activeSelf);
s.skillManager.isLightEffect = false;

Console.WriteLine("9. rabbit skill");
foreach (int type in new[] { 0, 1 })
{
	s = Scene.Build();
	Enemy prey = s.AddEnemy<Enemy>(new Vector3(3, 0, 20), 3);
	ObstacleComponent rock = s.AddObstacle(new Vector3(-3, 0, 15), 2);
	s.rabbitManager.Distance = 40;
	s.rabbitManager.Init(type);
	s.rabbitManager.gameObject.SetActive(true);
	Scene.Run(2);
	Console.WriteLine("type " + type + ": enemy killed " + prey.CheckDead() + ", obstacle flew " + rock.CheckHitFly() + ", level progress " + s.level.targetProgress + ", skill still on " + s.rabbitManager.gameObject.activeSelf);
}

// Random is seeded with a fixed value, so the rabbit's random spot repeats from run to run.
s = Scene.Build();
s.rabbitManager.Distance = 40;
s.rabbitManager.Init(0);
s.rabbitManager.gameObject.SetActive(true);
Scene.Run(0.1f);
Console.WriteLine("nothing ahead: a rabbit runs off at random to " + GameObject.Find("Rabbit(Clone)").transform.position);
Scene.Run(1);
Console.WriteLine("after maxCount random shots, skill still on " + s.rabbitManager.gameObject.activeSelf);

Console.WriteLine("10. revive");
s = Scene.Build();
// Enemies at z = 20 and 40 fall within resurrectionDis; the one at 80 does not.
Enemy near = s.AddEnemy<Enemy>(new Vector3(0, 0, 20), 3), near2 = s.AddEnemy<Enemy>(new Vector3(5, 0, 40), 3), away = s.AddEnemy<Enemy>(new Vector3(0, 0, 80), 3);
s.bulletManager.Resurrection();
Console.WriteLine("dead: " + near.CheckDead() + ", " + near2.CheckDead() + ", beyond resurrectionDis " + away.CheckDead());

Console.WriteLine("11-14. clean-obstacle item and triggers");
s = Scene.Build();
ObstacleComponent[] rocks = { s.AddObstacle(new Vector3(10, 0, 20), 2), s.AddObstacle(new Vector3(0, 0, 40), 2), s.AddObstacle(new Vector3(0, 0, 60), 1), s.AddObstacle(new Vector3(0, 0, 80), 2) };
CleanObstacleItem item = Scene.AddTrigger<CleanObstacleItem>(new Vector3(0, 0, 20), 90);
Scene.AddTrigger<CleanObstacleTrigger>(new Vector3(0, 0, 40), 0);
Scene.AddTrigger<CleanObstacleShipEatTrigger>(new Vector3(0, 0, 60), 0);
Scene.AddTrigger<CleanObstacleShipEatItemTrigger>(new Vector3(0, 0, 80), 0).skillControl = s.player.GetComponent<SkillControl>();
Scene.Run(0.5f);
Console.WriteLine("item, turned right, removed the obstacle on its right: " + !rocks[0].CheckPlayerHurt());
Console.WriteLine("trigger knocked one flying: " + rocks[1].CheckHitFly() + ", level progress of both " + s.level.targetProgress);
Console.WriteLine("ship's eat trigger removed one: " + !rocks[2].gameObject.activeSelf);
Console.WriteLine("ship's eat-item trigger left one in play: " + rocks[3].CheckPlayerHurt());
Scene.Run(1);
// A destroyed object converts to false, so !item is true once it is gone.
Console.WriteLine("item gone after its life time: " + !item);
