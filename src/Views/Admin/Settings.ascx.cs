/*
 * Backs the admin form that edits one connection's login. Before each render it fills the inputs
 * from stored credentials. On save it checks the fields, confirms the login with the email service
 * and stores the result. SaveClick and SetData share the currentCredentials field. Web Forms
 * raises the click handler before PreRender, so a save postback builds or edits that object first,
 * and SetData may then reload it from storage. HasValidFields, IsNewCredentials and
 * IsCurrentCredentialsModified decide whether anything is sent to the service and manager at all.
 */
using Episerver.Marketing.Connector.Framework;
using Episerver.Marketing.Connector.Framework.Data;
using Episerver.Marketing.Connector.Framework.UI;
using EPiServer.Framework.Localization;
using System;
using System.Collections.Generic;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;

namespace Episerver.Marketing.Connector.Delivra.Views.Admin
{
    /// <summary>
    /// Defines the <see cref="SettingsControl" />
    /// </summary>
    public class SettingsControl : MarketingConnectorSettingsControl
    {
        /// <summary>
        /// Dictionary keys for the email, password and account name. SaveClick writes values under
        /// these keys, and SetData and IsCurrentCredentialsModified read them back, so every use
        /// must agree on the same three strings.
        /// </summary>
        readonly string username = "username";
        readonly string password = "password";
        readonly string listName = "listname";
        /// <summary>
        /// Holds the credentials being edited. It stays null until loaded or built, and
        /// IsNewCredentials reads null as "not yet saved".
        /// </summary>
        private ConnectorCredentials currentCredentials;

        #region
        protected HtmlGenericControl controlDescription;
        protected Label lblConnectorName;
        protected Label uxConnectorNameRequired;
        protected Label lblEmail;
        protected TextBox uxEmail;
        protected Label uxEmailRequired;
        protected Label lblPassword;
        protected TextBox uxPassword;
        protected Label uxPasswordRequired;
        protected Label lblAccountName;
        protected TextBox uxAccountName;
        protected Label uxAccountNameRequired;
        #endregion

        /// <summary>
        /// The OnPreRender event handler for the webform.
        /// </summary>
        /// <param name="e">The event args</param>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);

            // Any exception while loading is swallowed so the page still renders with whatever the
            // inputs hold. This includes the null reference that follows when the as cast yields
            // null.
            try
            {
                SetData(Connector as DelivraConnector);
            }
            catch
            {
                //ignore, just have empty results
            }
        }

