/*
 * Turns screen taps into bullets and drives every live bullet each frame. EnemySelected raycasts
 * from the camera and, depending on the shootType of the current prefab, fires at a target, in a
 * direction or as a spread. It also dispatches a shoot animation event. Bullets come from
 * CreateBullet, which takes them from a pool, or from SpawnManager while the light skill effect is
 * on. UpdateBullet runs Bullet.Logic, recycles finished bullets and advances BulletShootRepeat
 * chains, which hop to the nearest unused enemy. Shooting uses the prefab and shootType chosen by
 * SetBulletPrefab, and enemies register through AddEnemy and RemoveEnemy.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class BulletManager : MonoBehaviour
{
	private GunShootType shootType;
	/// <summary>
	/// Set in Awake. Bullet calls back into this instance.
	/// </summary>
	public static BulletManager instance;
	public Transform shootPoint;
	public float offset = 1;
	public float frequency;
	public float minShootDistance;
	public float maxShootDistance;
	public float minShiftDistance = 20;
	/// <summary>
	/// Screen depth used to pick a world point when the tap ray hits nothing.
	/// </summary>
	public float depth = 50;
	public float resurrectionDis = 50;
	private float curRunTime;
	/// <summary>
	/// Captured in Awake so each prefab's shootOffset is added to the base position rather than
	/// piling up.
	/// </summary>
	private Vector3 localShootPos;

	public List<GameObject> enemyList = new List<GameObject>();
	/// <summary>
	/// bulletList holds active pooled bullets and bulletPool holds inactive ones. Skill bullets go
	/// to skillBulletList and are returned to SpawnManager instead.
	/// </summary>
	private List<Bullet> bulletList = new List<Bullet>();
	private List<GameObject> bulletPool = new List<GameObject>();
	private List<Bullet> skillBulletList = new List<Bullet>();
	private List<BulletShootRepeat> repeatBulletList = new List<BulletShootRepeat>();
	private List<BulletShootScattered> scatteredBulletList = new List<BulletShootScattered>();
	public ScatteredRandomAngleArray[] scatteredRangeConfig;
	/// <summary>
	/// Chain length for 闪电链, and bullet count for 散弹, matched against the array lengths in
	/// scatteredRangeConfig.
	/// </summary>
	private int maxRepeatBulletCount = 3;

	private void Awake()
	{
		instance = this;
		localShootPos = shootPoint.localPosition;
	}

	private GameObject bulletObj;
	private void OnEnable()
	{
		// Finds or creates the root "Bullet" object that every pooled bullet is parented under.
		curRunTime = 0;
		//初始化存放子弹的对象
		bulletObj = GameObject.Find("Bullet");
		if (!bulletObj)
		{
			bulletObj = new GameObject("Bullet");
			bulletObj.transform.parent = null;
			bulletObj.transform.position = Vector3.zero;
			bulletObj.transform.rotation = Quaternion.identity;
			bulletObj.transform.localScale = Vector3.one;
		}
	}

	private int bulletID = -1;
	/// <summary>
	/// count is always stored, even when type is below 1 or unchanged. Re-selecting the current
	/// type returns early and keeps the pools. Prefabs are cached under "Bullet_" + type after
	/// loading them from Resources/Bullet/.
	/// </summary>
	public void SetBulletPrefab(int type, int count)
	{
		maxRepeatBulletCount = count;

		if (type < 1)
		{
			return;
		}
		if (type == bulletID)
		{
			return;
		}
		bulletID = type;

		//清除存在的子弹
		bulletList.Clear();
		bulletPool.Clear();
		repeatBulletList.Clear();
		scatteredBulletList.Clear();

		//子弹预设点
		string bulletPath = "Bullet_" + type;
		if (bulletPrefabList.ContainsKey(bulletPath))
		{
			bulletPrefab = bulletPrefabList[bulletPath];
		}
		else
		{
			bulletPrefab = Resources.Load<GameObject>("Bullet/" + bulletPath);
			bulletPrefabList.Add(bulletPath, bulletPrefab);
		}
		Bullet bulletScript = bulletPrefab.GetComponent<Bullet>();
		shootType = bulletScript.shootType;
		shootPoint.localPosition = localShootPos + bulletScript.shootOffset;

		//清除场景上存在的子弹
		while (bulletObj.transform.childCount > 0)
		{
			Transform trans = bulletObj.transform.GetChild(0);
			trans.parent = null;
			Destroy(trans.gameObject);
		}
	}
	Dictionary<string, GameObject> bulletPrefabList = new Dictionary<string, GameObject>();

	public void UpdateBullet()
	{
		// i steps back after a removal, because RecycleBullet removes the bullet from bulletList.
		for (int i = 0; i < bulletList.Count; i++)
		{
			if (bulletList[i].Logic())
			{
				RecycleBullet(bulletList[i]);
				i--;
			}
		}

		for (int i = 0; i < skillBulletList.Count; i++)
		{
			if (skillBulletList[i].Logic())
			{
				SpawnManager.Instance.PutbackSpawnObject(skillBulletList[i].gameObject);
				skillBulletList.RemoveAt(i);
				i--;
			}
		}

		for (int i = 0; i < repeatBulletList.Count; i++)
		{
			if (repeatBulletList[i].Update())
			{
				// A chain is dropped once its Update reports it finished.
				repeatBulletList.RemoveAt(i--);
			}
		}
	}

	private GameObject bulletPrefab;
	/// <summary>
	/// position is a screen point. Nothing happens while the camera is inactive. The ray reaches
	/// 300 units against the Enemy and Ground layers.
	/// </summary>
	public void EnemySelected(Vector3 position)
	{
		if (CameraFollow.Instance.cam.gameObject.activeSelf)
		{
			int layerMask = 1 << LayerMask.NameToLayer("Enemy") | 1 << LayerMask.NameToLayer("Ground");
			RaycastHit hit;
			bool isTouch = false;
			Vector3 direction = Vector3.zero;
			float distance = 0;
			if (Physics.Raycast(CameraFollow.Instance.cam.ScreenPointToRay(position), out hit, 300, layerMask))
			{
				EnemyBase enemy = hit.collider.GetComponentInParent<EnemyBase>();
				// If the ray hits an enemy that CanShootEnemy rejects, neither branch runs and no
				// shot is fired.
				if (enemy != null && CanShootEnemy(enemy))
				{
					// An enemy beyond roadWidth to either side of the player picks the left or right
					// shoot animation.
					float shift = Vector3.Dot(PlayerControl.Instance.trans.right, enemy.transform.position - PlayerControl.Instance.trans.position);
					int dir = 0;
					if (shift <= -GroundManager.instance.curGround.roadWidth)
						dir = -1;
					else if (shift >= GroundManager.instance.curGround.roadWidth)
						dir = 1;
					GameEventDispatcher.dispatcherEvent(PlayerControl.Instance, new AnimatorEvent(AnimatorEventType.Shoot, dir));
					// A CarrotBoss gets -1, which means unlimited range in target mode.
					distance = enemy is CarrotBoss ? -1 : PlayerControl.Instance.equipProperty.attackDistance;


					if (shootType != GunShootType.散弹)
					{
						Bullet bullet = CreateBulletTarget(shootPoint.position, hit.collider, distance);
						// The chain starts with the first bullet and the first enemy, and that
						// enemy is put in closeList so it is not picked again.
						if (shootType == GunShootType.闪电链)
						{
							BulletShootRepeat repeatModel = new BulletShootRepeat();
							repeatModel.maxCount = maxRepeatBulletCount;
							repeatModel.curBullet = bullet;
							repeatModel.closeList.Add(enemy);
							repeatModel.CreateBulletEvent(new BulletShootRepeat.CreateRepeatBullet(CreateRepeatBullet));
							repeatBulletList.Add(repeatModel);
						}
					}

					// Kept for the spread below, which aims around this direction.
					direction = (hit.collider.bounds.center - shootPoint.position).normalized;
					isTouch = true;
				}
				else if (enemy == null)
				{
					Vector3 touchPoint = hit.point;
					direction = (touchPoint - shootPoint.position).normalized;
					if (CheckDirectionWithPlayer(direction))
					{
						float angle = Vector3.Angle(PlayerControl.Instance.trans.forward, direction);
						bool isLeft = Vector3.Dot(PlayerControl.Instance.trans.right, touchPoint - shootPoint.position) < 0;
						angle *= isLeft ? -1 : 1;
						int dir = 0;
						// Taps more than 10 degrees left or right of the player's forward choose
						// the side animations. The sign comes from the dot product with the
						// player's right.
						if (angle <= -10)
							dir = -1;
						else if (angle >= 10)
							dir = 1;
						GameEventDispatcher.dispatcherEvent(PlayerControl.Instance, new AnimatorEvent(AnimatorEventType.Shoot, dir));
						// Ground hits stop at the hit point. For example, a hit 40 units away with
						// attackDistance 100 gives 40.
						distance = Mathf.Min(Vector3.Distance(hit.point, shootPoint.position), PlayerControl.Instance.equipProperty.attackDistance);
						if (shootType != GunShootType.散弹)
							CreateBulletDirection(shootPoint.position, direction, distance);
						isTouch = true;
					}
				}
			}
			else
			{
				//摄像机位置到射击点的距离
				position.z = depth;
				Vector3 touchPoint = CameraFollow.Instance.cam.ScreenToWorldPoint(position);
				direction = (touchPoint - shootPoint.position).normalized;
				if (CheckDirectionWithPlayer(direction))
				{
					float angle = Vector3.Angle(PlayerControl.Instance.trans.forward, direction);
					bool isLeft = Vector3.Dot(PlayerControl.Instance.trans.right, touchPoint - shootPoint.position) < 0;
					if (isLeft)
					{
						angle *= -1;
					}
					int dir = 0;
					if (angle <= -10)
						dir = -1;
					else if (angle >= 10)
						dir = 1;
					GameEventDispatcher.dispatcherEvent(PlayerControl.Instance, new AnimatorEvent(AnimatorEventType.Shoot, dir));
					distance = PlayerControl.Instance.equipProperty.attackDistance;
					if (shootType != GunShootType.散弹)
						CreateBulletDirection(shootPoint.position, direction, distance);
					isTouch = true;
				}
			}

			// The config entry whose array length equals maxRepeatBulletCount supplies one angle
			// pair per bullet. Each direction is turned by a random rotate_x about
			// shootPoint.right, then by a random rotate_y about shootPoint.up.
			if (isTouch && shootType == GunShootType.散弹)
			{
				BulletShootScattered scatteredModel = new BulletShootScattered();
				ScatteredRandomAngleArray config = GetScatteredRandomRange(maxRepeatBulletCount);
				for (int i = 0; i < config.scatteredRangeArray.Length; i++)
				{
					ScatteredRandomAngle current = config.scatteredRangeArray[i];
					Vector3 newDirection = Quaternion.AngleAxis(UnityEngine.Random.Range(current.rotate_x.minAngle, current.rotate_x.maxAngle), shootPoint.right) * direction;
					newDirection = Quaternion.AngleAxis(UnityEngine.Random.Range(current.rotate_y.minAngle, current.rotate_y.maxAngle), shootPoint.up) * newDirection;
					// A direction bullet with -1 would pass its cap on its first frame, so a
					// CarrotBoss shot gets at least 130.
					if (distance == -1)
						distance = Mathf.Max(130, PlayerControl.Instance.equipProperty.attackDistance);
					Bullet bullet = CreateBulletDirection(shootPoint.position, newDirection.normalized, distance);
					scatteredModel.bulletList.Add(bullet);
				}
				scatteredBulletList.Add(scatteredModel);
			}

			if (GameRunUI.instance != null)
				GameRunUI.instance.m_tipsUI.ShowClick(position);
		}
	}

	/// <summary>
	/// Both vectors are unit length when called from EnemySelected, so this compares the cosine of
	/// the angle between them. For example, a threshold of 0.5 accepts directions within 60 degrees
	/// of shootPoint.forward.
	/// </summary>
	private bool CheckDirectionWithPlayer(Vector3 dir)
	{
		return Vector3.Dot(shootPoint.forward, dir) > minShootDistance;
	}

	/// <summary>
	/// Returns the first entry with the requested length, or null.
	/// </summary>
	private ScatteredRandomAngleArray GetScatteredRandomRange(int length)
	{
		for (int i = 0; i < scatteredRangeConfig.Length; i++)
		{
			if (scatteredRangeConfig[i].scatteredRangeArray.Length == length)
			{
				return scatteredRangeConfig[i];
			}
		}
		return null;
	}

	/// <summary>
	/// When one spread bullet reaches its cap, every bullet in its group switches to the hit
	/// effect.
	/// </summary>
	public void DestroyScatteredBullet(Bullet bullet)
	{
		BulletShootScattered scatteredModel = GetCurrentScatteredBullet(bullet);
		if (scatteredModel != null)
		{
			for (int i = 0; i < scatteredModel.bulletList.Count; i++)
			{
				scatteredModel.bulletList[i].PlayHitEffect();
			}
			// The group is done, so its pooled bullets are not found in it when they are reused.
			scatteredBulletList.Remove(scatteredModel);
		}
	}

	public bool CheckScatteredBulletType()
	{
		return shootType == GunShootType.散弹;
	}

	/// <summary>
	/// Linear search over every group and every bullet.
	/// </summary>
	public BulletShootScattered GetCurrentScatteredBullet(Bullet bullet)
	{
		for (int i = 0; i < scatteredBulletList.Count; i++)
		{
			for (int j = 0; j < scatteredBulletList[i].bulletList.Count; j++)
			{
				if (scatteredBulletList[i].bulletList[j] == bullet)
				{
					return scatteredBulletList[i];
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Among registered enemies that pass CanShootEnemy and CanShoot, are in range and are not in
	/// closeList, picks the one nearest the current bullet. In range means closer to the player
	/// than attackDistance, or any CarrotBoss. The new bullet starts where the old one is. Returns
	/// null if no enemy qualifies.
	/// </summary>
	private Bullet CreateRepeatBullet(BulletShootRepeat sender)
	{
		EnemyBase enemy = null;
		float distance = 0;
		for (int i = 0; i < enemyList.Count; i++)
		{
			EnemyBase _enemy = enemyList[i].GetComponent<EnemyBase>();
			float dis = Vector3.Distance(PlayerControl.Instance.trans.position, enemyList[i].transform.position);
			bool isInRange = _enemy is CarrotBoss || dis < PlayerControl.Instance.equipProperty.attackDistance;
			if (CanShootEnemy(_enemy) && _enemy.CanShoot() && isInRange && !sender.CheckEnemyUsed(_enemy))
			{
				float disBulletEnemy = Vector3.Distance(sender.curBullet.transform.position, _enemy.transform.position);
				if (enemy == null)
				{
					enemy = _enemy;
					distance = disBulletEnemy;
				}
				else
				{
					if (disBulletEnemy < distance)
					{
						distance = disBulletEnemy;
						enemy = _enemy;
					}
				}
			}
		}
		if (enemy != null)
		{
			Bullet bullet = CreateBulletTarget(sender.curBullet.transform.position, enemy.GetComponentInChildren<Collider>(), enemy is CarrotBoss ? -1: PlayerControl.Instance.equipProperty.attackDistance);
			sender.curBullet = bullet;
			sender.closeList.Add(enemy);
			return bullet;
		}
		return null;
	}

	/// <summary>
	/// Measured from shootPoint to the enemy's first child collider. For example, front 30 and
	/// shift 15 pass with minShootDistance 0 and minShiftDistance 20.
	/// </summary>
	private bool CanShootEnemy(EnemyBase enemy)
	{
		if (enemy.CanShoot())
		{
			Vector3 pos = enemy.GetComponentInChildren<Collider>().transform.position;
			float front = Vector3.Dot(pos - shootPoint.position, shootPoint.forward);
			float shift = Vector3.Dot(pos - shootPoint.position, shootPoint.right);
			if (front >= minShootDistance && Mathf.Abs(shift) <= minShiftDistance)
			{
				return true;
			}
		}
		return false;
	}

	private bool CheckEnemyExist(EnemyBase enemy)
	{
		for (int i = 0; i < enemyList.Count; i++)
		{
			if (enemyList[i] == enemy.gameObject)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Enemies with isFirstShoot sort first, then lower height, then smaller forward offset, then
	/// smaller sideways offset from the player.
	/// </summary>
	private int comparison(GameObject a, GameObject b)
	{
		//对第一次冲锋的敌人优先排序
		if (a.GetComponent<EnemyBase>().isFirstShoot)
		{
			return -1;
		}
		else if (b.GetComponent<EnemyBase>().isFirstShoot)
		{
			return 1;
		}
		else
		{
			//判断高度
			int height = GetComparisonHeight(a, b);
			if (height == 0)
			{
				//高度相同在判断夹角
				int forward = GetComparisonForward(a, b);
				if (forward == 0)
				{
					//夹角相同在判断相对前方距离
					return GetComparisonShift(a, b);
				}
				else
				{
					return forward;
				}
			}
			else
			{
				return height;
			}
		}
	}

	private int GetComparisonForward(GameObject a, GameObject b)
	{
		Vector3 trans = PlayerControl.Instance.trans.position;
		float aForward = Vector3.Dot(PlayerControl.Instance.trans.forward, a.GetComponentInChildren<Collider>().transform.position - trans);
		float bForward = Vector3.Dot(PlayerControl.Instance.trans.forward, b.GetComponentInChildren<Collider>().transform.position - trans);
		if (aForward > bForward)
		{
			return 1;
		}
		else if (aForward == bForward)
		{
			return 0;
		}
		else
		{
			return -1;
		}
	}

	private int GetComparisonHeight(GameObject a, GameObject b)
	{
		float aHeight = a.transform.position.y;
		float bHeight = b.transform.position.y;
		if (aHeight > bHeight)
		{
			return 1;
		}
		else if (aHeight == bHeight)
		{
			return 0;
		}
		else
		{
			return -1;
		}
	}

	private int GetComparisonShift(GameObject a, GameObject b)
	{
		Vector3 trans = PlayerControl.Instance.trans.position;
		float aShift = Vector3.Dot(PlayerControl.Instance.trans.right, a.GetComponentInChildren<Collider>().transform.position - trans);
		float bShift = Vector3.Dot(PlayerControl.Instance.trans.right, b.GetComponentInChildren<Collider>().transform.position - trans);
		if (aShift > bShift)
		{
			return 1;
		}
		else if (aShift == bShift)
		{
			return 0;
		}
		else
		{
			return -1;
		}
	}

	/// <summary>
	/// Ascending distance from the player to each enemy's first child collider, so SkillSortEnemy
	/// puts the nearest enemy first.
	/// </summary>
	private int GetComparisonDistance(GameObject a, GameObject b)
	{
		Vector3 trans = PlayerControl.Instance.trans.position;
		float aDistance = Vector3.Distance(trans, a.GetComponentInChildren<Collider>().transform.position);
		float bDistance = Vector3.Distance(trans, b.GetComponentInChildren<Collider>().transform.position);
		if (aDistance > bDistance)
		{
			return 1;
		}
		else if (aDistance == bDistance)
		{
			return 0;
		}
		else
		{
			return -1;
		}
	}

	public void SkillSortEnemy()
	{
		enemyList.Sort(new Comparison<GameObject>(GetComparisonDistance));
	}

	private Bullet CreateBulletTarget(Vector3 position, Collider target, float distance)
	{
		Bullet bullet = CreateBullet(position);
		// SetForwardTarget runs after activation, so OnEnable has already set speed before
		// curveBullet.Initialize reads it.
		bullet.SetForwardTarget(target, distance);
		if (MusicManager.instance)
			MusicManager.instance.PlayBullet();
		return bullet;
	}

	private Bullet CreateBulletDirection(Vector3 position, Vector3 direct, float distance)
	{
		Bullet bullet = CreateBullet(position);
		bullet.SetForwardDirection(direct, distance);
		if (MusicManager.instance)
			MusicManager.instance.PlayBullet();
		return bullet;
	}

	/// <summary>
	/// Pooled bullets are reused oldest first, and new instances are parented to the root object.
	/// Position and rotation are set before SetActive, so OnEnable runs at the spawn point.
	/// </summary>
	private Bullet CreateBullet(Vector3 position)
	{
		GameObject bulletObj;
		Bullet bullet;
		if (SkillManager.Instance.isLightEffect)
		{
			bulletObj = SpawnManager.Instance.GetSpawnObjectByPrefab(SkillManager.Instance.bulletEffect, false);
			bullet = bulletObj.GetComponent<Bullet>();
			skillBulletList.Add(bullet);
		}
		else
		{
			if (bulletPool.Count > 0)
			{
				bulletObj = bulletPool[0];
				bulletPool.RemoveAt(0);
			}
			else
			{
				bulletObj = GameObject.Instantiate(bulletPrefab);
				bulletObj.transform.parent = this.bulletObj.transform;
			}

			bullet = bulletObj.GetComponent<Bullet>();
			bulletList.Add(bullet);
		}
		
		bulletObj.transform.position = position;
		bulletObj.transform.rotation = shootPoint.rotation;
		bulletObj.SetActive(true);
		return bullet;
	}

	/// <summary>
	/// Only pooled bullets come through here; skill bullets are returned to SpawnManager in
	/// UpdateBullet.
	/// </summary>
	public void RecycleBullet(Bullet bullet)
	{
		bulletList.Remove(bullet);
		bullet.gameObject.SetActive(false);
		bulletPool.Add(bullet.gameObject);
	}

	public void AddEnemy(GameObject enemy)
	{
		enemyList.Add(enemy);
	}

	public void RemoveEnemy(GameObject enemy)
	{
		enemyList.Remove(enemy);
	}

	public void AddSkillBullet(Bullet bullet)
	{
		skillBulletList.Add(bullet);
	}

	/// <summary>
	/// Kills every shootable Enemy within resurrectionDis of the player.
	/// </summary>
	public void Resurrection()
	{
		for (int i = 0; i < enemyList.Count; i++)
		{
			if (Vector3.Distance(PlayerControl.Instance.trans.position, enemyList[i].transform.position) <= resurrectionDis)
			{
				Enemy enemy = enemyList[i].GetComponent<Enemy>();
				if (enemy != null && enemy.CanShoot())
					enemy.OnDead();
			}
		}
	}
}

/// <summary>
/// Chain state for 闪电链. With maxCount 3, the first bullet lands and maxCount drops to 2, which
/// spawns a second bullet. The second lands, maxCount drops to 1 and a third is spawned. When the
/// third lands, maxCount drops to 0 and no bullet is spawned.
/// </summary>
public class BulletShootRepeat
{
	public int maxCount;
	public Bullet curBullet;
	public List<EnemyBase> closeList = new List<EnemyBase>();
	public delegate Bullet CreateRepeatBullet(BulletShootRepeat sender);
	public CreateRepeatBullet create = null;

	public void CreateBulletEvent(CreateRepeatBullet evt)
	{
		create = evt;
	}

	public bool Update()
	{
		// Dead or inactive enemies are pruned from closeList each update.
		for (int i = 0; i < closeList.Count; i++)
		{
			if (closeList[i].CheckDead() || !closeList[i].gameObject.activeSelf)
			{
				closeList.RemoveAt(i--);
			}
		}
		if (curBullet.isFlyEnd)
		{
			if (create != null && --maxCount > 0)
			{
				curBullet = create(this);
				if (curBullet != null)
				{
					curBullet.isEffectHit = false;
					curBullet.isFlyEnd = false;
					if (maxCount == 0)
						create = null;
				}
			}
		}
		// Finished when the count is used up, no next target was found, or the current bullet has
		// started its hit effect without spawning a successor.
		return (maxCount == 0 || curBullet == null) || curBullet.isEffectHit;
	}

	public bool CheckEnemyUsed(EnemyBase enemy)
	{
		for (int i = 0; i < closeList.Count; i++)
		{
			if (closeList[i] == enemy)
			{
				return true;
			}
		}
		return false;
	}
}

/// <summary>
/// Groups one spread so DestroyScatteredBullet can end all its bullets together.
/// </summary>
public class BulletShootScattered
{
	public List<Bullet> bulletList = new List<Bullet>();
}

/// <summary>
/// Serialized for inspector setup. The array length is the bullet count it serves.
/// </summary>
[Serializable]
public class ScatteredRandomAngleArray
{
	public ScatteredRandomAngle[] scatteredRangeArray;
}
[Serializable]
public class ScatteredRandomAngle
{
	public ScatteredRandomAngleRange rotate_y;
	public ScatteredRandomAngleRange rotate_x;
}
/// <summary>
/// Angle range in degrees passed to Random.Range.
/// </summary>
[Serializable]
public class ScatteredRandomAngleRange
{
	public float minAngle;
	public float maxAngle;
}
