using Welletec.Polynom.Engine.Common;
using Welletec.Polynom.Engine.Common.Interfaces;
using Welletec.Polynom.Engine.Runtimemodel.Interfaces;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation
{
    /// <summary>
    /// Класс, который занимается отражением (Reflection) над IRunTimeClassifier
    /// </summary>
    public interface IRunTimeClassifierReflection : IStoreable, IIdentificable
    {
        /// <summary>
        /// The classifier that the reflection works on. It is read-only.
        /// </summary>
        IRunTimeClassifier RunTimeClassifier { get; }
    }
}