        /// <summary>
        /// Save button clicked, save data to DB.  Data is validated before saving.
        /// </summary>
        /// <param name="sender">The sender param.</param>
        /// <param name="e">The event args</param>
        protected void SaveClick(object sender, EventArgs e)
        {
            // Both messages are hidden first, so a result from an earlier submit does not stay on
            // screen when validation fails this time.
            pErrorMessage.Visible = false;
            pStatusMessage.Visible = false;

            if (HasValidFields())
            {
                try
                {
                    bool credentialProcessed = false;
                    // HasValidFields has already required a non-empty email. So when this returns
                    // false, currentCredentials is not null, and the modification check below can
                    // safely read it.
                    if (IsNewCredentials())
                    {
                        var credentialFields = new Dictionary<string, object>
                        {
                            { username, uxEmail.Text },
                            { password, uxPassword.Text },
                            { listName, uxAccountName.Text }
                        };

                        // The new object replaces the field. It takes its name from the form and
                        // both ids from the current connector.
                        currentCredentials = new ConnectorCredentials
                        {
                            ConnectorName = uxConnectorName.Text,
                            ConnectorId = Connector.Id,
                            ConnectorInstanceId = Connector.InstanceId,
                            CredentialFields = credentialFields
                        };
                        credentialProcessed = true;
                    }
                    else if (IsCurrentCredentialsModified())
                    {
                        // Update the current credentials
                        currentCredentials.CredentialFields[username] = uxEmail.Text;
                        currentCredentials.CredentialFields[password] = uxPassword.Text;
                        currentCredentials.CredentialFields[listName] = uxAccountName.Text;
                        credentialProcessed = true;
                    }

                    // If neither branch ran, nothing is sent and no message is shown. An example
                    // is a save whose email, password and account name equal the stored ones; a
                    // change to the connector name alone also ends here.
                    if (credentialProcessed)
                    {
                        var connector = new DelivraConnector();
                        // The login is checked with the service before anything is stored. If the
                        // check fails, the edited object is kept but not saved.
                        if (connector.ValidateCredentials(currentCredentials))
                        {
                            var manager = new MarketingConnectorManager();
                            // base.SaveClick runs only after the manager reports a successful
                            // save.
                            if (manager.SaveConnectorCredentials(currentCredentials))
                            {
                                pStatusMessage.InnerText = LocalizationService.Current.GetString("/episerver/delivra/admin/savesuccessfull");
                                pStatusMessage.Visible = true;
                                pErrorMessage.Visible = false;
                                base.SaveClick();
                            }
                            else
                            {
                                // A false result from the manager shows the save error and keeps
                                // the status hidden.
                                pErrorMessage.InnerText = LocalizationService.Current.GetString("/episerver/delivra/admin/saveerror");
                                pStatusMessage.Visible = false;
                                pErrorMessage.Visible = true;
                            }
                        }
                        else
                        {
                            pErrorMessage.Visible = true;
                            pErrorMessage.InnerText = LocalizationService.Current.GetString("/episerver/delivra/admin/errorauthenticating");
                        }
                    }
                }
                catch (Exception ex)
                {
                    pErrorMessage.Visible = true;
                    // The exception text becomes the error message, covering failures from both
                    // the service check and the save.
                    pErrorMessage.InnerText = ex.Message;
                }
            }
        }

        /// <summary>
        /// EnableForm overridden method.  Used to set controls readonly prop based on enable param
        /// </summary>
        /// <param name="enabled">esitablishes if field should be enabled</param>
        public override void EnableForm(bool enabled)
        {
            // All four inputs are switched together by the single flag.
            uxConnectorName.Enabled = enabled;
            uxEmail.Enabled = enabled;
            uxPassword.Enabled = enabled;
            uxAccountName.Enabled = enabled;
        }

        /// <summary>
        /// Sets the data for the controls.
        /// </summary>
        private void SetData(DelivraConnector connector)
        {
            var manager = new MarketingConnectorManager();
            // An empty instance id skips the lookup. The field then keeps whatever SaveClick set
            // earlier in this request, or stays null, and the form is labelled as a new connector.
            if (connector.InstanceId != Guid.Empty)
            {
                currentCredentials = manager.GetConnectorCredentials(connector.Id.ToString(), connector.InstanceId.ToString());
            }

            if (currentCredentials != null)
            {
                if (IsPostBack)
                {
                    // Was there an edit error; don't overwrite form data
                    if (string.IsNullOrEmpty(uxConnectorName.Text) || uxConnectorName.Text == connector.Name)
                    {
                        uxConnectorName.Text = connector.Name;
                    }

                    if (string.IsNullOrEmpty(uxEmail.Text) || uxEmail.Text == currentCredentials.CredentialFields[username].ToString())
                    {
                        uxEmail.Text = currentCredentials.CredentialFields[username].ToString();
                    }

                    if (string.IsNullOrEmpty(uxPassword.Text) || uxPassword.Text == currentCredentials.CredentialFields[password].ToString())
                    {
                        uxPassword.Text = currentCredentials.CredentialFields[password].ToString();
                    }

                    if (string.IsNullOrEmpty(uxAccountName.Text) || uxAccountName.Text == currentCredentials.CredentialFields[listName].ToString())
                    {
                        uxAccountName.Text = currentCredentials.CredentialFields[listName].ToString();
                    }

                    // The description follows the typed name and falls back to the connector's
                    // name when the box is empty.
                    if (!string.IsNullOrEmpty(uxConnectorName.Text))
                    {
                        controlDescription.InnerText = LocalizationService.Current.GetString("/episerver/delivra/admin/controldescription") + " " + uxConnectorName.Text;
                    }
                    else
                    {
                        controlDescription.InnerText = LocalizationService.Current.GetString("/episerver/delivra/admin/controldescription") + " " + connector.Name;
                    }
                }
                else
                {
                    // Initial load; populate the form from the saved credentials
                    uxConnectorName.Text = currentCredentials.ConnectorName;
                    uxEmail.Text = currentCredentials.CredentialFields[username].ToString();
                    uxPassword.Text = currentCredentials.CredentialFields[password].ToString();
                    uxAccountName.Text = currentCredentials.CredentialFields[listName].ToString();
                    controlDescription.InnerText = LocalizationService.Current.GetString("/episerver/delivra/admin/controldescription") + " " + connector.Name;
                }
            }
            else
            {
                // No saved credentials; set control description as New Connector
                controlDescription.InnerText = LocalizationService.Current.GetString("/episerver/delivra/admin/controldescription") + " New Connector";
            }
            // The labels are set on every call, whichever branch ran above.
            lblConnectorName.Text = LocalizationService.Current.GetString("/episerver/delivra/admin/connectornamelbl");
            lblEmail.Text = LocalizationService.Current.GetString("/episerver/delivra/admin/Email");
            lblPassword.Text = LocalizationService.Current.GetString("/episerver/delivra/admin/Password");
            lblAccountName.Text = LocalizationService.Current.GetString("/episerver/delivra/admin/AccountName");
        }

