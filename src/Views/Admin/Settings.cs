using EPiServer.PlugIn;
using Episerver.Marketing.Connector.Framework.UI;
using System.Diagnostics.CodeAnalysis;

namespace Episerver.Marketing.Connector.Delivra.Views.Admin
{
    /// <summary>
    /// Defines the <see cref="Settings" />
    /// </summary>
    [GuiPlugIn(DisplayName = "Delivra Connector", Area = PlugInArea.AdminConfigMenu, UrlFromModuleFolder = "Views/Admin/Settings.aspx", LanguagePath = "/episerver/delivra/admin")]
    [ExcludeFromCodeCoverage]
    public class Settings : MarketingConnectorWebFormBase<SettingsControl, DelivraConnector>
    {
    }
}
