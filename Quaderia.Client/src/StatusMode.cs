/*
 * Seven status values; online is zero, so it is the default value.
 */
namespace Quaderia.Client {
	public enum StatusMode { online, chatty, away, dnd, invisible, offline, unknown };
}
