/*
 * Holds a trigger's key, object and route, posted as the JSON request body.
 */
using System;

namespace Midetec.eCLib.Reminder.ServiceExportJob
{
    public class RequestObject
    {
        public Guid RequestId { get; set; }
        public Guid ObjectId { get; set; }
        public string Route { get; set; }
    }
}
