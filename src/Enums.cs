/// <summary>
/// States of a run, touch steering modes and the two fly sizes.
/// </summary>
public enum GameStatus {
	Start,
	Over,
	Pause,
	Resume
}

public enum MoveStatus {
	Normal,
	Left,
	Right,
	Double
}

public enum FlyType {
	Big,
	Small
}
