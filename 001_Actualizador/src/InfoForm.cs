/*
 * Runs an update in stages on a hidden form whose animated tray icon toggles the window.
 * check_back fetches a JSON reply for Program.code into static parallel arrays (URL, SHA1, size
 * and name per file) plus a command and its parameters, and check_finish then starts the download
 * stage. dBack saves each file to the temp folder, resuming with ranged requests after errors and
 * reporting progress through dNoty, and dFinish then compares each file's SHA1 with the server
 * value. Errors from the check and download stages travel only through the static exceptionMsg,
 * which dFinish turns into a message box. pruebaInstall and SaveSetupUpdate both build their path
 * from the temp folder plus comand, so they expect that file to be among the downloads.
 */
using System;
using System.Net;
using System.Windows.Forms;
using System.Threading;
using System.IO;
using System.Text;
using System.Drawing;
using System.Diagnostics;
using System.Collections.Generic;

using Actualizador.Properties;
using System.Text.RegularExpressions;
using Jayrock.Json;
using System.Security.Cryptography;




namespace Actualizador {

    public partial class InfoForm : Form {

        // Variables for json output string:
        public static string exceptionMsg = null;
        /// <summary>
        /// The four arrays are parallel: index i in each describes the same entry of the reply's
        /// "files" list, and a missing key leaves "" rather than null. Being static, they are
        /// shared by every InfoForm instance.
        /// </summary>
        public static string[] downloadUrl = null;
        public static string[] sha1Sum = null;
        public static string[] size = null;
        public static string[] name = null;
        /// <summary>
        /// comand and param keep their previous value, initially null, when the reply lacks
        /// "command" or "params"; pruebaInstall treats a null param as "".
        /// </summary>
        public static string comand = null;
        public static string param = null;
        /// <summary>
        /// dBack sets these per file to the current URL and temp-folder target, so after the loop
        /// they hold the last file's values.
        /// </summary>
        private static string localPath = null;
        private static string fileUrl = null;

        /// <summary>
        /// Frames for the tray animation, shown in insertion order by timeIco_Tick.
        /// </summary>
        private List<Icon> icons = new List<Icon>();

		public InfoForm() {
			InitializeComponent();

            // Deleting close button:
            IntPtr hmenu = Exports.GetSystemMenu(this.Handle, false);
            // Removal is by position (count - 1), so whichever item is last in the system menu at
            // this point is the one removed.
            int menuItemCount = Exports.GetMenuItemCount(hmenu);
            Exports.RemoveMenu(hmenu, menuItemCount - 1, (uint)Exports.MenuFlags.MF_BYPOSITION); 

			if (Program.language.Equals("es")) {
				this.Text = "Actualización - MisaTo";
			} else {
				this.Text = "Update process - MisaTo";
			}
			// The form starts hidden and is shown only through notifyIcon1_MouseClick; the tray
			// icon itself appears on the first timer tick.
			this.Visible = false;

            icons.Add(Resources.anim1);
            icons.Add(Resources.anim2);
            icons.Add(Resources.anim3);
            icons.Add(Resources.anim4);
            icons.Add(Resources.anim5);
            icons.Add(Resources.anim6);
            icons.Add(Resources.anim7);
            icons.Add(Resources.anim8);

            timeIco = new System.Windows.Forms.Timer();
            
            // With 8 frames at 125 ms each, the animation completes one loop every second.
            timeIco.Interval = 125;
            
            timeIco.Tick += new EventHandler(timeIco_Tick);

            timeIco.Start();

			// Starting the first worker here begins the whole chain: check, download, then verify.
			pruebaCheck();
		}

        /// <summary>
        /// The modulo after each increment keeps icon_pos in 0..Count-1; after frame index 7 it
        /// wraps to 0.
        /// </summary>
        private int icon_pos = 0;
        public System.Windows.Forms.Timer timeIco;

