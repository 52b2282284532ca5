namespace Actualizador.Properties
{
	using System.Drawing;
	using System.Resources;

	/// <summary>Strongly typed access to Properties/Resources.resx (the tray animation's icons).</summary>
	internal class Resources
	{
		private static ResourceManager resourceMan;

		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
					resourceMan = new ResourceManager("Actualizador.Properties.Resources", typeof(Resources).Assembly);
				return resourceMan;
			}
		}

		internal static Icon anim1 { get { return (Icon)ResourceManager.GetObject("anim1"); } }
		internal static Icon anim2 { get { return (Icon)ResourceManager.GetObject("anim2"); } }
		internal static Icon anim3 { get { return (Icon)ResourceManager.GetObject("anim3"); } }
		internal static Icon anim4 { get { return (Icon)ResourceManager.GetObject("anim4"); } }
		internal static Icon anim5 { get { return (Icon)ResourceManager.GetObject("anim5"); } }
		internal static Icon anim6 { get { return (Icon)ResourceManager.GetObject("anim6"); } }
		internal static Icon anim7 { get { return (Icon)ResourceManager.GetObject("anim7"); } }
		internal static Icon anim8 { get { return (Icon)ResourceManager.GetObject("anim8"); } }
	}
}
