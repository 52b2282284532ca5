/*
 * Declares launchFunc, an internal delegate type taking no arguments and returning nothing.
 */
using System.Windows.Forms;

using Microsoft.Win32;

namespace Org.Melrotor.MisaTo.Verificador
{
	internal delegate void launchFunc();

}
