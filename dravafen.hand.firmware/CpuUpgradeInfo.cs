namespace dravafen.hand.firmware
{
    /// <summary>
    /// One CPU's upgrade entry; nothing is validated here, and Completed stays false until a caller
    /// sets it.
    /// </summary>
    public class CpuUpgradeInfo
    {
        /// <summary>
        /// Represents the ID of the CPU to upgrade
        /// </summary>
        public int CpuID { get; set; }

        /// <summary>
        /// Represents the name of the hex file used to upgrade the CPU
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Indicates if the upgrade has been completed successfully
        /// </summary>
        public bool Completed { get; set; }
    }
}
