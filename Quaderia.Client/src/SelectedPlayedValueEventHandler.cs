/*
 * Handler that receives the sender and a new played value as a double.
 */
namespace Quaderia.Client {
	public delegate void SelectedPlayedValueEventHandler(object sender, double newPlayed);
}
