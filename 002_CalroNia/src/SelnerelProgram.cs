namespace CalroNia
{
    /// <summary>
    /// The program being patched: the mutex it holds while it runs, and the exe that restarts it.
    /// </summary>
    public class SelnerelProgram
    {
        public string sMutex;
        public string sExeName;

        public SelnerelProgram(string sMutex, string sExeName)
        {
            this.sMutex = sMutex;
            this.sExeName = sExeName;
        }
    }
}
