/*
 * Holds the switches that steer a report build and copies them onto another instance;
 * TechEngineeringChangesExtension copies the builder's parameters into gathered essentials.
 */
using System;

namespace Welletec.Reports.Builder;

public class ReportBuilderParameters
{
    /// <summary>
    /// Defaults: every flag is off except CreateEndToEndDocument and RenumberEndToEndDocument,
    /// which are on, and end-to-end numbering starts at 1.
    /// </summary>
    public ReportBuilderParameters()
    {
        GeneratePackage = false;
        OperationalPagesNumeration = false;
        EndToEndNumbering = false;
        EndToEndNumberingStart = 1;
        FillChangesBlocks = false;
        CreateEndToEndDocument = true;
        RenumberEndToEndDocument = true;
    }

    public bool GeneratePackage { get; set; }

    public bool OperationalPagesNumeration { get; set; }

    public bool EndToEndNumbering { get; set; }
    
    public int EndToEndNumberingStart { get; set; }

    public bool FillChangesBlocks { get; set; }

    public bool CreateEndToEndDocument { get; set; }

    public bool RenumberEndToEndDocument { get; set; }

    /// <summary>
    /// Overwrites every property of the target with this instance's values; a null target throws
    /// ArgumentNullException.
    /// </summary>
    public void CopyTo(ReportBuilderParameters parameters)
    {
        if (parameters == null)
            throw new ArgumentNullException(nameof(parameters));

        parameters.GeneratePackage = GeneratePackage;
        parameters.OperationalPagesNumeration = OperationalPagesNumeration;
        parameters.EndToEndNumbering = EndToEndNumbering;
        parameters.EndToEndNumberingStart = EndToEndNumberingStart;
        parameters.FillChangesBlocks = FillChangesBlocks;
        parameters.CreateEndToEndDocument = CreateEndToEndDocument;
        parameters.RenumberEndToEndDocument = RenumberEndToEndDocument;
    }
}
