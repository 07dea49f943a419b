// Level1 as the scene would hold it, built in code: the objects, components and prefabs, wired as the scripts expect.
// Sounds and art are blank placeholders.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Level1 scene in code. Register stores Build under the key "Level1", and Build creates
/// a camera, inactive template objects (bullet, character, grenade, airstrike), a canvas of UI
/// objects, a global object carrying CameraControl and FacebookGame, and a row of entities. Small
/// helpers create named objects under a parent at a local position and add sized bodies, labels,
/// two-state toggles and placeholder clips, textures and props. Several objects are shared by
/// reference: the bullet template goes to the character, CameraControl and the gun, the character
/// template goes to every dummy, and one set of UI labels goes to both CameraControl and
/// FacebookGame. Each call to Build adds a new set of objects.
/// </summary>
public static class Level1
{
	// Where ServerLogs posts; a setting, so that it points at this machine.
	public static string logUrl = Environment.GetEnvironmentVariable("SERVERLOGS_URL") ?? "http://localhost:8080/";

	/// <summary>
	/// Stores the Build method itself under the key Level1; no objects are created here.
	/// </summary>
	public static void Register() => Application.levels["Level1"] = Build;

	/// <summary>
	/// The parent is set before localPosition, so x, y and z are relative to the parent; with a
	/// null parent the object sits at the root. Passing active false keeps templates and hidden
	/// panels out of the running scene.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, bool active = true)
	{
		var o = new GameObject(name);
		o.transform.SetParent(parent);
		o.transform.localPosition = new Vector3(x, y, z);
		o.SetActive(active);
		return o;
	}

	/// <summary>
	/// Width, height and depth map to the size's x, y and z.
	/// </summary>
	static Renderer Body(GameObject o, float width, float height, float depth)
	{
		var r = o.AddComponent<Renderer>();
		r.size = new Vector3(width, height, depth);
		return r;
	}

