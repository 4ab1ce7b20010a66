/*
 * Describes one grip the hand offers. ToString returns the grip's name, so list controls that call
 * ToString display it directly.
 */
namespace dravafen.hand.interfaces.interfacemodels
{
    public class AvailableGrip
    {
        public int id { get; set; }
        public string name { get; set; }
        public bool isCustomGrip { get; set; }
        public string customGripName { get; set; }
        public bool IsConfigurable { get; set; }

        public override string ToString()
        {
            // Returns null when name has not been set.
            return name;
        }
    }
}
