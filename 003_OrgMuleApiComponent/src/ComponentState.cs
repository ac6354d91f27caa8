/*
 * Enum with two component states, Running and Idle.
 */
using Org.Mule.Api.Dto;

namespace Org.Mule.Api.Component
{
    public enum ComponentState
    {
        /// <summary>
        /// Value zero, so unset fields default to Running.
        /// </summary>
        Running,
        Idle
    }
}
