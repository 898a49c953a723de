using System;
using System.Collections.Generic;
using ProtoBuf;

namespace Welletec.Pilot.DataClasses
{
    /// <summary>
    /// An object of the database; history items keep it serialized by protobuf-net.
    /// </summary>
    [ProtoContract]
    public class DObject
    {
        [ProtoMember(1)]
        public Guid Id { get; set; }

        [ProtoMember(2)]
        public Guid ParentId { get; set; }

        [ProtoMember(3)]
        public int TypeId { get; set; }

        [ProtoMember(4)]
        public int CreatorId { get; set; }

        /// <summary>
        /// Ids of the people subscribed to the object.
        /// </summary>
        [ProtoMember(5)]
        public List<int> Subscribers { get; set; } = new List<int>();
    }
}
