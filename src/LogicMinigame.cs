/*
 * Runs a logic-gate puzzle in which the player switches leaf nodes on until the root of a gate
 * tree turns on, with a cap on how many leaves may be on at once. setup walks the node hierarchy
 * once to collect all nodes, gates and leaves. Each resetGame rerolls the gate types until some
 * winning choice of leaves exists, sets the cap to that choice's size and refreshes the tree.
 * clickLeaf toggles a leaf, propagates the change to the root and ends the game as a win once the
 * root is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using HackmeGameUtils;
using UnityEngine.EventSystems;

public class LogicMinigame : Minigame
{
	public GameObject root;
	public GameObject lastCountLabel;
	private int currentCountSelected;

	List<NodeLogicMinigame> ruleNodes = new List<NodeLogicMinigame> ();
	List<NodeLogicMinigame> allNodes = new List<NodeLogicMinigame>();
	List<NodeLogicMinigame>	leafNodes = new List<NodeLogicMinigame> ();

	[HideInInspector]
	public List<bool> currentWinVariant;
	/// <summary>
	/// Holds the number of leaves the cheapest winning choice needs, which serves both as the cap
	/// on enabled leaves and as the target shown in the label.
	/// </summary>
	int minCountEnableForWin = 8;

	void Start()
	{
		setup ();
	}

	protected override void setup()
	{
		// Runs before base.setup, because base.setup calls resetGame when a house was stored
		// earlier, and resetGame needs the node lists filled.
		setupNode (root);
		if (this.minimumTime==0) {
			this.minimumTime = 15;
		}
        type = MinigameType.Logic;
        base.setup();
	}

	public override void resetGame(GameObject house)
	{
		base.resetGame (house);

        if (!isSetuped)
        {
            return;
        }

		foreach (var elem in this.allNodes) {
			elem.IsEnabled = false;
		}

		currentCountSelected = 0;
        this.resetLogicNodes ();
		this.updateLastCountLabel ();
		// Propagating from every leaf refreshes gates whose output is on while all their inputs
		// are off, such as a NOT gate.
		foreach (var elem in this.leafNodes) {
			elem.GetComponent<NodeLogicMinigame> ().calculateChangesToRoot ();
		}

        if (startMinigame!=null)
        {
            startMinigame(house, type);
        }
	}
	//выставить "выбрано"
	/// <summary>
	/// Click the leaf.
	/// </summary>
	public void clickLeaf()
	{
		if (isPaused)
		{
			return;
		}
		didPlayed = true;
		GameObject current = EventSystem.current.currentSelectedGameObject;
		NodeLogicMinigame node = current.GetComponent<NodeLogicMinigame> ();
		// Only switching a leaf on is capped: with a cap of 3 and three leaves on, a fourth is
		// refused, but any lit leaf can still be switched off.
		if (!node.IsEnabled) {
			if (currentCountSelected >= minCountEnableForWin) {
				return;
			}
		}
		node.IsEnabled = !node.IsEnabled;
		node.calculateChangesToRoot ();

		// The count is taken from the leaves again rather than adjusted by one, so it matches the
		// tree whichever way the toggle went.
		currentCountSelected = leafNodes.FindAll (obj => {
			return obj.IsEnabled;
		}).Count;
		this.updateLastCountLabel ();

		if (root.GetComponent<NodeLogicMinigame> ().IsEnabled) {
			this.endGame (true);
		}
	}

	/// <summary>
	/// Resets the logic nodes.
	/// </summary>
	private void resetLogicNodes()
	{
		//set rules  
		//минимальное число узлов нужных для выигрыша
		float realtimeSinceStartup = Time.realtimeSinceStartup;
		minCountEnableForWin = 0;
		// Each gate keeps its family, so AND and OR swap with each other and NOT and SIMPLE swap
		// with each other. minimumCountForWin returns null when no leaf choice wins or when the
		// root is on with no leaves, which leaves the cap at 0 and rolls again. Each roll
		// evaluates all 2^n leaf choices, for example 1024 for 10 leaves.
		while (minCountEnableForWin <= 0) {
			foreach (var node in ruleNodes) {
				int ruleIndex = UnityEngine.Random.Range (0, 2);
				if (node.ruleType == RuleLogicMinigameType.AND || node.ruleType == RuleLogicMinigameType.OR) {
					node.ruleType = ruleIndex == 0 ? RuleLogicMinigameType.AND : RuleLogicMinigameType.OR;
				} else {
					node.ruleType = ruleIndex == 0 ? RuleLogicMinigameType.NOT : RuleLogicMinigameType.SIMPLE;
				}
				node.updateTextToType ();
			}

			this.currentWinVariant = NodeLogicMinigame.minimumCountForWin (leafNodes, root.GetComponent<NodeLogicMinigame> ());
			if (currentWinVariant != null) {
				minCountEnableForWin = currentWinVariant.FindAll (res => {
					return res;
				}).Count;
			}
		}
		//print count nodes for win
		print("Time for minimum count: " + (Time.realtimeSinceStartup - realtimeSinceStartup).ToString("f6"));
	}

	/// <summary>
	/// Updates the last count label.
	/// </summary>
	private void updateLastCountLabel()
	{
		// Shows how many more leaves may still be switched on, so a cap of 4 with 1 selected gives
		// "x3".
		lastCountLabel.GetComponent<Text> ().text = "x" + (minCountEnableForWin - currentCountSelected).ToString();
	}
	/// <summary>
	/// Setups the node.
	/// </summary>
	/// <param name="nodeObject">Node object.</param>
	private void setupNode(GameObject nodeObject)
	{
		//check all child
		NodeLogicMinigame currentNode = nodeObject.GetComponent<NodeLogicMinigame> ();
		allNodes.Add (currentNode);
		// Only children whose name contains "node", in any letter case, join the tree, and each
		// one is linked to its parent in both directions before recursing.
		List<GameObject> childNodes = Utils.childrenGameObjects (nodeObject).FindAll (obj => obj.name.ToLower ().Contains ("node"));
		foreach (var elem in childNodes) {
			elem.GetComponent<NodeLogicMinigame> ().parents.Add (currentNode);
		}
		currentNode.childs = currentNode.childs ?? new List<NodeLogicMinigame> ();
		currentNode.childs.AddRange (childNodes.Select (obj => obj.GetComponent<NodeLogicMinigame> ()).ToList());
		// Gates are nodes with children other than the root, and nodes without children are the
		// leaves the player switches.
		if (nodeObject != root && currentNode.childs!=null && currentNode.childs.Count > 0) {
			this.ruleNodes.Add (currentNode);
		}
		if (currentNode.childs == null || currentNode.childs.Count == 0) {
			this.leafNodes.Add(currentNode);
		}
		foreach (var obj in childNodes) {
			setupNode (obj);
		}
	}
}
