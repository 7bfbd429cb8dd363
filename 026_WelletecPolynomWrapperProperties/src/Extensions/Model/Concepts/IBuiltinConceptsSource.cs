/*
 * Supplies the built-in concepts for a class given as an integer id.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using System.Collections.Generic;

namespace Welletec.Polynom.Wrapper.Properties.Extensions.Model.Concepts
{
    public interface IBuiltinConceptsSource
    {
        IList<IConcept> GetBuiltinConcepts(int classId);
    }
}
