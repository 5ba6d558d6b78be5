/*
 * Keeps a growing pool of man prefab instances parented under the background, so callers reuse
 * inactive figures instead of instantiating new ones. Start registers the static instance and
 * prebuilds 500; pooledObject activates and returns an inactive figure, growing the pool by 100
 * when none is free.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenPooler : MonoBehaviour
{
	public static MenPooler SharedInstance;

	private List<GameObject> pooledObjects = new List<GameObject>();

	private int amountPool;

	public GameObject background;

	public float scale = 0.4f;

	private void Start()
	{
		MenPooler.SharedInstance = this;
		this.increasePool(500);
	}

	private void Update()
	{
	}

	public GameObject pooledObject()
	{
		GameObject figure = this.pooledObjects.Find((GameObject obj) => !obj.activeInHierarchy);
		if (figure == null)
		{
			// The new figures are appended inactive, so the last one is free and is taken.
			this.increasePool(100);
			figure = this.pooledObjects[this.pooledObjects.Count - 1];
		}
		figure.SetActive(true);
		return figure;
	}

	private void increasePool(int count)
	{
		// amountPool counts figures built so far, so indices continue from the previous size.
		int firstNewIndex = this.amountPool;
		this.amountPool += count;
		for (int i = firstNewIndex; i < this.amountPool; i++)
		{
			GameObject figure = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Man", typeof(GameObject))) as GameObject;
			// Each new figure goes first among the background's children, on its layer and sorting
			// layer at order 1.
			figure.transform.parent = this.background.transform;
			figure.transform.SetSiblingIndex(0);
			figure.layer = this.background.layer;
			figure.GetComponent<SpriteRenderer>().sortingLayerName = this.background.GetComponent<SpriteRenderer>().sortingLayerName;
			figure.GetComponent<SpriteRenderer>().sortingOrder = 1;
			this.pooledObjects.Add(figure);
			figure.transform.localScale = new Vector3(this.scale, this.scale);
			figure.SetActive(false);
		}
	}
}