        private void timeIco_Tick(object sender, EventArgs e)
        {

            // The first tick is what makes the tray icon appear; later ticks only swap the frame.
            notifyIcon1.Icon = icons[icon_pos % icons.Count];
            icon_pos++;
            icon_pos = icon_pos % icons.Count;
            notifyIcon1.Visible = true;
        }

        // Forbid move window:
        bool Moveable = false;

        /// <summary>
        /// While Moveable is false, returning before base.WndProc swallows the matched messages, so
        /// Windows never acts on them.
        /// </summary>
        protected override void WndProc(ref Message m){

            if (m.Msg == (int)Exports.UacMessages.WM_INITMENUPOPUP) {
                Int32 lParam = m.LParam.ToInt32();
                // The high word of lParam is nonzero when the popup is the window menu, so only
                // that menu gets its 0xF010 entry disabled (flag 3) or enabled (0).
                Int32 systemMenu = lParam / 0x10000;
                if (systemMenu != 0) {
                    int toSet = 0;
                    if (!this.Moveable) { toSet = 3; } // MF_GRAYED | MF_DISABLED
                    Exports.EnableMenuItem(m.WParam, 0xF010, toSet);
                }
            }

            if (!this.Moveable) {
                if (m.Msg == (int)Exports.UacMessages.WM_NCLBUTTONDOWN) {
                    // A nonclient left-button press with hit-test value 2 is dropped, so a drag
                    // from that area never starts.
                    if (m.WParam.ToInt32() == 2) { return; }
                }
                if (m.Msg == (int)Exports.UacMessages.WM_SYSCOMMAND) {
                    // The low four bits of the WM_SYSCOMMAND wParam are masked off before
                    // comparing with 0xF010.
                    if ((m.WParam.ToInt32() & 0xFFF0) == 0xF010) { return; }
                }
            }

            base.WndProc(ref m);
        }

		public MyBackgroundWorker bw;

		public void pruebaCheck() {

			if (Program.language.Equals("es")) {
				label1.Text = "Obteniendo información de actualización...";
			} else {
				label1.Text = "Obtaining information for the update process...";
			}

			// bw is replaced by the download worker in pruebaDescarga, so it refers to the most
			// recent stage.
			bw = new MyBackgroundWorker(new MyBackgroundWorker.MyBackStartDelegate(check_back), new MyBackgroundWorker.MyBackEndDelegate(check_finish));
			bw.RunWorkerAsync(null);
		}

		  private void check_back(MyBackgroundWorker me) {
			try {
				// Load variables from json file on the server:
				Connection con = new Connection();
	            string result;
				// The body is decoded as UTF-8 and parsed with Jayrock; the reply must be a JSON
				// object whose "files" value is an array of objects, or the casts below throw.
				byte[] bytes = con.DoGet("https://updates.example/cgi-bin/products/downloads.php?id=" + Program.code);
				result = Encoding.UTF8.GetString(bytes);

				JsonReader reader = new JsonTextReader(new StringReader(result));
				reader.Read();

				JsonObject reply = new JsonObject();
				reply.Import(reader);

				if (reply.Contains("files")) {
					JsonArray files;

					files = (JsonArray) reply["files"];
					downloadUrl = new string[files.Count];
					sha1Sum = new string[files.Count];
					size = new string[files.Count];
					name = new string[files.Count];

					for (int i = 0; i < files.Count; i++) {
						JsonObject file = (JsonObject) files[i];

						if (file.Contains("downloadURL")) {
							downloadUrl[i] = file["downloadURL"].ToString();
						} else {
							downloadUrl[i] = "";
						}
						if (file.Contains("SHA1")) {
							sha1Sum[i] = file["SHA1"].ToString();
						} else {
							sha1Sum[i] = "";
						}
						if (file.Contains("size")) {
							size[i] = file["size"].ToString();
						} else {
							size[i] = "";
						}
						if (file.Contains("name")) {
							name[i] = file["name"].ToString();
						} else {
							name[i] = "";
						}
					}
				} else {
					// The throw lands in the catch below and sets exceptionMsg, leaving the arrays
					// as they were (null on a first run).
					throw new Exception("Respuesta sin lista de archivos");
				}

				if (reply.Contains("command")) {
					comand = reply["command"].ToString();
				}

				if (reply.Contains("params")) {
					param = reply["params"].ToString();
				}

			} catch (Exception ex) {
				// Errors are not rethrown; exceptionMsg is the only thing check_finish sees.
				exceptionMsg = ex.Message;
			}
		}

