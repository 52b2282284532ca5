/*
 * Maps each data file to the signature files that point to it. A signature is skipped if it is
 * already in the list, either as the same object or with the same fileIn path. filesByPath indexes
 * a data file by its path when that file first gets an entry.
 */
using System;
using System.Collections.Generic;

namespace Org.Melrotor.MisaTo.Verificador
{
	class GlobalFile2Sign
	{
		internal Dictionary<FileData, List<FileData>> files = new Dictionary<FileData, List<FileData>>();
		internal Dictionary<string, FileData> filesByPath = new Dictionary<string, FileData>();

		internal void addFile(FileData farchivo, FileData ffirma)
		{
			if (files.ContainsKey(farchivo))
			{
				if (files[farchivo].Contains(ffirma)) return;
				foreach (FileData f in files[farchivo])
				{
					if (ffirma.IO.fileIn.Equals(f.IO.fileIn)) return;
				}
				files[farchivo].Add(ffirma);
			}
			else
			{
				List<FileData> l = new List<FileData>();
				l.Add(ffirma);
				files.Add(farchivo, l);
				if (filesByPath.ContainsKey(farchivo.IO.fileIn)) return;
				filesByPath.Add(farchivo.IO.fileIn, farchivo);
			}
		}
	}
}
