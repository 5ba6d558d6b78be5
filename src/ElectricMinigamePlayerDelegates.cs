using UnityEngine;

public delegate void ElectricMinigamePlayerActionEnter(GameObject gameObject);

public delegate void ElectricMinigamePlayerTouch();