		private void check_finish(MyBackgroundWorker me) {
			// A failed request or a reply without a file list downloads nothing: dFinish shows the failure.
			if (!isEmpty(exceptionMsg)) {
				dFinish(me);
				return;
			}
			if (Program.language.Equals("es")) {
				label1.Text = "Información de actualización correctamente obtenida";
			} else {
				label1.Text = "Update process required information obtained";
			}
			pruebaDescarga();
		}
		public void pruebaDescarga() {

			if (Program.language.Equals("es")) {
				label2.Text = "Descargando archivos necesarios...";
			} else {
				label2.Text = "Downloading required files...";
			}
			
			// dBack records errors in exceptionMsg instead of throwing, so dFinish decides between
			// success and failure.
			bw = new MyBackgroundWorker(new MyBackgroundWorker.MyBackStartDelegate(dBack), new MyBackgroundWorker.MyBackEndDelegate(dFinish));
			bw.RunWorkerAsync(bw);
		}

		  public void dBack(MyBackgroundWorker me) {

				// Files are fetched one after another; an error on one file sets exceptionMsg, but
				// the loop still moves on to the next file.
				for (int i = 0; i < downloadUrl.Length; i++) {

					fileUrl = downloadUrl[i];
					// The server's "name" value is appended directly to the temp path; checkFiles
					// rebuilds the same path to hash the file.
					localPath = Path.GetTempPath() + name[i];

					try {
						webRequest = (HttpWebRequest) WebRequest.Create(fileUrl);
						webRequest.Proxy = Connection.defaultConnectionConfig.getWebProxy();
						webRequest.Credentials = CredentialCache.DefaultCredentials;

						webResponse = (HttpWebResponse) webRequest.GetResponse();
						// ContentLength is -1 when the server sends no length; then
						// alreadyDownloaded < lfile is never true and no resume happens.
						long lfile = webResponse.ContentLength;
						strResponse = webResponse.GetResponseStream();
						strLocal = new FileStream(localPath, FileMode.Create, FileAccess.Write, FileShare.None);

						int bytesSize = 0;
						// The buffer holds 2048 * 100 = 204,800 bytes.
						byte[] downBuffer = new byte[2048 * 100];
						long alreadyDownloaded = 0;

						// downloadRetry counts consecutive failures: any read that returns data
						// resets it to 0, and once it reaches 100 needRetry stays false and the
						// do-loop ends.
						int downloadRetry = 0;
						bool needRetry;

						do {
							needRetry = false;
							try {
								int status = (int) webResponse.StatusCode;

								// A non-2xx status goes to the catch below as a retryable failure;
								// a 206 reply to the range request passes.
								if (status < 200 || status >= 300) {
									throw new Exception("Fallo de servidor. Código_" + status);
								}

								needRetry = false;
								while ((bytesSize = strResponse.Read(downBuffer, 0, downBuffer.Length)) > 0) {
									alreadyDownloaded += bytesSize;
									strLocal.Write(downBuffer, 0, bytesSize);
									
									//if download process resumed, reset the retry counter:
									if (bytesSize > 0) {downloadRetry = 0;}
									
									// After each chunk, dNoty receives the file index, the bytes
									// written so far and the expected total.
									me.NotifyLock(new MyBackgroundWorker.MyBackNotifyCallbackDelegate(dNoty), new object[] {
										i,
										strLocal.Length,
										lfile
									});
								}
							} catch (Exception) {
								downloadRetry++;
								if (downloadRetry < 100) {
									needRetry = true;
								}
							}

							//resume download if any error:
							try {
								// A short file triggers a fresh request for the missing bytes.
								// Example: lfile 1,000,000 with 300,000 bytes written gives
								// AddRange(300000, 999999), and the new stream keeps appending to
								// the same FileStream.
								if (alreadyDownloaded < lfile) {

									//sleep 2 seconds:
									Thread.Sleep(2000);

									if (downloadRetry < 100) {
										needRetry = true;
									}

									// The old response is closed before the shared webResponse and
									// strResponse fields are replaced.
									webResponse.Close();
									webRequest = (HttpWebRequest) WebRequest.Create(fileUrl);
									webRequest.Proxy = Connection.defaultConnectionConfig.getWebProxy();
									webRequest.Credentials = CredentialCache.DefaultCredentials;
									webRequest.AddRange((int) alreadyDownloaded, (int) lfile - 1);
									
									webResponse = (HttpWebResponse) webRequest.GetResponse();
									strResponse = webResponse.GetResponseStream();
								}
							} catch (Exception) {
								downloadRetry++;
								if (downloadRetry < 100) {
									needRetry = true;
								}
							}

						} while (needRetry);
						// When retries run out the file stays short without setting exceptionMsg,
						// so only checkFiles' SHA1 comparison stands between it and the install
						// stage.
						webResponse.Close();

					} catch (Exception ex) {
						exceptionMsg = ex.Message;
					}

					// strLocal is closed in its own try so the handle is released even after a
					// failed download; an error here also sets exceptionMsg.
					try {
						strLocal.Close();
					} catch (Exception ex) {
						exceptionMsg = ex.Message;
					}
				}

		}

