/*
 * Holds the fields of an application update: code, name, version, description, release date, file
 * address and the IsMustUpdate flag.
 */
using System;

namespace Gallefen.Apps.Management
{
    public class UpdateResponse
    {
        public String AppCode { get; set; }
        public String AppName { get; set; }
        public string Version { get; set; }
        public string Description { get; set; }
        public DateTime ReleaseDate { get; set; }
        public string FileAddress { get; set; }
        public bool IsMustUpdate { get; set; }
    }
}
