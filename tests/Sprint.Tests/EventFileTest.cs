using System;
using System.IO;
using System.Reflection;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Windows.Resources
{
	/// <summary>
	/// Mono has no PresentationCore, yet it reads every assembly attribute of Sprint.exe (among them
	/// WPF's content-file attribute for DefaultDraws.xml) when the tests first use its internals.
	/// This type answers for that attribute only; the tests never touch WPF.
	/// </summary>
	[AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
	public sealed class AssemblyAssociatedContentFileAttribute : Attribute
	{
		public AssemblyAssociatedContentFileAttribute(string path)
		{
		}
	}
}

namespace Simpler.Tenpin.Sprint.Tests
{
	/// <summary>
	/// Each test opens a fresh event file in the program's data folder, as the splash screen does,
	/// and removes it afterwards. DataService is static, so tests run one at a time.
	/// </summary>
	public abstract class EventFileTest : IDisposable
	{
		protected string FileName;

		static EventFileTest()
		{
			AppDomain.CurrentDomain.AssemblyResolve += (s, e) => new AssemblyName(e.Name).Name == "PresentationCore" ? typeof(EventFileTest).Assembly : null;
		}

		protected EventFileTest()
		{
			Open();
		}

		private void Open()
		{
			FileName = DataService.DBPATH + "test-" + Guid.NewGuid().ToString("N") + ".sdf";
			DataService.OpenFile(FileName);
		}

		public void Dispose()
		{
			File.Delete(FileName);
		}
	}
}
