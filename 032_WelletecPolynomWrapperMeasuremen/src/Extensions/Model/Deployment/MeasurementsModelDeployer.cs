/*
 * Seeds the default measurement settings. It first reads measure data from XML through
 * MeasureExportImport and creates it in the registry. It then builds the information-size entity,
 * with the byte as its basic unit and bit through yottabyte as derived units whose factors are
 * relative to the byte. It then rewrites every size unit's Code from its Id. Finally it marks the
 * registry's dimensionless and size entities, and each of their units, as permanent. Every object
 * is created through the registry passed to Deploy, so the method works only on that registry.
 */
using Welletec.Polynom.Wrapper.Common.Extensions.Model;
using Welletec.Polynom.Wrapper.Common.Extensions.Model.Codification;
using Welletec.Polynom.Wrapper.Measurements.Extensions.Model.Deployment.Import;
using System;

namespace Welletec.Polynom.Wrapper.Measurements.Extensions.Model.Deployment;

public class MeasurementsModelDeployer
{
    public static Guid MeasureEntityDimensionlessId { get; } = Guid.Parse("ed1df42e-b7d5-4982-a758-7e726dc90c30");
    /// <summary>
    /// Fixed identity passed to CreateMeasureEntity for the size entity; the Code assigned to that
    /// entity below is "V" followed by this Guid in compact uppercase form.
    /// </summary>
    public static Guid MeasureEntitySizeId = Guid.Parse("B054B8F1-45B1-4AA5-9CA3-74D1BE14F7DF");

