using System.Collections.Generic;
using System.Xml.Serialization;

namespace Welletec.Common.Web.Repositories.DataModels
{
    /// <summary>
    /// Узел параметров профиля.
    /// </summary>
    [XmlRoot("node")]
    public record ProfileNode
    {
        /// <summary>
        /// Возвращает или задаёт имя узла.
        /// </summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>
        /// Возвращает или задаёт массив подчинённых узлов.
        /// </summary>
        [XmlElement("node")]
        public List<ProfileNode> ChildNodes { get; set; }

        /// <summary>
        /// Возвращает или задаёт массив параметров узла.
        /// </summary>
        [XmlElement("param")]
        public List<ProfileParameter> Parameters { get; set; }

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="ProfileNode"/>.
        /// </summary>
        public ProfileNode()
        {
            // A node without child elements still has empty lists, not null. Child nodes and
            // parameters are repeated "node" and "param" elements directly under this element,
            // with no wrapper element.
            Name = string.Empty;
            ChildNodes = new List<ProfileNode>();
            Parameters = new List<ProfileParameter>();
        }
    }
}
