namespace Welletec.Profiles
{
    /// <summary>
    /// Запись профиля в хранилище.
    /// </summary>
    public class ProfileModel
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Запись узла профиля в хранилище; ParentId 0 - узел верхнего уровня.
    /// </summary>
    public class ProfileNodeModel
    {
        public int Id { get; set; }
        public int ParentId { get; set; }
        public Guid ProfileId { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Запись параметра узла в хранилище.
    /// </summary>
    public class ProfileParameterModel
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int NodeId { get; set; }
        public ProfileParameterValueType ValueType { get; set; }
    }
}