    /// <summary>
    /// Создание объектов настроек измерений по умолчанию.
    /// </summary>
    /// <param name="registry"></param>
    public static void Deploy(IMeasurementsModelRegistry registry)
    {
        var measureMng = registry.MeasureManager;

        //перенесения измерений из xml

        var exportImport = new MeasureExportImport(registry);

        // The import runs before the size entity is built, so the XML-sourced entities are already
        // in the registry when the byte units are added.
        var xmlData = exportImport.GetXmlData();

        exportImport.CreateData(xmlData);

        //измерения количества информации
        var size = registry.CreateMeasureEntity(MeasureEntitySizeId, "Объем информации");
        size.Code = "VB054B8F145B14AA59CA374D1BE14F7DF";

        // The factors are relative to the byte: 3 bytes times FromBasicFactor 8 gives 24 bits, and
        // 24 bits times ToBasicFactor 0.125 gives 3 bytes back.
        var bit = size.CreateMeasureUnit(Guid.Parse("C39D483D-3B5A-44D3-A8F2-C19D6578F9C6"), "Бит"); //бит
        bit.Designation = "бит";
        bit.CodeOkei = "254";
        bit.LiteralDesignation = "БИТ";
        bit.FromBasic = false;
        bit.FromBasicFactor = 8;
        bit.ToBasicFactor = 1 / 8d;

        var byte1 = size.CreateMeasureUnit(Guid.Parse("3CE1376D-0C9D-4514-BDB3-D6C6577246EF"), "Байт"); //байт
        byte1.Designation = "байт";
        byte1.CodeOkei = "255";
        byte1.LiteralDesignation = "БАЙТ";
        // The byte gets no factors because it is the basic unit; every other unit in this entity
        // is converted through it.
        size.BasicUnit = byte1;

        var kB = size.CreateMeasureUnit(Guid.Parse("B80813C1-B7CD-4A10-9157-BFB567A5EE90"), "Килобайт"); //КБайт
        kB.Designation = "Кбайт";
        kB.CodeOkei = "256";
        kB.LiteralDesignation = "КБАЙТ";
        kB.FromBasic = false;
        
        // The running coefficient starts at 1024 for the kilobyte, so 2048 bytes times 1/1024
        // gives 2 KB. It is multiplied by 1024 once per larger unit, reaching 2^80 (about 1.21e24)
        // for the yottabyte.
        double convCoef = 1024;
        kB.FromBasicFactor = 1 / convCoef;
        kB.ToBasicFactor = convCoef;

        var mB = size.CreateMeasureUnit(Guid.Parse("63DB45F4-BA40-4240-B34E-B1D9E5FEF323"), "Мегабайт"); //MБайт
        mB.Designation = "Мбайт";
        mB.CodeOkei = "257";
        mB.LiteralDesignation = "МБАЙТ";
        mB.FromBasic = false;
        // Each block multiplies the shared coefficient exactly once, so reordering, removing or
        // inserting a block shifts the factors of every later unit by 1024.
        convCoef *= 1024;
        mB.FromBasicFactor = 1 / convCoef;
        mB.ToBasicFactor = convCoef;

        var gB = size.CreateMeasureUnit(Guid.Parse("7F8C72DD-320B-4BEB-A516-5631824FB0B3"), "Гигабайт"); //Гбайт
        gB.Designation = "Гбайт";
        gB.CodeOkei = "2553";
        gB.LiteralDesignation = "ГБАЙТ";
        gB.FromBasic = false;
        convCoef *= 1024;
        gB.FromBasicFactor = 1 / convCoef;
        gB.ToBasicFactor = convCoef;

        var tB = size.CreateMeasureUnit(Guid.Parse("C6C8B8D7-EFBC-4558-9491-3C4E016D3EBD"), "Терабайт"); //Тбайт
        tB.Designation = "Тбайт";
        tB.CodeOkei = "2554";
        tB.LiteralDesignation = "ТБАЙТ";
        tB.FromBasic = false;
        convCoef *= 1024;
        tB.FromBasicFactor = 1 / convCoef;
        tB.ToBasicFactor = convCoef;

        var pB = size.CreateMeasureUnit(Guid.Parse("CDC2B0F9-1DA5-4805-AF4E-1B75293B7B53"), "Петабайт"); //Пбайт
        pB.Designation = "Пбайт";
        pB.CodeOkei = "2555";
        pB.LiteralDesignation = "ПБАЙТ";
        pB.FromBasic = false;
        convCoef *= 1024;
        pB.FromBasicFactor = 1 / convCoef;
        pB.ToBasicFactor = convCoef;

        var eB = size.CreateMeasureUnit(Guid.Parse("1CF5FE54-6CF8-4F16-AFCE-504F1F09CB8C"), "Эксабайт"); //Эбайт
        eB.Designation = "Эбайт";
        eB.CodeOkei = "2556"; 
        eB.LiteralDesignation = "ЭБАЙТ";
        eB.FromBasic = false;
        convCoef *= 1024;
        eB.FromBasicFactor = 1 / convCoef;
        eB.ToBasicFactor = convCoef;

        var zB = size.CreateMeasureUnit(Guid.Parse("9E95C563-D745-461B-93E2-506C24B92211"), "Зеттабайт"); //Збайт
        zB.Designation = "Збайт";
        zB.CodeOkei = "2557";
        zB.LiteralDesignation = "ЗБАЙТ";
        zB.FromBasic = false;
        convCoef *= 1024;
        zB.FromBasicFactor = 1 / convCoef;
        zB.ToBasicFactor = convCoef;

        var yB = size.CreateMeasureUnit(Guid.Parse("4C222507-8DA8-45E4-8446-5764F0AE411E"), "Йоттабайт"); //Йбайт
        yB.Designation = "Йбайт";
        yB.CodeOkei = "2558";
        yB.LiteralDesignation = "ЙБАЙТ";
        yB.FromBasic = false;
        convCoef *= 1024;
        yB.FromBasicFactor = 1 / convCoef;
        yB.ToBasicFactor = convCoef;

        // This covers every unit of the size entity, including bit and byte. For example, Id
        // C39D483D-3B5A-44D3-A8F2-C19D6578F9C6 gives Code "VC39D483D3B5A44D3A8F2C19D6578F9C6".
        foreach (var measureUnit in size.Units)
        {
            measureUnit.Code =$"V{((IAbleToHaveId)measureUnit).Id:N}".ToUpper();
        }

        // This must come after all units are created, because only the units present at the time
        // of the call are marked permanent.
        MakeMeasureEntityPermanent(registry.DimensionlessMeasureEntity);
        MakeMeasureEntityPermanent(registry.SizeMeasureEntity);
    }

    /// <summary>
    /// Marks the entity's data and then each of its current units' data as permanent.
    /// </summary>
    private static void MakeMeasureEntityPermanent(IMeasureEntity measureEntity)
    {
        measureEntity.Data.SetPermanent();
        foreach (var measureUnit in measureEntity.Units)
        {
            measureUnit.Data.SetPermanent();
        }
    }
}
