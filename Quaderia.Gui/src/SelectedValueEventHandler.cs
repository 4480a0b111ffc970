/*
 * Carries the value a control picked, as Slider does on a click.
 */
namespace Quaderia.Gui
{
    public delegate void SelectedValueEventHandler(object sender, int newValue);
}
