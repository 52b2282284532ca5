using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Org.Melrotor.MisaTo.PluginBase
{
    /// <summary>
    /// Base of every plug-in of the suite. A plug-in assembly holds one subclass with a static
    /// getInstance(); the Loader finds it, hands it the host's settings and asks it for its button.
    /// </summary>
    public abstract class PluginConnect
    {
        [Flags]
        public enum PluginType { NONE = 0, SUITE_CUSTOMIZE = 1, SUITE_UPGRADE = 2 }

        public class ButtonInfo
        {
            public System.Windows.Forms.ButtonBase button;
            public double priority;
            public string pluginName;
            public PluginConnect plugin;
        }

        public class PluginInfo
        {
            public PluginConnect plugin;
            public string pluginName;
            public string version;
            public Dictionary<string, object> data = new Dictionary<string, object>();
        }

        public delegate void LogGateway(string message);

        private static LogGateway gateway;

        public static void setupLog(LogGateway g)
        {
            gateway = g;
        }

        public static void Log(string message)
        {
            if (gateway != null) gateway(message);
        }

        public static void Log(Exception e)
        {
            Log(e.Message);
            Log(e.StackTrace);
        }

        public virtual PluginType type { get { return PluginType.NONE; } }

        public abstract string getPluginName();
        public abstract string getTitle();
        public abstract ButtonInfo getButton();
        public abstract void initializePlugin(Control reference);
        public abstract Control getMainForm(Form f);
        public abstract Control getMenu();
        public abstract object getProperty(string propertyName);
        public abstract void setProperty(string propertyName, object value);
    }

    /// <summary>
    /// A plug-in's own form; the host calls these around moving its controls into the main window.
    /// </summary>
    public class FormPlugin : Form
    {
        public virtual void startBeforeShow() { }
        public virtual void startAfterShow() { }
    }
}

namespace Org.Melrotor.MisaTo.PluginBase.Delegates
{
    public delegate void Proc();
    public delegate T Func<T>();
    public delegate TR Func<T1, T2, TR>(T1 a, T2 b);
}
