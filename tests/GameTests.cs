/*
 * Tests of the game loop on Level1, grouped by area: opening and menu, checkpoints and camera
 * travel, characters, specials and props. Each class inherits Play, so every test starts on a
 * freshly loaded scene with empty PlayerPrefs and drives it by sending messages, tapping screen
 * points and stepping frames. Saved state is tested by writing PlayerPrefs directly and reopening
 * with fresh: false, which keeps those values.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class OpeningTests : Play
{
	[Fact]
	public void OpeningGrantsTheFirstSpecialsAndShowsTheMenu()
	{
		// A first opening grants 3 lives, 1 grenade and 1 airstrike.
		Assert.Equal(new[] { "3", "1", "1" }, new[] { Text("lives"), Text("grenades"), Text("airstrikes") });
		Assert.True(Shown("credit") && Shown("start") && Shown("sound/on") && Shown("music/on"));
		Assert.False(Shown("back") || Shown("next") || Shown("pause"));
		Assert.NotNull(Camera.main.GetComponent<Skybox>().material);
		Assert.True(global.GetComponent<AudioSource>().isPlaying);
		Assert.Contains("GA screen GameReady", output.ToString());
		// Starting a run spends a life and saves it, so reopening without clearing shows 2.
		Send("Start_BTN");
		Open(fresh: false);
		Assert.Equal("2", Text("lives"));
	}

	[Fact]
	public void StartingARunSpendsALifeOrAsksForOne()
	{
		Send("Start_BTN");
		Assert.True(cc.isPlaying && !Shown("start") && Shown("pause/on"));
		Assert.Equal("2", Text("lives"));
		// Ten frames of play are enough to move the camera past x 0.4.
		Frames(10);
		Assert.True(Camera.main.transform.position.x > 0.4f);
		// With no lives saved, Start opens the requests popup instead.
		PlayerPrefs.SetInt("lives", 0);
		Assert.False(Shown("RequestsPopup"));
		Send("Start_BTN");
		Assert.True(Shown("RequestsPopup"));
	}

	[Fact]
	public void PauseStopsAndRestartsTheCamera()
	{
		Send("Start_BTN");
		Send("PauseToggle");
		var x = Camera.main.transform.position.x;
		// The camera x must stay the same over ten paused frames.
		Frames(10);
		Assert.Equal(x, Camera.main.transform.position.x);
		Assert.True(Shown("pause/off") && !Shown("pause/on"));
		Send("PauseToggle");
		Assert.True(Camera.main.transform.position.x > x && Shown("pause/on"));
	}

	[Fact]
	public void TogglesAreKeptAndTheSecretSequenceGrantsSpecials()
	{
		Send("MusicToggle_BTN");
		Send("SoundToggle_BTN");
		Open(fresh: false);
		Assert.True(Shown("music/off") && Shown("sound/off"));
		Assert.True(global.GetComponent<AudioSource>().mute && cc.PlayerAudioBullets.GetComponent<AudioSource>().mute);
		PlayerPrefs.DeleteAll();
		Open(fresh: false);
		// Toggle presses in the order sound, sound, music four times, sound, sound set lives to 9
		// and grenades and airstrikes to 99.
		foreach (var b in "ssmmmmss") Send(b == 's' ? "SoundToggle_BTN" : "MusicToggle_BTN");
		Assert.Equal(new[] { "9", "99", "99" }, new[] { Text("lives"), Text("grenades"), Text("airstrikes") });
		// After the sequence, a 999 hit does not bring up the game-over screen.
		cc.HitPlayer(999, "soldier");
		Assert.False(Shown("gameover"));
	}

	[Fact]
	public void ALifeComesBackEachHalfHour()
	{
		// FirstInstall is set so the opening uses the saved lives rather than the starting grant.
		PlayerPrefs.SetInt("FirstInstall", 1);
		PlayerPrefs.SetInt("lives", 1);
		// last_live is a UTC file time. Worked case: 31 minutes is one half hour, so 1 life
		// becomes 2, and the remaining time to the next life, just under 29 minutes, shows as
		// 28:xx.
		PlayerPrefs.SetString("last_live", DateTime.UtcNow.AddMinutes(-31).ToFileTimeUtc().ToString());
		Open(fresh: false);
		Assert.Equal("2", Text("lives"));
		Assert.StartsWith("28:", Text("timer"));
	}

	[Fact]
	public void SeveralHalfHoursRefillUpToThreeLives()
	{
		PlayerPrefs.SetInt("FirstInstall", 1);
		PlayerPrefs.SetInt("lives", 0);
		// Worked case: 95 minutes is three half hours, so 0 lives would become 3, which is the
		// cap; the timer is empty and last_live is cleared.
		PlayerPrefs.SetString("last_live", DateTime.UtcNow.AddMinutes(-95).ToFileTimeUtc().ToString());
		Open(fresh: false);
		Assert.Equal("3", Text("lives"));
		Assert.Equal("", Text("timer") + PlayerPrefs.GetString("last_live"));
	}

	[Fact]
	public void RestartBuildsTheLevelAtTheSavedCheckpointQuitAndHeart()
	{
		PlayerPrefs.SetInt("FirstInstall", 1);
		PlayerPrefs.SetInt("CurrentCheckPoint", 1);
		// Checkpoints sit 12 units apart along x, so checkpoint 1 puts the camera at 12.
		Send("GameOver_BTN");
		Assert.Equal(12, Camera.main.transform.position.x);
		Send("ComingSoon_BTN");
		Assert.True(Shown("start"));
		Send("heart_click");
		Assert.True(Shown("RequestsPopup"));
		Send("GameQuit");
		Assert.True(Application.quitting);
	}

	[Fact]
	public void AnalyticsGoToThePluginOrToThePage()
	{
		Send("Start_BTN");
		Assert.Contains("GA event UI/Click/GameStart 1", output.ToString());
		Assert.Contains("GA screen GameStart #0", output.ToString());
		Open(browser: true);
		Send("Start_BTN");
		cc.HitPlayer(999, "soldier");
		var page = output.ToString();
		Assert.Contains("GameAPI({\"method\":\"ga.init\",\"ua\":\"UA-00000000-1\"", page);
		Assert.Contains("GameAPI({\"method\":\"ga.LogEvent\",\"category\":\"UI\",\"action\":\"Click\",\"label\":\"GameStart\",\"value\":\"1\"})", page);
		Assert.Contains("GameAPI({\"method\":\"ga.LogTiming\",\"category\":\"GameDuration\"", page);
		Assert.Contains("GameAPI({\"method\":\"ga.LogScreen\",\"title\":\"GameOver #0\"})", page);
	}
}

public class CheckpointTests : Play
{
	static float X => Camera.main.transform.position.x;

	[Fact]
	public void TheCameraHaltsBehindALiveTerroristThenUnlocksCheckpoints()
	{
		Send("Start_BTN");
		// DeltaAngle maps each tilt into -180..180, so tilts on both sides of level compare by
		// sign.
		var tilts = Enumerable.Range(0, 300).Select(i => { Frames(1); return Mathf.DeltaAngle(0, Camera.main.transform.localEulerAngles.x); }).ToArray();
		// With a live terrorist ahead, the camera stops near 9.04.
		Assert.Equal(9.04f, X, 2);
		Assert.True(tilts.Min() < -1.9f && tilts.Max() > 1.9f);
		var terrorist = Characters("terrorist").First();
		Tap(terrorist.CharacterRenderer.bounds.center);
		// After the kill, 100 frames carry the camera past checkpoint 1 at 12, which unlocks and
		// saves it.
		Frames(100);
		Assert.True(X > 12);
		Assert.Equal(1, PlayerPrefs.GetInt("LastCheckPoint"));
		Assert.Equal(1, PlayerPrefs.GetInt("CurrentCheckPoint"));
	}

	[Fact]
	public void PastTheLastCheckpointComingSoonShows()
	{
		// Checkpoint 3 at x 36 is past the last playable one.
		PlayerPrefs.SetInt("CurrentCheckPoint", 3);
		Open(fresh: false);
		Send("Start_BTN");
		Frames(1);
		Assert.True(Shown("comingsoon") && !cc.isPlaying);
		Assert.Equal(36, X);
	}

	[Fact]
	public void TravelGoesBetweenUnlockedCheckpointsOnly()
	{
		// LastCheckPoint 2 unlocks travel up to x 24.
		PlayerPrefs.SetInt("LastCheckPoint", 2);
		Open(fresh: false);
		Assert.True(Shown("next") && !Shown("back"));
		// At checkpoint 0 there is nothing behind, so the camera stays at 0.
		Send("PrevCheckPoint");
		Assert.Equal(0, X);
		Send("NextCheckPoint");
		Frames(5);
		Assert.Equal(12, X);
		Assert.True(Shown("back") && Shown("next"));
		// Two presses from 12 stop at 24, the last unlocked checkpoint, and save it as current.
		Send("NextCheckPoint");
		Send("NextCheckPoint");
		Frames(5);
		Assert.Equal(24, X);
		Assert.False(Shown("next"));
		Assert.Equal(2, PlayerPrefs.GetInt("CurrentCheckPoint"));
	}

	[Fact]
	public void CharactersComeIntoViewAndGoWhenLeftBehind()
	{
		// Before travel, the only characters are those at x 6 and 9.
		Assert.Equal(new[] { 6f, 9f }, Characters().Select(c => c.transform.position.x).OrderBy(x => x));
		PlayerPrefs.SetInt("LastCheckPoint", 2);
		Send("NextCheckPoint");
		Send("NextCheckPoint");
		Frames(10);
		var xs = Characters().Select(c => c.transform.position.x).ToArray();
		Assert.DoesNotContain(9f, xs);
		Assert.Contains(29f, xs);
	}
}

public class CharacterTests : Play
{
	[Fact]
	public void ATappedTerroristDiesAndIsCounted()
	{
		Send("Start_BTN");
		// Three hundred frames bring the camera to the terrorist.
		Frames(300);
		var terrorist = Characters("terrorist").First();
		Tap(terrorist.CharacterRenderer.bounds.center);
		Assert.True(terrorist.hp <= 0 && !terrorist.CharacterAnimator.enabled && !terrorist.WeaponAnimator.enabled);
		Assert.False(terrorist.CharacterRenderer.GetComponent<Rigidbody>().isKinematic);
		// The terrorist's fire has not lowered the health bar.
		Assert.Equal(1f, cc.live_bar.localScale.x);
		cc.HitPlayer(999, "soldier");
		// One shot and one kill give 100% accuracy.
		Assert.Equal(new[] { "1", "1", "100%" }, new[] { Text("gameover/shots"), Text("gameover/terrorists"), Text("gameover/accuracy") });
	}

	[Fact]
	public void KillingACitizenCostsHp()
	{
		var citizen = Characters("citizen").First();
		Send("Start_BTN");
		Tap(citizen.CharacterRenderer.bounds.center);
		Assert.True(citizen.hp <= 0);
		Assert.True(cc.live_bar.localScale.x < 1);
		Assert.True(cc.PlayerAudioBullets.GetComponents(typeof(AudioSource)).Cast<AudioSource>().Count(a => a.isPlaying) >= 2);
	}

	[Fact]
	public void CharactersAreDressedAndArmedByType()
	{
		var terrorist = Characters("terrorist").First();
		Assert.Contains(terrorist.CharacterRenderer.material.mainTexture, terrorist.textures_terrorist);
		// WeaponType_int is 1-based, so kind 1 selects the Pistol joint.
		var kind = (int)terrorist.CharacterAnimator.parameters["WeaponType_int"];
		var joints = new[] { "Pistol", "AssultRifle01", "AssultRifle02", "ShotGun", "SniperRifle", "Rifle", "SubMachineGun" };
		Assert.True(terrorist.transform.Find("model/weapon/Weapons_Root_jnt/" + joints[kind - 1] + "_jnt").gameObject.activeSelf);
		Assert.True(terrorist.weapon.activeSelf && (bool)terrorist.WeaponAnimator.parameters["Shoot_b"]);
		var citizen = Characters("citizen").First();
		Assert.Empty(citizen.CharacterAnimator.parameters);
		Assert.Equal("Walking", citizen.CharacterAnimator.state);
	}

	[Fact]
	public void ACitizenWalksToItsPatrolPointAndBack()
	{
		var citizen = Characters("citizen").First();
		// In 91 frames the citizen walks from 6 to its point near 9, and in the next 91 it walks
		// back.
		Frames(91);
		Assert.Equal(9, citizen.transform.position.x, 1);
		Frames(91);
		Assert.Equal(6, citizen.transform.position.x, 1);
	}

	[Fact]
	public void ALiveTerroristFacesTheCameraAndFiresHarmlessBullets()
	{
		Send("Start_BTN");
		Frames(150);
		var terrorist = Characters("terrorist").First();
		// A dot product above 0.99 means the terrorist faces within about 8 degrees of the camera.
		Assert.True(Vector3.Dot(terrorist.transform.forward, (Camera.main.transform.position - terrorist.transform.position).normalized) > 0.99f);
		var bullets = UnityEngine.Object.FindObjectsOfType(typeof(BulletHit)).Cast<BulletHit>().ToArray();
		Assert.NotEmpty(bullets);
		Assert.All(bullets, b => Assert.False(b.hitTest));
	}

	[Fact]
	public void HitsFromTerroristsAreThrottled()
	{
		// A fixed seed makes the throttled hits repeat the same way on every run.
		UnityEngine.Random.InitState(3);
		Open(fresh: false);
		var still = Camera.main.transform.rotation;
		// A hundred hits with no frames between them leave the bar full.
		for (int i = 0; i < 100; i++) cc.HitPlayer(1, "terrorist");
		Assert.Equal(1f, cc.live_bar.localScale.x);
		// One hit every ten frames does get through, and it lowers the bar without emptying it.
		for (int i = 0; i < 100; i++) {
			Frames(10);
			cc.HitPlayer(1.78f, "terrorist");
		}
		Assert.InRange(cc.live_bar.localScale.x, 0.01f, 0.9f);
		Frames(100);
		// After 100 frames with no hits, the camera's hit shake has returned to the starting
		// rotation.
		Assert.Equal(still, Camera.main.transform.rotation);
	}

	[Fact]
	public void AtZeroHpTheGameIsOverWithNoShotsAsZeroAccuracy()
	{
		Send("Start_BTN");
		// One 60 hit from a citizen is survived; a second reaches zero hp and ends the game.
		cc.HitPlayer(60, "citizen");
		Assert.False(Shown("gameover"));
		cc.HitPlayer(60, "citizen");
		Assert.True(Shown("gameover") && !cc.isPlaying && !cc.CameraMove);
		// With no shots fired, accuracy shows 0% rather than a division result.
		Assert.Equal(new[] { "0", "0", "0%" }, new[] { Text("gameover/shots"), Text("gameover/terrorists"), Text("gameover/accuracy") });
		// The bar ends at exactly 0, not below.
		Assert.Equal(0, cc.live_bar.localScale.x);
	}
}

public class SpecialTests : Play
{
	[Fact]
	public void AGrenadeKillsEveryAwakeCharacter()
	{
		// Outside a run, a grenade is not spent; the requests popup opens instead.
		Send("special_grenade_click");
		Assert.True(Shown("RequestsPopup"));
		Assert.Equal("1", Text("grenades"));
		Send("Start_BTN");
		Frames(200);
		Send("special_grenade_click");
		Assert.Equal("0", Text("grenades"));
		// Only awake characters are checked, since the grenade leaves sleeping ones alone.
		Assert.All(Characters().Where(c => c.isWaked), c => Assert.True(c.hp <= 0));
	}

	[Fact]
	public void AnAirstrikeKillsOnlyTheAwakeTerroristsOnceThePlanesAreGone()
	{
		Send("Start_BTN");
		Frames(200);
		Send("special_airplane_click");
		Assert.Equal("0", Text("airstrikes"));
		Assert.Contains(cc.PlayerAudioBullets.GetComponents(typeof(AudioSource)).Cast<AudioSource>(), a => a.isPlaying && a.clip.name == "flyby");
		// Right after the click, with the flyby sound playing, everyone is still alive.
		Assert.All(Characters(), c => Assert.True(c.hp > 0));
		// After 155 frames the planes have passed and the awake terrorists are dead.
		Frames(155);
		Assert.All(Characters("terrorist").Where(c => c.isWaked), c => Assert.True(c.hp <= 0));
		Assert.All(Characters("citizen").Concat(Characters("soldier")), c => Assert.True(c.hp > 0));
		// With no airstrikes left, the click opens the requests popup.
		Send("special_airplane_click");
		Assert.True(Shown("RequestsPopup"));
	}
}

public class PropTests : Play
{
	static Transform Find(string name) => GameObject.Find(name).transform;

	[Fact]
	public void TheVehicleDrivesOnlyInPlayAndDropsItsDeadRider()
	{
		var jeep = Find("jeep");
		Frames(10);
		// Out of play the jeep stays at 22; once a run starts it moves 0.22 in ten frames.
		Assert.Equal(22, jeep.position.x);
		PlayerPrefs.SetInt("LastCheckPoint", 1);
		Send("NextCheckPoint");
		Frames(5);
		Send("Start_BTN");
		Frames(10);
		Assert.Equal(22.22f, jeep.position.x, 2);
		var rider = Characters().Single(c => c.transform.parent == jeep);
		Tap(rider.CharacterRenderer.bounds.center);
		// The dead rider is detached from the jeep.
		Assert.Null(rider.transform.parent);
	}

	[Fact]
	public void APatrolWalksToItsPointAndBack()
	{
		var dog = Find("dog");
		var xs = Enumerable.Range(0, 600).Select(i => { Frames(1); return dog.position.x; }).ToArray();
		// Over 600 frames the dog reaches its point at 12, then turns back below 10.5.
		Assert.Equal(12, xs.Max(), 2);
		Assert.True(xs.Skip(Array.IndexOf(xs, xs.Max())).Min() < 10.5f);
	}

	[Fact]
	public void PlayerActionsFiresAtTheTappedPoint()
	{
		var point = new Vector3(3, 2, 0);
		var at = Camera.main.WorldToScreenPoint(point);
		// A click without Tap runs only one frame, so the bullet is still at the gun.
		Engine.Click(at.x, at.y);
		Frames(1);
		var bullet = GameObject.Find("bullet(Clone)").transform;
		var gun = Find("gun").position;
		Assert.Equal(gun, bullet.position);
		// The bullet aims at the tapped point offset 0.5 along z.
		Assert.True(Vector3.Dot(bullet.forward, (point + new Vector3(0, 0, 0.5f) - gun).normalized) > 0.999f);
	}

	[Fact]
	public void ATappedTargetDies()
	{
		var target = Find("target");
		Tap(target.position);
		// A destroyed Unity object compares as false.
		Assert.False(target.gameObject);
	}
}
