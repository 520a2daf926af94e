// Stand-in for the CMS's localization service: reads texts from the lang XML files embedded in the
// loaded assemblies.
using System;
using System.Linq;
using System.Xml.Linq;

namespace EPiServer.Framework.Localization
{
    /// <summary>
    /// Finds a text by its path, such as "/episerver/delivra/admin/Email", without regard to case.
    /// </summary>
    public class LocalizationService
    {
        public static LocalizationService Current { get; } = new LocalizationService();

        /// <summary>
        /// Returns the text at the path in the first lang file that has it, else an empty string.
        /// </summary>
        public string GetString(string path)
        {
            var names = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                foreach (var resource in assembly.GetManifestResourceNames().Where(r => r.Contains(".lang.") && r.EndsWith(".xml")))
                {
                    using (var stream = assembly.GetManifestResourceStream(resource))
                    {
                        foreach (var language in XDocument.Load(stream).Root.Elements("language"))
                        {
                            var element = names.Aggregate(language, (parent, name) => parent?.Elements()
                                .FirstOrDefault(e => string.Equals(e.Name.LocalName, name, StringComparison.OrdinalIgnoreCase)));
                            if (element != null)
                            {
                                return element.Value;
                            }
                        }
                    }
                }
            }

            return string.Empty;
        }
    }
}
