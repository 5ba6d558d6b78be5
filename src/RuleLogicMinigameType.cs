public enum RuleLogicMinigameType
{
	AND,
	OR,
	NOT,
	SIMPLE
}
