/*
 * Play states numbered explicitly from zero to eleven, so casting an integer onto this enum gives
 * the state with that number.
 */
namespace Quaderia.Client {
	public enum WinMediaPlayState {
		Undefined = 0,
		Stopped = 1,
		Paused = 2,
		Playing = 3,
		ScanForward = 4,
		ScanReverse = 5,
		Buffering = 6,
		Waiting = 7,
		MediaEnded = 8,
		Transitioning = 9,
		Ready = 10,
		Reconnecting = 11
	}
}
