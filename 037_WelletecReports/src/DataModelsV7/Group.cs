/*
 * Graphic element that nests other graphic elements, groups included, in an Items list that the
 * constructor creates empty.
 */
using System.Collections.Generic;

namespace Welletec.Reports.DataModelsV7
{
    internal class Group : GraphicElement
    {
        public Group()
        {
            Items = new List<GraphicElement>();
        }

        /// <summary>
        /// Входящие в группу элементы
        /// </summary>
        public List<GraphicElement> Items { get; }
    }
}
