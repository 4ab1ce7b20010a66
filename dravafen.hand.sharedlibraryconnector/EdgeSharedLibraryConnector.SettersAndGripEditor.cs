/*
 * Forwards hand settings from callers of ISharedLibraryInterface to libInstance: anti-slip, mouse
 * sensor and click, pattern change, dampening and grip force setters, plus custom grip lookup,
 * naming and editing. Each setter passes its object argument on unchanged and checks nothing, so
 * any range or type rules are left to libInstance. Renaming a custom grip is the only member here
 * that also raises an event.
 */
using System;
using System.Threading.Tasks;
using EdgeJs;
using dravafen.hand.interfaces;
using dravafen.hand.interfaces.eventargs;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : ISharedLibraryInterface
    {
        public void setAntiSlipDeadZone(object value)
        {
            libInstance.setAntiSlipDeadZone(value);
        }

        public void setAntiSlipPulsePeriod(object value)
        {
            libInstance.setAntiSlipPulsePeriod(value);
        }

        public void setAntiSlipPulseCurrent(object value)
        {
            libInstance.setAntiSlipPulseCurrent(value);
        }

        /// <summary>
        /// The eight numbered setters differ only in which libInstance member they call; each takes
        /// one value for the slot in its name.
        /// </summary>
        public void setMouseSensorForLeftClick1(object value)
        {
            libInstance.setMouseSensorForLeftClick1(value);
        }

        public void setMouseSensorForLeftClick2(object value)
        {
            libInstance.setMouseSensorForLeftClick2(value);
        }

        public void setMouseSensorForLeftClick3(object value)
        {
            libInstance.setMouseSensorForLeftClick3(value);
        }

        public void setMouseSensorForLeftClick4(object value)
        {
            libInstance.setMouseSensorForLeftClick4(value);
        }

        public void setMouseSensorForLeftClick5(object value)
        {
            libInstance.setMouseSensorForLeftClick5(value);
        }

        public void setMouseSensorForLeftClick6(object value)
        {
            libInstance.setMouseSensorForLeftClick6(value);
        }

        public void setMouseSensorForLeftClick7(object value)
        {
            libInstance.setMouseSensorForLeftClick7(value);
        }

        public void setMouseSensorForLeftClick8(object value)
        {
            libInstance.setMouseSensorForLeftClick8(value);
        }

        public void setMouseClickForce(object value)
        {
            libInstance.setMouseClickForce(value);
        }

        public void setMouseDigitPosition(object value)
        {
            libInstance.setMouseDigitPosition(value);
        }

        public void setPatternChangeSpeed(object value)
        {
            libInstance.setPatternChangeSpeed(value);
        }

        public void setPatternChangeForce(object value)
        {
            libInstance.setPatternChangeForce(value);
        }

        public void setOpenDampen(object value)
        {
            libInstance.setOpenDampen(value);
        }

        public void setCloseDampen(object value)
        {
            libInstance.setCloseDampen(value);
        }

        public void setGripForce(object value)
        {
            libInstance.setGripForce(value);
        }

        /// <summary>
        /// Calls BeginGripEdit on this class, not libInstance directly; its behaviour is defined in
        /// another part of this partial class.
        /// </summary>
        public void BeginEditGrip(int gripId)
        {
            BeginGripEdit(gripId);
        }

        /// <summary>
        /// Awaits the libInstance call and hands back its result as dynamic, so callers get no
        /// compile-time check on its shape.
        /// </summary>
        public async Task<dynamic> getCustomGripWithId(int gripId)
        {
            return await libInstance.getCustomGripWithId(gripId);
        }
        
        public void setCustomGripName(int gripId, string name)
        {
            // gripId is not passed to libInstance; it is used only to fill the event arguments
            // below.
            libInstance.setCustomGripName(name);
            // Raised with a null sender, and only after the library call returns; if that call
            // throws, subscribers are not told. With no subscribers, ?. skips the call.
            EditedCustomGripName?.Invoke(null, new IntStringEventArgs{Id = gripId, Value = name});
        }

        public void beginCustomGripEdit(int gripId)
        {
            libInstance.beginCustomGripEdit(gripId);
        }

        public void setCustomIndexOpenPosition(int position) {
            libInstance.setCustomIndexOpenPosition(position);
        }
    }
}
