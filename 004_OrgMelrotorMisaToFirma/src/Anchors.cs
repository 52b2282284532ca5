// Namespace imported by Configurator.cs with nothing used from it.
namespace PdfSign { internal static class NamespaceAnchor { } }
