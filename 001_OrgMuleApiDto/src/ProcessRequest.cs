/*
 * Serializable set of request settings: assembly path and name, type and method names, an instance
 * reference, named arguments and two flags, all freely settable.
 */
using System;
using System.Collections.Generic;

namespace Org.Mule.Api.Dto
{
    [Serializable]
    public class ProcessRequest
    {
        public string ConnectorAssemblyFilePath
        {
            get;
            set;
        }

        public string AssemblyFullyQualifiedName
        {
            get;
            set;
        }

        public string TypeName
        {
            get;
            set;
        }

        public string MethodName
        {
            get;
            set;
        }

        /// <summary>
        /// Null unless assigned; no constructor sets a default.
        /// </summary>
        public DotNetInstanceReference DotNetInstanceReference
        {
            get;
            set;
        }

        /// <summary>
        /// Also null until assigned; binary serialization additionally needs every argument value
        /// to be serializable.
        /// </summary>
        public Dictionary<string, object> MethodArguments
        {
            get;
            set;
        }

        /// <summary>
        /// Unset flags default to false.
        /// </summary>
        public bool Log
        {
            get;
            set;
        }

        public bool FullTrust
        {
            get;
            set;
        }
    }
}
