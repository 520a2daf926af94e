// Stand-in for the CMS's plug-in attribute: the host reads it to list the admin page in its menu.
using System;

namespace EPiServer.PlugIn
{
    /// <summary>
    /// Where the host shows a plug-in page.
    /// </summary>
    public enum PlugInArea
    {
        AdminConfigMenu
    }

    /// <summary>
    /// Marks a page as a plug-in of the host's user interface.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class GuiPlugInAttribute : Attribute
    {
        public string DisplayName { get; set; }

        public PlugInArea Area { get; set; }

        public string UrlFromModuleFolder { get; set; }

        public string LanguagePath { get; set; }
    }
}