        /// <summary>
        /// These are fields rather than locals so the resume block can swap in a new request,
        /// response and stream; each file's iteration overwrites them.
        /// </summary>
        HttpWebRequest webRequest;
        Stream strResponse;
        Stream strLocal;
        HttpWebResponse webResponse;

        static int PercentProgress;

        private void dNoty(MyBackgroundWorker me, object progress) {
            object[] values = (object[])progress;
            int fileIndex = (int)values[0];
            long lstreamlocal = (long)values[1];
            long lstreamresponse = (long)values[2];

            // Integer percent: 512,000 of 2,048,000 gives 51,200,000 / 2,048,000 = 25; an unknown
            // or zero total shows 0.
            PercentProgress = lstreamresponse > 0 ? Convert.ToInt32((lstreamlocal * 100) / lstreamresponse) : 0;

            prgDownload.Value = PercentProgress;

            // fileIndex is shown 1-based.
            lblProgress.Text = "File: " + (fileIndex + 1) + ".  " + lstreamlocal + " of " + lstreamresponse + " (" + PercentProgress + "%)";
        }

		  public void dFinish(MyBackgroundWorker m) {

			if (Program.language.Equals("es")) {
				label2.Text = "Descarga completa. Comprobando archivos descargados";
			} else {
				label2.Text = "Completed Download. Checking downloaded files";
			}
			// Refresh repaints the labels now, before a modal MessageBox or the hashing in
			// checkFiles can hold up painting.
			this.Refresh();

			// Any error recorded by the check or download stage stops here, before any file is
			// hashed.
			if (!isEmpty(exceptionMsg)) {
				if (Program.language.ToLower().Equals("es")) {
					MessageBox.Show("Se produjo un fallo en el proceso de actualización. Inténtelo de nuevo más adelante", "Operación fallida", MessageBoxButtons.OK);
				} else {
					MessageBox.Show("An error happened during update process. Try again later.", "Operation failed", MessageBoxButtons.OK);
				}
				if (Program.language.Equals("es")) {
					label3.Text = "Se produjo un fallo en la descarga. No se procederá a completar la actualización. Intentelo de nuevo más tarde.";
				} else {
					label3.Text = "An error happened during update process. Can't complete the update process Try again later.";
				}
				return;
			}

			// On a match gestionaCierre is called with button1 disabled; on a mismatch the user
			// sees label3's text in a message box before Program.Close.
			if (checkFiles()) {
				if (Program.language.Equals("es")) {
					label3.Text = "Archivos descargados correctamente comprobados.";
				} else {
					label3.Text = "Downloaded files correctly checked";
				}
				button1.Enabled = false;
				Program.gestionaCierre();
			} else {

				if (Program.language.Equals("es")) {
					label3.Text = "Archivos inválidos o corruptos. No se completará la actualización. Intentelo de nuevo más tarde";
				} else {
					label3.Text = "Invalid or corrupt downloaded files. Can't complete update process. Try again later";
				}

				if (Program.language.ToLower().Equals("es")) {
					MessageBox.Show(label3.Text, "Operación fallida", MessageBoxButtons.OK);
				} else {
					MessageBox.Show(label3.Text, "Operation failed", MessageBoxButtons.OK);
				}

				Program.Close();
			}

		}
		// Gets SHA1 for the downloaded file and matches that with server values SHA1:
		private bool checkFiles() {
			bool status = true;

			// Every file is hashed even after a mismatch, and status ends false if any digest
			// differs.
			for (var i = 0; i < name.Length; i++) {
				FileStream file = new FileStream(Path.GetTempPath() + name[i], FileMode.Open);
				SHA1 mySHA1 = SHA1.Create();

				byte[] retVal = mySHA1.ComputeHash(file);
				// The comparison ignores case: ToHex gives "0AFF" for {0x0A, 0xFF}, and both sides
				// are lowered to "0aff".
				if (!ToHex(retVal).ToLower().Equals(sha1Sum[i].ToLower())) {
					status = false;
				}
				file.Close();
			}

			return status;
		}

