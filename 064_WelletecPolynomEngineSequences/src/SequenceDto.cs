/*
 * Carries one sequence row's ObjectId and signed Value from the mapper to the repository.
 */
using System;
using Welletec.Polynom.Engine.Orm.Interfaces;

namespace Welletec.Polynom.Engine.Sequences
{
    public class SequenceDto
    {
        public Guid ObjectId { get; set; }
        public long Value { get; set; }
    }
}
