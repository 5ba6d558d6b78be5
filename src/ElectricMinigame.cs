/*
 * Runs a minigame in which the player piece moves over a field of point objects and enemy walls.
 * setup wires the player's trigger, collision and touch events to this class. resetGame puts the
 * player at a random start point and hides a share of walls and points set by the user's upgrades.
 * Touching an enemy wall sets a two-second pause that decreaseTime counts down, and the game is
 * won once no point object is active.
 */
using System.Collections.Generic;
using Common.Managers;
using UnityEngine;
using UnityEngine.UI;

public class ElectricMinigame : Minigame
{
	public ElectricMinigamePlayer player;

	public List<GameObject> pointObjects;

	public List<GameObject> enemyWalls;

	public List<RectTransform> beginPoints;

	private void Start()
	{
		this.setup();
	}

	protected override void setup()
	{
		base.setup();
		this.player.gameObject.GetComponent<Image>().sprite = UserManager.SharedManager.currentUser.modification.thirdMinigame.skinPlayer.image;
		this.type = MinigameType.Electric;
		// A zero minimumTime means none was set, so 15 is used.
		if (this.minimumTime == 0)
		{
			this.minimumTime = 15;
		}
		this.player.onTriggerEnter += this.onPlayerTriggerEnter;
		this.player.onCollisionEnter += this.onPlayerCollisionEnter;
		this.player.onTouch += this.onTouch;
	}

	private void OnDisable()
	{
		// Level interactions are re-enabled whenever the minigame is disabled, if a level manager
		// exists.
		if (Screens.Levels.Managers.LevelManager.currentManager != null)
		{
			Screens.Levels.Managers.LevelManager.currentManager.disableAllInteractions = false;
		}
		this.player.VirtualJoystick.OnPointerUp(null);
	}

	public override void resetGame(GameObject house)
	{
		base.resetGame(house);
		Vector2 anchoredPosition = this.beginPoints[Random.Range(0, this.beginPoints.Count)].anchoredPosition;
		this.player.gameObject.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
		foreach (GameObject point in this.pointObjects)
		{
			point.SetActive(true);
		}
		foreach (GameObject wall in this.enemyWalls)
		{
			wall.SetActive(true);
		}
		// The hidden count truncates: a share of 0.3 with 7 walls gives (int)2.1 = 2. Active walls
		// are found again on each pass, so no wall is hidden twice; they are found by
		// activeInHierarchy, so under an inactive parent none count and nothing is hidden.
		int countHiddenWalls = (int)(UserManager.SharedManager.currentUser.modification.thirdMinigame.wallsHidden.procentHidden * this.enemyWalls.Count);
		for (int i = 0; i < countHiddenWalls; i++)
		{
			List<GameObject> activeWalls = this.enemyWalls.FindAll((GameObject obj) => obj.activeInHierarchy);
			if (activeWalls.Count == 0)
			{
				break;
			}
			activeWalls[Random.Range(0, activeWalls.Count)].SetActive(false);
		}
		int countHiddenPoints = (int)(UserManager.SharedManager.currentUser.modification.thirdMinigame.firewallsHidden.procentHidden * this.pointObjects.Count);
		for (int j = 0; j < countHiddenPoints; j++)
		{
			List<GameObject> activePoints = this.pointObjects.FindAll((GameObject obj) => obj.activeInHierarchy);
			if (activePoints.Count == 0)
			{
				break;
			}
			activePoints[Random.Range(0, activePoints.Count)].SetActive(false);
		}
	}

	protected override void decreaseTime()
	{
		base.decreaseTime();
		if (this.player.pauseSeconds > 0)
		{
			this.player.pauseSeconds--;
		}
	}

	private void onPlayerCollisionEnter(GameObject obj)
	{
		// Only enemy-wall hits while maximumTime is positive set the pause, which decreaseTime
		// lowers by one per tick.
		if (this.enemyWalls.Contains(obj) && this.maximumTime > 0)
		{
			this.player.pauseSeconds = 2;
		}
	}

	private void onTouch()
	{
		this.didPlayed = true;
	}

	private void onPlayerTriggerEnter(GameObject obj)
	{
		if (this.pointObjects.Contains(obj))
		{
			obj.SetActive(false);
		}
		// Runs after every trigger, even from non-point objects, and wins as soon as no point
		// object is active.
		if (!this.pointObjects.Exists((GameObject x) => x.activeSelf == true))
		{
			this.endGame(true, false);
		}
	}

	public override void pauseMinigame()
	{
		base.pauseMinigame();
		this.player.isPaused = base.isPaused;
	}

	public override void continueMinigame()
	{
		base.continueMinigame();
		this.player.isPaused = base.isPaused;
	}
}
