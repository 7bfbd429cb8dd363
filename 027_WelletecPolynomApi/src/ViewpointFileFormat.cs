namespace Welletec.Polynom.Api
{
    /// <summary>
    /// Формат файла точки зрения.
    /// </summary>
    public enum ViewpointFileFormat : byte
    {
        /// <summary>
        /// Формат файла "STEP AP203".
        /// </summary>
        StepAp203,
        /// <summary>
        /// Формат файла "VRML".
        /// </summary>
        Vrml,
        /// <summary>
        /// Формат файла "ACIS".
        /// </summary>
        Acis,
        /// <summary>
        /// Формат файла "Parasolid".
        /// </summary>
        Parasolid,
        /// <summary>
        /// Формат файла "IGES".
        /// </summary>
        Iges,
        /// <summary>
        /// Формат файла "STL".
        /// </summary>
        Stl,
        /// <summary>
        /// Формат файла "KOMPAS-3D".
        /// </summary>
        Kompas3D,
        /// <summary>
        /// Формат файла "JT".
        /// </summary>
        Jt,
        /// <summary>
        /// Формат файла "C3D".
        /// </summary>
        C3D,
        /// <summary>
        /// Формат файла "STEP AP242".
        /// </summary>
        StepAp242,
    }
}
