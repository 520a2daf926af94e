// Stand-in for the CMS connector framework's admin page and form bases: the page picks the
// connection from the query string and hands its connector to the form.
using System;
using System.Linq;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Episerver.Marketing.Connector.Framework.UI
{
    /// <summary>
    /// The form that edits one connection; the markup fills the protected controls.
    /// </summary>
    public abstract class MarketingConnectorSettingsControl : UserControl
    {
        protected HtmlGenericControl pErrorMessage;
        protected HtmlGenericControl pStatusMessage;
        protected TextBox uxConnectorName;

        public IMarketingConnector Connector { get; set; }

        public abstract void EnableForm(bool enabled);

        /// <summary>
        /// Runs after a successful save: the connector takes the saved name.
        /// </summary>
        protected void SaveClick()
        {
            Connector.Name = uxConnectorName.Text;
        }

        /// <summary>
        /// Refuses a name that another saved connection of the same connector uses.
        /// </summary>
        protected bool IsConnectorNameValid(string name, ref bool isValid, ref string errorMessage)
        {
            var inUse = new MarketingConnectorManager().GetAll(Connector.Id)
                .Exists(c => c.ConnectorInstanceId != Connector.InstanceId && string.Equals(c.ConnectorName, name, StringComparison.OrdinalIgnoreCase));
            if (inUse)
            {
                isValid = false;
                errorMessage = "Another connection already uses this name.";
            }

            return !inUse;
        }
    }

    /// <summary>
    /// The admin page of one connection, chosen by the query string "instanceId"; without one it
    /// starts a new connection. The form lies directly in the page's server form.
    /// </summary>
    public class MarketingConnectorWebFormBase<TControl, TConnector> : Page
        where TControl : MarketingConnectorSettingsControl
        where TConnector : IMarketingConnector, new()
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Guid instanceId;
            if (!Guid.TryParse(Request.QueryString["instanceId"], out instanceId))
            {
                Response.Redirect(Request.Path + "?instanceId=" + Guid.NewGuid());
                return;
            }

            var connector = new TConnector { InstanceId = instanceId };
            connector.Name = new MarketingConnectorManager().GetConnectorCredentials(connector.Id.ToString(), instanceId.ToString())?.ConnectorName;
            var control = Form.Controls.OfType<TControl>().Single();
            control.Connector = connector;
            control.EnableForm(true);
        }
    }
}
