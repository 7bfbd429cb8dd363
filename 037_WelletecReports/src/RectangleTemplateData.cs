/*
 * Ties a fill script and a set of attributes to one Rectangle and keeps their states in step with
 * it. Both constructors build the fill script with a fixed system signature, taking only the body
 * from a stored model when one is given, and ToDataModel writes the script and attributes back
 * out. State moves two ways: a Changed state goes up to the Rectangle, while Destroyed and Normal
 * are pushed down to the script and every attribute.
 */
namespace Welletec.Reports
{
    /// <summary>
    /// Определяет информацию о шаблоне заливки фигуры
    /// </summary>
    public class RectangleTemplateData : StatefulElement
    {
        internal RectangleTemplateData(Rectangle rect)
        {
            if (rect == null)
                throw new ArgumentNullException(nameof(rect));  

            Rectangle = rect;
            // Passing null means no body is copied from a stored model; the fixed Fill signature
            // is built all the same.
            FillScriptFunction = CreateFillScript(null);
            Attributes = new(this);
        }

        internal RectangleTemplateData(DataModels.RectangleTemplateData data, Rectangle rect)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            if (rect == null)
                throw new ArgumentNullException(nameof(rect));

            Rectangle = rect;
            // Only the stored Body is reused; the name, return type and arguments always come from
            // CreateFillScript.
            FillScriptFunction = CreateFillScript(data.FillScriptFunction);
            Attributes = new(data.Attributes, this);
        }

        /// <summary>
        /// Фигура, к которой относится шаблон заливки
        /// </summary>
        public Rectangle Rectangle { get; }

        /// <summary>
        /// Скриптовая функция заливки
        /// </summary>
        public ScriptFunction FillScriptFunction { get; }

        /// <summary>
        /// Атрибуты заливки
        /// </summary>
        public AttributeCollection Attributes { get; }

        internal DataModels.RectangleTemplateData ToDataModel()
        {
            DataModels.RectangleTemplateData data = new()
            {
                FillScriptFunction = FillScriptFunction.ToDataModel()
            };
            data.Attributes.AddRange(Attributes.Select(item => item.ToDataModel()));
            return data;
        }

        protected override void OnStateChangingOverride(StatefulElementState newState)
        {
            base.OnStateChangingOverride(newState);
            // The fill script and each attribute are destroyed while this element's own State
            // still holds its previous value, so the children are destroyed first.
            if (newState == StatefulElementState.Destroyed)
            {
                FillScriptFunction.SetState(StatefulElementState.Destroyed);
                foreach (var item in Attributes)
                {
                    item.SetState(StatefulElementState.Destroyed);
                }
            }
        }

        protected override void OnStateChangedOverride()
        {
            base.OnStateChangedOverride();
            // The fill script forwards its own Changed state to its owner, which is this element,
            // so a Body edit on the script ends up marking the Rectangle as changed through this
            // branch.
            if (State == StatefulElementState.Changed)
            {
                Rectangle.SetState(StatefulElementState.Changed);
            }
            if (State == StatefulElementState.Normal)
            {
                FillScriptFunction.SetState(StatefulElementState.Normal);
                foreach (var item in Attributes)
                {
                    item.SetState(StatefulElementState.Normal);
                }
            }
        }

        private ScriptFunction CreateFillScript(DataModels.ScriptFunction data)
        {
            // The model is built here so the script is always named Fill, returns void and takes
            // (Rectangle resultRectangle, Rectangle templateRectangle, ProcessableObject
            // dataSource); setting IsSystem makes ScriptFunction reject later edits to Name,
            // ReturnType and Arguments, while Body stays editable.
            DataModels.ScriptFunction dataModel = new();
            dataModel.Name = "Fill";
            dataModel.ReturnType = "void";
            dataModel.Arguments.Add(new Tuple<string, string>("Rectangle", "resultRectangle"));
            dataModel.Arguments.Add(new Tuple<string, string>("Rectangle", "templateRectangle"));
            dataModel.Arguments.Add(new Tuple<string, string>("ProcessableObject", "dataSource"));
            if (data != null)
            {
                dataModel.Body = data.Body;
            }
            dataModel.IsSystem = true;
            // The model-based ScriptFunction constructor runs no name validation and starts the
            // script in the Normal state.
            return new(dataModel, this);
        }
    }
}
