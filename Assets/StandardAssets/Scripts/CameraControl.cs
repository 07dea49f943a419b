/// <summary>
/// Runs a side-scrolling shooter from the main camera: it moves the camera, handles the player's
/// shots, health and lives, drives the menus and special attacks, and sends analytics. Progress is
/// kept in PlayerPrefs (lives, specials, checkpoints, mute flags), so it carries across scene
/// reloads and restarts. Start seeds that state and shows the ready screen, and Start_BTN spends a
/// life to call GameStart. FixedUpdate then scrolls the camera, either toward a chosen checkpoint
/// or forward whenever no awake terrorist blocks it. Reaching the last checkpoint calls GameEnd,
/// and health running out in HitPlayer calls GameOver; both buttons reload the level.
/// </summary>
[System.Serializable]
public class CameraControl : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Player health; the live bar's x scale is hp / 100, clamped to 0..1.
	/// </summary>
	private float hp = 100.0F;
	public bool CameraMove = false;
	public float CameraMoveSpeed = 0.04F;
	public GoogleAnalyticsV3 ga;
	public UnityEngine.GameObject gaObject;
	/// <summary>
	/// Pitch sway direction, +1 or -1, flipped in FixedUpdate at about ±2 degrees.
	/// </summary>
	private int CameraRXdir = 1;
	private UnityEngine.Transform cam;
	public bool musicOn = true;
	public bool soundOn = true;
	public UnityEngine.UI.Text live_text;
	public UnityEngine.UI.Text live_timer;
	public UnityEngine.Transform live_bar;
	public UnityEngine.GameObject ui_credit;
	public UnityEngine.GameObject ui_gameover;
	public UnityEngine.GameObject ui_comingsoon;
	public UnityEngine.GameObject ui_start;
	public UnityEngine.GameObject ui_back;
	public UnityEngine.GameObject ui_next;
	public UnityEngine.GameObject ui_special_1;
	public UnityEngine.UI.Text ui_special_1_text;
	public UnityEngine.GameObject ui_special_2;
	public UnityEngine.UI.Text ui_special_2_text;
	public UnityEngine.GameObject ui_sound;
	public UnityEngine.GameObject ui_music;
	public UnityEngine.GameObject ui_pause;
	public UnityEngine.GameObject RequestsPopup;
	public UnityEngine.Material[] SkyBoxMaterials;
	public UnityEngine.AudioClip[] Music;
	private UnityEngine.AudioSource MusicSource;
	public UnityEngine.GameObject PlayerAudioBullets;
	private UnityEngine.Component[] PlayerAudioSources;
	public UnityEngine.AudioClip[] BulletsSounds;
	public UnityEngine.AudioClip[] EnemyHitSounds;
	public UnityEngine.GameObject bullet;
	public bool isPlaying = false;
	public UnityEngine.GameObject special_grenade_exp;
	public UnityEngine.GameObject special_airplane_exp;
	private int special_grenade_total = 0;
	private int special_airplane_total = 0;
	private int stats_total_bullets = 0;
	private int stats_total_grenades = 0;
	private int stats_total_airplanes = 0;
	private int stats_total_terrorists = 0;
	private int stats_total_civilians = 0;
	private int stats_total_soldiers = 0;
	private float difficult;
	public float CheckpointMoveSpeed = 5.0F;
	private int CheckPoint = 0;
	/// <summary>
	/// 0 when idle; +1 or -1 while FixedUpdate moves the camera toward CheckPoints[CheckPoint].
	/// </summary>
	private int CheckPointDirection = 0;
	public UnityEngine.Transform[] CheckPoints;
	public UnityEngine.UI.Text ui_total;
	private int total_entites_visible = 0;
	/// <summary>
	/// Log of recent mute toggles, "m" for music and "s" for sound, that CheckSecret matches and
	/// clears.
	/// </summary>
	private string SecretCombos = string.Empty;
	public UnityEngine.UI.Text ui_gameover_TotalShootsValue;
	public UnityEngine.UI.Text ui_gameover_TerroristsKilledValue;
	public UnityEngine.UI.Text ui_gameover_THitAccuracyValue;
	private float GameStartTime = 0;
	private int GameStartCheckpoint = 0;
	/// <summary>
	/// Earliest fixedTime at which a terrorist hit may land; -1 means no timer is running yet.
	/// </summary>
	private float nextHit = -1;
	private float hitFrequencyMin = 0.1F;
	private float hitFrequencyMax = 1.0F;
	private UnityEngine.Vector3 originPosition;
	private UnityEngine.Quaternion originRotation;
	private float shake_decay;
	private float shake_intensity;

	/// <summary>
	/// Counts the same NPCs that can block scrolling in CheckIfEnemyIsAboutToExitScreen:
	/// "npc"-tagged objects with a SimpleCharacterEntity that is a terrorist, has hp above 0 and is
	/// awake.
	/// </summary>
	public virtual int GetTotalActiveEnemies()
	{
		int result = 0;
		foreach (var cur in UnityEngine.GameObject.FindGameObjectsWithTag("npc"))
		{
			var ent = ((SimpleCharacterEntity)cur.GetComponent(typeof(SimpleCharacterEntity)));
			if (null == ent) continue;
			if (ent.CharacterType != "terrorist") continue;
			if (ent.hp <= 0) continue;
			if (!ent.isWaked) continue;
			result++;
		}
		return result;
	}

	/// <summary>
	/// Refreshes the HUD counters from PlayerPrefs, so call it after any change to lives or special
	/// totals.
	/// </summary>
	public virtual void UpdateSpecials()
	{
		this.ui_special_1_text.text = UnityEngine.PlayerPrefs.GetInt("special_grenade_total").ToString();
		this.ui_special_2_text.text = UnityEngine.PlayerPrefs.GetInt("special_airplane_total").ToString();
		this.live_text.text = UnityEngine.PlayerPrefs.GetInt("lives").ToString();
	}

	public virtual void Start()
	{
		// In a browser, analytics go through an "GameAPI" JavaScript call with a JSON message;
		// elsewhere the analytics object is enabled and used directly.
		if (!game.inBrowser())
		{
			this.gaObject.SetActive(true);
		}
		else
		{
			var json = SimpleJSON.JSON.Parse("{}");
			json["method"] = "ga.init";
			json["ua"] = this.ga.otherTrackingCode;
			json["version"] = this.ga.bundleVersion;
			json["id"] = this.ga.bundleIdentifier;
			json["name"] = this.ga.productName;
			UnityEngine.Application.ExternalCall("GameAPI", new object[] { json.ToString() });
		}
		difficult = UnityEngine.Random.Range(0.5F, 0.75F);
		// A zero FirstInstall flag means first run, so the starting stock of 3 lives and one of
		// each special is seeded once.
		if (UnityEngine.PlayerPrefs.GetInt("FirstInstall") == 0)
		{
			UnityEngine.PlayerPrefs.SetInt("FirstInstall", 1);
			UnityEngine.PlayerPrefs.SetInt("lives", 3);
			UnityEngine.PlayerPrefs.SetInt("special_grenade_total", 1);
			UnityEngine.PlayerPrefs.SetInt("special_airplane_total", 1);
			UnityEngine.PlayerPrefs.Save();
		}
		UpdateSpecials();
		this.cam = UnityEngine.Camera.main.gameObject.transform;
		UnityEngine.Screen.sleepTimeout = -1;
		((UnityEngine.Skybox)UnityEngine.Camera.main.gameObject.GetComponent(typeof(UnityEngine.Skybox))).material = this.SkyBoxMaterials[UnityEngine.Random.Range(0, this.SkyBoxMaterials.Length)];
		// Resumes at the saved checkpoint by snapping only the camera's x to it; an unset key
		// reads 0.
		this.CheckPoint = UnityEngine.PlayerPrefs.GetInt("CurrentCheckPoint");
		this.cam.position = new UnityEngine.Vector3((this.CheckPoints[this.CheckPoint].position.x), this.cam.position.y, this.cam.position.z);
		this.PlayerAudioSources = this.PlayerAudioBullets.GetComponents(typeof(UnityEngine.AudioSource));
		this.MusicSource = (UnityEngine.AudioSource)GetComponent(typeof(UnityEngine.AudioSource));
		// musicOn and soundOn start true, so one toggle brings them in line with the saved off
		// flags. These toggles also append to SecretCombos.
		if (UnityEngine.PlayerPrefs.GetInt("MusicOff") == 1) MusicToggle();
		if (UnityEngine.PlayerPrefs.GetInt("SoundOff") == 1) SoundToggle();
		this.MusicSource.clip = this.Music[UnityEngine.Random.Range(0, this.Music.Length)];
		this.MusicSource.Play();
		GameReady();
		gaLogScreen("GameReady");
	}

	/// <summary>
	/// Each gaLog method chooses the same way: a browser build sends a JSON message to the page,
	/// and any other build calls the analytics component.
	/// </summary>
	private void gaLogTiming(string category, long interval, string name, string label)
	{
		if (game.inBrowser())
		{
			var json = SimpleJSON.JSON.Parse("{}");
			json["method"] = "ga.LogTiming";
			json["category"] = category;
			json["interval"] = interval.ToString();
			json["name"] = name;
			json["label"] = label;
			UnityEngine.Application.ExternalCall("GameAPI", new object[] { json.ToString() });
		}
		else
		{
			this.ga.LogTiming(category, interval, name, label);
		}
	}

	private void gaLogScreen(string title)
	{
		if (game.inBrowser())
		{
			var json = SimpleJSON.JSON.Parse("{}");
			json["method"] = "ga.LogScreen";
			json["title"] = title;
			UnityEngine.Application.ExternalCall("GameAPI", new object[] { json.ToString() });
		}
		else
		{
			this.ga.LogScreen(title);
		}
	}

	private void gaLogEvent(string category, string action, string label, int val)
	{
		if (game.inBrowser())
		{
			var json = SimpleJSON.JSON.Parse("{}");
			json["method"] = "ga.LogEvent";
			json["category"] = category;
			json["action"] = action;
			json["label"] = label;
			json["value"] = val.ToString();
			UnityEngine.Application.ExternalCall("GameAPI", new object[] { json.ToString() });
		}
		else
		{
			this.ga.LogEvent(category, action, label, val);
		}
	}

	/// <summary>
	/// Back shows on any checkpoint after the first. Next shows only while the current checkpoint
	/// is below the furthest one unlocked.
	/// </summary>
	public virtual void CheckpointsButtons()
	{
		this.ui_back.SetActive(this.CheckPoint > 0);
		this.ui_next.SetActive(this.CheckPoint < UnityEngine.PlayerPrefs.GetInt("LastCheckPoint"));
	}

	/// <summary>
	/// Moves one checkpoint forward, but only up to LastCheckPoint. It persists the choice and sets
	/// a direction; the camera travel itself happens in FixedUpdate.
	/// </summary>
	public virtual void NextCheckPoint()
	{
		var cp = (this.CheckPoint + 1);
		if (cp > UnityEngine.PlayerPrefs.GetInt("LastCheckPoint")) return;
		UnityEngine.PlayerPrefs.SetInt("CurrentCheckPoint", cp);
		UnityEngine.PlayerPrefs.Save();
		this.CheckPoint = cp;
		this.CheckPointDirection = 1;
		CheckpointsButtons();
		gaLogEvent("UI", "Click", "NextCheckpoint", 1);
	}

	/// <summary>
	/// Mirror of NextCheckPoint that stops at checkpoint 0.
	/// </summary>
	public virtual void PrevCheckPoint()
	{
		var cp = (this.CheckPoint - 1);
		if (cp < 0) return;
		UnityEngine.PlayerPrefs.SetInt("CurrentCheckPoint", cp);
		UnityEngine.PlayerPrefs.Save();
		this.CheckPoint = cp;
		this.CheckPointDirection = -1;
		CheckpointsButtons();
		gaLogEvent("UI", "Click", "PrevCheckpoint", 1);
	}

	/// <summary>
	/// Every checkpoint at or left of the camera's x raises LastCheckPoint and CurrentCheckPoint if
	/// its index is higher. Both values only ever grow here, and each unlock is logged once because
	/// later calls see the stored value.
	/// </summary>
	public virtual void UpdateCheckPoints()
	{
		for (var i = 0; i < this.CheckPoints.Length; i++)
		{
			if (this.CheckPoints[i].position.x > this.cam.position.x) continue;
			if (i > UnityEngine.PlayerPrefs.GetInt("LastCheckPoint"))
			{
				UnityEngine.PlayerPrefs.SetInt("LastCheckPoint", i);
				UnityEngine.PlayerPrefs.Save();
				gaLogEvent("Achievement", "Unlocked", ("Checkpoint #" + i.ToString()), 1);
			}
			if (i > UnityEngine.PlayerPrefs.GetInt("CurrentCheckPoint"))
			{
				UnityEngine.PlayerPrefs.SetInt("CurrentCheckPoint", i);
				UnityEngine.PlayerPrefs.Save();
				gaLogScreen("Checkpoint #" + i.ToString());
			}
		}
	}

	/// <summary>
	/// Uses the first idle AudioSource on the bullets object; if every source is busy, the clip is
	/// dropped.
	/// </summary>
	public virtual void PlaySound(UnityEngine.AudioClip clip)
	{
		for (var i = 0; i < this.PlayerAudioSources.Length; i++)
		{
			var ptr = ((UnityEngine.AudioSource)this.PlayerAudioSources[i]);
			if (ptr.isPlaying) continue;
			ptr.clip = clip;
			ptr.Play();
			break;
		}
	}

	public virtual void EnemyShootSound()
	{
		PlaySound(this.BulletsSounds[UnityEngine.Random.Range(0, this.BulletsSounds.Length)]);
	}

	public virtual void EnemyHitSound()
	{
		PlaySound(this.EnemyHitSounds[UnityEngine.Random.Range(0, this.EnemyHitSounds.Length)]);
	}

	public virtual void Shoot()
	{
		if (!this.isPlaying) return;
		// A tap is projected to a point 10 units in front of the camera. The bullet spawns at the
		// camera and is aimed and pushed toward that point.
		var screenTapPosition = UnityEngine.Input.mousePosition;
		screenTapPosition.z = 10.0F;
		var worldTapPosition = UnityEngine.Camera.main.ScreenToWorldPoint(screenTapPosition);
		var pewPewObj = (UnityEngine.GameObject)(UnityEngine.Object.Instantiate(this.bullet, UnityEngine.Camera.main.transform.position, UnityEngine.Quaternion.identity));
		pewPewObj.transform.LookAt(worldTapPosition);
		pewPewObj.GetComponent<UnityEngine.Rigidbody>().AddForce(pewPewObj.transform.forward * 30000.0F);
		PlaySound(this.BulletsSounds[UnityEngine.Random.Range(0, this.BulletsSounds.Length)]);
		stats_total_bullets++;
	}

	public virtual void Update()
	{
		// Refreshed every frame with the count of all "npc"-tagged objects, whatever their state.
		total_entites_visible = UnityEngine.GameObject.FindGameObjectsWithTag("npc").Length;
		if (UnityEngine.Input.GetMouseButtonUp(0)) Shoot();
		CameraShakeUpdate();
	}

	/// <summary>
	/// camMax lies halfway between the camera's x and the world x of the screen's right edge.
	/// camMoveLimiter drops to the leftmost blocking terrorist. The result is 1 if none is left of
	/// camMax, 0 if the nearest is within CameraMoveSpeed of it, and -1 otherwise. Example: with
	/// camMax 5 and speed 0.04, a terrorist at 4.98 gives 0, one at 3 gives -1, and none gives 1.
	/// </summary>
	public virtual int CheckIfEnemyIsAboutToExitScreen()
	{
		var screenLimiter = UnityEngine.Camera.main.ScreenToWorldPoint(new UnityEngine.Vector3(UnityEngine.Screen.width, 0, 0));
		var camMax = this.cam.position.x + (screenLimiter.x - this.cam.position.x) * 0.5F;
		var camMoveLimiter = camMax;
		foreach (var cur in UnityEngine.GameObject.FindGameObjectsWithTag("npc"))
		{
			var ent = ((SimpleCharacterEntity)cur.GetComponent(typeof(SimpleCharacterEntity)));
			if (null == ent) continue;
			if (ent.CharacterType != "terrorist") continue;
			if (ent.hp <= 0) continue;
			if (!ent.isWaked) continue;
			if (ent.transform.position.x < camMoveLimiter) camMoveLimiter = ent.transform.position.x;
		}
		return ((camMoveLimiter + this.CameraMoveSpeed >= camMax) ? ((camMoveLimiter < camMax) ? 0 : 1) : -1);
	}

	/// <summary>
	/// Regains one life every 1800 s up to 3. last_live holds a UTC file time as a string, and
	/// empty means no regen is pending.
	/// </summary>
	public virtual void UpdateTimer()
	{
		var maxlives = 3;
		var lives = UnityEngine.PlayerPrefs.GetInt("lives");
		if (lives < maxlives)
		{
			var liveReliefSec = 1800;
			var last_live_str = UnityEngine.PlayerPrefs.GetString("last_live");
			// The countdown starts the first time lives are seen below the maximum.
			if (last_live_str == string.Empty)
			{
				last_live_str = System.DateTime.Now.ToFileTimeUtc().ToString();
				UnityEngine.PlayerPrefs.SetString("last_live", last_live_str);
				UnityEngine.PlayerPrefs.Save();
			}
			var last_live_dt = System.DateTime.FromFileTimeUtc(System.Convert.ToInt64(last_live_str));
			var curtime = System.DateTime.UtcNow;
			var total = double.NaN;
			// Catches up on every period elapsed since then. It advances last_live by whole
			// periods so leftover time carries over. Example: at lives 1 with 4000 s elapsed, two
			// lives are added and the loop ends at 3.
			while (lives < maxlives)
			{
				total = (curtime - last_live_dt).TotalSeconds;
				if (total >= liveReliefSec)
				{
					last_live_dt = last_live_dt.AddSeconds(liveReliefSec);
					UnityEngine.PlayerPrefs.SetString("last_live", last_live_dt.ToFileTimeUtc().ToString());
					lives++;
					UnityEngine.PlayerPrefs.SetInt("lives", lives);
					UpdateSpecials();
					UnityEngine.PlayerPrefs.Save();
				}
				else
				{
					break;
				}
			}
			if (lives >= maxlives)
			{
				UnityEngine.PlayerPrefs.SetString("last_live", string.Empty);
				UnityEngine.PlayerPrefs.Save();
				this.live_timer.text = string.Empty;
			}
			else
			{
				// Time left to the next life, shown as mm:ss. Example: 700 s elapsed leaves 1100
				// s, shown as "18:20".
				var seconds = (int)((liveReliefSec - total) % 60);
				var minutes = (int)(UnityEngine.Mathf.Floor((float)((liveReliefSec - total) / 60)));
				this.live_timer.text = ((((minutes >= 10 ? string.Empty : "0") + minutes.ToString()) + ":") + (seconds >= 10 ? string.Empty : "0") + seconds.ToString());
			}
		}
		else
		{
			this.live_timer.text = string.Empty;
		}
	}

	public virtual void FixedUpdate()
	{
		UpdateTimer();
		// Checkpoint travel takes priority over auto-scroll. The camera steps CheckpointMoveSpeed
		// per fixed step and snaps to the target once it reaches or passes it.
		if (CheckPointDirection != 0)
		{
			this.cam.position = new UnityEngine.Vector3((this.cam.position.x + this.CheckpointMoveSpeed * CheckPointDirection), this.cam.position.y, this.cam.position.z);
			if ((CheckPointDirection < 0 && this.cam.position.x <= this.CheckPoints[this.CheckPoint].position.x) || (CheckPointDirection > 0 && !(this.cam.position.x < this.CheckPoints[this.CheckPoint].position.x)))
			{
				this.cam.position = new UnityEngine.Vector3((this.CheckPoints[this.CheckPoint].position.x), this.cam.position.y, this.cam.position.z);
				CheckPointDirection = 0;
			}
		}
		else if (CameraMove)
		{
			var isAboutToExitScreen = CheckIfEnemyIsAboutToExitScreen();
			// Scrolls only when the result is 1, meaning no awake terrorist is left of the halfway
			// mark; 0 and -1 hold the camera still.
			if (isAboutToExitScreen == 1)
			{
				this.cam.position = new UnityEngine.Vector3((this.cam.position.x + this.CameraMoveSpeed * isAboutToExitScreen), this.cam.position.y, this.cam.position.z);
			}
			if (isAboutToExitScreen > 0) UpdateCheckPoints();
		}
		// Passing the last checkpoint clamps the camera there and ends the run.
		if (this.cam.position.x > this.CheckPoints[this.CheckPoints.Length - 1].position.x)
		{
			this.cam.position = new UnityEngine.Vector3((this.CheckPoints[this.CheckPoints.Length - 1].position.x), this.cam.position.y, this.cam.position.z);
			GameEnd();
		}
		// DeltaAngle maps angles such as 359 to -1, so the pitch sway of 0.05 per step turns back
		// beyond ±2 degrees.
		var tilt = UnityEngine.Mathf.DeltaAngle(0, this.cam.localEulerAngles.x);
		if (tilt > 2 || tilt < -2) CameraRXdir *= -1;
		this.cam.localEulerAngles = new UnityEngine.Vector3((this.cam.localEulerAngles.x + 0.05F * CameraRXdir), this.cam.localEulerAngles.y, this.cam.localEulerAngles.z);
		// Starts a new random track whenever the current one ends.
		if (!this.MusicSource.isPlaying)
		{
			this.MusicSource.clip = this.Music[UnityEngine.Random.Range(0, this.Music.Length)];
			this.MusicSource.Play();
		}
	}

	public virtual void PauseToggle()
	{
		// The label reflects the state before the flip: "PauseGame" is sent when the camera was
		// moving.
		gaLogEvent("UI", "Click", (!CameraMove ? "ResumeGame" : "PauseGame"), 1);
		CameraMove = !CameraMove;
		if (CameraMove)
		{
			this.ui_pause.transform.Find("on").gameObject.SetActive(true);
			this.ui_pause.transform.Find("off").gameObject.SetActive(false);
		}
		else
		{
			this.ui_pause.transform.Find("on").gameObject.SetActive(false);
			this.ui_pause.transform.Find("off").gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// A sound-and-music toggle sequence in the buffer grants 99 of each special, 9 lives and 1000
	/// hp. The buffer resets on a match or after 10 characters.
	/// </summary>
	private void CheckSecret()
	{
		if (this.SecretCombos.Contains("ssmmmmss"))
		{
			this.SecretCombos = string.Empty;
			UnityEngine.PlayerPrefs.SetInt("special_grenade_total", 99);
			UnityEngine.PlayerPrefs.SetInt("special_airplane_total", 99);
			UnityEngine.PlayerPrefs.SetInt("lives", 9);
			UnityEngine.PlayerPrefs.Save();
			this.hp = 1000.0F;
			UpdateSpecials();
			gaLogEvent("UI", "Secret", "ssmmmmss", 1);
		}
		if (this.SecretCombos.Length > 10)this.SecretCombos = string.Empty;
	}

	public virtual void MusicToggle_BTN()
	{
		gaLogEvent("UI", "Click", (!musicOn ? "MusicUnmute" : "MusicMute"), 1);
		MusicToggle();
	}

	public virtual void SoundToggle_BTN()
	{
		gaLogEvent("UI", "Click", (!soundOn ? "SoundUnmute" : "SoundMute"), 1);
		SoundToggle();
	}

	public virtual void MusicToggle()
	{
		this.SecretCombos += "m";
		CheckSecret();
		this.musicOn = !this.musicOn;
		this.MusicSource.mute = !this.musicOn;
		if (this.musicOn)
		{
			this.ui_music.transform.Find("on").gameObject.SetActive(true);
			this.ui_music.transform.Find("off").gameObject.SetActive(false);
		}
		else
		{
			this.ui_music.transform.Find("on").gameObject.SetActive(false);
			this.ui_music.transform.Find("off").gameObject.SetActive(true);
		}
		UnityEngine.PlayerPrefs.SetInt("MusicOff", (this.musicOn ? 0 : 1));
		UnityEngine.PlayerPrefs.Save();
	}

	public virtual void SoundToggle()
	{
		this.SecretCombos += "s";
		CheckSecret();
		this.soundOn = !this.soundOn;
		// Mutes every AudioSource in the scene, including the music source; the next line puts
		// music back to its own flag.
		foreach (var ptr in (UnityEngine.AudioSource[])UnityEngine.Object.FindObjectsOfType(typeof(UnityEngine.AudioSource)))
			ptr.mute = !this.soundOn;
		this.MusicSource.mute = !this.musicOn;
		if (this.soundOn)
		{
			this.ui_sound.transform.Find("on").gameObject.SetActive(true);
			this.ui_sound.transform.Find("off").gameObject.SetActive(false);
		}
		else
		{
			this.ui_sound.transform.Find("on").gameObject.SetActive(false);
			this.ui_sound.transform.Find("off").gameObject.SetActive(true);
		}
		UnityEngine.PlayerPrefs.SetInt("SoundOff", (this.soundOn ? 0 : 1));
		UnityEngine.PlayerPrefs.Save();
	}

	public virtual void GameQuit()
	{
		UnityEngine.Application.Quit();
	}

	public virtual void GameReady()
	{
		this.ui_gameover.SetActive(false);
		this.ui_comingsoon.SetActive(false);
		this.ui_credit.SetActive(true);
		this.ui_start.SetActive(true);
		this.ui_special_1.SetActive(true);
		this.ui_special_2.SetActive(true);
		this.ui_sound.SetActive(true);
		this.ui_music.SetActive(true);
		this.ui_pause.SetActive(false);
		CheckpointsButtons();
	}

	public virtual void Start_BTN()
	{
		gaLogEvent("UI", "Click", "GameStart", 1);
		// Ignored while the camera travels between checkpoints, though the click is still logged.
		// With no lives left, the requests popup opens instead.
		if (CheckPointDirection != 0) return;
		if (UnityEngine.PlayerPrefs.GetInt("lives") > 0)
		{
			UnityEngine.PlayerPrefs.SetInt("lives", UnityEngine.PlayerPrefs.GetInt("lives") - 1);
			UnityEngine.PlayerPrefs.Save();
			UpdateSpecials();
			GameStart();
		}
		else
		{
			this.RequestsPopup.SetActive(true);
		}
	}

	/// <summary>
	/// Shows the in-game HUD and starts scrolling and shooting. It records the start time and
	/// checkpoint that GameStats reports.
	/// </summary>
	public virtual void GameStart()
	{
		this.ui_gameover.SetActive(false);
		this.ui_comingsoon.SetActive(false);
		this.ui_credit.SetActive(false);
		this.ui_start.SetActive(false);
		this.ui_special_1.SetActive(true);
		this.ui_special_2.SetActive(true);
		this.ui_sound.SetActive(true);
		this.ui_music.SetActive(true);
		this.ui_pause.SetActive(true);
		this.CameraMove = true;
		this.isPlaying = true;
		var totalgames = (UnityEngine.PlayerPrefs.GetInt("TotalGames") + 1);
		UnityEngine.PlayerPrefs.SetInt("TotalGames", totalgames);
		UnityEngine.PlayerPrefs.Save();
		gaLogEvent("Achievement", "TotalGames", totalgames.ToString(), 1);
		gaLogScreen("GameStart #" + UnityEngine.PlayerPrefs.GetInt("CurrentCheckPoint"));
		GameStartTime = UnityEngine.Time.fixedTime;
		GameStartCheckpoint = this.CheckPoint;
	}

	public virtual void GameOver_BTN()
	{
		gaLogEvent("UI", "Click", "GameOver", 1);
		RestartGame();
	}

	public virtual void ComingSoon_BTN()
	{
		gaLogEvent("UI", "Click", "ComingSoon", 1);
		RestartGame();
	}

	public virtual void RestartGame()
	{
		UnityEngine.Application.LoadLevel("Level1");
	}

	/// <summary>
	/// Reached by passing the last checkpoint; it differs from GameOver only in the screen it shows
	/// and the absence of the accuracy figures.
	/// </summary>
	public virtual void GameEnd()
	{
		GameStats();
		gaLogScreen("ComingSoon #" + UnityEngine.PlayerPrefs.GetInt("CurrentCheckPoint"));
		this.isPlaying = false;
		this.CameraMove = false;
		this.ui_comingsoon.SetActive(true);
	}

	public virtual void GameOver()
	{
		GameStats();
		gaLogScreen("GameOver #" + UnityEngine.PlayerPrefs.GetInt("CurrentCheckPoint"));
		this.isPlaying = false;
		this.CameraMove = false;
		this.ui_gameover.SetActive(true);
		// Accuracy is terrorists killed per bullet fired, as a percentage clamped to 0..100. Kills
		// from specials also count, so the value can exceed 100 before the clamp. Example: 7 kills
		// from 20 bullets gives 35%.
		var THitAccuracy = (int)UnityEngine.Mathf.Round(stats_total_terrorists / (float)stats_total_bullets * 100);
		if (THitAccuracy < 0)THitAccuracy = 0;
		if (THitAccuracy > 100)THitAccuracy = 100;
		ui_gameover_TotalShootsValue.text= this.stats_total_bullets.ToString();
		ui_gameover_TerroristsKilledValue.text = this.stats_total_terrorists.ToString();
		ui_gameover_THitAccuracyValue.text = THitAccuracy.ToString() + "%";
	}

	private void GameStats()
	{
		// Run length in milliseconds from fixedTime. Example: 95.5 s gives 95500.
		var dt = (long)((UnityEngine.Time.fixedTime - GameStartTime) * 1000);
		gaLogTiming("GameDuration", dt, ("Checkpoints " + GameStartCheckpoint + ".." + UnityEngine.PlayerPrefs.GetInt("CurrentCheckPoint")), string.Empty);
		gaLogEvent("Game", "Summary", "Bullets", stats_total_bullets);
		gaLogEvent("Game", "Summary", "Grenades", stats_total_grenades);
		gaLogEvent("Game", "Summary", "Airplanes", stats_total_airplanes);
		gaLogEvent("Game", "Summary", "Terrorists", stats_total_terrorists);
		gaLogEvent("Game", "Summary", "Civilians", stats_total_civilians);
		gaLogEvent("Game", "Summary", "Soldiers", stats_total_soldiers);
	}

	public virtual void HitPlayer(float damage, string CharacterType)
	{
		// A terrorist hit lands only with probability difficult (0.5 to 0.75 per run) and is
		// rate-limited by nextHit. The first hit that passes only arms the timer and returns,
		// because the new time is always in the future.
		if (CharacterType == "terrorist")
		{
			if (!(UnityEngine.Random.Range(0, 1.0F) <= difficult)) return;
			float screenWidth = UnityEngine.Screen.width;
			float screenHeigth = UnityEngine.Screen.height;
			var aspect = screenWidth / screenHeigth;
			if (nextHit < 0) nextHit = UnityEngine.Time.fixedTime + UnityEngine.Random.Range(hitFrequencyMin, hitFrequencyMax);
			if (nextHit > UnityEngine.Time.fixedTime) return;
			// Wider screens get shorter hit gaps and smaller hits. Example: at 1920x1080 the
			// aspect is 1.78, so damage 10 becomes 5.63.
			nextHit = UnityEngine.Time.fixedTime + UnityEngine.Random.Range(hitFrequencyMin, hitFrequencyMax) / aspect;
			damage /= aspect;
		}
		// Other character types always deal their full damage.
		Shake();
		hp -= damage;
		if (!(hp > 0))
		{
			hp = 0;
			GameOver();
		}
		var liveValue = hp / 100;
		var ls = this.live_bar.localScale;
		ls.x = liveValue;
		this.live_bar.localScale = ls;
		// Keeps the bar within 0..1 even when hp exceeds 100, as after the secret combo.
		if (!(this.live_bar.localScale.x <= 1))
		{
			var ls0 = this.live_bar.localScale;
			ls0.x = 1;
			this.live_bar.localScale = ls0;
		}
		if (!(this.live_bar.localScale.x >= 0))
		{
			var ls1 = this.live_bar.localScale;
			ls1.x = 0;
			this.live_bar.localScale = ls1;
		}
	}

	public virtual void EntityKilled(string CharacterType)
	{
		if (CharacterType == "terrorist") stats_total_terrorists++;
		if (CharacterType == "citizen") stats_total_civilians++;
		if (CharacterType == "soldier") stats_total_soldiers++;
	}

	/// <summary>
	/// Runs every Update while intensity is positive. It jitters the quaternion around the saved
	/// rotation and decays intensity linearly, so 0.02 to 0.08 at 0.001 per frame lasts about 20 to
	/// 80 frames.
	/// </summary>
	public virtual void CameraShakeUpdate()
	{
		if (this.shake_intensity > 0)
		{
			cam.rotation = new UnityEngine.Quaternion(this.originRotation.x + UnityEngine.Random.Range(-shake_intensity, shake_intensity) * 0.2F, this.originRotation.y + UnityEngine.Random.Range(-shake_intensity, shake_intensity) * 0.2F, this.originRotation.z + UnityEngine.Random.Range(-shake_intensity, shake_intensity) * 0.2F, this.originRotation.w + UnityEngine.Random.Range(-shake_intensity, shake_intensity) * 0.2F);
			shake_intensity -= shake_decay;
			// Once decayed, the saved rotation is restored exactly.
			if (!(shake_intensity > 0)) cam.rotation = this.originRotation;
		}
	}

	public virtual void Shake()
	{
		// A shake already running is not restarted, so originRotation keeps the rotation from
		// before the first shake.
		if (this.shake_intensity > 0) return;
		this.originPosition = cam.position;
		this.originRotation = cam.rotation;
		this.shake_intensity = UnityEngine.Random.Range(0.02F, 0.08F);
		this.shake_decay = 0.001F;
	}

	/// <summary>
	/// Applies Damage through Hit to each awake, living NPC, or only to terrorists when
	/// KillOnlyTerrorists is set.
	/// </summary>
	public virtual void KillAllAlive(bool KillOnlyTerrorists, float Damage)
	{
		foreach (var cur in UnityEngine.GameObject.FindGameObjectsWithTag("npc"))
		{
			var ent = ((SimpleCharacterEntity)cur.GetComponent(typeof(SimpleCharacterEntity)));
			if (null == ent) continue;
			if (KillOnlyTerrorists && ent.CharacterType != "terrorist") continue;
			if (ent.hp <= 0) continue;
			if (!ent.isWaked) continue;
			ent.Hit(Damage);
		}
	}

	public virtual void special_grenade_click()
	{
		// Spends one stored grenade only during play. It spawns the explosion at the camera's x
		// with y 0 and z 9. With no grenades, or outside play, it opens the requests popup
		// instead.
		if (this.isPlaying && UnityEngine.PlayerPrefs.GetInt("special_grenade_total") > 0)
		{
			UnityEngine.PlayerPrefs.SetInt("special_grenade_total", UnityEngine.PlayerPrefs.GetInt("special_grenade_total") - 1);
			UnityEngine.PlayerPrefs.Save();
			UpdateSpecials();
			var special_Opos = new UnityEngine.Vector3(this.cam.position.x, 0, 9);
			UnityEngine.Object.Instantiate(this.special_grenade_exp, special_Opos, UnityEngine.Quaternion.identity);
			stats_total_grenades++;
		}
		else
		{
			gaLogEvent("UI", "Click", "SpecialGrenade", 1);
			this.RequestsPopup.SetActive(true);
		}
	}

	public virtual void special_airplane_click()
	{
		// Same flow as the grenade, using the airplane stock and prefab.
		if (this.isPlaying && UnityEngine.PlayerPrefs.GetInt("special_airplane_total") > 0)
		{
			UnityEngine.PlayerPrefs.SetInt("special_airplane_total", UnityEngine.PlayerPrefs.GetInt("special_airplane_total") - 1);
			UnityEngine.PlayerPrefs.Save();
			UpdateSpecials();
			var special_Opos = new UnityEngine.Vector3(this.cam.position.x, 0, 9);
			UnityEngine.Object.Instantiate(this.special_airplane_exp, special_Opos, UnityEngine.Quaternion.identity);
			stats_total_airplanes++;
		}
		else
		{
			gaLogEvent("UI", "Click", "SpecialAirplane", 1);
			this.RequestsPopup.SetActive(true);
		}
	}

	public virtual void heart_click()
	{
		gaLogEvent("UI", "Click", "Heart", 1);
		this.RequestsPopup.SetActive(true);
	}

}
