/*
 * Three alert actions; none is zero, so it is the default value.
 */
namespace Quaderia.Client {
	public enum QuaderiaAlertAction { none=0, openBrowser=1, openApplication=2 } 
}
