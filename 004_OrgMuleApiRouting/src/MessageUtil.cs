namespace Org.Mule.Api.Routing
{
    using Org.Mule.Api;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Text.RegularExpressions;
    using System.Web;

    internal class MessageUtil
    {
        private enum PropertyType
        {
            Inbound,
            Outbound,
            Session,
            Invocation
        }

        public static MuleMessage GetMuleMessage(org.mule.api.MuleMessage message)
        {
            MuleMessage message2 = new MuleMessage();
            // "[B" is the Java class name of a byte array, so binary payloads are copied as bytes
            // and every other payload becomes its text form.
            if (message.getPayload().getClass().FullName == "[B")
            {
                message2.Payload = (object) message.getPayloadAsBytes();
            }
            else
            {
                message2.Payload = ((object) message.getPayload()).ToString();
            }
            message2.InboundProperties = new ReadOnlyDictionary<string, string>(GetProperties(message, PropertyType.Inbound));
            // Outbound properties stay writable while the other three sets are wrapped read-only.
            message2.OutboundProperties = GetProperties(message, PropertyType.Outbound);
            message2.SessionProperties = new ReadOnlyDictionary<string, string>(GetProperties(message, PropertyType.Session));
            message2.InvocationProperties = new ReadOnlyDictionary<string, string>(GetProperties(message, PropertyType.Invocation));
            // The query parameters arrive as a map's text form, e.g. "{a=1, b=2}"; stripping the
            // outer braces and turning each ", " that starts the next name=value pair into an
            // ampersand gives "a=1&b=2" for parsing. Spaces, commas and braces in a value are kept.
            string str = message2.InboundProperties.ContainsKey("http.query.params") ? Regex.Replace(Regex.Replace(message2.InboundProperties["http.query.params"].ToString(), @"^\{|\}$", ""), ", (?=[^,=]*=)", "&") : string.Empty;
            // An empty or whitespace-only string yields an empty collection rather than parsing,
            // so QueryStrings is never null. The parsed collection is copied into a plain one,
            // which can cross into the loader domain.
            message2.QueryStrings = string.IsNullOrWhiteSpace(str) ? new NameValueCollection() : new NameValueCollection(HttpUtility.ParseQueryString(str));
            return message2;
        }

        private static Dictionary<string, string> GetProperties(org.mule.api.MuleMessage message, PropertyType propertyType)
        {
            Dictionary<string, string> dictionary1 = new Dictionary<string, string>();
            switch (propertyType)
            {
                case PropertyType.Inbound:
                    foreach (java.lang.Object name in ((java.util.Collection) message.getInboundPropertyNames()).toArray())
                    {
                        // Each value is turned into text with ToString, so a property with a null
                        // value throws here; a name repeated in the collection throws on Add.
                        dictionary1.Add(((object) name).ToString(), ((object) message.getInboundProperty(name.toString())).ToString());
                    }
                    break;

                case PropertyType.Outbound:
                    foreach (java.lang.Object name in ((java.util.Collection) message.getOutboundPropertyNames()).toArray())
                    {
                        dictionary1.Add(((object) name).ToString(), ((object) message.getOutboundProperty(name.toString())).ToString());
                    }
                    break;

                case PropertyType.Session:
                    foreach (java.lang.Object name in ((java.util.Collection) message.getSessionPropertyNames()).toArray())
                    {
                        dictionary1.Add(((object) name).ToString(), ((object) message.getSessionProperty(name.toString())).ToString());
                    }
                    break;

                // Invocation is the only remaining enum value, so it takes the default branch.
                default:
                    foreach (java.lang.Object name in ((java.util.Collection) message.getInvocationPropertyNames()).toArray())
                    {
                        dictionary1.Add(((object) name).ToString(), ((object) message.getInvocationProperty(name.toString())).ToString());
                    }
                    break;
            }
            return dictionary1;
        }
    }
}
