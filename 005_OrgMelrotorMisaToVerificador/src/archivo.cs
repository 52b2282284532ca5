/*
 * Wraps a FileData and searches its folder for signature files that sign it. searchSign lists the
 * sibling files and keeps those whose names pass checkFileCoincidence. It builds and parses a
 * FileData for each one, and registers the pair in Program.globalFile2Sign when the resolved
 * signed path equals this file's full path. checkFileCoincidence compares bare file names with the
 * helpers chopExtension and getExtension.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Org.Melrotor.MisaTo;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Org.Melrotor.MisaTo.NortaRio;

namespace Org.Melrotor.MisaTo.Verificador
{
	class archivo 
	{
		/// <summary>
		/// The file being checked; name and nameComplete both read through its IO member.
		/// </summary>
		public FileData reference;
		public string name
		{
			get{return reference.IO.name;}
		}
		public string nameComplete
		{
			get{return reference.IO.fileIn;}
		}
		private List<FileData> possibleFile;
		
		
		public archivo(FileData f)
		{
			this.reference = f;
			
		}
		
		public void searchSign(MyBackgroundWorker2 w)
		    {
		    	string folder = Directory.GetParent(nameComplete).Name;
		    	
		    	FileInfo[] list = Directory.GetParent(nameComplete).GetFiles();
		    	
		    	possibleFile = new List<FileData>();
		    	
		    	for (int i = 0; i < list.Length; i++) {
		    		// The file itself is skipped, and tryStrict is false so the looser prefix and
		    		// editor-extension rules also apply.
		    		if(!list[i].Name.Equals(name) && checkFileCoincidence(list[i].FullName,nameComplete,false))
		    		{
		    			FileData fd = new FileData();
		    			fd.backwork = w;
		    			fd.Nombre = list[i].Name;
		    			fd.IO.setFileIn(list[i].FullName);
		    			fd.parent_grid = this.reference.parent_grid;
		    			fd.firmaAsociada.start(fd.IO.fileIn, null, null);
		    			// Signatures typed PDF_SIGNED are not asked to search; other types with a
		    			// possible reference let each CMS look for its signed file.
		    			if (fd.firmaAsociada.hasPossibleFileReference() && fd.firmaAsociada.tipo!=firma.Tipo.PDF_SIGNED)
						{
		    				foreach (MyCms cms in fd.firmaAsociada.myCms) {
								cms.reference.setupBw(null);
		    					cms.searchFileSigned(true);
		    				}
			    			
		    				
						}
		    			// The resolved path must equal nameComplete exactly as a string, and at
		    			// least one CMS must exist, before the pair is registered.
		    			if (fd.firmaAsociada.hasFileReference() && fd.firmaAsociada.fileSignedPath.Equals(nameComplete) && fd.firmaAsociada.myCms!=null && fd.firmaAsociada.myCms.Count>0)
		    			{
		    				Program.globalFile2Sign.addFile(this.reference, fd);
		    			}
		    			
		    		}
				}
		    }
		
		/// <summary>
		/// Example: sign "sampleCms.p7s" against "sampleCms.txt" gives "sampleCms" for both chopped
		/// names. The names differ, so the result is true unless "txt" is in signExtensionsWOPDF.
		/// </summary>
		public static bool checkFileCoincidence(string nameSign,string nameFile,bool tryStrict)
		{
			//Obtener nombre de firma sin path
			string file;
			if(nameSign.IndexOf(Path.DirectorySeparatorChar)==-1)
				file = nameSign;
			else
			{
				FileInfo a = new FileInfo(nameSign);
				file = a.Name;
			}
			//Obtener nombre de archivo sin path
			string archivo;
			if(nameFile.IndexOf(Path.DirectorySeparatorChar)==-1)
				archivo = nameFile;
			else
			{
				FileInfo a = new FileInfo(nameFile);
				archivo = a.Name;
			}
			
			//Modelo 1: Ej: Firma: sampleCms.p7s o dir.asic Archivo: MVNXSamples/sampleCms.txt o MVNXSamples.asic
			//1. Buscamos coincidencia directa en base a la extensión de la firma 
			//1.    Eliminamos la extension de la firma
        	
			string signFileWithoutExtension = chopExtension(file);
			// The second test makes sure the signature name really had an extension to remove.
			if(archivo.Equals(signFileWithoutExtension) && !signFileWithoutExtension.Equals(file))
			    return true;
			if (tryStrict) 
				return false;
		    string fileWithoutExtension = chopExtension(archivo);
			
			string[] editorExtensions = SpecialExtensions.signExtensionsWOPDF.ToArray();
				
			//1.2 Buscamos coindicendia indirecta con editores
			//Ej: sampleDoc.docx - sampleDoc.docx.p7m
			if (fileWithoutExtension.Equals(signFileWithoutExtension) && !file.Equals(archivo))
				if (!Array.Exists(editorExtensions,e=>e==getExtension(archivo)))
					return true;
			
			// Prefix rule: "report_signed.p7s" chops to "report_signed" and "report.pdf" to
			// "report". The first six characters match, and the next one, '_', is in the list, so
			// the result is true; "reportX" would fail.
			if (signFileWithoutExtension.Length > fileWithoutExtension.Length)
			{
				if(signFileWithoutExtension.Substring(0,fileWithoutExtension.Length).Equals(fileWithoutExtension))
				{
					List<char> backList = new List<char>() { ' ', '_', '.', '-' };
					if (backList.Contains(signFileWithoutExtension[fileWithoutExtension.Length]))
						return true;
					else
						return false;
				}
			}
			else if (fileWithoutExtension.Length > signFileWithoutExtension.Length)
				if(fileWithoutExtension.Substring(0, signFileWithoutExtension.Length).Equals(signFileWithoutExtension))
				{
					List<char> backList = new List<char>() { ' ', '_', '.', '-' };
					if (backList.Contains(fileWithoutExtension[signFileWithoutExtension.Length]))
						return true;
					else
						return false;
				}
			
			// Reached when the chopped names have equal length but differ, or neither is a prefix
			// of the other.
			return false;
		}
		
		/// <summary>
		/// Remove the file extension from the file name without path
		/// </summary>
		private static string chopExtension(string file)
		{
			// Greedy capture drops only the last extension, so "a.docx.p7m" becomes "a.docx"; a
			// name with no dot comes back unchanged.
			Regex regex = new Regex(@"^(.*)[.][^.]+$", RegexOptions.Compiled);
	        Match matching = regex.Match(file);
	        if (matching.Success && matching.Groups.Count >= 2)
	            return matching.Groups[1].ToString();
	        else
	            return file;
		}
		
		/// <summary>
		/// Get the file extension of the file name without path
		/// </summary>
		private static string getExtension(string file)
		{
			Regex regex = new Regex(@"^.*[.]([^.]+)$", RegexOptions.Compiled);
	        Match matching = regex.Match(file);
	        // A name with no dot gives an empty extension.
	        if (matching.Groups.Count >= 2)
	            return matching.Groups[1].ToString();
	        else
	            return "";
		}
	}
}
