/*
 * Represents one node of the logic puzzle tree: either a leaf the player switches, or a gate whose
 * on state is computed from its children by its rule. Setting IsEnabled recolors the node's image,
 * text and line children, and calculateChangesToRoot pushes a change up through every ancestor.
 * Visual updates requested before Start has found the components are remembered in flags and
 * replayed by Start. minimumCountForWin tries every leaf combination to find the smallest one that
 * lights the root.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using HackmeGameUtils;

public class NodeLogicMinigame : MonoBehaviour
{
	private bool isEnabled;
	public bool IsEnabled
	{
		get
		{
			return isEnabled;
		}
		set {
			isEnabled = value;
			//update view
			this.updateView ();
		}
	}
	public RuleLogicMinigameType ruleType;
	public List<NodeLogicMinigame> parents;
	public List<NodeLogicMinigame> childs;
	List<Image> lines;
	Image image;
	Text text;
	Image notInvertImage;

	/// <summary>
	/// Set when updateTextToType or updateView ran before Start had looked up the components.
	/// </summary>
	bool needUpdate;
	bool needUpdateView;
	// Use this for initialization
	void Start()
	{
		var lineObjects = Utils.childrenGameObjects (this.gameObject).FindAll (obj => obj.name == "line");
		if (lineObjects!=null) {
			lines = lineObjects.Select( lineObject => lineObject.GetComponent<Image> ()).ToList();
		}
		image = this.GetComponent<Image> ();
		text = this.GetComponent<Text> ();
		if (this.transform.Find ("notInvertImage") != null) {
			notInvertImage = this.transform.Find ("notInvertImage").gameObject.GetComponent<Image> ();
		}

		if (needUpdate) {
			this.updateTextToType ();
			needUpdate = false;
		}
		if (needUpdateView) {
			needUpdateView = false;
			this.updateView ();
		}
	}

	//calculation paths with least (node enable)
	public static List<bool> minimumCountForWin(List<NodeLogicMinigame> leaves, NodeLogicMinigame root)
	{
		// Each integer below 2^n encodes one combination, with bit k of i setting leaf k. With 3
		// leaves, i = 5 (binary 101) turns on leaves 0 and 2.
		int maxValue = (int)Mathf.Pow (2, leaves.Count);
		List<bool> currentResult = new List<bool> (leaves.Count);
		List<List<bool>> responsibles = new List<List<bool>> ();
		List<int> counts = new List<int> ();
		for (int i = 0; i < maxValue; i++) {
			bool[] arr = new bool[leaves.Count];
			for (int j = 0; j < 32; j++)
			{
				if ((i & (1 << j)) != 0)
				{
					arr[j] = true;
				} 
			}
			currentResult = new List<bool>(arr);
			//изменить рута и листья в соответсвии с current Result
			for (int k = 0; k < leaves.Count; k++) {
				// Leaves are written through the field, which skips their recoloring, while their
				// parents still go through IsEnabled inside calculateChangesToRoot.
				leaves [k].isEnabled = arr[k];
				leaves [k].calculateChangesToRoot ();
			} 
			//если удовлетворяет то записать
			if (root.isEnabled) {
				counts.Add(arr.Count(x=>x));
				responsibles.Add (currentResult);
			}
		}
		// Switches every leaf off and propagates again, so the tree is left in its all-off state.
		for (int k = 0; k < leaves.Count; k++) {
			leaves [k].isEnabled = false;
			leaves [k].calculateChangesToRoot ();
		}
		// A winning combination with zero leaves means the root is on without any input, and no
		// winning combination means the puzzle cannot be solved. Both cases return null so the
		// caller rerolls.
		if (counts.Count == 0 || counts.FindAll (obj => obj == 0).Count != 0) {
			return null;
		}
		// IndexOf picks the first combination, in enumeration order, among those with the fewest
		// leaves.
		return responsibles [counts.IndexOf (counts.Min ())];
	}
		
	public void calculateChangesToRoot()
	{
		if (this.parents!=null && this.parents.Count > 0) {
			foreach (NodeLogicMinigame node in parents) {
				// Each parent is recomputed from all its children and then pushes further up. A
				// shared ancestor can be recomputed more than once, but it ends on the value from
				// its latest children.
				node.IsEnabled = node.getIsEnabled ();
				node.calculateChangesToRoot ();
			}
		}
	}

	//Выставить соответствующее значение по переключателям и правилам
	public bool getIsEnabled()
	{
		// A node with null childs evaluates to false.
		bool res = false;
		if (this.childs != null) {
			if (this.ruleType == RuleLogicMinigameType.AND) {
				res = true;
				this.childs.ForEach (obj => {
					res = res && obj.isEnabled;
				});
			} else if (this.ruleType == RuleLogicMinigameType.OR) {
				res = false;
				this.childs.ForEach (obj => {
					res = res || obj.isEnabled;
				});
			} else if (this.ruleType == RuleLogicMinigameType.NOT) {
				// NOT is on only when no child is on, so a NOT with two children that are both off
				// is on. SIMPLE evaluates exactly like OR.
				res = true;
				this.childs.ForEach (obj => {
					res = res && !obj.isEnabled;
				});
			}else if (this.ruleType == RuleLogicMinigameType.SIMPLE) {
				res = false;
				this.childs.ForEach (obj => {
					res = res || obj.isEnabled;
				});
			}
		}
		return res;
	}
	//update view (enabled and not enabled)
	private void updateView()
	{
		// Left true so that Start, if it has not run yet, reapplies the colors once it has found
		// the components.
		needUpdateView = true;
		if (this.lines != null) {
			foreach (var line in this.lines) {
				line.color = isEnabled ? Colors.ModificationBlueImproved : Color.white;
			}
		}
		if (image != null) {
			image.color = isEnabled ? Colors.ModificationBlueImproved : Color.white;
		}
		if (notInvertImage != null) {
			notInvertImage.color = isEnabled ? Colors.ModificationBlueImproved : Color.white;
		}
		if (text != null) {
			text.color = isEnabled ? Colors.ModificationBlueImproved : Color.white;
		}
	}
	//set text
	public void updateTextToType()
	{
		// AND and OR need Text and NOT and SIMPLE need an Image, and when the needed component has
		// not been found yet the call is deferred to Start.
		if (text == null)
		{
			if (this.ruleType == RuleLogicMinigameType.AND || this.ruleType == RuleLogicMinigameType.OR) {
				needUpdate = true;
				return;
			}
		}
		if (this.image == null) {
			if (this.ruleType == RuleLogicMinigameType.NOT || this.ruleType == RuleLogicMinigameType.SIMPLE) {
				needUpdate = true;
				return;
			}
		}
		//Update
		if (this.ruleType == RuleLogicMinigameType.AND) {
			text.text = "AND"; 	
		} else if (this.ruleType == RuleLogicMinigameType.OR) {
			text.text = "OR"; 	
		} else if (this.ruleType == RuleLogicMinigameType.NOT) {
			// NOT shows the node's own image and hides notInvertImage, and SIMPLE does the
			// reverse.
			image.enabled = true;
			notInvertImage.enabled = false;
		} else if (this.ruleType == RuleLogicMinigameType.SIMPLE) {
			image.enabled = false;
			notInvertImage.enabled = true;
		}
	}
}
