namespace Welletec.Polynom.Web.Api.Data.Classification
{
    /// <summary>
    /// Статистика по группам.
    /// </summary>
    public class GroupStatistics
    {
        /// <summary>
        /// Количество групп.
        /// </summary>
        public int GroupsCount { get; set; }

        /// <summary>
        /// Количество объектов.
        /// </summary>
        public int ObjectsCount { get; set; }

        /// <summary>
        /// Количество подгрупп.
        /// </summary>
        public int SubGroupsCount { get; set; }

        /// <summary>
        /// Суммарное количество объектов.
        /// </summary>
        public int AllObjectsCount { get; set; }
    }
}
