using System;
using UnityEngine;

/// <summary>
/// Builds in code what the game's Unity scene and prefabs hold, since engine scenes are not
/// written here. Each object is built inactive, its fields set, then activated, as a scene load
/// does. The example and the tests both start from here.
/// </summary>
public class Scene
{
	public const float deltaTime = 0.02f;
	public Camera cam;
	public PlayerControl player;
	public BulletManager bulletManager;
	public GameControl gameControl;
	public SkillManager skillManager;
	public LevelModelManager level;
	public SkillRabbitManager rabbitManager;
	public TipsUI tips;

	public static Scene Build()
	{
		Engine.Clear();
		Scene s = new Scene();
		GameObject camera = Create("Camera", new Vector3(0, 3, -8));
		s.cam = camera.AddComponent<Camera>();
		camera.AddComponent<CameraFollow>().cam = s.cam;
		camera.SetActive(true);

		GameObject player = Create("Player", Vector3.zero);
		s.player = player.AddComponent<PlayerControl>();
		s.player.equipProperty = new EquipProperty { attackSpeed = 100, attackDistance = 60 };
		s.player.animator = player.AddComponent<Animator>();
		player.AddComponent<SkillControl>();
		Transform shootPoint = Create("ShootPoint", new Vector3(0, 1.5f, 1), player.transform).transform;
		shootPoint.gameObject.SetActive(true);
		player.SetActive(true);

		// The road's top is at y = 0.
		GameObject ground = Create("Ground", new Vector3(0, -1, 100));
		ground.layer = LayerMask.NameToLayer("Ground");
		Box(ground, new Vector3(60, 1, 400), false);
		ground.AddComponent<GroundManager>().curGround = ground.AddComponent<Ground>();
		ground.GetComponent<Ground>().roadWidth = 2;
		ground.SetActive(true);

		for (int type = 1; type <= 5; type++)
		{
			Engine.Register("Bullet/Bullet_" + type, BulletPrefab("Bullet_" + type, (GunShootType)(type - 1), false));
		}

		GameObject manager = Create("GameManager", Vector3.zero);
		s.bulletManager = manager.AddComponent<BulletManager>();
		s.bulletManager.shootPoint = shootPoint;
		s.bulletManager.minShootDistance = 0.5f;
		s.bulletManager.scatteredRangeConfig = new[] { Spread(3), Spread(5) };
		s.gameControl = manager.AddComponent<GameControl>();
		s.gameControl.isLevelMode = true;
		manager.AddComponent<SpawnManager>();
		s.skillManager = manager.AddComponent<SkillManager>();
		s.skillManager.bulletEffect = BulletPrefab("BulletEffect", GunShootType.单点追踪, true);
		s.skillManager.rabbitEffect = Create("Rabbit", Vector3.zero);
		s.skillManager.rabbitEffect.AddComponent<SkillRabbit>();
		s.level = manager.AddComponent<LevelModelManager>();
		s.level.targetType = LevelType.GetObstacle;
		s.level.targetID = 2;
		MusicManager music = manager.AddComponent<MusicManager>();
		music.audioSource = manager.AddComponent<AudioSource>();
		music.bulletClip = new AudioClip { name = "bullet" };
		s.tips = manager.AddComponent<TipsUI>();
		s.tips.clickMark = Create("ClickMark", Vector3.zero).transform;
		manager.AddComponent<GameRunUI>().m_tipsUI = s.tips;
		manager.SetActive(true);

		// Left inactive: the rabbit skill's button sets it up and activates it.
		s.rabbitManager = Create("SkillRabbitManager", Vector3.zero).AddComponent<SkillRabbitManager>();
		s.rabbitManager.interval = 0.2f;
		s.rabbitManager.maxCount = 3;
		s.rabbitManager.start = new Transform[2];
		for (int i = 0; i < 2; i++)
		{
			GameObject start = Create("Start" + i, new Vector3(i * 4 - 2, 1, 0), s.rabbitManager.transform);
			start.AddComponent<SkillStartRandom>().randomAngle = new ScatteredRandomAngle { rotate_x = Range(-10, 0), rotate_y = Range(-30, 30) };
			start.SetActive(true);
			s.rabbitManager.start[i] = start.transform;
		}
		return s;
	}

	public static GameObject Create(string name, Vector3 position, Transform parent = null)
	{
		GameObject obj = new GameObject(name);
		obj.SetActive(false);
		obj.transform.parent = parent;
		obj.transform.position = position;
		return obj;
	}

	// A box standing on the object's position.
	public static void Box(GameObject obj, Vector3 size, bool isTrigger)
	{
		BoxCollider box = obj.AddComponent<BoxCollider>();
		box.center = new Vector3(0, size.y / 2, 0);
		box.size = size;
		box.isTrigger = isTrigger;
	}

