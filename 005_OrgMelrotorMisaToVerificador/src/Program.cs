/*
 * Holds the verifier's shared state and opens the main window. start creates each missing
 * singleton, sets the PDF report writer and empties globalMatches. It can be called again to reset
 * a run while keeping the stores and resources. Main calls it before the window opens.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using Org.Melrotor.MisaTo.NortaRio;

namespace Org.Melrotor.MisaTo.Verificador
{
	// El objeto Program es usado para computar las verificaciones
	static class Program
	{
		public static GlobalDigestsSearch globalMatches = new GlobalDigestsSearch();
		public static GlobalFile2Sign globalFile2Sign = new GlobalFile2Sign();
		public static GlobalCertStores globalCertStores = null;

		public static string mainPath = null;
		public static CreadorInformes informesManager = null;
		/// <summary>Texts of the ratings (Resources/info).</summary>
		public static ResourceManager resmgr = null;

		public static void start()
		{
			if (resmgr == null)
				resmgr = new ResourceManager("Org.Melrotor.MisaTo.Verificador.Resources.info", typeof(Program).Assembly);
			if (mainPath == null)
				mainPath = Application.StartupPath;
			if (globalCertStores == null)
				globalCertStores = new GlobalCertStores();
			if (informesManager == null)
				informesManager = new CreadorInformes();
			// The writer is assigned on every call, not only when informesManager is first
			// created.
			CreadorInformes.writer = InformePDF.escribe;
			globalMatches.clean();
		}

		/// <summary>
		/// Punto de entrada principal para la aplicación.
		/// </summary>
		[STAThread]
		static void Main()
		{
			start();


			// These are set before Run because SetCompatibleTextRenderingDefault must be called
			// before any window is created.
			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);
			Application.Run(new MainVerify());
		}
	}
}