		public void pruebaInstall() {

			if (Program.language.ToLower().Equals("es")) {
				label4.Text = "Comenzando la instalación de las actualizaciones";
			} else {
				label4.Text = "Update install process is beginning";
			}
			this.Refresh();

			// The command name is looked up in the temp folder where dBack saved files under their
			// "name" values.
			string comand_path = Path.GetTempPath() + comand;

			// Tell the system to delete the file if possible when the system is rebooted :
			Exports.MoveFileEx(Path.GetTempPath() + comand, null, Exports.MoveFileFlags.MOVEFILE_DELAY_UNTIL_REBOOT);
			
			// Obtains install parameters and replace variables for its values:
			string param_aux = resolve_expression(param ?? "", Program.ht);

			if (File.Exists(comand_path)) {

				//Execute install package:
				Process myProcess = Process.Start(comand_path, param_aux);

				// Process.Start returns null when no new process was started; either way the form
				// is hidden and Program.Close is called.
				if (myProcess == null) {
					if (Program.language.ToLower().Equals("es")) {
						MessageBox.Show("Se produjo un fallo al lanzar el proceso de instalación. Inténtelo de nuevo más adelante", "Operación fallida", MessageBoxButtons.OK);
					} else {
						MessageBox.Show("An error happened launching install process. Try again later.", "Operation failed", MessageBoxButtons.OK);
					}
				}

				this.Hide();
				Program.Close();
			} else {
				// A missing package reports the failure but leaves the form open.
				if (Program.language.ToLower().Equals("es")) {
					label4.Text = "Instalación fallida. Por favor intentelo de nuevo más tarde.";
				} else {
					label4.Text = "Install process failed. Try again later.";
				}
				if (Program.language.ToLower().Equals("es")) {
					MessageBox.Show("Se produjo un fallo en el proceso de instalación. Inténtelo de nuevo más adelante", "Operación fallida", MessageBoxButtons.OK);
				} else {
					MessageBox.Show("An error happened during install process. Try again later.", "Operation failed", MessageBoxButtons.OK);
				}
			}
		}

