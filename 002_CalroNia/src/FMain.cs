namespace CalroNia
{
    /// <summary>
    /// What the patcher was started for, read from UPDATEINFO.DTA by App.Application_Startup.
    /// </summary>
    public class FMain
    {
        public static string sClientID;
        public static string sProgramType;
        public static string sMode;
        public static SelnerelProgram CurrentProgram;
    }
}
