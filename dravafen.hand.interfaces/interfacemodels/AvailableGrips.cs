/*
 * Wraps the grip array that GetAvailableGrips returns; Grips stays null until it is assigned.
 */
namespace dravafen.hand.interfaces.interfacemodels
{
    public class AvailableGrips
    {
        public AvailableGrip[] Grips { get; set; }
    }
}
