using log4net;

namespace dravafen.hand.sharedlibraryconnector
{
    public partial class EdgeSharedLibraryConnector : dravafen.hand.interfaces.ISharedLibraryInterface
    {

    }
}
