namespace Intuit.Dalvevik.Wte.Service.CommonUtils
{
    /// <summary>
    /// What went into a machine id: the hashed BIOS UUID and disk serial, and why either could not be read.
    /// </summary>
    public class MachineIDInfo
    {
        public string hashedBIOS;
        public string hashedHDD;
        public string errorBIOS;
        public string errorHDD;
    }
}
