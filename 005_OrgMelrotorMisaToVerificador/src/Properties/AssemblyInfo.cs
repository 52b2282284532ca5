using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: AssemblyTitle("Org.Melrotor.MisaTo.Verificador")]
[assembly: InternalsVisibleTo("Security.Tests")]
