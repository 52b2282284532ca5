// Namespaces that the parts import and from which they use no type.
namespace Org.Melrotor.MisaTo.NortaRio.Tsp { internal static class NamespaceAnchor { } }
namespace Org.Melrotor.MisaTo.Windows { internal static class NamespaceAnchor { } }
namespace Org.Melrotor.NortaRio { internal static class NamespaceAnchor { } }