	private static GameObject BulletPrefab(string name, GunShootType type, bool isSkill)
	{
		GameObject obj = Create(name, Vector3.zero);
		Box(obj, Vector3.one, true);
		Bullet bullet = obj.AddComponent<Bullet>();
		bullet.shootType = type;
		bullet.isSkill = isSkill;
		bullet.speed = 100;
		bullet.shootOffset = new Vector3(0, 0, 0.1f * (int)type);
		bullet.flyParticle = Create("Fly", Vector3.zero, obj.transform);
		bullet.flyParticle.AddComponent<ParticleSystem>();
		bullet.flyParticle.AddComponent<TrailRenderer>().time = 0.3f;
		bullet.hitParticle = Create("Hit", Vector3.zero, obj.transform);
		bullet.hitParticle.AddComponent<ParticleSystem>();
		bullet.curveBullet = new CurveTracingBullet
		{
			speedChangeCurve = new AnimationCurve(),
			one = new ZPStudio.FangAnOne { pointScopeStart = 0.3f, pointScopeEnd = 0.6f, xRange = 3, yRange = 3 },
			two = new ZPStudio.FangAnTwo { point1Scope = 0.3f, point2Scope = 0.7f, xRange = 3, yRange = 3 }
		};
		bullet.blastDelay = 0.5f;
		bullet.radius = 10;
		return obj;
	}

	private static ScatteredRandomAngleRange Range(float min, float max)
	{
		return new ScatteredRandomAngleRange { minAngle = min, maxAngle = max };
	}

	// count bullets fanned out 4 degrees apart, each within a degree of its place.
	private static ScatteredRandomAngleArray Spread(int count)
	{
		ScatteredRandomAngle[] angles = new ScatteredRandomAngle[count];
		for (int i = 0; i < count; i++)
		{
			float y = (i - count / 2) * 4;
			angles[i] = new ScatteredRandomAngle { rotate_x = Range(-1, 1), rotate_y = Range(y - 1, y + 1) };
		}
		return new ScatteredRandomAngleArray { scatteredRangeArray = angles };
	}

	// An object on the layer named as its tag, with a box 2 units wide.
	private static GameObject Body(string name, Vector3 position, string tag)
	{
		GameObject obj = Create(name, position);
		obj.tag = tag;
		obj.layer = LayerMask.NameToLayer(tag);
		Box(obj, new Vector3(2, 2, 2), false);
		return obj;
	}

	public T AddEnemy<T>(Vector3 position, int hp) where T : EnemyBase, new()
	{
		GameObject obj = Body(typeof(T).Name, position, "Enemy");
		T enemy = obj.AddComponent<T>();
		enemy.hp = hp;
		obj.SetActive(true);
		return enemy;
	}

	public ObstacleComponent AddObstacle(Vector3 position, int id)
	{
		GameObject obj = Body("Obstacle" + id, position, "Obstacle");
		ObstacleComponent obstacle = obj.AddComponent<ObstacleComponent>();
		obstacle.obstacleID = id;
		obj.SetActive(true);
		return obstacle;
	}

	// A trigger box carrying T, turned by yaw degrees about the up axis.
	public static T AddTrigger<T>(Vector3 position, float yaw) where T : MonoBehaviour, new()
	{
		GameObject obj = Create(typeof(T).Name, position);
		obj.transform.rotation = Quaternion.AngleAxis(yaw, Vector3.up);
		Box(obj, new Vector3(2, 2, 2), true);
		T component = obj.AddComponent<T>();
		obj.SetActive(true);
		return component;
	}

	// The middle of c's collider, where a press aims at it.
	public static Vector3 Center(Component c)
	{
		return c.GetComponent<Collider>().bounds.center;
	}

	// Where world shows on the screen, for pressing it.
	public Vector3 ScreenPoint(Vector3 world)
	{
		Vector3 v = Quaternion.Inverse(cam.transform.rotation) * (world - cam.transform.position);
		float height = (float)Math.Tan(cam.fieldOfView * Math.PI / 360) * v.z;
		return new Vector3((v.x / height * cam.pixelHeight / cam.pixelWidth + 1) / 2 * cam.pixelWidth, (v.y / height + 1) / 2 * cam.pixelHeight, 0);
	}

	// Presses the screen where world shows and runs that frame.
	public void Press(Vector3 world)
	{
		Engine.Press(ScreenPoint(world));
		Engine.Frame(deltaTime);
	}

	public static void Run(float seconds)
	{
		for (int i = (int)Math.Round(seconds / deltaTime); i > 0; i--)
		{
			Engine.Frame(deltaTime);
		}
	}

	// The bullets BulletManager keeps under its "Bullet" object, flying and pooled.
	public static Bullet[] Bullets()
	{
		return GameObject.Find("Bullet").GetComponentsInChildren<Bullet>(true);
	}
}
