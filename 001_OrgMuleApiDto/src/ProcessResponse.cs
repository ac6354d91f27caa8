/*
 * Wraps one untyped result object for serialization; null unless set.
 */
using System;

namespace Org.Mule.Api.Dto
{
    [Serializable]
    public class ProcessResponse
    {
        public object Result
        {
            get;
            set;
        }
    }
}