        private bool HasValidFields()
        {
            var isValid = true;

            var requiredMessage = LocalizationService.Current.GetString("/EPiServer/marketing/connectors/common/required");
            var requiredString = "* " + requiredMessage;
            // Every marker is first reset to a plain asterisk, so a field fixed since the last
            // submit loses its required text.
            uxConnectorNameRequired.Text = uxEmailRequired.Text = uxPasswordRequired.Text = uxAccountNameRequired.Text = "*";

            // Trim makes whitespace-only input count as empty, so "   " fails the check just like
            // a blank box.
            if (string.IsNullOrEmpty(uxConnectorName.Text.Trim()))
            {
                uxConnectorNameRequired.Text = requiredString;
                isValid = false;
            }

            if (string.IsNullOrEmpty(uxEmail.Text.Trim()))
            {
                uxEmailRequired.Text = requiredString;
                isValid = false;
            }

            if (string.IsNullOrEmpty(uxPassword.Text.Trim()))
            {
                uxPasswordRequired.Text = requiredString;
                isValid = false;
            }

            if (string.IsNullOrEmpty(uxAccountName.Text.Trim()))
            {
                uxAccountNameRequired.Text = requiredString;
                isValid = false;
            }

            var errorMessage = string.Empty;
            // isValid is passed by reference, so this check can also fail the form. When it
            // returns false, its message replaces the connector-name marker, overriding any
            // required text set above.
            if (!IsConnectorNameValid(uxConnectorName.Text, ref isValid, ref errorMessage))
            {
                uxConnectorNameRequired.Text = errorMessage;
            }

            return isValid;
        }

        /// <summary>
        /// Determine if the current credentials were modified by user.
        /// </summary>
        /// <returns>true if credentials were modified</returns>
        private bool IsCurrentCredentialsModified()
        {
            // Each stored value is compared as a string with the current input, and any one of the
            // three differing counts as modified. The connector name is not part of this
            // comparison.
            return currentCredentials.CredentialFields[username].ToString() != uxEmail.Text ||
                   currentCredentials.CredentialFields[password].ToString() != uxPassword.Text ||
                   currentCredentials.CredentialFields[listName].ToString() != uxAccountName.Text;
        }

        /// <summary>
        /// Determine if the current credentials is not yet saved to db.
        /// User has not saved anything, e.g. fresh login.
        /// </summary>
        /// <returns>true if new credentials needs to be saved</returns>
        private bool IsNewCredentials()
        {
            // Null alone is not enough; an empty email box also makes this return false.
            return currentCredentials == null &&
                !string.IsNullOrEmpty(uxEmail.Text);
        }
    }
}
