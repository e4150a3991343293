using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows;
using MySql.Data.MySqlClient;

namespace CalroNia
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application
    {
        /// <summary>
        /// The numeric values are set explicitly, so code that stores or compares them as integers
        /// relies on each name keeping its number.
        /// </summary>
        public enum PatchStatus
        {
            BadClient = 0,
            PatchFound = 1,
            Latest = 2,
            BadConnection = 3,
            BadPatchFile = 4,
            Aborted = 5,
        }
        /// <summary>
        /// Starts as Aborted and keeps that value on every path that never assigns it, including
        /// the whole APPLY mode.
        /// </summary>
        public PatchStatus Status = PatchStatus.Aborted;
        private string sNewVersion;
        DataRowCollection ActiveDownloads;

        #region Start Up
        /// <summary>
        /// Every time Patcher is run this is run first
        /// </summary>
        /// <param name="sender">N/A</param>
        /// <param name="e">N/A</param>
        private void Application_Startup(object sender, StartupEventArgs e)
        {
            //Checks to see if needed folders exist, if not creates them
            if (!System.IO.Directory.Exists("PatchFiles"))
                System.IO.Directory.CreateDirectory("PatchFiles");
            if (!System.IO.Directory.Exists("PatchFilesBackup"))
                System.IO.Directory.CreateDirectory("PatchFilesBackup");
            else //Empties PatchFilesBackup folder if it exists, to make room for future backups
            {
                // Deleting and recreating the folder clears earlier backups, so a rollback can
                // only restore files saved during this run.
                System.IO.Directory.Delete("PatchFilesBackup",true);
                System.IO.Directory.CreateDirectory("PatchFilesBackup");
            }

            //Reads UPDATE INFO file created by main Selnerel program
            List<string> sUpdateInfo = System.IO.File.ReadAllLines("UPDATEINFO.DTA").ToList();
            // UPDATEINFO.DTA must hold at least three lines in this order: client ID, program
            // type, mode. Extra lines are ignored; fewer lines throw before any mode runs.
            FMain.sClientID = sUpdateInfo[0];
            FMain.sProgramType = sUpdateInfo[1];
            FMain.sMode = sUpdateInfo[2];
               
            //Loads program type
            switch (FMain.sProgramType)
            {
                // A type not listed here leaves FMain.CurrentProgram as it was. Both the APPLY
                // path and the patch step read its sMutex and sExeName.
                case "1040"://Drops through to CS
                case "1040CS":
                    FMain.CurrentProgram = new SelnerelProgram("WinTax2016", "Wintax.exe");
                    break;
                case "FIDUC":
                    FMain.CurrentProgram = new SelnerelProgram("WinFiduc2016", "Winfiduc.exe");
                    break;
                case "PTNR":
                    FMain.CurrentProgram = new SelnerelProgram("WinPtnr2016", "Winptnr.exe");
                    break;
            }

            //Starup Code
            bool Looper = true;

            if (FMain.sMode == "APPLY")//Apply code for after patch has downloaded
            {
                Thread.Sleep(2000);
                while (Looper){ //While loop is needed to retry copy process after reminding user to close program
                    //Checks to see if primary program is open at start, if it is pop up asks user to close and relisten
                    bool test = false;
                    // WaitOne(0) returns at once. True means no other process holds the named
                    // mutex, so the main program is taken as closed. On the success path this
                    // process keeps the mutex until it exits.
                    Mutex m = new Mutex(false, FMain.CurrentProgram.sMutex); //This mutex lock ties into the main program to see if it is running or not
                    try
                    {
                        test = m.WaitOne(0, false);
                    }
                    catch (AbandonedMutexException ame)
                    {
                        // An abandoned mutex is acquired by this call, so it counts as free, the
                        // same as a normal WaitOne success.
                        test = true; //This one has been abandoned and as an effect is a failed Mutex enter by the process
                    }
                    if (test)
                    {
                        //Get All Files
                        List<string> Files = System.IO.Directory.GetFiles("PatchFiles").ToList();
                        // Only files directly in PatchFiles and one level of subfolders are
                        // collected. Each subfolder name is created under PatchFilesBackup and in
                        // the working folder so the copies below have a target.
                        List<string> Directory = System.IO.Directory.GetDirectories(@"PatchFiles").ToList();
                        foreach (string dir in Directory)
                        {
                            Files.AddRange(System.IO.Directory.GetFiles(dir).ToList());
                            System.IO.Directory.CreateDirectory(string.Format("PatchFilesBackup/{0}", new DirectoryInfo(dir).Name));
                            System.IO.Directory.CreateDirectory(new DirectoryInfo(dir).Name);
                        }
                        List<string> AlreadyCopiedPatches = new List<string>();
                        // Find returns null when no path matches, and Remove(null) then just
                        // returns false, so an absent file does not throw. Only the first path
                        // containing the text is removed.
                        Files.Remove(Files.Find(x => x.Contains("NewVersion.dta")));//Remove this file from the list, because we use it to run the prompt
                        Files.Remove(Files.Find(x => x.Contains("Thumbs.db")));
                        foreach (string file in Files)
                        {
                            try
                            {
                                //Copy all files from PatchFiles folder, to application
                                //Backup old files by moving them into the PatchFilesBackup Folder
                                string FileName = file.Substring(file.IndexOf('\\') + 1);
                                // FileName is the path after the first backslash, taken relative
                                // to the working folder. For example, "PatchFiles\sub\a.dll"
                                // becomes "sub\a.dll". NewFile marks that an existing copy was
                                // saved to PatchFilesBackup and must be restored on failure.
                                bool NewFile = false;
                                if (System.IO.File.Exists(FileName))
                                {
                                    System.IO.File.Copy(FileName, string.Format("PatchFilesBackup/{0}", FileName), true);
                                    NewFile = true;
                                }

                                // The backup is taken before the overwrite. A file enters
                                // AlreadyCopiedPatches only after its copy succeeds, so rollback
                                // restores just the files already overwritten.
                                System.IO.File.Copy(file, FileName, true);
                                if (NewFile)
                                    AlreadyCopiedPatches.Add(string.Format("PatchFilesBackup/{0}", FileName));
                            }
                            catch //If there was a fail, all PatchFilesBackup files are put back where they came from
                            {
                                foreach (string back in AlreadyCopiedPatches)
                                {
                                    // Strips the "PatchFilesBackup/" prefix, so
                                    // "PatchFilesBackup/sub\a.dll" goes back to "sub\a.dll".
                                    string FileName = back.Substring(back.IndexOf('/') + 1);
                                    System.IO.File.Copy(back, FileName, true);
                                }
                                //Clear folder
                                System.IO.DirectoryInfo di = new System.IO.DirectoryInfo("PatchFilesBackup");
                                // Only top-level files of the backup folder are deleted; the
                                // subfolders remain until the next startup recreates the folder.
                                foreach (System.IO.FileInfo file2 in di.GetFiles())
                                {
                                    file2.Delete();
                                }
                                System.Windows.MessageBox.Show(string.Format("There was an issue applying the patch. The file {0}, could not be applied. If this is a network install, please insure that no other workstation has the application currently running.", System.IO.Path.GetFileName(file)));
                                System.Windows.Application.Current.Shutdown();
                                return;

                            }
                        }
                        //Copy new Verison code
                        try
                        {
                            // NewVersion.dta is copied only after every other file succeeded, so
                            // the installed version moves forward only when the whole patch
                            // applied. A failure here is ignored and leaves the old version in
                            // place, and the next check offers the patch again.
                            System.IO.File.Copy("PatchFiles/NewVersion.dta", System.IO.Path.GetFileName("NewVersion.dta"),true);
                        }
                        catch
                        {

                        }

                        //Empty Patch files folder
                        System.IO.Directory.Delete("PatchFiles", true);
                        // Recreated empty so a later download or APPLY run finds nothing left over
                        // from this patch.
                        System.IO.Directory.CreateDirectory("PatchFiles");

                        //Show user that everything worked and launch the Selnerel Program
                        System.Windows.MessageBox.Show("Patch complete, attempting to restart the application!");
                        // Starts the program only when its executable sits in the working folder;
                        // otherwise the patcher just exits.
                        if (System.IO.File.Exists(FMain.CurrentProgram.sExeName))
                            Process.Start(FMain.CurrentProgram.sExeName);

                        Looper = false;
                        System.Windows.Application.Current.Shutdown();
                        // Shutdown does not leave the method, so break is what actually ends the
                        // loop.
                        break;
                    }
                    // The mutex was not acquired on this path, so only the handle is closed before
                    // the next probe.
                    m.Dispose();
                    //Pop up reminding user to close the associated Selnerel program
                    if (MessageBoxResult.Cancel == System.Windows.MessageBox.Show(String.Format("Close {0} To Continue!",FMain.CurrentProgram.sExeName) , "test", MessageBoxButton.OKCancel))
                    {
                        // OK loops back to a fresh mutex probe. Cancel ends the patcher without
                        // applying, leaving the files in PatchFiles for the next APPLY run.
                        this.Dispatcher.Invoke(() =>
                        {
                            System.Windows.Application.Current.Shutdown();
                        });
                        break;
                    }
                }
            }
            else if(FMain.sMode == "BACKGROUND_MODE")//Used for checking in the background on main program startup, rather then with the super user!
            {
                // RunUpdate returns at once. Startup ends here, and the worker and download
                // callbacks carry out the rest.
                RunUpdate();
            }
            else{ //If the patcher is just ran without the UPDATE 
                CalroNia.MainWindow.Call();
                System.Windows.Application.Current.Shutdown();
            }


        }
        #endregion
        #region Ran After Startup
        /// <summary>
        /// Used to run first part of update
        /// </summary>
        public void RunUpdate()
        {
            //Adding events to the worker object...
            System.ComponentModel.BackgroundWorker worker = new System.ComponentModel.BackgroundWorker();
            // The worker is started from the UI thread, so ProgressChanged and RunWorkerCompleted
            // are raised back on that thread.
            worker.WorkerReportsProgress = true;
            worker.DoWork += new DoWorkEventHandler(worker_DoWork);
            worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
            worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Scan_RunWorkerCompleted);

            //Start it up...
            worker.RunWorkerAsync();
        }
       
        /// <summary>
        /// Does the first half of Process, checking for internet connection/Client ID validity and getting the patch/patch info needed
        /// Then passes onto the Second part, copying
        /// </summary>
        /// <param name="sender">N/A</param>
        /// <param name="e">N/A</param>
        private void worker_DoWork(Object sender, DoWorkEventArgs e)
        {
            Thread.Sleep(1000);
            string sVersion = "";
            string sProgramVersionPK="";
            DataMod DM = new DataMod();//Make instance of database

            //Check if connection to database is valid, basically it just asks: Are we online?
            if (DM.OpenDBServer() )
            {
                //Checks to see if the client ID is valid for the current program & Account is marked as active, if not, it kicks the program out.
                //This is mostly just using what we already have, in a new way
                DM.OpenMySqlQuery("SELECT PK FROM CLIENT WHERE CLIENT_ID=@clientId AND WINTAX='Y' AND ACCOUNT_STATUS='Y'", new MySqlParameter("@clientId", FMain.sClientID));
                // Any active client row with WINTAX='Y' passes, whatever FMain.sProgramType is.
                if (DM.dsMySql.Tables[0].Rows.Count > 0)
                {
                    (sender as BackgroundWorker).ReportProgress(0, "Program Validity Checked");
                    //This if statement is for if the file does not exist
                    if (System.IO.File.Exists("NewVersion.dta"))
                    {
                        sVersion = System.IO.File.ReadAllText("NewVersion.dta");
                        // A missing or empty NewVersion.dta counts as version "1.0". The text is
                        // used untrimmed in the comparison below.
                        if (string.IsNullOrEmpty(sVersion))
                            sVersion = "1.0";
                    }
                    else
                        sVersion = "1.0";

                    //Get the current verison of the program and package version PK key
                    DM.OpenMySqlQuery("SELECT * FROM program_version_update_2016 WHERE TYPE=@type", new MySqlParameter("@type", FMain.sProgramType));
                    // At least one row must exist for the program type, and only the first is
                    // used. With none, Rows[0] throws and the error reaches
                    // Scan_RunWorkerCompleted as e.Error.
                    sNewVersion = DM.dsMySql.Tables[0].Rows[0]["app_version"].ToString();
                    sProgramVersionPK = DM.dsMySql.Tables[0].Rows[0]["PK"].ToString();

                    // Only the exact value "N" disables patching. Any other value, including
                    // empty, counts as enabled, and Status is set to Latest the same as for an
                    // up-to-date client.
                    if (DM.dsMySql.Tables[0].Rows[0]["enabled"].ToString() == "N")
                    {
                        (sender as BackgroundWorker).ReportProgress(0, "Patching is currently disabled, please try again later.");
                        Thread.Sleep(3000);
                        Status = PatchStatus.Latest;
                        this.Dispatcher.Invoke(() =>
                        {
                            System.Windows.Application.Current.Shutdown();
                        });
                    }
                    else if (sNewVersion == sVersion)  //Up to Date
                    {
                        // The comparison is plain string equality, so "2.0" and "2.00" differ and
                        // lead to the file lookup below.
                        Status = PatchStatus.Latest;
                        this.Dispatcher.Invoke(() =>
                        {
                            System.Windows.Application.Current.Shutdown();
                        });
                    }
                    else
                    {
                        //Found a Patch! Get the URL
                        double dVersion;
                        // Parsed with the invariant culture, so "1.5" reads as 1.5 even where the
                        // comma is the decimal sign. The comparison is then numeric: "1.10"
                        // becomes 1.1, so a file_version of 1.2 counts as newer. Text that does
                        // not parse is passed on as a string.
                        object oVersion = double.TryParse(sVersion, NumberStyles.Float, CultureInfo.InvariantCulture, out dVersion) ? (object)dVersion : sVersion;
                        DM.OpenMySqlQuery("SELECT * FROM program_version_update_files_2016 WHERE file_version > @fileVersion AND program_version_pk = @programVersionPk", new MySqlParameter("@fileVersion", oVersion), new MySqlParameter("@programVersionPk", sProgramVersionPK));
                        (sender as BackgroundWorker).ReportProgress(0, "Getting Updates");
                        // The rows stay linked to their table. DownloadComplete removes each
                        // finished row, so ActiveDownloads[0] is always the file being fetched.
                        ActiveDownloads = DM.dsMySql.Tables[0].Rows;

                        if (ActiveDownloads.Count > 0)
                        {
                            (sender as BackgroundWorker).ReportProgress(0, "");
                            using (WebClient wc = new WebClient())
                            {
                                // Only one download runs at a time, and DownloadComplete starts
                                // the next. This catch sees only errors raised before the transfer
                                // starts, such as a bad URI. Transfer errors arrive as e.Error in
                                // DownloadComplete.
                                try
                                {
                                    //Gets called every time a % jump happens, and when the download is complete
                                    wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadChanged);
                                    wc.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadComplete);

                                    // A blank download_folder stores the file directly in
                                    // PatchFiles. Otherwise it goes into that subfolder, which is
                                    // created first.
                                    string sFileName;
                                    //Download the first item, that check is done in complete
                                    if (ActiveDownloads[0]["download_folder"].ToString() == "")
                                    {
                                        sFileName = ActiveDownloads[0]["file_name"].ToString();
                                        wc.DownloadFileAsync(new Uri(ActiveDownloads[0]["link_url"].ToString()), string.Format("PatchFiles\\{0}", sFileName));
                                    }
                                    else
                                    {
                                        if (!System.IO.Directory.Exists(string.Format("PatchFiles\\{0}", ActiveDownloads[0]["download_folder"].ToString())))
                                            System.IO.Directory.CreateDirectory(string.Format("PatchFiles\\{0}", ActiveDownloads[0]["download_folder"].ToString()));
                                        sFileName = ActiveDownloads[0]["file_name"].ToString();
                                        wc.DownloadFileAsync(new Uri(ActiveDownloads[0]["link_url"].ToString()), string.Format("PatchFiles\\{0}\\{1}",ActiveDownloads[0]["download_folder"].ToString(), sFileName));
                                    }
                                }
                                catch //If there was a catch, delete the file and stop, as on a failed download
                                {
                                    if (System.IO.File.Exists(string.Format("PatchFiles\\{0}", ActiveDownloads[0]["file_name"].ToString())))
                                        System.IO.File.Delete(string.Format("PatchFiles\\{0}", ActiveDownloads[0]["file_name"].ToString()));
                                    Status = PatchStatus.BadPatchFile;
                                    SelnerelUtils.ShowMessage("There was an issue downloading the patch. Please try again later.");
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        System.Windows.Application.Current.Shutdown();
                                    });
                                    // Shutdown does not stop this worker thread, so return is what
                                    // ends it.
                                    return;
                                }
                            }
                        }
                        else //No file is newer than this version
                        {
                            Status = PatchStatus.Latest;
                            this.Dispatcher.Invoke(() =>
                            {
                                System.Windows.Application.Current.Shutdown();
                            });
                        }
                    }
                }//This is if the client is not valid
                else
                {
                    // Reaching here means no row matched: an unknown ID, WINTAX not 'Y', or an
                    // inactive account.
                    Status = PatchStatus.BadClient;
                    (sender as BackgroundWorker).ReportProgress(0, "Could not locate valid client info, please insure that your client ID is correct.");
                    Thread.Sleep(3000);
                    this.Dispatcher.Invoke(() =>
                    {
                        System.Windows.Application.Current.Shutdown();
                    });
                }
            }//This is is if no connection can be made
            else
            {
                // OpenDBServer has already shown its own message before this point.
                Status = PatchStatus.BadConnection;
                (sender as BackgroundWorker).ReportProgress(0, "Could not connect to the update sever, please insure that you have an internet connection.");
                Thread.Sleep(3000);
                this.Dispatcher.Invoke(() =>
                {
                    System.Windows.Application.Current.Shutdown();
                });
            }
        }
        /// <summary>
        /// Event Progress Changed, currently unused
        /// </summary>
        /// <param name="sender">N/A</param>
        /// <param name="e">N/A</param>
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
        }
        /// <summary>
        /// Event Complete Changed, shows any error raised by the worker and ends the patcher
        /// </summary>
        /// <param name="sender">N/A</param>
        /// <param name="e">N/A</param>
        public void Scan_RunWorkerCompleted(Object sender, RunWorkerCompletedEventArgs e)
        {
            // Exceptions thrown in worker_DoWork land here. Without an error nothing happens,
            // because the worker may finish while downloads it started are still running.
            if (e.Error != null)
            {
                System.Windows.MessageBox.Show((e.Error.Message));
                System.Windows.Application.Current.Shutdown();
            }
        }
        /// <summary>
        /// This is just debug, not used
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DownloadChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            string debug = string.Format("\r{0}    downloaded {1} of {2} bytes. {3} % complete...",ActiveDownloads[0]["file_name"], e.BytesReceived, e.TotalBytesToReceive, e.ProgressPercentage);
        }
        /// <summary>
        /// Event that is called when a download is complete. Moves the app to the next download in the List and re-calls the download
        /// When all are grabbed it starts the patch code.
        /// </summary>
        /// <param name="sender">N/A</param>
        /// <param name="e">N/A</param>

        private void DownloadComplete(object sender, AsyncCompletedEventArgs e)
        {
           // Every download, the first included, ends here. A failure stops the chain, keeps what
           // was already fetched in PatchFiles and leaves Status unchanged.
           if (e.Error != null)
            {
                SelnerelUtils.ShowMessage("There was an issue downloading the patch. Please try again later.");
                //In the event of error, simply kill the program as is
                this.Dispatcher.Invoke(() =>
                {
                    System.Windows.Application.Current.Shutdown();
                });

            }
            else
            {
                //Sleeps is needed to give the add time to package the file to be used later.
                Thread.Sleep(500);

                //This removes the last entry in the ActiveDownloadsBox and if it has any more items left in it, downloads the next item.
                ActiveDownloads.RemoveAt(0);
                // RemoveAt also deletes the finished row from its table, so the count drops by one
                // per file. At zero, all files are in PatchFiles.
                if (ActiveDownloads.Count == 0)
                    //After the last download in the last entry is marked complete, the entire patch is marked as finished and the actual patching code is run.
                    //The patching code will kill all programs running and try to take over as well as relaunch the program if needed.
                    this.Dispatcher.Invoke(() =>
                    {
                        // Runs on the UI thread, where Application.Shutdown must be called. The
                        // inner Dispatcher.Invoke calls therefore run synchronously.
                        Status = PatchStatus.PatchFound;
                        System.IO.File.WriteAllText(@"PatchFiles\NewVersion.dta", sNewVersion); //Writes the version info to the patch files (hence why PatchFiles must never be empty!)

                        //Attempt to patch the program
                        bool Looper = true;
                        // Declining leaves the downloaded files and NewVersion.dta in PatchFiles,
                        // where a later APPLY run picks them up.
                        if (!SelnerelUtils.YesNo("Would you like to apply the patch now?"))
                        {
                            this.Dispatcher.Invoke(() =>
                                System.Windows.Application.Current.Shutdown()
                            );
                        }
                        else
                        {
                            // This loop repeats the APPLY steps of Application_Startup step for
                            // step, so a change to one must be made in both.
                            while (Looper)
                            { //While loop is needed to retry copy process after reminding user to close program
                                //Checks to see if primary program is open at start, if it is pop up asks user to close and relisten
                                bool test = false;
                                Mutex m = new Mutex(false, FMain.CurrentProgram.sMutex); //This mutex lock ties into the main program to see if it is running or not
                                try
                                {
                                    test = m.WaitOne(0, false);
                                }
                                catch (AbandonedMutexException ame)
                                {
                                    test = true; //This one has been abandoned and as an effect is a failed Mutex enter by the process
                                }
                                if (test)
                                {
                                    //Get All Files
                                    List<string> Files = System.IO.Directory.GetFiles("PatchFiles").ToList();
                                    List<string> Directory = System.IO.Directory.GetDirectories(@"PatchFiles").ToList();
                                    foreach (string dir in Directory)
                                    {
                                        Files.AddRange(System.IO.Directory.GetFiles(dir).ToList());
                                        System.IO.Directory.CreateDirectory(string.Format("PatchFilesBackup/{0}", new DirectoryInfo(dir).Name));
                                        System.IO.Directory.CreateDirectory(new DirectoryInfo(dir).Name);
                                    }
                                    List<string> AlreadyCopiedPatches = new List<string>();
                                    Files.Remove(Files.Find(x => x.Contains("NewVersion.dta")));//Remove this file from the list, because we use it to run the prompt
                                    Files.Remove(Files.Find(x => x.Contains("Thumbs.db")));
                                    foreach (string file in Files)
                                    {
                                        try
                                        {
                                            //Copy all files from PatchFiles folder, to application
                                            //Backup old files by moving them into the PatchFilesBackup Folder
                                            string FileName = file.Substring(file.IndexOf('\\') + 1);
                                            bool NewFile = false;
                                            if (System.IO.File.Exists(FileName))
                                            {
                                                System.IO.File.Copy(FileName, string.Format("PatchFilesBackup/{0}", FileName), true);
                                                NewFile = true;
                                            }

                                            System.IO.File.Copy(file, FileName, true);
                                            if (NewFile)
                                                AlreadyCopiedPatches.Add(string.Format("PatchFilesBackup/{0}", FileName));
                                        }
                                        catch //If there was a fail, all PatchFilesBackup files are put back where they came from
                                        {
                                            foreach (string back in AlreadyCopiedPatches)
                                            {
                                                string FileName = back.Substring(back.IndexOf('/') + 1);
                                                System.IO.File.Copy(back, FileName, true);
                                            }
                                            //Clear Backup Folder
                                            DirectoryInfo di = new DirectoryInfo("PatchFilesBackup");
                                            foreach (FileInfo file2 in di.GetFiles())
                                            {
                                                file2.Delete();
                                            }

                                            //Alert user that something broke, app does not actually touch database.
                                            System.Windows.MessageBox.Show(string.Format("There was an issue applying the patch. The file {0}, could not be applied. If this is a network install, please insure that no other workstation has the application currently running.", System.IO.Path.GetFileName(file)));
                                            System.Windows.Application.Current.Shutdown();
                                            return;

                                        }
                                    }
                                    //Copy new Verison code
                                    try
                                    {
                                        System.IO.File.Copy("PatchFiles/NewVersion.dta", System.IO.Path.GetFileName("NewVersion.dta"), true);
                                    }
                                    catch
                                    {

                                    }

                                    //Empty Patch files folder
                                    System.IO.Directory.Delete("PatchFiles", true);
                                    System.IO.Directory.CreateDirectory("PatchFiles");

                                    //Show user that everything worked and launch the Selnerel Program
                                    System.Windows.MessageBox.Show("Patch complete, attempting to restart the application!");
                                    if (System.IO.File.Exists(FMain.CurrentProgram.sExeName))
                                        Process.Start(FMain.CurrentProgram.sExeName);

                                    Looper = false;
                                    System.Windows.Application.Current.Shutdown();
                                    break;
                                }
                                m.Dispose();
                                //Pop up reminding user to close the associated Selnerel program
                                if (MessageBoxResult.Cancel == System.Windows.MessageBox.Show(String.Format("Close {0} To Continue!",FMain.CurrentProgram.sExeName), "test", MessageBoxButton.OKCancel))
                                {
                                    this.Dispatcher.Invoke(() =>
                                    {
                                        System.Windows.Application.Current.Shutdown();
                                    });
                                    break;
                                }
                            }
                        }
            });
                else 
                {
                    //This is a copy/paste of the initial download, every time a download is finished during a download, after entry 1 the next download is started here
                    using (WebClient wc = new WebClient())
                    {
                        // Each following file uses a new WebClient with the same handlers, so the
                        // chain continues through DownloadComplete until ActiveDownloads is empty.
                        try
                        {
                            //Gets called every time a % jump happens, and when the download is complete
                            wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadChanged);
                            wc.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadComplete);

                            string sFileName;
                            //Download the first item, that check is done in complete
                            if (ActiveDownloads[0]["download_folder"].ToString() == "")
                            {
                                sFileName = ActiveDownloads[0]["file_name"].ToString();
                                wc.DownloadFileAsync(new Uri(ActiveDownloads[0]["link_url"].ToString()), string.Format("PatchFiles\\{0}",sFileName));
                            }
                            else
                            {
                                if (!System.IO.Directory.Exists(string.Format("PatchFiles\\{0}", ActiveDownloads[0]["download_folder"].ToString())))
                                    System.IO.Directory.CreateDirectory(string.Format("PatchFiles\\{0}", ActiveDownloads[0]["download_folder"].ToString()));
                                sFileName = ActiveDownloads[0]["file_name"].ToString();
                                wc.DownloadFileAsync(new Uri(ActiveDownloads[0]["link_url"].ToString()), string.Format("PatchFiles\\{0}\\{1}", ActiveDownloads[0]["download_folder"].ToString(), sFileName));
                            }
                        }
                        catch
                        {
                            if (System.IO.File.Exists(string.Format("PatchFiles\\{0}", ActiveDownloads[0]["file_name"].ToString())))
                                System.IO.File.Delete(string.Format("PatchFiles\\{0}", ActiveDownloads[0]["file_name"].ToString()));
                            Status = PatchStatus.BadPatchFile;
                            SelnerelUtils.ShowMessage("There was an issue downloading the patch. Please try again later.");
                            this.Dispatcher.Invoke(() =>
                            {
                                System.Windows.Application.Current.Shutdown();
                            });
                            return;
                        }
                    }
                }
            }

        }
        #endregion
        //This is a bug catcher
        private void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            Exception exc = e.Exception;
            sb.AppendLine("Exception Found -");
            sb.AppendLine("Type: " + exc.GetType().FullName);
            sb.AppendLine("Message: " + exc.Message);
            sb.AppendLine("Source: " + exc.Source);
            sb.AppendLine("Stacktrace: " + exc.StackTrace);
            if (exc.InnerException != null)
            {
                sb.AppendLine();
                sb.AppendLine(exc.InnerException.ToString());
            }
            // Opened with append false, so the log holds only the latest exception. It is written
            // to the working folder.
            using (StreamWriter sw = new StreamWriter(System.IO.Path.Combine(System.IO.Directory.GetCurrentDirectory(),
                @"WinTax.err.log"), false))
            {
                sw.Write(sb.ToString());
            }

            // Marking it handled keeps the patcher running after the message. Only exceptions on
            // the UI thread reach here; worker exceptions go to Scan_RunWorkerCompleted.
            e.Handled = true;

            System.Windows.MessageBox.Show(e.Exception.Message);
        }
    }
}
