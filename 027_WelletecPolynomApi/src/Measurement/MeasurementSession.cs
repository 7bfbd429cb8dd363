namespace Welletec.Polynom.Api.Measurement;

/// <summary>
/// Сессия единиц измерения: анонимная (без пользователя) сессия клиента сервера приложений, из которой
/// анонимный API читает величины и единицы измерения.
/// </summary>
public interface IMeasurementSession
{
    IApiReadOnlyCollection<IMeasureEntity> AllMeasureEntities { get; }

    T GetByCode<T>(string code) where T : class, ICodeableApiObject;

    event EventHandler Closed;

    event EventHandler Faulted;

    void Close();
}

/// <summary>
/// Открывает сессии единиц измерения к хранилищу.
/// </summary>
public static class MeasurementSessionFactory
{
    public static IMeasurementSession Create(SessionDefinition sessionDefinition) =>
        new MeasurementSession(SessionFactory.CreateAnonymous(sessionDefinition, new SessionOptions(), ClientType.Client, false));

    private sealed class MeasurementSession(ISession session) : IMeasurementSession
    {
        public IApiReadOnlyCollection<IMeasureEntity> AllMeasureEntities => session.Objects.AllMeasureEntities;

        public T GetByCode<T>(string code) where T : class, ICodeableApiObject => session.Objects.GetByCode<T>(code);

        public event EventHandler Closed
        {
            add => session.Closed += value;
            remove => session.Closed -= value;
        }

        public event EventHandler Faulted
        {
            add => session.Faulted += value;
            remove => session.Faulted -= value;
        }

        public void Close() => session.Close();
    }
}
