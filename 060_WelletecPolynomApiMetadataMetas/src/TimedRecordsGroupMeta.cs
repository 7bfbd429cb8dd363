/*
 * Extends the records group metadata with time bounds. On top of RecordsGroupMeta it registers
 * OpeningDateTime and ClosingDateTime as attributes without a MemberTypes value, plus two
 * operations, both with OperationOptions.None.
 */
using Welletec.Polynom.Api.Metadata.Base;

namespace Welletec.Polynom.Api.Metadata.Metas;

/// <summary>
/// Метаданные типа "Контейнер записей с временными метками".
/// </summary>
public class TimedRecordsGroupMeta : RecordsGroupMeta
{
    public TimedRecordsGroupMeta(
        ObjectType objectType) : base(objectType)
    {
        // These calls omit this. but use the same inherited registration methods; nameof fixes the
        // names as OpeningDateTime and ClosingDateTime.
        OpeningDateTime = RegisterAttributeMeta(nameof(OpeningDateTime));
        ClosingDateTime = RegisterAttributeMeta(nameof(ClosingDateTime));
        // The operation names list their parameters in full, so nameof registers the whole
        // identifier as the operation name.
        AddTransactionRecordsGroupDirectlyByOpeningDateTimeAndClosingDateTimeAndResult = RegisterOperationMeta(nameof(AddTransactionRecordsGroupDirectlyByOpeningDateTimeAndClosingDateTimeAndResult), OperationOptions.None);
        AddEventRecordDirectlyByMessageAndDateTimeAndLoggedObjectAndTypeAndReference = RegisterOperationMeta(nameof(AddEventRecordDirectlyByMessageAndDateTimeAndLoggedObjectAndTypeAndReference), OperationOptions.None);
    }

    public AttributeMeta OpeningDateTime { get; }

    public AttributeMeta ClosingDateTime { get; }

    public OperationMeta AddTransactionRecordsGroupDirectlyByOpeningDateTimeAndClosingDateTimeAndResult { get; }

    public OperationMeta AddEventRecordDirectlyByMessageAndDateTimeAndLoggedObjectAndTypeAndReference { get; }

}
