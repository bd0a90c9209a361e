// Stand-in for ComponentOne's C1.C1Zip archive classes, handing on to System.IO.Compression.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace C1.C1Zip
{
	public enum CompressionLevelEnum
	{
		NoCompression,
		DefaultCompression,
		BestSpeed,
		BestCompression
	}

	/// <summary>
	/// A zip archive on disk: the constructor opens it, or creates it when there is none.
	/// </summary>
	public class C1ZipFile
	{
		public C1ZipFile(string fileName)
		{
			FileName = fileName;
			CompressionLevel = CompressionLevelEnum.DefaultCompression;
			if (!File.Exists(fileName))
				using (ZipFile.Open(fileName, ZipArchiveMode.Create)) { }
			Entries = new C1ZipEntryCollection(this);
		}

		public string FileName { get; private set; }
		public CompressionLevelEnum CompressionLevel { get; set; }
		public C1ZipEntryCollection Entries { get; private set; }

		internal CompressionLevel Level
		{
			get
			{
				switch (CompressionLevel)
				{
					case CompressionLevelEnum.NoCompression: return System.IO.Compression.CompressionLevel.NoCompression;
					case CompressionLevelEnum.BestSpeed: return System.IO.Compression.CompressionLevel.Fastest;
					// BestCompression falls here too, so it compresses no harder than
					// DefaultCompression in this stub, unlike C1Zip, where it selects the
					// strongest level.
					default: return System.IO.Compression.CompressionLevel.Optimal;
				}
			}
		}
	}

	public class C1ZipEntryCollection : IEnumerable<C1ZipEntry>
	{
		private readonly C1ZipFile zip;

		internal C1ZipEntryCollection(C1ZipFile zip)
		{
			this.zip = zip;
		}

		/// <summary>
		/// Stores the file in the archive under its own name, replacing an entry of that name.
		/// </summary>
		public void Add(string fileName)
		{
			using (var archive = ZipFile.Open(zip.FileName, ZipArchiveMode.Update))
			{
				string name = Path.GetFileName(fileName);
				var old = archive.GetEntry(name);
				if (old != null)
					old.Delete();
				archive.CreateEntryFromFile(fileName, name, zip.Level);
			}
		}

		public IEnumerator<C1ZipEntry> GetEnumerator()
		{
			using (var archive = ZipFile.OpenRead(zip.FileName))
				return archive.Entries.Select(x => new C1ZipEntry(zip, x.FullName)).ToList().GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	public class C1ZipEntry
	{
		private readonly C1ZipFile zip;

		internal C1ZipEntry(C1ZipFile zip, string fileName)
		{
			this.zip = zip;
			FileName = fileName;
		}

		public string FileName { get; private set; }

		public void Extract(string destination)
		{
			using (var archive = ZipFile.OpenRead(zip.FileName))
				archive.GetEntry(FileName).ExtractToFile(destination, true);
		}
	}
}