        /// <summary>
        /// Each byte becomes two uppercase hex digits; the builder grows past its initial capacity
        /// as needed.
        /// </summary>
        public static string ToHex(byte[] bytes)
        {
            // String Builder with some cappacity in the constructor:
            StringBuilder retval = new StringBuilder(bytes.Length);

            for (int i = 0; i < bytes.Length; i++)
            {
                retval.Append(bytes[i].ToString("X2"));
            }
            return retval.ToString();
        }

		  /// <summary>
		  /// Gives the same result as string.IsNullOrEmpty.
		  /// </summary>
		  public static bool isEmpty(string cad) {
			if (cad == null) {
				return true;
			}
			if (cad.Equals("")) {
				return true;
			}
			return false;
		}
        private void button1_Click(object sender, EventArgs e)
        {
			Program.Close();
        }
        private string resolve_expression(string expr, System.Collections.Hashtable ht)
        {
            // Replace variables (${...}):
            StringBuilder resolved = new System.Text.StringBuilder();
            // The regex matches the leftmost ${name} and captures everything after it; each pass
            // appends the text before the match, then the variable's value, and continues with the
            // rest. Example: "/S ${dir} /q" with dir set to "C:\x" appends "/S ", then "C:\x",
            // then expr becomes " /q", which no longer matches and is appended unchanged.
            Regex r = new Regex(@"\$\{([^}]+)\}(.*)$");
            Match m;


            // SearchText replaces
            do{
                m = r.Match(expr, 0);
                if (m.Success == false)
                {
                    break;
                }

                resolved.Append(expr.Substring(0, expr.Length - m.Groups[0].Length));

                expr = expr.Substring((expr.Length - m.Groups[2].Length), m.Groups[2].Length);
                string group = m.Groups[1].ToString();
                // variables replacement:
                if (ht.ContainsKey(group))
                {
                    resolved.Append(ht[group]);
                }
            } while (expr.Length > 0);

            resolved.Append(expr);

            return resolved.ToString();

        }
        /// <summary>
        /// Lets the user keep a copy of the temp-folder command file; the dialog opens in the
        /// user's documents folder and filters for .exe files.
        /// </summary>
        public void SaveSetupUpdate()
        {
            try
            {
                System.Windows.Forms.SaveFileDialog fileDialog = new System.Windows.Forms.SaveFileDialog();
                
                fileDialog.InitialDirectory = Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                fileDialog.DefaultExt = ".exe";
                fileDialog.Filter = "Install files (*.exe)|*.exe";

                // Brings this form to the foreground before the modal dialog opens over it.
                Exports.SetForegroundWindow(this.Handle.ToInt32());
                DialogResult resultado = fileDialog.ShowDialog(this);
                // Cancelling returns without copying; any exception, from the dialog or the copy,
                // ends in the message box below.
                if (resultado.Equals(DialogResult.Cancel))
                {
                    return;
                }

                // Copy install package to selected place:
                // Overwrites if already exits
                File.Copy(Path.GetTempPath() + comand, fileDialog.FileName, true);
            }catch(Exception){

				if (Program.language.ToLower().Equals("es")) {
					MessageBox.Show("Se produjo un fallo copiando el archivo de instalación. Inténtelo de nuevo más adelante", "Operación fallida", MessageBoxButtons.OK);
				} else {
					MessageBox.Show("An error happened during the copy of install file. Try again later", "Operation failed", MessageBoxButtons.OK);
				}
            }
        }

        private void notifyIcon1_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicking the tray icon toggles the form between hidden and shown.
            if (this.Visible)
            {
                this.Visible = false;
            }else{
                this.Visible = true;
            }
            
        }

        /// <summary>
        /// InitializeComponent wires button1's Click to this handler.
        /// </summary>
        private void button1_Click_1(object sender, EventArgs e)
        {
            Program.Close();
        }
    }
}