	static Text Label(string name, Transform parent, string text = "")
	{
		var t = Make(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	/// <summary>
	/// Only one of the two children is active, and it shows the starting state: with on true, "on"
	/// is active and "off" is not.
	/// </summary>
	static GameObject Toggle(string name, Transform parent, bool on = true)
	{
		var o = Make(name, parent);
		Make("on", o.transform, active: on);
		Make("off", o.transform, active: !on);
		return o;
	}

	/// <summary>
	/// Every clip gets the same length, so Clips(120, "music 1", "music 2") returns two clips of
	/// length 120.
	/// </summary>
	static AudioClip[] Clips(float length, params string[] names) => names.Select(n => new AudioClip { name = n, length = length }).ToArray();

	/// <summary>
	/// Each texture is 1x1 RGB24 with no mipmaps; only its name differs.
	/// </summary>
	static Texture2D[] Art(params string[] names) => names.Select(n => new Texture2D(1, 1, TextureFormat.RGB24, false) { name = n }).ToArray();

	/// <summary>
	/// Props are created inactive under the given parent.
	/// </summary>
	static GameObject[] Props(Transform parent, params string[] names) => names.Select(n => Make(n, parent, active: false)).ToArray();

	/// <summary>
	/// Creates an inactive root object with a RectTransform and an empty "Label Title" child, and
	/// returns its transform as a message template.
	/// </summary>
	static Transform Message(string name)
	{
		var o = Make(name, active: false);
		o.AddComponent<RectTransform>();
		Label("Label Title", o.transform);
		return o.transform;
	}

	/// <summary>
	/// An empty type names the object "dummy random" instead of "dummy ". The visual sits 1 unit
	/// up. PatrolTo lies patrolX along local x, so the default of 0 places it on the dummy itself.
	/// </summary>
	static entity_dummy Dummy(string type, Transform parent, float x, float z, GameObject character, float patrolX = 0)
	{
		var o = Make("dummy " + (type == string.Empty ? "random" : type), parent, x, 0, z);
		var d = o.AddComponent<entity_dummy>();
		d.CharacterType = type;
		d.EntityObject = character;
		d.visual = Make("visual", o.transform, 0, 1, 0);
		Body(d.visual, 1, 2, 1);
		d.PatrolTo = Make("PatrolTo", o.transform, patrolX).transform;
		return d;
	}

	public static void Build()
	{
		var camera = Make("Main Camera", null, 0, 1.5f, -10);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<Skybox>();

		var gaObject = Make("GAv3", active: false);
		var ga = gaObject.AddComponent<GoogleAnalyticsV3>();
		ga.otherTrackingCode = "UA-00000000-1";
		ga.bundleVersion = "1.0";
		ga.bundleIdentifier = "com.gamestudio.operationdeimos";
		ga.productName = "Operation Deimos";

		var bullet = Make("bullet", active: false);
		bullet.AddComponent<Rigidbody>();
		bullet.AddComponent<BulletHit>();

		var character = Make("character", active: false);
		character.tag = "npc";
		var sce = character.AddComponent<SimpleCharacterEntity>();
		var model = Make("model", character.transform, 0, 0.9f);
		sce.CharacterRenderer = Body(model, 0.8f, 1.8f, 0.6f);
		sce.CharacterAnimator = model.AddComponent<Animator>();
		model.AddComponent<Rigidbody>();
		var weapon = Make("weapon", model.transform);
		sce.WeaponAnimator = weapon.AddComponent<Animator>();
		var root = Make("Weapons_Root_jnt", weapon.transform);
		// Each name gets an inactive joint under Weapons_Root_jnt and an inactive weapon inside
		// that joint. For example, "Pistol" gives Pistol_jnt holding Weapon_Pistol, and "ShotGun"
		// gives ShotGun_jnt holding Weapon_Shotgun. The array keeps this order.
		sce.weapons = new[] { "Pistol", "AssultRifle01", "AssultRifle02", "ShotGun", "SniperRifle", "Rifle", "SubMachineGun" }
			.Select(n => Make(n == "ShotGun" ? "Weapon_Shotgun" : "Weapon_" + n, Make(n + "_jnt", root.transform, active: false).transform, active: false)).ToArray();
		sce.textures_soldier = Art("soldier 1", "soldier 2");
		sce.textures_terrorist = Art("terrorist 1", "terrorist 2");
		sce.textures_citizen = Art("citizen 1", "citizen 2", "citizen 3");
		sce.props_soldier = Props(model.transform, "helmet", "backpack");
		sce.props_terrorist = Props(model.transform, "mask", "bandana");
		sce.props_citizen = Props(model.transform, "hat", "bag", "glasses");
		sce.animations_citizen = new[] { "Idle", "Idle_Talking", "Idle_Phone" };
		sce.bullet = bullet;

		var grenade = Make("grenade explosion", active: false);
		// Clips returns an array, so [0] takes its single clip.
		grenade.AddComponent<special_grenade_exp>().explode = Clips(2, "explosion")[0];
		var airstrike = Make("airstrike", active: false);
		var ps = airstrike.AddComponent<ParticleSystem>();
		ps.startLifetime = 3;
		var planes = airstrike.AddComponent<special_airplane_exp>();
		planes.explode = Clips(2, "explosion")[0];
		planes.flyby = Clips(3, "flyby")[0];

		var canvas = Make("Canvas").transform;
		var global = Make("global");
		global.AddComponent<AudioSource>();
		var cc = global.AddComponent<CameraControl>();
		cc.ga = ga;
		cc.gaObject = gaObject;
		cc.ui_credit = Make("credit", canvas);
		cc.ui_start = Make("start", canvas);
		cc.ui_back = Make("back", canvas);
		cc.ui_next = Make("next", canvas);
		cc.ui_special_1_text = Label("grenades", canvas);
		// ui_special_1 is the label's own GameObject, so hiding it also hides the text.
		cc.ui_special_1 = cc.ui_special_1_text.gameObject;
		cc.ui_special_2_text = Label("airstrikes", canvas);
		cc.ui_special_2 = cc.ui_special_2_text.gameObject;
		cc.ui_sound = Toggle("sound", canvas);
		cc.ui_music = Toggle("music", canvas);
		cc.ui_pause = Toggle("pause", canvas);
		cc.live_text = Label("lives", canvas);
		cc.live_timer = Label("timer", canvas);
		cc.live_bar = Make("hp bar", canvas).transform;
		cc.ui_total = Label("total", canvas);
		cc.ui_gameover = Make("gameover", canvas, active: false);
		// The result labels are children of the inactive gameover object, so they stay hidden with
		// it.
		cc.ui_gameover_TotalShootsValue = Label("shots", cc.ui_gameover.transform);
		cc.ui_gameover_TerroristsKilledValue = Label("terrorists", cc.ui_gameover.transform);
		cc.ui_gameover_THitAccuracyValue = Label("accuracy", cc.ui_gameover.transform);
		cc.ui_comingsoon = Make("comingsoon", canvas, active: false);
		cc.RequestsPopup = Make("RequestsPopup", canvas, active: false);
		cc.RequestsPopup.AddComponent<Animator>();
		cc.SkyBoxMaterials = new[] { new Material(), new Material() };
		cc.Music = Clips(120, "music 1", "music 2");
		cc.PlayerAudioBullets = Make("PlayerAudioBullets");
		// Adds four AudioSource components to one object.
		for (int i = 0; i < 4; i++) cc.PlayerAudioBullets.AddComponent<AudioSource>();
		cc.BulletsSounds = Clips(0.3f, "shot 1", "shot 2");
		cc.EnemyHitSounds = Clips(0.5f, "hit 1", "hit 2");
		cc.bullet = bullet;
		cc.special_grenade_exp = grenade;
		cc.special_airplane_exp = airstrike;
		var checkpoints = Make("CheckPoints").transform;
		// Checkpoints lie at local x 0, 12, 24 and 36 and are named after that value, such as
		// "CheckPoint 12".
		cc.CheckPoints = new[] { 0, 12, 24, 36 }.Select(x => Make("CheckPoint " + x, checkpoints, x).transform).ToArray();

		var fg = global.AddComponent<FacebookGame>();
		fg.fblib = global.AddComponent<FacebookLib>();
		fg.log = global.AddComponent<ServerLogs>();
		fg.log.url = logUrl;
		fg.ga = ga;
		fg.RequestsPopup = cc.RequestsPopup;
		fg.ConnectButton = Make("connect", canvas);
		// These are the same Text instances CameraControl holds, so both components write to one
		// label.
		fg.GrenadesLabel = cc.ui_special_1_text;
		fg.AirstrikesLabel = cc.ui_special_2_text;
		fg.LivesLabel = cc.live_text;
		fg.ShareButton = Make("share", cc.ui_gameover.transform);
		fg.TerroristsKilled = cc.ui_gameover_TerroristsKilledValue;
		fg.MailboxPopup = Make("mailbox", canvas, active: false);
		fg.MessagesContainer = Make("messages", fg.MailboxPopup.transform).transform;
		fg.MessageLive = Message("message life");
		fg.MessageGrenades = Message("message grenade");
		fg.MessageAirstrike = Message("message airstrike");

		var entities = Make("Entities").transform;
		// Dummies are spread along x from 6 to 33. Only this citizen gets a patrol point away from
		// itself, 3 units along x.
		Dummy("citizen", entities, 6, 2, character, 3);
		Dummy("terrorist", entities, 9, 0, character);
		Dummy("soldier", entities, 13, 1, character);
		Dummy("terrorist", entities, 17, 0, character);
		Dummy("citizen", entities, 20, 2, character);
		Dummy("terrorist", entities, 29, 1, character);
		Dummy(string.Empty, entities, 33, 0, character);
		var vehicle = Make("jeep", entities, 22, 0, 4);
		Body(vehicle, 3, 1.5f, 2);
		vehicle.AddComponent<drive>().speed = 0.02f;
		// The terrorist is a child of the jeep at its origin, so it takes its position from the
		// jeep's transform.
		Dummy("terrorist", vehicle.transform, 0, 0, character);

		var dog = Make("dog", null, 10, 0, 3);
		Body(dog, 0.8f, 0.6f, 0.4f);
		// The dog's patrol point is a child 2 units along its x axis.
		dog.AddComponent<patrol>().PatrolTo = Make("PatrolTo", dog.transform, 2).transform;
		var target = Make("target", null, 4, 1, 1);
		Body(target, 0.6f, 0.6f, 0.2f);
		target.AddComponent<entity>();
		// As a child of the camera, the gun sits right of, below and ahead of the camera and
		// shares the bullet template.
		Make("gun", camera.transform, 0.4f, -0.4f, 0.5f).AddComponent<PlayerActions>().bullet = bullet;
	}
}
