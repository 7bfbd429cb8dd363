/*
 * Attaches template data to a cell of a verification document: a Fill script function and an
 * attribute collection. The script's name, return type and three arguments are always built by
 * CreateFillScript, and only the body is taken from stored data. So on a reload the signature is
 * rebuilt even if the stored one differs. State changes link it to the cell: Changed goes up to
 * the owning TableCell, while Normal and Destroyed go down to the script function and attributes.
 */
using System;
using DataModels = Welletec.Reports.DataModels;

namespace Welletec.Reports
{
    /// <summary>
    /// Represents a data for a template.
    /// </summary>
    public class TableCellTemplateData : StatefulElement
    {
        #region Construction
        internal TableCellTemplateData(TableCell cell)
        {
            if (cell == null)
            {
                throw new ArgumentNullException(nameof(cell));
            }
            TableCell = cell;
            // A new instance gets the Fill signature with no body.
            FillScriptFunction = CreateFillScript(null);
            Attributes = new AttributeCollection(this);
        }

        internal TableCellTemplateData(DataModels.TableCellTemplateData data, TableCell cell)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }
            if (cell == null)
            {
                throw new ArgumentNullException(nameof(cell));
            }
            TableCell = cell;
            // Only the stored Body is kept; the rest of the signature comes from CreateFillScript.
            FillScriptFunction = CreateFillScript(data.FillScriptFunction);
            Attributes = new AttributeCollection(data.Attributes, this);
        }
        #endregion

        #region Public members
        /// <summary>
        /// Gets a table cell which contains this template cell.
        /// </summary>
        public TableCell TableCell { get; }

        /// <summary>
        /// Gets a script function which fills template's table cells.
        /// </summary>
        public ScriptFunction FillScriptFunction { get; }

        /// <summary>
        /// Gets or sets a collection containing attributes for dynamic table (empty in report).
        /// </summary>
        public AttributeCollection Attributes { get; set; }
        #endregion

        #region Internal members
        /// <summary>
        /// Writes the script function and attributes but not the owning cell; when loading, the
        /// TableCell constructor passes itself in.
        /// </summary>
        internal DataModels.TableCellTemplateData ToDataModel()
        {
            var result = new DataModels.TableCellTemplateData();
            result.FillScriptFunction = FillScriptFunction.ToDataModel();
            result.Attributes.Capacity = Attributes.Count;
            for (int i = 0; i < Attributes.Count; i++)
            {
                result.Attributes.Add(Attributes[i].ToDataModel());
            }
            return result;
        }
        #endregion

        #region Overriden members

        protected override void OnStateChangingOverride(StatefulElementState newState)
        {
            base.OnStateChangingOverride(newState);
            if (newState == StatefulElementState.Destroyed)
            {
                FillScriptFunction.SetState(StatefulElementState.Destroyed);
                foreach (var attribute in Attributes)
                {
                    attribute.SetState(StatefulElementState.Destroyed);
                }
            }
        }

        protected override void OnStateChangedOverride()
        {
            base.OnStateChangedOverride();
            if (State == StatefulElementState.Changed)
            {
                // Changed goes up to the cell, which in turn marks its table Changed.
                TableCell.SetState(StatefulElementState.Changed);
                return;
            }
            if (State == StatefulElementState.Normal)
            {
                FillScriptFunction.SetState(StatefulElementState.Normal);
                foreach (var attribute in Attributes)
                {
                    attribute.SetState(StatefulElementState.Normal);
                }
            }
        }
        #endregion

        #region Private members
        private ScriptFunction CreateFillScript(DataModels.ScriptFunction data)
        {
            // Arguments are added in a fixed order, resultTableCell and templateTableCell of type
            // TableCell, then dataSource of type ProcessableObject; IsSystem is set on every Fill
            // function built here.
            var scriptData = new DataModels.ScriptFunction();
            scriptData.Name = "Fill";
            scriptData.ReturnType = "void";
            scriptData.Arguments.Add(new Tuple<string, string>("TableCell", "resultTableCell"));
            scriptData.Arguments.Add(new Tuple<string, string>("TableCell", "templateTableCell"));
            scriptData.Arguments.Add(new Tuple<string, string>("ProcessableObject", "dataSource"));
            if (data != null)
            {
                scriptData.Body = data.Body;
            }
            scriptData.IsSystem = true;
            return new ScriptFunction(scriptData, this);
        }
        #endregion
    }
}
