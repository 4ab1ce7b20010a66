/*
 * Supplies a fixed in-memory grip catalog: one static AvailableGrips value holding 23
 * AvailableGrip entries. Ids run from 1 to 23 without gaps, and each entry has a display name.
 * Entries 1 to 18 are named grips that set only id and name. Entries 19 to 23 are five custom
 * slots, each flagged with both isCustomGrip and IsConfigurable. The class has no methods, so
 * callers read the catalog directly through the static field.
 */
using dravafen.hand.interfaces.interfacemodels;

namespace dravafen.hand.sharedlibraryconnector.dummy
{
    /// <summary>
    /// Serves only as a data holder: the catalog is built once by the static field initializer, and
    /// nothing in this class rebuilds or edits it.
    /// </summary>
    public class Grips
    {
        /// <summary>
        /// The field is public, static and not readonly, so any caller can assign a different
        /// catalog to it, and that assignment is what every later reader of the field gets.
        /// </summary>
        public static AvailableGrips AvailableGrips = new AvailableGrips()
        {
            Grips = new[]
            {
                new AvailableGrip()
                {
                    // Ids follow list position, so the n-th entry has id n and the custom slots
                    // take ids 19 to 23. Entries that set neither isCustomGrip nor IsConfigurable
                    // keep those members at their default values, which separates the 18 fixed
                    // grips from the custom ones.
                    id = 1,
                    name = "Relaxed"
                },
                new AvailableGrip()
                {
                    id = 2,
                    name = "Open Palm"
                },
                new AvailableGrip()
                {
                    id = 3,
                    name = "Keyboard"
                },
                new AvailableGrip()
                {
                    id = 4,
                    name = "Don/Doff"
                },
                new AvailableGrip()
                {
                    id = 5,
                    name = "Pointer"
                },
                new AvailableGrip()
                {
                    id = 6,
                    name = "Key"
                },
                new AvailableGrip()
                {
                    id = 7,
                    name = "Opposition"
                },
                new AvailableGrip()
                {
                    id = 8,
                    name = "Handshake"
                },
                new AvailableGrip()
                {
                    id = 9,
                    name = "Tripod"
                },
                new AvailableGrip()
                {
                    id = 10,
                    name = "Pincer With Open Fingers"
                },
                new AvailableGrip()
                {
                    id = 11,
                    name = "Pincer With Closed Fingers"
                },
                new AvailableGrip()
                {
                    id = 12,
                    name = "Adduction"
                },
                new AvailableGrip()
                {
                    id = 13,
                    name = "Tool"
                },
                new AvailableGrip()
                {
                    id = 14,
                    name = "Utensil"
                },
                new AvailableGrip()
                {
                    id = 15,
                    name = "Hook"
                },
                new AvailableGrip()
                {
                    id = 16,
                    name = "Mouse"
                },
                new AvailableGrip()
                {
                    id = 17,
                    name = "One Finger Active Index"
                },
                new AvailableGrip()
                {
                    id = 18,
                    name = "Two Finger Active Index"
                },
                new AvailableGrip()
                {
                    id = 19,
                    name = "Custom 1",
                    isCustomGrip = true,
                    IsConfigurable = true

                },
                new AvailableGrip()
                {
                    id = 20,
                    name = "Custom 2",
                    isCustomGrip = true,
                    IsConfigurable = true

                },
                new AvailableGrip()
                {
                    id = 21,
                    name = "Custom 3",
                    isCustomGrip = true,
                    IsConfigurable = true
                },
                new AvailableGrip()
                {
                    id = 22,
                    name = "Custom 4",
                    isCustomGrip = true,
                    IsConfigurable = true
                },
                new AvailableGrip()
                {
                    id = 23,
                    name = "Custom 5",
                    isCustomGrip = true,
                    IsConfigurable = true
                }
            }
        };

    }
}
