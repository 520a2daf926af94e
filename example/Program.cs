/*
 * Runs the connector from a console. The three arguments become a login (account, user name,
 * password) saved under a fresh connection id, and a connector bound to that id checks the login
 * with the service before anything else runs. Each line of standard input is split on spaces and
 * dispatched by its first word. The answer, or the exception's message, is printed, and the loop
 * goes on until input ends. The login must be saved first, because every later operation looks it
 * up by the connection id.
 */
using Episerver.Marketing.Connector.Delivra;
using Episerver.Marketing.Connector.Framework;
using Episerver.Marketing.Connector.Framework.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Example
{
    /// <summary>
    /// The host's part: saves the login ACCOUNT USER PASSWORD as a new connection, then runs the
    /// connector's operations, one command a line from standard input.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            var credentials = new ConnectorCredentials
            {
                ConnectorId = DelivraConnector.ConnectorId,
                ConnectorInstanceId = Guid.NewGuid(),
                CredentialFields = new Dictionary<string, object> { { "listname", args[0] }, { "username", args[1] }, { "password", args[2] } }
            };
            new MarketingConnectorManager().SaveConnectorCredentials(credentials);
            var connector = new DelivraConnector { InstanceId = credentials.ConnectorInstanceId };
            // Checks the login object itself rather than the saved copy; a refusal ends the
            // program, but nothing removes the saved login.
            if (!connector.ValidateCredentials(credentials))
            {
                Console.WriteLine("The service refused the login.");
                return;
            }

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                try
                {
                    // An empty line gives an empty array, so words[0] in Run throws, and the catch
                    // below prints the message.
                    Console.WriteLine(Run(connector, line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)));
                }
                catch (Exception ex)
                {
                    Console.WriteLine("error: " + ex.Message);
                }
            }
        }

        /// <summary>
        /// Arguments by command: get SOURCE ENTITY, create SOURCE NAME=VALUE..., update ENTITY
        /// SOURCE NAME=VALUE...; a missing or non-numeric id throws and is reported by Main.
        /// </summary>
        private static string Run(DelivraConnector connector, string[] words)
        {
            switch (words[0])
            {
                case "sources":
                    return string.Join("\n", connector.GetDataSources().Select(source => source.Id + " " + source.Name));
                case "fields":
                    return string.Join("\n", connector.GetFields().Select(field => field.Name + " (" + field.DisplayName + (field.IsReadOnly ? ", read-only)" : ")")));
                case "get":
                    var profile = connector.GetEntityProfile(long.Parse(words[1]), long.Parse(words[2]));
                    return profile == null ? "not in that source" : profile.Id + ": " + string.Join(" ", profile.Fields.Select(pair => pair.Key + "=" + pair.Value));
                case "create":
                    return connector.CreateEntity(long.Parse(words[1]), Fields(words.Skip(2)));
                case "update":
                    return connector.UpdateEntity(words[1], long.Parse(words[2]), Fields(words.Skip(3)));
                default:
                    return "commands: sources, fields, get, create, update";
            }
        }

        private static Dictionary<string, string> Fields(IEnumerable<string> pairs)
        {
            // Splits at the first '=' only, so "Note=a=b" gives Note with the value "a=b"; a word
            // without '=', or a name given twice, throws. Values can't hold spaces, since the line
            // was already split on them.
            return pairs.Select(pair => pair.Split(new[] { '=' }, 2)).ToDictionary(pair => pair[0], pair => pair[1]);
        }
    }
}
