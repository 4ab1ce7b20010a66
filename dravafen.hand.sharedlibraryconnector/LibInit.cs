/*
 * Bundles three handler objects behind public settable properties, with an untyped result slot;
 * only the event handler receives the connector.
 */
using System;

namespace dravafen.hand.sharedlibraryconnector
{
    public class LibInit
    {
        /// <summary>
        /// To return the result to the major application
        /// </summary>
        public Object Result { get; set; }

        public LibEventHandler EventHandler { get; set; }

        public LibBleHandler BLEModule { get; set; }

        public LibFileHandler FileHandler { get; set; }



        /// <summary>
        /// All three handlers are created here, so each property holds an instance once
        /// construction finishes, unless a caller later assigns over it.
        /// </summary>
        public LibInit(EdgeSharedLibraryConnector connector)
        {
            EventHandler = new LibEventHandler(connector);
            BLEModule = new LibBleHandler();
            FileHandler = new LibFileHandler();
        }

    }
}
