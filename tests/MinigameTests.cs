/*
 * Plays the Password, Logic and Electric minigames from a freshly started Level scene. Tests drive
 * them with host commands (open, click, drag, key, send) and frame steps, then check labels,
 * components and the lines logged when a minigame is won, lost or skipped. Engine.step is given
 * one frame length and Engine.run a longer span, and 0.6 s is run after a win or loss before the
 * log is read. Upgrades are set on the current user's modification before the game opens, so the
 * opened game reflects them.
 */
using System.Linq;
using Common.Managers;
using Common.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class MinigameTests : GameTest
{
	public MinigameTests()
	{
		Host.start("Level");
	}

	private static Vector2 position(GameObject gameObject)
	{
		return gameObject.GetComponent<RectTransform>().anchoredPosition;
	}

	[Fact]
	public void PasswordTimerStartsFromInfectionAndHitsOnWallsWin()
	{
		execute("open Password");
		// 60% healthy x 30 s x coefficient 1, less the first tick.
		Assert.Equal("17", text("Password/time"));
		PasswordMinigame game = component<PasswordMinigame>("Password");
		// 2000 frames of 0.02 s cap the loop at 40 s of game time, and it ends sooner once every
		// wall is inactive.
		for (int frame = 0; frame < 2000 && game.walls.Any(w => w.activeSelf); frame++)
		{
			Engine.step(0.02f);
			float marker = position(game.redIndicator).x;
			// A click is sent only while isFinishAnimation is true and an active wall lies within
			// 15 units of the marker's x, so each submit is meant to land on a wall.
			if (game.isFinishAnimation() && game.walls.Any(w => w.activeSelf && System.Math.Abs(position(w).x - marker) < 15f))
			{
				execute("click submit");
			}
		}
		Engine.run(0.6f);
		Assert.Contains("[minigame] Tapper won", output.ToString());
		Assert.False(find("Password").activeSelf);
	}

	[Fact]
	public void PasswordMissPlaysLoseAndTimeRunningOutLoses()
	{
		execute("open Password");
		PasswordMinigame game = component<PasswordMinigame>("Password");
		// Every wall is moved to x 150, away from the marker, so the submit below misses.
		game.walls.ForEach(w => w.GetComponent<RectTransform>().anchoredPosition = new Vector2(150f, 0f));
		execute("click submit");
		Assert.True(component<Animator>("Password").GetBool("isLose"));
		Assert.True(game.walls.All(w => w.activeSelf));
		// The timer starts at 17 here, as in the first test, so 18 s of running outlasts it.
		Engine.run(18f);
		Assert.Contains("[minigame] Tapper lost", output.ToString());
	}

	[Fact]
	public void PasswordUpgradesHideWallsAndSlowTheMarker()
	{
		UserModification modification = UserManager.SharedManager.currentUser.modification;
		modification.firstMinigame.firewallsHidden.currentLevel = 1;
		modification.firstMinigame.speedPlayer.currentLevel = 2;
		execute("open Password");
		Assert.Equal(4, component<PasswordMinigame>("Password").walls.Count(w => w.activeSelf));
		// The third argument compares the two floats rounded to 3 decimal places.
		Assert.Equal(0.8f, component<Animator>("marker").speed, 3);
	}

	[Fact]
	public void LogicSolvedByTheWinningLeavesWins()
	{
		execute("open Logic");
		LogicMinigame game = component<LogicMinigame>("Logic");
		// currentWinVariant holds one flag per leaf, and the count label starts at the number of
		// flags that are set.
		int minimum = game.currentWinVariant.Count(on => on);
		Assert.Equal("x" + minimum, text("Logic/count"));
		for (int leaf = 0; leaf < 5; leaf++)
		{
			if (game.currentWinVariant[leaf])
			{
				// Flag indexes 0 to 4 map to leafNode1 to leafNode5.
				execute("click leafNode" + (leaf + 1));
			}
		}
		Assert.True(component<NodeLogicMinigame>("rootNode").IsEnabled);
		Engine.run(0.6f);
		Assert.Contains("[minigame] Logic won", output.ToString());
	}

	[Fact]
	public void LogicLeafPastTheMinimumCannotBeSwitchedOnButCanBeOff()
	{
		execute("open Logic");
		LogicMinigame game = component<LogicMinigame>("Logic");
		while (component<NodeLogicMinigame>("notNode").ruleType != RuleLogicMinigameType.NOT)
		{
			// resetGame builds a new puzzle, and it is repeated until notNode draws the NOT rule
			// that the rest of the test depends on.
			game.resetGame(find("House"));
		}
		// Leaf 3 under NOT keeps the root off, so no click below wins.
		int minimum = game.currentWinVariant.Count(on => on);
		// leafNode3 comes first, so it is always among the leaves clicked. For example, with a
		// minimum of 2, leafNode3 and leafNode1 are switched on and the label drops from x2 to x0;
		// leafNode2 then stays off, and switching leafNode3 off raises the label to x1.
		string[] leaves = { "leafNode3", "leafNode1", "leafNode2", "leafNode4", "leafNode5" };
		execute(leaves.Take(minimum).Select(l => "click " + l).ToArray());
		Assert.Equal("x0", text("Logic/count"));
		execute("click " + leaves[minimum]);
		Assert.False(component<NodeLogicMinigame>(leaves[minimum]).IsEnabled);
		execute("click leafNode3");
		Assert.False(component<NodeLogicMinigame>("leafNode3").IsEnabled);
		Assert.Equal("x1", text("Logic/count"));
	}

	[Fact]
	public void ElectricPlayerCollectsPointsByJoystickAndWins()
	{
		execute("open Electric");
		ElectricMinigame game = component<ElectricMinigame>("Electric");
		Assert.Equal("skin1", component<UnityEngine.UI.Image>("player").sprite.name);
		foreach (GameObject point in game.pointObjects)
		{
			// Each point gets up to 500 frames, or 10 s, and counts as collected once it is
			// inactive.
			for (int frame = 0; frame < 500 && point.activeSelf; frame++)
			{
				Vector2 toPoint = position(point) - position(game.player.gameObject);
				// The drag carries the unit vector from the player to the point, and the invariant
				// culture keeps a dot as the decimal separator whatever the machine's locale.
				execute("drag joystick " + (toPoint.x / toPoint.magnitude).ToString(System.Globalization.CultureInfo.InvariantCulture) + " " + (toPoint.y / toPoint.magnitude).ToString(System.Globalization.CultureInfo.InvariantCulture));
				Engine.step(0.02f);
			}
			Assert.False(point.activeSelf);
		}
		Engine.run(0.6f);
		Assert.Contains("[minigame] Electric won", output.ToString());
	}

	[Fact]
	public void ElectricWallPausesThePlayerForTwoTicksAndKeysMoveIt()
	{
		execute("open Electric", "key Vertical -1");
		ElectricMinigamePlayer player = component<ElectricMinigamePlayer>("player");
		// With Vertical held at -1 the player moves down until a wall sets pauseSeconds.
		for (int frame = 0; frame < 500 && player.pauseSeconds == 0; frame++)
		{
			Engine.step(0.02f);
		}
		Assert.Equal(2, player.pauseSeconds);
		Assert.True(position(player.gameObject).y < -4f);
		execute("key Vertical 0");
		// 2.05 s gives the two ticks of pause a small margin.
		Engine.run(2.05f);
		Assert.Equal(0, player.pauseSeconds);
	}

	[Fact]
	public void ElectricUpgradesHideWallsAndPointsAndSetTheSkin()
	{
		ThirdMinigameModification third = UserManager.SharedManager.currentUser.modification.thirdMinigame;
		third.wallsHidden.currentLevel = 1;
		third.firewallsHidden.currentLevel = 4;
		third.skinPlayer.selectedIdSkin = 2;
		// Skin id 2 shows as the sprite named skin3, just as the default id shows skin1.
		third.skinPlayer.updateSprite();
		execute("open Electric");
		ElectricMinigame game = component<ElectricMinigame>("Electric");
		Assert.Equal(3, game.enemyWalls.Count(w => w.activeSelf));
		Assert.Equal(2, game.pointObjects.Count(p => p.activeSelf));
		Assert.Equal("skin3", component<UnityEngine.UI.Image>("player").sprite.name);
	}

	[Fact]
	public void CloseBeforeAMoveSkipsAndAfterAMoveLoses()
	{
		// Closing before any move logs a skip, while closing after one leaf click counts as a
		// loss, which is logged once 0.6 s has run.
		execute("open Password", "click Password/close");
		Assert.Contains("[minigame] Tapper skipped", output.ToString());
		execute("open Logic", "click leafNode1", "click Logic/close");
		Engine.run(0.6f);
		Assert.Contains("[minigame] Logic lost", output.ToString());
	}

	[Fact]
	public void PauseStopsTheTimerAndContinueResumesIt()
	{
		execute("open Logic", "send Logic pauseMinigame");
		Engine.run(3f);
		// Three paused seconds leave the label at 17, the value it opened with.
		Assert.Equal("17", text("Logic/time"));
		execute("send Logic continueMinigame");
		Engine.run(1.5f);
		Assert.Equal("15", text("Logic/time"));
	}

	[Fact]
	public void ElectricFirstOpenedAtFullInfectionLosesWhenItsTimeIsOut()
	{
		// Unlike the clamped times in the next test, one second of running is expected to end
		// Electric here with a loss.
		Level.CurrentLevel.countInfected = 100;
		execute("open Electric");
		Engine.run(1f);
		Assert.Contains("[minigame] Electric lost", output.ToString());
	}

	[Fact]
	public void TimeIsClampedAndRaisedByCodes()
	{
		Level.CurrentLevel.countInfected = 95;
		execute("open Password");
		// 95% infected leaves 5% x 30 s = 1.5 s, yet the label must read 5, which relies on the
		// low clamp; 0% infected gives the full 30 s, less the first tick, so 29.
		Assert.Equal("5", text("Password/time"));
		// Each minigame is closed before the next one opens at a new infection level.
		execute("click Password/close");
		Level.CurrentLevel.countInfected = 0;
		execute("open Logic");
		Assert.Equal("29", text("Logic/time"));
		execute("click Logic/close");
		Level.CurrentLevel.countInfected = 50;
		Level.CurrentLevel.virus.codes.code1.currentLevel = 1;
		execute("open Electric");
		// 50% x 30 s x 1.2 = 18 s, less the first tick.
		Assert.Equal("17", text("Electric/time"));
	}
}
