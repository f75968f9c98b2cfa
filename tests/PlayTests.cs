/*
 * Gameplay tests that reach the play state either by clicking through the menus or with
 * Launch.Play, then drive, tap, crash or pause and check game state, HUD text, saved data and the
 * lines gathered in Launch.Printed. The static properties re-find the car and traffic manager on
 * every read, so they still point at live objects after a restart creates new ones. Spawned lists
 * the traffic manager's current children, which the tests tell apart by the name prefixes Traffic
 * and Gift. TrafficLane and GiftLane turn those children into an x value for the Drive calls that
 * take one, and the third Drive argument is a callback the tests use either to record a sample or
 * as a stop condition.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PlayTests {

	static GameObject Car {
		get { return Launch.Find ("Car"); }
	}

	static float Velocity {
		get { return Car.GetComponent<Rigidbody> ().velocity.x; }
	}

	static Transform Traffic {
		get { return Launch.Find ("Follow/TrafficManager").transform; }
	}

	/// <summary>
	/// Children are read by index when enumerated, so each pass sees only the objects present at
	/// that moment.
	/// </summary>
	static IEnumerable<Transform> Spawned {
		get { return Enumerable.Range (0, Traffic.childCount).Select (Traffic.GetChild); }
	}

	// The lane of the first traffic car ahead, else the free gap.
	static float TrafficLane () {
		// The 0.5 margin skips a car level with the player, and the pick follows child order, not
		// distance.
		Transform ahead = Spawned.FirstOrDefault (t => t.name.StartsWith ("Traffic") && t.position.y > Car.transform.position.y + 0.5f);
		return ahead != null ? ahead.position.x : -0.8f;
	}

	// The lane of the first gift ahead with no traffic in its lane up to it, else the free gap.
	static float GiftLane () {
		float y = Car.transform.position.y;
		// A gift is rejected when a traffic car lies within 0.1 of its x, between one unit behind
		// the player and one unit past the gift; with the player at y 10 and a gift at x 0.4, y
		// 18, a car at x 0.42, y 12 rules it out, while one at y 19.5 does not.
		Transform gift = Spawned.FirstOrDefault (g => g.name.StartsWith ("Gift") && g.position.y > y && !Spawned.Any (t => t.name.StartsWith ("Traffic")
			&& System.Math.Abs (t.position.x - g.position.x) < 0.1f && t.position.y > y - 1 && t.position.y < g.position.y + 1));
		return gift != null ? gift.position.x : -0.8f;
	}

	[Fact]
	public void CountdownStartsPlayAndTheTimeCounts () {
		Launch.Fresh (() => {
			Launch.Run ("wait 6", "click MenuManager/MainMenu ButtonEventPlay", "wait 1", "click MenuManager/SelectionMenu ButtonEventSelect", "wait 0.5", "click MenuManager/SelectionMenu ButtonEventSelect");
			Launch.Until (() => Launch.Shown ("MenuManager/HUDMenu"));
			Assert.Equal ("3", Launch.Get<Text> ("MenuManager/HUDMenu/CountDown").text);
			Transform hint = Launch.Find ("MenuManager/HUDMenu/PlayDirection").transform;
			float low = 1, high = 1;
			// Both bounds start at 1 and widen with each scale sample, so the check passes once
			// the hint pulses by more than 0.2 within 2 s; samples of 0.9 and 1.15 give a span of
			// 0.25.
			Launch.Until (() => (high = System.Math.Max (high, hint.localScale.x)) - (low = System.Math.Min (low, hint.localScale.x)) > 0.2f, 2);
			Launch.Until (() => Launch.Get<Text> ("MenuManager/HUDMenu/CountDown").text == "GO !", 2);
			// GO ! shows while the state is still Initialize, and Play must follow within 0.6 s.
			Assert.Equal (GameManager.GameState.Initialize, Launch.State);
			Launch.Until (() => Launch.State == GameManager.GameState.Play, 0.6f);
			// Exactly four timer ticks must have been printed by the time Play begins.
			Assert.Equal (4, Launch.Printed.Split ('\n').Count (line => line.StartsWith ("[audio] play once timer")));
			Assert.Contains ("[audio] play gamePlay looping", Launch.Printed);
			Assert.Contains ("[ads] admob banner test-banner shown", Launch.Printed);
			Launch.Drive (3);
			// After 3 s of driving the timer reads 00:03 with the hint hidden; 12.1 s later the
			// hint is back, showing one of the encouraging texts.
			Assert.Equal ("00:03", Launch.Get<Text> ("MenuManager/HUDMenu/TopPanel/Time").text);
			Assert.False (Launch.Shown ("MenuManager/HUDMenu/PlayDirection"));
			Launch.Drive (12.1f);
			Assert.True (Launch.Shown ("MenuManager/HUDMenu/PlayDirection"));
			Assert.Contains (Launch.Get<Text> ("MenuManager/HUDMenu/PlayDirection").text, CentralConstants.ENCOURAGING_TEXTS);
		});
	}

	[Fact]
	public void DriftGrowsAndOnlyTapsBelowTheTopQuarterFlipIt () {
		Launch.Fresh (() => {
			Launch.Play ();
			Launch.Run ("wait 0.5");
			float drift = Velocity;
			// Half a second in, sideways speed is near 1.5 while forward speed is exactly 6, and
			// body and shadow tilt by the negated drift times ten.
			Assert.InRange (drift, 1.4f, 1.6f);
			Assert.Equal (6, Car.GetComponent<Rigidbody> ().velocity.y);
			Assert.Equal (-drift * 10, Launch.Find ("Car/Body").transform.localRotation.eulerAngles.z, 3);
			Assert.Equal (-drift * 10, Launch.Find ("Car/Shadow").transform.localRotation.eulerAngles.z, 3);
			// Only the tap height differs: the tap at y 1450 must raise the x velocity and the one
			// at y 1430 must lower it again.
			Launch.Run ("tap 540 1450", "wait 0.2");
			Assert.True (Velocity > drift);
			drift = Velocity;
			Launch.Run ("tap 540 1430", "wait 0.2");
			Assert.True (Velocity < drift);
			// The score counts whole seconds: still 0 here, 1 after another second of Drive.
			Assert.Equal (0, Launch.Data.userCurrentScore);
			Launch.Drive (1);
			Assert.Equal (1, Launch.Data.userCurrentScore);
			Assert.Equal ("car0", Launch.Get<SpriteRenderer> ("Car/Body").sprite.name);
			Assert.Equal ("shadow0", Launch.Get<SpriteRenderer> ("Car/Shadow").sprite.name);
			Assert.Equal (0.32f, Car.GetComponent<BoxCollider> ().size.x, 3);
		});
	}

	[Fact]
	public void RoadPatchesMoveAheadOneAfterAnotherDressedForTheTrack () {
		Launch.Fresh (() => {
			Launch.Run ("wait 6");
			// Unlocking and selecting environment 1 in Launch.Data before Play makes this run use
			// the snow track.
			Launch.Data.UnlockedEnvironments [1] = true;
			Launch.Data.SelectedEnvironment = 1;
			Launch.Play ();
			GameObject[] patches = Object.FindObjectOfType<EnvController> ().roadPatches;
			Assert.All (patches, patch => Assert.Equal ("snowRoad", patch.GetComponent<SpriteRenderer> ().sprite.name));
			Assert.All (patches, patch => Assert.StartsWith ("snowProps", patch.transform.GetChild (0).name));
			Assert.True (Launch.Shown ("Particles/SnowParticles") && !Launch.Shown ("Particles/SandParticles"));
			Launch.Drive (0.9f);
			// Follow stays two units above the car.
			Assert.Equal (Car.transform.position.y + 2, Launch.Find ("Follow").transform.position.y, 3);
			Assert.Equal (0, patches [0].transform.position.y);
			Launch.Drive (0.2f);
			// Patches are 10.24 apart, and a patch left behind jumps ahead by three spacings:
			// patch 0 goes from 0 to 30.72 here, and later patch 1 from 10.24 to 40.96.
			Assert.Equal (new[] { 30.72f, 10.24f, 20.48f }, patches.Select (patch => (float) System.Math.Round (patch.transform.position.y, 2)));
			Launch.Drive (1.6f);
			Assert.Equal (new[] { 30.72f, 40.96f, 20.48f }, patches.Select (patch => (float) System.Math.Round (patch.transform.position.y, 2)));
			ParticleSystem snow = Launch.Get<ParticleSystem> ("Particles/SnowParticles");
			List<bool> emission = new List<bool> ();
			// Each sample records whether snow emits; emission must start off, turn on at some
			// point and go off again after that.
			Launch.Drive (40, null, () => {
				emission.Add (snow.enableEmission);
				return false;
			});
			Assert.False (emission [0]);
			Assert.Contains (true, emission);
			Assert.Contains (false, emission.SkipWhile (on => !on));
			// One on/off cycle, also after the crash: each change holds for at least 5 s.
			Launch.Drive (90, () => 5, () => {
				emission.Add (snow.enableEmission);
				return false;
			});
			// changes holds the sample indices where emission differs from the sample before it.
			int[] changes = Enumerable.Range (1, emission.Count - 1).Where (i => emission [i] != emission [i - 1]).ToArray ();
			Assert.All (changes.Zip (changes.Skip (1)), pair => Assert.True (pair.Second - pair.First > 290));
		});
	}

	[Fact]
	public void TrafficComesSoonerAndInPairsMatchesSpeedAndLeavesBehind () {
		Launch.Fresh (() => {
			Launch.Play ();
			HashSet<Transform> seen = new HashSet<Transform> ();
			List<int> spawnFrames = new List<int> ();
			int frame = 0, pairs = 0;
			bool removed = false;
			Launch.Drive (60, null, () => {
				// HashSet.Add returns true only for a new child, so this both records and returns
				// the children that appeared since the last sample.
				List<Transform> added = Spawned.Where (seen.Add).ToList ();
				// A destroyed Unity object compares equal to null, so this flags any spawned
				// object that was removed.
				removed |= seen.Any (t => t == null);
				// Two or more new children in one sample count as a pair.
				pairs += added.Count > 1 ? 1 : 0;
				if (added.Count > 0)
					spawnFrames.Add (frame);
				frame++;
				return false;
			});
			Assert.Equal (GameManager.GameState.Play, Launch.State);
			// The first spawn must come between samples 55 and 65, and the last two spawns less
			// than 180 samples apart.
			Assert.InRange (spawnFrames [0], 55, 65);
			Assert.True (pairs > 0 && removed);
			Assert.Contains (seen, t => t.name.StartsWith ("Gift"));
			Assert.True (spawnFrames [spawnFrames.Count - 1] - spawnFrames [spawnFrames.Count - 2] < 180);
			// Reversed child order makes cars[0] the latest traffic car; the one before it is put
			// a unit behind and half a unit slower, and after one frame it must match the leader's
			// speed.
			TrafficCarScript[] cars = Spawned.Where (t => t.name.StartsWith ("Traffic")).Select (t => t.GetComponent<TrafficCarScript> ()).Reverse ().ToArray ();
			cars [1].transform.position = cars [0].transform.position - new Vector3 (0, 1);
			cars [1].speed = cars [0].speed - 0.5f;
			Host.Frame ();
			Assert.Equal (cars [0].speed, cars [1].speed);
		});
	}

	[Fact]
	public void NoLaneTwiceRunning () {
		Launch.Fresh (() => {
			Launch.Play ();
			// Forty direct spawns must give exactly 40 children across 4 distinct lanes, with no
			// lane repeated by consecutive spawns.
			for (int i = 0; i < 40; i++)
				Launch.Run ("click Follow/TrafficManager SpawnTrafficCar");
			float[] lanes = Spawned.Select (t => t.localPosition.x).ToArray ();
			Assert.Equal (40, lanes.Length);
			Assert.Equal (4, lanes.Distinct ().Count ());
			for (int i = 1; i < lanes.Length; i++)
				Assert.NotEqual (lanes [i - 1], lanes [i]);
		});
	}

	[Fact]
	public void GiftCollectedShowsOnTheHudAndAddsTwentyFiveAtGameOver () {
		Launch.Fresh (() => {
			Launch.Play ();
			// The drive stops as soon as one gift is taken, and that single gift shows as 25 coins
			// on the HUD.
			Launch.Drive (90, GiftLane, () => Launch.Data.giftsColletced > 0);
			Assert.Equal (1, Launch.Data.giftsColletced);
			Assert.Equal ("25", Launch.Get<Text> ("MenuManager/HUDMenu/TopPanel/Coins").text);
			Assert.Contains ("[audio] play once giftCollected", Launch.Printed);
			Launch.Run ("wait 0.02");
			// 0.02 s later no gift may remain at or below the car within 0.3 of its x.
			Assert.DoesNotContain (Spawned, t => t.position.y < Car.transform.position.y + 0.5f && t.name.StartsWith ("Gift") && System.Math.Abs (t.position.x - Car.transform.position.x) < 0.3f);
			int score = 0;
			Launch.Until (() => {
				// The score is only copied while in Play, so the last in-play value survives the
				// switch to Over.
				score = Launch.State == GameManager.GameState.Play ? Launch.Data.userCurrentScore : score;
				return Launch.State == GameManager.GameState.Over;
			});
			// One collected gift adds 25 coins on top of the run's score.
			Assert.Equal (score + 25, Launch.Data.UserTotalCoins);
		});
	}

	[Fact]
	public void CrashIntoAWallEndsTheGameOnceAndSavesTheTotals () {
		Launch.Fresh (() => {
			Launch.Play ();
			Launch.Drive (3);
			int score = 0;
			Launch.Until (() => {
				score = Launch.State == GameManager.GameState.Play ? Launch.Data.userCurrentScore : score;
				return Launch.State == GameManager.GameState.Over;
			});
			// The crash is expected on the right side, past x 1.4, with an explosion child and the
			// body tinted to red 0.6.
			Assert.True (Car.transform.position.x > 1.4f);
			Assert.NotNull (Car.transform.FindChild ("Explosion(Clone)"));
			Assert.Equal (0.6f, Launch.Get<SpriteRenderer> ("Car/Body").color.r);
			Assert.Contains ("Posting to Leaderboard: " + score, Launch.Printed);
			Assert.Contains ("[ads] admob banner test-banner hidden", Launch.Printed.Substring (Launch.Printed.LastIndexOf ("[ads] admob banner test-banner shown")));
			// After the first game over, total coins, high score and the score posted to the
			// leaderboard are all equal, and the counter is 1.
			Assert.True (score == Launch.Data.UserTotalCoins && score == Launch.Data.UserHighestScore && Launch.Data.GameOverCounter == 1);
			Assert.Contains ("\"GameOverCounter\":1", Launch.SavedFile);
			Launch.Run ("wait 0.5");
			// Traffic is cleared 0.5 s after the crash, while the game over menu appears only 0.2
			// s later.
			Assert.Equal (0, Traffic.childCount);
			Assert.False (Launch.Shown ("MenuManager/GameOverMenu"));
			Launch.Run ("wait 0.2");
			// Time is built as "00:0" plus the score, so a score of 4 must read "00:04"; this
			// holds only for scores below 10.
			Assert.Equal ("00:0" + score, Launch.Get<Text> ("MenuManager/GameOverMenu/GameOverPanel/Time").text);
			Assert.Equal ("0", Launch.Get<Text> ("MenuManager/GameOverMenu/GameOverPanel/Coins").text);
			// The revive countdown starts at 10, reads 1 after 9.5 s and the button is gone 0.6 s
			// after that.
			Assert.Equal ("10", Launch.Get<Text> ("MenuManager/GameOverMenu/GameOverPanel/ReviveButton/ReviveCountDown-Text").text);
			Launch.Run ("wait 9.5");
			Assert.Equal ("1", Launch.Get<Text> ("MenuManager/GameOverMenu/GameOverPanel/ReviveButton/ReviveCountDown-Text").text);
			Launch.Run ("wait 0.6");
			Assert.False (Launch.Shown ("MenuManager/GameOverMenu/GameOverPanel/ReviveButton"));
			// A second wall collision after game over must not raise the counter or play the
			// explosion again.
			Car.SendMessage ("OnCollisionEnter", new Collision (Launch.Find ("Follow/Right")));
			Assert.Equal (1, Launch.Data.GameOverCounter);
			Assert.Single (Launch.Printed.Split ('\n'), line => line.Contains ("carExplosion"));
		});
	}

	[Fact]
	public void CrashIntoTrafficEndsTheGame () {
		Launch.Fresh (() => {
			Launch.Play ();
			Launch.Drive (60, TrafficLane, () => Launch.State == GameManager.GameState.Over);
			Assert.Equal (GameManager.GameState.Over, Launch.State);
			// A traffic crash happens inside the road, within 1.3 of the centre, unlike the wall
			// crash.
			Assert.InRange (Car.transform.position.x, -1.3f, 1.3f);
			Assert.Equal (1, Launch.Data.GameOverCounter);
		});
	}

	[Fact]
	public void InterstitialOnEveryThirdGameOverAndNeverWithAdsRemoved () {
		Launch.Fresh (() => {
			Launch.Run ("wait 6");
			// Starting at 1, the first crash makes 2 with no interstitial and the second makes 3,
			// which shows one; with ads removed, 5 becomes 6 and still shows none.
			Launch.Data.GameOverCounter = 1;
			Launch.Play ();
			Launch.Crash ();
			Assert.DoesNotContain ("admob interstitial", Launch.Printed);
			Launch.Run ("click MenuManager/GameOverMenu ButtonEventRestart");
			Launch.Until (() => Launch.State == GameManager.GameState.Play);
			Launch.Crash ();
			Assert.Contains ("[ads] admob interstitial test-interstitial shown", Launch.Printed);
			Launch.Data.AdsRemoved = true;
			Launch.Data.GameOverCounter = 5;
			string removed = Launch.Run ("click MenuManager/GameOverMenu ButtonEventRestart");
			Launch.Until (() => Launch.State == GameManager.GameState.Play);
			Launch.Crash ();
			Assert.Equal (6, Launch.Data.GameOverCounter);
			// Only output after the last restart click is searched, so ad lines printed earlier do
			// not count.
			Assert.DoesNotContain ("[ads] admob", Launch.Printed.Substring (Launch.Printed.LastIndexOf (removed)));
		});
	}

	[Fact]
	public void ReviveThroughTheRewardedAdBringsTheCarBack () {
		Launch.Fresh (() => {
			Launch.Play ();
			Launch.Crash ();
			Assert.True (Launch.Shown ("MenuManager/GameOverMenu/GameOverPanel/ReviveButton"));
			string watched = Launch.Run ("click MenuManager/GameOverMenu ButtonEventRevive", "wait 0.35");
			Assert.Contains ("[ads] unity ads rewardedVideo shown and watched to the end", watched);
			Assert.False (Launch.Shown ("MenuManager/GameOverMenu"));
			Assert.Equal (GameManager.GameState.Revive, Launch.State);
			// Revive puts the car at x -0.85 with its tint reset to 1, hides the body for the
			// first 0.2 s, and returns to Play within 1.2 s.
			Assert.Equal (-0.85f, Car.transform.position.x);
			Assert.Equal (1, Launch.Get<SpriteRenderer> ("Car/Body").color.r);
			Assert.False (Launch.Find ("Car/Body").activeSelf);
			Launch.Run ("wait 0.2");
			Assert.True (Launch.Find ("Car/Body").activeSelf);
			Launch.Until (() => Launch.State == GameManager.GameState.Play, 1.2f);
			Launch.Drive (2);
			Assert.Equal (GameManager.GameState.Play, Launch.State);
		});
	}

	[Fact]
	public void PauseStopsCarAndTrafficOnlyInPlayAndResumeCountsDown () {
		Launch.Fresh (() => {
			Launch.Run ("wait 6", "click MenuManager/MainMenu ButtonEventPlay", "wait 1", "click MenuManager/SelectionMenu ButtonEventSelect", "wait 0.5", "click MenuManager/SelectionMenu ButtonEventSelect");
			Launch.Until (() => Launch.Shown ("MenuManager/HUDMenu"));
			// Pausing during the countdown shows no pause menu.
			Launch.Run ("click MenuManager/HUDMenu buttonEventPause");
			Assert.False (Launch.Shown ("MenuManager/PauseMenu"));
			Launch.Until (() => Launch.State == GameManager.GameState.Play);
			Launch.Drive (1.5f);
			Launch.Run ("click MenuManager/HUDMenu buttonEventPause", "wait 0.5");
			Assert.True (Launch.Shown ("MenuManager/PauseMenu"));
			Assert.Equal (GameManager.GameState.Pause, Launch.State);
			// Car and first traffic child must not move during a second of pause.
			Vector3 car = Car.transform.position, traffic = Traffic.GetChild (0).localPosition;
			Launch.Run ("wait 1");
			Assert.Equal (car, Car.transform.position);
			Assert.Equal (traffic, Traffic.GetChild (0).localPosition);
			// Resume hides the menu but keeps the Pause state while the countdown runs, and Play
			// must follow within 2.1 s.
			Launch.Run ("click MenuManager/PauseMenu ButtonEventResume", "wait 0.4");
			Assert.False (Launch.Shown ("MenuManager/PauseMenu"));
			Assert.True (Launch.Shown ("MenuManager/HUDMenu/CountDown"));
			Assert.Equal (GameManager.GameState.Pause, Launch.State);
			Launch.Until (() => Launch.State == GameManager.GameState.Play, 2.1f);
		});
	}

	[Fact]
	public void PauseRestartStartsANewRunAndHomeGoesToTheMainMenu () {
		Launch.Fresh (() => {
			Launch.Play ();
			Launch.Drive (1);
			GameManager first = Object.FindObjectOfType<GameManager> ();
			Launch.Run ("click MenuManager/HUDMenu buttonEventPause", "wait 0.5", "click MenuManager/PauseMenu ButtonEventRestart");
			Assert.True (Launch.Shown ("MenuManager/LoadingMenu") && !Launch.Shown ("MenuManager/PauseMenu"));
			Launch.Until (() => Launch.State == GameManager.GameState.Play);
			// A destroyed Unity object compares equal to null, so this shows the restart replaced
			// the first GameManager.
			Assert.True (first == null);
			Launch.Drive (1);
			string home = Launch.Run ("click MenuManager/HUDMenu buttonEventPause", "wait 0.5", "click MenuManager/PauseMenu ButtonEventHome");
			Assert.True (Launch.Shown ("MenuManager/MainMenu") && !Launch.Shown ("MenuManager/HUDMenu") && !Launch.Shown ("MenuManager/PauseMenu"));
			Assert.Contains ("[audio] play mainMenu looping", home);
			Assert.Equal (GameManager.GameState.Initialize, Launch.State);
		});
	}

	[Fact]
	public void GameOverRestartStartsANewRunAndHomeGoesToTheMainMenu () {
		Launch.Fresh (() => {
			Launch.Play ();
			Launch.Crash ();
			Launch.Run ("click MenuManager/GameOverMenu ButtonEventRestart");
			Assert.True (Launch.Shown ("MenuManager/LoadingMenu") && !Launch.Shown ("MenuManager/GameOverMenu"));
			Launch.Until (() => Launch.State == GameManager.GameState.Play);
			Launch.Crash ();
			string home = Launch.Run ("click MenuManager/GameOverMenu ButtonEventHome");
			Assert.True (Launch.Shown ("MenuManager/MainMenu") && !Launch.Shown ("MenuManager/HUDMenu") && !Launch.Shown ("MenuManager/GameOverMenu"));
			Assert.Contains ("[audio] play mainMenu looping", home);
			// Each of the two crashes counts once, and Home leaves the counter at 2.
			Assert.Equal (2, Launch.Data.GameOverCounter);
		});
	}
}
