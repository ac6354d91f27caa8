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
            MuleMessage muleMessage = new MuleMessage();
            // "[B" is the Java class name of a byte array, so binary payloads are copied as bytes
            // and every other payload becomes its text form.
            if (message.getPayload().getClass().FullName == "[B")
            {
                muleMessage.Payload = message.getPayloadAsBytes();
            }
            else
            {
                muleMessage.Payload = message.getPayload().ToString();
            }
            muleMessage.InboundProperties = new ReadOnlyDictionary<string, string>(GetProperties(message, PropertyType.Inbound));
            // Outbound properties stay writable while the other three sets are wrapped read-only.
            muleMessage.OutboundProperties = GetProperties(message, PropertyType.Outbound);
            muleMessage.SessionProperties = new ReadOnlyDictionary<string, string>(GetProperties(message, PropertyType.Session));
            muleMessage.InvocationProperties = new ReadOnlyDictionary<string, string>(GetProperties(message, PropertyType.Invocation));
            // The query parameters arrive as a map's text form, e.g. "{a=1, b=2}"; stripping the
            // outer braces and turning each ", " that starts the next name=value pair into an
            // ampersand gives "a=1&b=2" for parsing. Spaces, commas and braces in a value are kept.
            string queryString = muleMessage.InboundProperties.ContainsKey("http.query.params") ? Regex.Replace(Regex.Replace(muleMessage.InboundProperties["http.query.params"].ToString(), @"^\{|\}$", ""), ", (?=[^,=]*=)", "&") : string.Empty;
            // An empty or whitespace-only string yields an empty collection rather than parsing,
            // so QueryStrings is never null. The parsed collection is copied into a plain one,
            // which can cross into the loader domain.
            muleMessage.QueryStrings = string.IsNullOrWhiteSpace(queryString) ? new NameValueCollection() : new NameValueCollection(HttpUtility.ParseQueryString(queryString));
            return muleMessage;
        }

        private static Dictionary<string, string> GetProperties(org.mule.api.MuleMessage message, PropertyType propertyType)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            switch (propertyType)
            {
                case PropertyType.Inbound:
                    foreach (java.lang.Object name in message.getInboundPropertyNames().toArray())
                    {
                        // Each value is turned into text with ToString, so a property with a null
                        // value throws here; a name repeated in the collection throws on Add.
                        properties.Add(name.ToString(), message.getInboundProperty(name.toString()).ToString());
                    }
                    break;

                case PropertyType.Outbound:
                    foreach (java.lang.Object name in message.getOutboundPropertyNames().toArray())
                    {
                        properties.Add(name.ToString(), message.getOutboundProperty(name.toString()).ToString());
                    }
                    break;

                case PropertyType.Session:
                    foreach (java.lang.Object name in message.getSessionPropertyNames().toArray())
                    {
                        properties.Add(name.ToString(), message.getSessionProperty(name.toString()).ToString());
                    }
                    break;

                // Invocation is the only remaining enum value, so it takes the default branch.
                default:
                    foreach (java.lang.Object name in message.getInvocationPropertyNames().toArray())
                    {
                        properties.Add(name.ToString(), message.getInvocationProperty(name.toString()).ToString());
                    }
                    break;
            }
            return properties;
        }
    }
}
