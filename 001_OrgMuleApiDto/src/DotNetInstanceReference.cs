/*
 * Holds one identifier string, set only by the constructor; marked serializable.
 */
using System;

namespace Org.Mule.Api.Dto
{
    [Serializable]
    public class DotNetInstanceReference
    {
        public DotNetInstanceReference(string dotNetInstanceId)
        {
            // The value is stored unchecked, so null is kept as given.
            DotNetInstanceId = dotNetInstanceId;
        }

        public string DotNetInstanceId
        {
            get;
            private set;
        }
    }
}
