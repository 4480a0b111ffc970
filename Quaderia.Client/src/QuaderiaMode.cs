/*
 * Seven client modes; chat comes first, so it is the zero default.
 */
namespace Quaderia.Client {
	public enum QuaderiaMode { chat, music, files, profiles, debug, login, unknown }
}
