/// <summary>
/// Four directions; the title animation uses UP and DOWN to track its movement.
/// </summary>
public enum Direction {
	UP, DOWN, LEFT, RIGHT
}
