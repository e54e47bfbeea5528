// Stands in for VS2015LightTheme of DockPanelSuite's theme package (DockPanelSuite.ThemeVS2015),
// which no registry serves. It takes over the Extender factories and Skin of the DockPanelSuite
// package's own internal DefaultTheme, whose factories are all set.
using System;
using System.Reflection;

namespace WeifenLuo.WinFormsUI.Docking
{
    public class VS2015LightTheme : ThemeBase
    {
        public VS2015LightTheme()
        {
            // DefaultTheme is internal to the package, so it is made through reflection.
            var type = typeof(ThemeBase).Assembly.GetType("WeifenLuo.WinFormsUI.Docking.DefaultTheme", true);
            var source = (ThemeBase)Activator.CreateInstance(type, true);
            foreach (var property in typeof(DockPanelExtender).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var factory = property.GetValue(source.Extender, null);
                if (factory != null && property.CanWrite)
                    property.SetValue(Extender, factory, null);
            }
            Skin = source.Skin;
        }
    }
}
