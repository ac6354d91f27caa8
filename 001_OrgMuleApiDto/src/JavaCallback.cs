/*
 * Pairs two native pointer-sized values, fixed at construction, in a serializable object.
 */
using System;

namespace Org.Mule.Api.Dto
{
    [Serializable]
    public class JavaCallback
    {
        public JavaCallback(IntPtr jobject, IntPtr jmethod)
        {
            // Both values are stored as raw numbers; nothing here dereferences or checks them.
            JObjectPtr = jobject;
            JMethodPtr = jmethod;
        }

        public IntPtr JObjectPtr
        {
            get;
            private set;
        }

        public IntPtr JMethodPtr
        {
            get;
            private set;
        }
    }
}
