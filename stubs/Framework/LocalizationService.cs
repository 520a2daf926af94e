// Stand-in for the CMS's localization service: reads texts from the lang XML files embedded in the
// loaded assemblies.
using System;
using System.Collections.Generic;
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
        /// The languages of the lang files, read once, at first use.
        /// </summary>
        private readonly List<XElement> languages = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)
            .SelectMany(assembly => assembly.GetManifestResourceNames().Where(r => r.Contains(".lang.") && r.EndsWith(".xml"))
                .SelectMany(resource =>
                {
                    using (var stream = assembly.GetManifestResourceStream(resource))
                    {
                        return XDocument.Load(stream).Root.Elements("language");
                    }
                }))
            .ToList();

        /// <summary>
        /// Returns the text at the path in the first lang file that has it, else an empty string.
        /// </summary>
        public string GetString(string path)
        {
            var names = path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var language in languages)
            {
                var element = names.Aggregate(language, (parent, name) => parent?.Elements()
                    .FirstOrDefault(e => string.Equals(e.Name.LocalName, name, StringComparison.OrdinalIgnoreCase)));
                if (element != null)
                {
                    return element.Value;
                }
            }

            return string.Empty;
        }
    }
}
