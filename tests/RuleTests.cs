/*
 * Checks the gate nodes of the Logic minigame, built by hand with node outside any scene, along
 * with small helpers. These are the SerializationInfo TryGetValue extension, list Clone, the image
 * cache, scene switching, the pointer-over-UI checks, and the fade and delay coroutines. The later
 * tests start a scene with Host and advance time with Engine.run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using HackmeGameUtils;
using Screens.Levels.Managers;
using UnityEngine;
using Xunit;

public class RuleTests : GameTest
{
	private static NodeLogicMinigame node(RuleLogicMinigameType type, params NodeLogicMinigame[] children)
	{
		// Each node sits on its own new GameObject. The node is appended to each child's parents,
		// so links run both ways and a change can travel from a leaf up through its parents.
		NodeLogicMinigame node = new GameObject("node").AddComponent<NodeLogicMinigame>();
		node.ruleType = type;
		node.parents = new List<NodeLogicMinigame>();
		node.childs = children.ToList();
		foreach (NodeLogicMinigame child in children)
		{
			child.parents.Add(node);
		}
		return node;
	}

	[Theory]
	[InlineData(RuleLogicMinigameType.AND, true, false, false)]
	[InlineData(RuleLogicMinigameType.AND, true, true, true)]
	[InlineData(RuleLogicMinigameType.OR, false, false, false)]
	[InlineData(RuleLogicMinigameType.OR, true, false, true)]
	[InlineData(RuleLogicMinigameType.NOT, false, false, true)]
	[InlineData(RuleLogicMinigameType.NOT, true, false, false)]
	[InlineData(RuleLogicMinigameType.SIMPLE, false, true, true)]
	public void GatesFollowTheirRule(RuleLogicMinigameType type, bool first, bool second, bool expected)
	{
		NodeLogicMinigame a = node(RuleLogicMinigameType.SIMPLE);
		NodeLogicMinigame b = node(RuleLogicMinigameType.SIMPLE);
		NodeLogicMinigame gate = node(type, a, b);
		a.IsEnabled = first;
		b.IsEnabled = second;
		// Only a is told to recalculate, while b's value is set directly and read by the gate. For
		// example, AND with true and false stays off, and NOT with false and false turns on.
		a.calculateChangesToRoot();
		Assert.Equal(expected, gate.IsEnabled);
	}

	[Fact]
	public void MinimumCountForWinTakesTheFewestLeavesAndNoneWhenAllOffWins()
	{
		NodeLogicMinigame[] leaves = Enumerable.Range(0, 3).Select(i => node(RuleLogicMinigameType.SIMPLE)).ToArray();
		NodeLogicMinigame root = node(RuleLogicMinigameType.OR, node(RuleLogicMinigameType.AND, leaves[0], leaves[1]), leaves[2]);
		// OR(AND(l0, l1), l2) is won with one leaf, l2, against two for the AND branch, so only
		// the third flag is set. The search leaves the root off afterwards.
		Assert.Equal(new[] { false, false, true }, NodeLogicMinigame.minimumCountForWin(leaves.ToList(), root));
		Assert.False(root.IsEnabled);

		NodeLogicMinigame[] pair = { node(RuleLogicMinigameType.SIMPLE), node(RuleLogicMinigameType.SIMPLE) };
		// NOT over two off leaves is already on, so no leaf is needed and null comes back.
		Assert.Null(NodeLogicMinigame.minimumCountForWin(pair.ToList(), node(RuleLogicMinigameType.NOT, pair[0], pair[1])));
		NodeLogicMinigame single = node(RuleLogicMinigameType.SIMPLE);
		// AND(single, NOT(single)) can never be on, and this gives null too.
		Assert.Null(NodeLogicMinigame.minimumCountForWin(new List<NodeLogicMinigame> { single }, node(RuleLogicMinigameType.AND, single, node(RuleLogicMinigameType.NOT, single))));
	}

	[Fact]
	public void SerializationInfoTryGetValueGivesDefaultOnAnyFailure()
	{
		SerializationInfo info = new SerializationInfo(typeof(object), new FormatterConverter());
		info.AddValue("count", 5);
		Assert.True(info.TryGetValue("count", out int count));
		Assert.Equal(5, count);
		Assert.False(info.TryGetValue("missing", out int missing));
		Assert.Equal(0, missing);
		// Asking for a DateTime where an int was stored fails like a missing name, giving false
		// and the type's default.
		Assert.False(info.TryGetValue("count", out DateTime date));
		Assert.Equal(default(DateTime), date);
	}

	[Fact]
	public void CloneCopiesEachItemIntoANewList()
	{
		IList<int[]> list = new List<int[]> { new[] { 1, 2 } };
		// Clone gives a new list whose items are new arrays with equal contents.
		IList<int[]> copy = list.Clone();
		Assert.NotSame(list, copy);
		Assert.NotSame(list[0], copy[0]);
		Assert.Equal(list[0], copy[0]);
	}

	[Fact]
	public void ImageCacherKeepsLoadedSpritesOnly()
	{
		Sprite sprite = ImageCacher.sharedManager.getImageByPath("Skins/skin4");
		Assert.Equal("skin4", sprite.name);
		// A second request returns the same Sprite instance from the cache, and a path with no
		// sprite gives null.
		Assert.Same(sprite, ImageCacher.sharedManager.getImageByPath("Skins/skin4"));
		Assert.Null(ImageCacher.sharedManager.getImageByPath("Skins/none"));
	}

	[Fact]
	public void SceneSwitchTurnsCamerasAndOptionallyRootsOff()
	{
		Host.start("Menu");
		Utils.changeActiveSceneToSceneWithName("Level");
		Assert.Equal("Level", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.True(find("Main Camera").activeSelf);
		// After the switch to Level, the first root of Menu is inactive. Passing true when
		// switching back turns every root of Level off, while Main Camera still finds an active
		// object.
		Assert.False(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Menu").GetRootGameObjects()[0].activeSelf);
		Utils.changeActiveSceneToSceneWithName("Menu", true);
		Assert.True(UnityEngine.SceneManagement.SceneManager.GetSceneByName("Level").GetRootGameObjects().All(root => !root.activeSelf));
		Assert.True(find("Main Camera").activeSelf);
	}

	[Fact]
	public void PointerOverUIFindsButtonsObjectsAndSpritesBelowThem()
	{
		Host.start("Level");
		execute("open Password");
		SpriteRenderer background = find("Background").GetComponent<SpriteRenderer>();
		// At (0, -120) the pointer is over a button, with the background sprite under UI. At (0,
		// 30) it is over a UI object that is not a button, and at (900, 900) it is over nothing. A
		// null sprite counts as under UI.
		Input.mousePosition = new Vector3(0f, -120f);
		Assert.True(Utils.isPointerOverUIButton());
		Assert.True(Utils.isSpriteOverUI(background));
		Input.mousePosition = new Vector3(0f, 30f);
		Assert.False(Utils.isPointerOverUIButton());
		Assert.True(Utils.isPointerOverUIObject());
		Input.mousePosition = new Vector3(900f, 900f);
		Assert.False(Utils.isPointerOverUIObject());
		Assert.False(Utils.isSpriteOverUI(background));
		Assert.True(Utils.isSpriteOverUI(null));
	}

	[Fact]
	public void FadeAndDelayedActionRunOverTime()
	{
		Host.start("Level");
		CanvasGroup group = find("House").AddComponent<CanvasGroup>();
		bool done = false;
		LevelManager.currentManager.StartCoroutine(Utils.changeActiveWithFadeCanvasGroup(group, 0.5f, false));
		LevelManager.currentManager.StartCoroutine(Utils.asyncActionWithDelay(0.5f, () => done = true));
		Engine.run(0.3f);
		// After 0.3 s of the 0.5 s fade-out, a linear fade would sit at 0.4, inside the asserted
		// range, and the 0.5 s delay has not run yet.
		Assert.InRange(group.alpha, 0.3f, 0.5f);
		Assert.False(done);
		Engine.run(0.3f);
		Assert.True(done);
		// By 0.6 s the fade has ended with the object inactive, and the delayed action has run.
		Assert.False(group.gameObject.activeSelf);
		group.gameObject.SetActive(true);
		// Passing true fades the reactivated group back in to full alpha.
		LevelManager.currentManager.StartCoroutine(Utils.changeActiveWithFadeCanvasGroup(group, 0.5f, true));
		Engine.run(0.6f);
		Assert.Equal(1f, group.alpha);
	}
}
