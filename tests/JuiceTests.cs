/*
 * Tests the timed effects of Juice by starting the game to its menu on a fresh data folder,
 * queuing delays, moves and fades, and then typing "wait" lines that let game time run. Each test
 * checks state at two points: once partway through an effect and once after its duration has
 * passed. That split shows whether the effect both advances and ends, and what becomes of its
 * callbacks and registration.
 */
using UnityEngine;
using Xunit;

public class JuiceTests {

	/// <summary>
	/// A fresh data folder plus a three-second wait gets past the splash to the menu, so
	/// Juice.Instance exists when it is returned.
	/// </summary>
	static Juice StartMenu() {
		TestGame.NewData();
		TestGame.Start();
		TestGame.Type("wait 3");
		return Juice.Instance;
	}

	[Fact]
	public void DelayAndMoveToFinishAtTheTimeAsked() {
		Juice tJuice = StartMenu();
		Transform tTarget = new GameObject("Target").transform;
		// A value of -1 marks a callback that has not run; times are measured from tStart.
		float tStart = Time.time, tDelayAt = -1, tMoveAt = -1;
		tJuice.Delay(1f, () => tDelayAt = Time.time - tStart);
		tJuice.MoveTo(tTarget, 1f, new Vector3(3, 0, 0), false, null, () => tMoveAt = Time.time - tStart);
		TestGame.Type("wait 0.5");
		// Half of a one-second move from the origin to x = 3 puts the target near 1.5, and the
		// range allows for frame steps.
		Assert.InRange(tTarget.position.x, 1.3f, 1.7f);
		Assert.True(tJuice.ObjectRegistered(tTarget));
		TestGame.Type("wait 0.6");
		// The window of 0.99 to 1.04 seconds allows for the frame on which the one-second timers
		// are seen to expire.
		Assert.InRange(tDelayAt, 0.99f, 1.04f);
		Assert.InRange(tMoveAt, 0.99f, 1.04f);
		Assert.Equal(3f, tTarget.position.x);
		Assert.False(tJuice.ObjectRegistered(tTarget));
	}

	[Fact]
	public void DeregisterStopsTheTweenAndCallsBack() {
		Juice tJuice = StartMenu();
		CanvasGroup tGroup = new GameObject("Group").AddComponent<CanvasGroup>();
		bool tFadeDone = false, tCalledBack = false;
		tJuice.FadeGroup(tGroup, 1f, 0f, true, () => tFadeDone = true);
		TestGame.Type("wait 0.5");
		float tAlpha = tGroup.alpha;
		// Deregistering halfway must run this callback instead of the fade's own and must leave
		// alpha where it stopped.
		tJuice.DeregisterObject(tGroup, () => tCalledBack = true);
		TestGame.Type("wait 1");
		Assert.True(tCalledBack);
		Assert.False(tFadeDone);
		Assert.Equal(tAlpha, tGroup.alpha);
		// A one-second fade from the default alpha of 1 to 0, stopped at 0.5 seconds, should sit
		// near 0.5.
		Assert.InRange(tAlpha, 0.3f, 0.7f);
	}

	[Fact]
	public void DelaySkipsADestroyedOwner() {
		Juice tJuice = StartMenu();
		GameObject tOwner = new GameObject("Owner");
		bool tRan = false, tZeroRan = false;
		tJuice.Delay(0.5f, () => tRan = true, tOwner);
		// A zero delay must not run at once (see the next assert) but on a later update.
		tJuice.Delay(0f, () => tZeroRan = true);
		Assert.False(tZeroRan);
		// The owner is destroyed before its 0.5-second delay elapses, so that callback must be
		// skipped.
		Object.Destroy(tOwner);
		TestGame.Type("wait 1");
		Assert.False(tRan);
		Assert.True(tZeroRan);
	}
}
