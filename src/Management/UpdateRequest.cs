/*
 * Holds an AppCode string, the only property of an update request.
 */
using System;

namespace Gallefen.Apps.Management
{
    public class UpdateRequest
    {
        public String AppCode { get; set; }
    }
}
