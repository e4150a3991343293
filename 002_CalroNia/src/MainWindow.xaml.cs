/*
 * Runs a modal patch window: on load, a background worker checks the client and the program's
 * version against MySQL tables, then downloads each newer patch file into PatchFiles, one at a
 * time. DownloadComplete chains those downloads by consuming ActiveDownloads from its head, so the
 * row at index 0 is always the file in flight. After the last file, and once the user agrees and
 * the program's named mutex is acquired, the files are copied over the working folder with
 * backups, the version file is updated and the program is restarted. Status carries the outcome
 * back to Call after the dialog closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using System.ComponentModel;
using System.Threading;
using System.IO;
using System.Net;
using MySql.Data.MySqlClient;

namespace CalroNia
{
	/// <summary>
	/// Interaction logic for MainWindow.xaml
	/// </summary>
	public partial class MainWindow : Window
	{
		/// <summary>
		/// Outcome reported by Call; Aborted is the default and stays if a path closes the window
		/// without setting another value, for example when patching is disabled or a download
		/// fails.
		/// </summary>
		public enum PatchStatus { BadClient, PatchFound, Latest, BadConnection, BadPatchFile, Aborted };
		#region Variable Declarations
		private string sNewVersion;
		/// <summary>
		/// Rows from the update-files query, used as a queue: index 0 is the current download and
		/// is removed only when it completes.
		/// </summary>
		private System.Data.DataRowCollection ActiveDownloads;
		public bool bReturn = false;
		public bool bUpdateFound = false;
		public PatchStatus Status = PatchStatus.Aborted;

		#endregion

		public MainWindow()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Shows the window modally, blocking until some path closes it, and then returns whatever
		/// Status was set by then.
		/// </summary>
		public static PatchStatus Call()
		{
			
				MainWindow mw = new MainWindow();
				mw.bUpdateFound = false;
				mw.ShowDialog();
				return mw.Status; 
		}

		public void RunUpdate()
		{
			// The list is cleared because each message from the worker is appended as a new line.
			lbStatus.Items.Clear();
			lbStatus.Items.Add("Checking Client ID");
			BackgroundWorker worker = new BackgroundWorker();
			worker.WorkerReportsProgress = true;
			worker.DoWork += new DoWorkEventHandler(worker_DoWork);
			worker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
			worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(Scan_RunWorkerCompleted);
			worker.RunWorkerAsync();
		}

		/// <summary>
		/// Runs when worker_DoWork returns, which is right after the first asynchronous download
		/// starts, not when all downloads finish. An exception thrown in DoWork, such as a missing
		/// version row, arrives here as e.Error and closes the window.
		/// </summary>
		public void Scan_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			
			if (e.Error != null)
			{
				MessageBox.Show(e.Error.Message);
				Close();
			}
			if (bReturn) bUpdateFound = true;
			else bUpdateFound = false;
			

		}

		#region Get the files and download them

		private void worker_DoWork(object sender, DoWorkEventArgs e)
		{
			// Delays the check by one second on the worker thread; the UI stays responsive.
			Thread.Sleep(1000);
			string sCurVersion = "";
			string sPrograms_pk ="";

			DataMod dm = new DataMod();

//      Open connection to database
//      locate the client
//      If there is a valid client then do a check
			if (dm.OpenDBServer())
			{
				// Only a client row whose WINTAX and ACCOUNT_STATUS are both 'Y' counts as valid;
				// ?? "" substitutes an empty string for a null ID.
				dm.OpenMySqlQuery("SELECT PK FROM CLIENT WHERE CLIENT_ID='" + MySqlHelper.EscapeString(FMain.sClientID ?? "") +
                                                                        "' AND WINTAX='Y' AND ACCOUNT_STATUS='Y'");
				if (dm.dsMySql.Tables[0].Rows.Count > 0)
				{
					((BackgroundWorker)sender).ReportProgress(0, "Program Validity Checked");
					// A missing or empty NewVersion.dta is treated as version 1.0.
					if (File.Exists("NewVersion.dta"))
					{
						sCurVersion = File.ReadAllText("NewVersion.dta");
						if (sCurVersion == "" || sCurVersion == null) sCurVersion = "1.0";
					}
					else sCurVersion = "1.0";

					dm.OpenMySqlQuery(string.Format("SELECT * FROM program_version_update_2016 WHERE TYPE='{0}'", MySqlHelper.EscapeString(FMain.sProgramType ?? "")));
					// Assumes at least one row exists for the program type; with none, Rows[0]
					// throws and the error is shown by Scan_RunWorkerCompleted.
					sNewVersion = dm.dsMySql.Tables[0].Rows[0]["app_version"].ToString(); 
					sPrograms_pk = dm.dsMySql.Tables[0].Rows[0]["PK"].ToString();

					if (dm.dsMySql.Tables[0].Rows[0]["enabled"].ToString() == "N")
					{
						((BackgroundWorker)sender).ReportProgress(0, "Patching is currently disabled, please try again later.");
						Thread.Sleep(3000);
						Dispatcher.Invoke(new Action(() =>
						{	
							this.Close(); 
						})
						);
						return;
					}

					// Plain string equality, so "1.1" and "1.10" count as different versions.
					if (sNewVersion == sCurVersion)
					{
						Status = PatchStatus.Latest;
						((BackgroundWorker)sender).ReportProgress(0, "Your program version is up to date.");
						Thread.Sleep(3000);
						Dispatcher.Invoke(new Action(() =>
						{
							this.Close();
						})
						);
						
						return;
					}
					
					// sCurVersion is inserted unquoted, so the database compares it numerically,
					// e.g. "1.0" gives file_version > 1.0.
					dm.OpenMySqlQuery(string.Format("SELECT * FROM program_version_update_files_2016 " +
                                                    "WHERE file_version > {0} AND program_version_pk = {1}", sCurVersion, sPrograms_pk));
					((BackgroundWorker)sender).ReportProgress(0, "Getting Updates");
					ActiveDownloads = dm.dsMySql.Tables[0].Rows;
					if (ActiveDownloads.Count > 0)
					{
						((BackgroundWorker)sender).ReportProgress(0, "");
						using (WebClient wc = new WebClient())
						{
							try
							{
								wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadChanged);
								wc.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadComplete);
								// With no download_folder, the file lands directly in PatchFiles;
								// otherwise in PatchFiles\folder, which is created first because
								// the download does not create directories.
								if (ActiveDownloads[0]["download_folder"].ToString() == "")
								{
									string sFileNAme = ActiveDownloads[0]["file_name"].ToString();
									wc.DownloadFileAsync(new Uri(ActiveDownloads[0]["link_url"].ToString()), String.Format("PatchFiles\\{0}", sFileNAme));
								}
								else
								{
									if (!Directory.Exists(String.Format("PatchFiles\\{0}", ActiveDownloads[0]["download_folder"].ToString()))) Directory.CreateDirectory(String.Format("PatchFiles\\{0}", ActiveDownloads[0]["download_folder"].ToString()));
									string sFileNAme = ActiveDownloads[0]["file_name"].ToString();
									wc.DownloadFileAsync(new Uri(ActiveDownloads[0]["link_url"].ToString()), String.Format("PatchFiles\\{0}\\{1}", ActiveDownloads[0]["download_folder"].ToString(), sFileNAme));
								}
							}
							catch
							{
								if (File.Exists(String.Format("PatchFiles\\{0}", ActiveDownloads[0]["file_name"].ToString())))
									File.Delete(String.Format("PatchFiles\\{0}", ActiveDownloads[0]["file_name"].ToString()));
								Status = PatchStatus.BadPatchFile;
								return;
							}
						}
					}
					else
					{   //no file is newer than this version
						Status = PatchStatus.Latest;
						Dispatcher.Invoke(new Action(() =>
						{
							this.Close();
						}));
					}
				}
				else
				{
					Status = PatchStatus.BadClient;
					((BackgroundWorker)sender).ReportProgress(0, "Could not locate valid client info, please insure that your client ID is correct.");
					Thread.Sleep(3000);
					Dispatcher.Invoke(new Action(() =>
						{
							this.Close(); 
						})
					);
				}
			}
			else
			{
				Status = PatchStatus.BadConnection;
				((BackgroundWorker)sender).ReportProgress(0, "Could not connect to the update sever, please insure that you have an internet connection.");
				Thread.Sleep(3000);
				Dispatcher.Invoke(new Action(() =>
					{	
						this.Close(); 
					})
						
				);
			}
		}

		

		/// <summary>
		/// Replaces the last list line instead of adding one, so progress updates in place;
		/// Dispatcher.Invoke is used because this handler may run off the UI thread.
		/// </summary>
		private void DownloadChanged(object sender, DownloadProgressChangedEventArgs e)
		{

			string temp = String.Format("\r{0}    downloaded {1} of {2} bytes. {3} % complete...",
				(ActiveDownloads[0]["file_name"]), e.BytesReceived, e.TotalBytesToReceive, e.ProgressPercentage);
			Dispatcher.Invoke(new Action(() => { lbStatus.Items[lbStatus.Items.Count - 1] = temp; }));
		}

		/// <summary>
		/// Each completion either stops on error, starts the next queued file, or applies the patch
		/// once the queue is empty.
		/// </summary>
		private void DownloadComplete(object sender, AsyncCompletedEventArgs e)
		{
			if (e.Error != null)
			{   //if the file didn't download, there was an error
				SelnerelUtils.ShowMessage("There was an issue downloading the patch. Please try again later.");
				Dispatcher.Invoke(new Action(() => { this.Close(); }));
			}
			else
			{   Thread.Sleep(500);  //give them a little time to read
				ActiveDownloads.RemoveAt(0);
				if (ActiveDownloads.Count == 0)
				{   //if there are no more downloads needed, continue
					Dispatcher.Invoke(new Action(() =>
					{
						lbStatus.Items.Add("Download Complete!");
					}));
					Status = PatchStatus.PatchFound;
					// The new version is recorded inside PatchFiles first and copied to the
					// working folder only after every file is applied, so a failed apply keeps the
					// old version on record.
					File.WriteAllText("PatchFiles\\NewVersion.dta", sNewVersion);
					bool bInputOK = true;

					if (!SelnerelUtils.YesNo("Would you like to apply the patch now?"))
					{
						Dispatcher.Invoke(new Action(() =>
						{
							this.Close();  //if they don't want to immediately update, exit out
						}));
					}
					else while (bInputOK)
						{
							Boolean mutexset = false;
							Mutex hPrgMutex = new Mutex(false, FMain.CurrentProgram.sMutex);
							try
							{
								// A zero timeout returns at once; false means another process
								// still holds the mutex, i.e. the program is running.
								mutexset = hPrgMutex.WaitOne(0, false);
							}
							catch (AbandonedMutexException)
							{
								// An abandoned mutex still passes ownership to this thread, so it
								// counts as acquired.
								mutexset = true;
							}

							if (mutexset)
							{
								Dispatcher.Invoke(new Action(() =>
								{
									lbStatus.Items.Add("Applying Patch...");
								}));
								// Collects top-level files plus one level of subfolders; deeper
								// folders are not scanned.
								List<string> filelist = Directory.GetFiles("PatchFiles").ToList();
								List<string> dirlist = Directory.GetDirectories("PatchFiles").ToList();

								foreach (String s in dirlist)
								{
									filelist.AddRange(Directory.GetFiles(s).ToList());
									// Creates the matching backup and working subfolders so later
									// copies into them have a target.
									Directory.CreateDirectory(String.Format("PatchFilesBackup/{0}", new DirectoryInfo(s).Name));
									Directory.CreateDirectory(new DirectoryInfo(s).Name);
								}

								List<string> sBackedUpItems = new List<string>(); //if the patching fails, we need to know what we've already done
								// NewVersion.dta is excluded here and copied last; Remove with a
								// null from Find is a no-op when the file is absent.
								filelist.Remove(filelist.Find(x => x.Contains("NewVersion.dta")));
								filelist.Remove(filelist.Find(x => x.Contains("Thumbs.db")));

								foreach (String s in filelist)
								{   //now move the new files into place...
									try
									{
										// Strips the leading folder, e.g. "PatchFiles\sub\a.dll"
										// becomes "sub\a.dll", a path relative to the working
										// folder.
										string sFileName = s.Substring(s.IndexOf('\\') + 1);  // get only the files name, not path
										bool Backup = false;
										if (File.Exists(sFileName))
										{  //if the file already exists, backup the existing one and replace it with the new one
											File.Copy(sFileName, String.Format("PatchFilesBackup/{0}", sFileName), true);
											Backup = true;
										}
										File.Copy(s, sFileName, true);
										// Only files that were overwritten are tracked, so a
										// rollback restores just those.
										if (Backup) sBackedUpItems.Add(String.Format("PatchFilesBackup/{0}", sFileName));
									}
									catch
									{
										// Restores each backed-up original, e.g.
										// "PatchFilesBackup/sub\a.dll" maps back to "sub\a.dll".
										foreach (string u in sBackedUpItems)
										{   //a replacement file failed to copy, put the original file back
											string sFileName = u.Substring(u.IndexOf('/') + 1);
											File.Copy(u, sFileName, true);
										}
										DirectoryInfo ddir = new DirectoryInfo("PatchFilesBackup");
										// Deletes only files at the top level of PatchFilesBackup.
										foreach (FileInfo sdel in ddir.GetFiles()) sdel.Delete();
										MessageBox.Show(String.Format("There was an issue applying the patch. The file {0}, could not be applied. If this is a " +
											"network install, please insure that no other workstation has the application currently running.",
											System.IO.Path.GetFileName(s))); //provide user w/info for self-diagnosis
										Dispatcher.Invoke(new Action(() => { Application.Current.Shutdown(); }));  //no site support for network shares, this may mess them up, but nothing we can do
										return;
									}
								}
								try
								{
									File.Copy("PatchFiles/NewVersion.dta", System.IO.Path.GetFileName("NewVersion.dta"), true);
								}
								catch { }
								// Recreates an empty PatchFiles so the next update starts from a
								// clean download folder.
								Directory.Delete("PatchFiles", true);
								Directory.CreateDirectory("PatchFiles");
								Dispatcher.Invoke(new Action(() =>
								{
									lbStatus.Items.Add("");
									lbStatus.Items.Add("Patch Complete! Attempting to restart the application.");
								}));
								Thread.Sleep(3000);  //give them time to read
								// Released before the restart so the relaunched program can take
								// the mutex itself.
								hPrgMutex.ReleaseMutex();
								hPrgMutex.Dispose();
								// The program is relaunched only if its executable exists in the
								// working folder.
								if (File.Exists(FMain.CurrentProgram.sExeName)) System.Diagnostics.Process.Start(FMain.CurrentProgram.sExeName);
								bInputOK = false;
								Dispatcher.Invoke(new Action(() =>
								{
									this.Close();
								}));
								break;  //get out of the loop
							}
							else
							{
								hPrgMutex.Dispose();
								MessageBoxResult mResult = MessageBox.Show(String.Format("Close {0} To Continue!",
									FMain.CurrentProgram.sExeName), "test", MessageBoxButton.OKCancel);
								// OK loops back for another mutex attempt; Cancel closes the
								// window and leaves the files unapplied.
								if (MessageBoxResult.Cancel == mResult)
								{
									Dispatcher.Invoke(new Action(() =>
									{
										Close();
									}));
									break;	//if the user aborts, get out of the loop
								}
							}
						}//while
				}
				else
				{   //keep downloading
					// Starts the next queued file; its completion re-enters this method,
					// continuing the chain.
					using (WebClient wc = new WebClient())
					{
						try
						{
							wc.DownloadProgressChanged += new DownloadProgressChangedEventHandler(DownloadChanged);
							wc.DownloadFileCompleted += new AsyncCompletedEventHandler(DownloadComplete);
							if (ActiveDownloads[0]["download_folder"].ToString() == "")
							{
								string sFileNAme = ActiveDownloads[0]["file_name"].ToString();
								wc.DownloadFileAsync(new Uri(ActiveDownloads[0]["link_url"].ToString()), String.Format("PatchFiles\\{0}", sFileNAme));
							}
							else
							{
								if (!Directory.Exists(String.Format("PatchFiles\\{0}",
									ActiveDownloads[0]["download_folder"].ToString()))) Directory
										.CreateDirectory(String.Format("PatchFiles\\{0}", ActiveDownloads[0]["download_folder"].ToString()));
								string sFileNAme = ActiveDownloads[0]["file_name"].ToString();
								wc.DownloadFileAsync(new Uri(ActiveDownloads[0]["link_url"].ToString()),
									String.Format("PatchFiles\\{0}\\{1}", ActiveDownloads[0]["download_folder"].ToString(), sFileNAme));
							}
						}
						catch
						{
							if (File.Exists(String.Format("PatchFiles\\{0}", ActiveDownloads[0]["file_name"].ToString())))
								File.Delete(String.Format("PatchFiles\\{0}", ActiveDownloads[0]["file_name"].ToString()));
							Status = PatchStatus.BadPatchFile;
							return;
						}
					}
				}
			}
		}

		private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			// Runs on the UI thread, since the worker was created there, so the list is updated
			// directly.
			lbStatus.Items.Add((e.UserState as string));
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			RunUpdate();
		}

		#endregion

		private void lbStatus_LayoutUpdated(object sender, EventArgs e)
		{
			// Keeps the newest status line in view after every layout pass.
			if (lbStatus.Items.Count > 0) lbStatus.ScrollIntoView(lbStatus.Items[lbStatus.Items.Count - 1]);
		}

		

	}
}
