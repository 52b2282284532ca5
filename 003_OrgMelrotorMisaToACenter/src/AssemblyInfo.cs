using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

[assembly: AssemblyTitle("MisaTo ACenter")]
[assembly: AssemblyProduct("MisaTo Security Suite")]
[assembly: AssemblyCompany("Melrotor Systems")]
[assembly: Guid("6f1c2a4e-3b7d-4c5a-9e2f-8d1b0a7c4e31")]
[assembly: AssemblyVersion("2.0.0.0")]
[assembly: AssemblyFileVersion("2.0.0.0")]
[assembly: InternalsVisibleTo("Security.Tests")]
