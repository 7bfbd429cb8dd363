/*
 * Holds a user task definition's input-command settings and its name in private fields. Each
 * property reads its value through the inherited RequestData helper, passing the
 * UserTaskDefinition metadata, the attribute key and the backing field by reference. SetValue is
 * the write path: the base class gets the first chance to claim an index, and after that the index
 * is matched against these six fields.
 */
using Welletec.Polynom.Api.Metadata.Meta;
using Welletec.Polynom.Api.Metadata.Metas;

using M = Welletec.Polynom.Api.Metadata.Meta.Meta;


namespace Welletec.Polynom.Api.Objects
{
	internal class UserTaskDefinition : BusinessProcessItemDefinition, IUserTaskDefinition
	{
		/// <summary>
		/// These backing fields are passed by reference to RequestData and are assigned in this
		/// class only by SetValue.
		/// </summary>
		private TicketStatus _inputStatusValue;
		private string _inputCommandName;
		private int _inputCommandIconCode;
		private string _inputEventHeaderFoundation;
		private string _inputNotificationHeader;
		private string _name;

		public UserTaskDefinition(ApiObjectMeta apiObjectMeta, int objectId)
			: base(apiObjectMeta, objectId)
		{
		}

		public TicketStatus InputStatusValue
		{
			get { return RequestData<TicketStatus>(M.UserTaskDefinition, M.IntfBusinessProcessItemDefinitionWithInputCommand.InputStatusValue, ref _inputStatusValue); }
		}

		public string InputCommandName
		{
			get { return RequestData<string>(M.UserTaskDefinition, M.IntfBusinessProcessItemDefinitionWithInputCommand.InputCommandName, ref _inputCommandName); }
		}

		public int InputCommandIconCode
		{
			get { return RequestData<int>(M.UserTaskDefinition, M.IntfBusinessProcessItemDefinitionWithInputCommand.InputCommandIconCode, ref _inputCommandIconCode); }
		}

		public string InputEventHeaderFoundation
		{
			get { return RequestData<string>(M.UserTaskDefinition, M.IntfBusinessProcessItemDefinitionWithInputCommand.InputEventHeaderFoundation, ref _inputEventHeaderFoundation); }
		}

		public string InputNotificationHeader
		{
			get { return RequestData<string>(M.UserTaskDefinition, M.IntfBusinessProcessItemDefinitionWithInputCommand.InputNotificationHeader, ref _inputNotificationHeader); }
		}

		public string Name
		{
			get { return RequestData<string>(M.UserTaskDefinition, M.IntfAbleToHaveName.Name, ref _name); }
		}
		/// <summary>
		/// Returns true when the index was handled. The base class is tried first, so an index it
		/// claims never reaches the checks below. Each Match call tests the index against the
		/// attribute as defined for UserTaskDefinition.
		/// </summary>
		protected override bool SetValue(byte index, object value)
		{
			if (base.SetValue(index, value)) return true;

			if (M.IntfBusinessProcessItemDefinitionWithInputCommand.InputStatusValue.Match(M.UserTaskDefinition, index))
			{
				_inputStatusValue = (TicketStatus)value;
				return true;
			}
			if (M.IntfBusinessProcessItemDefinitionWithInputCommand.InputCommandName.Match(M.UserTaskDefinition, index))
			{
				// A null value is stored as null, while a value that is not a string throws
				// InvalidCastException.
				_inputCommandName = (string)value;
				return true;
			}
			if (M.IntfBusinessProcessItemDefinitionWithInputCommand.InputCommandIconCode.Match(M.UserTaskDefinition, index))
			{
				// Unboxing to int throws NullReferenceException when value is null and
				// InvalidCastException for any other boxed type, such as a long.
				_inputCommandIconCode = (int)value;
				return true;
			}
			if (M.IntfBusinessProcessItemDefinitionWithInputCommand.InputEventHeaderFoundation.Match(M.UserTaskDefinition, index))
			{
				_inputEventHeaderFoundation = (string)value;
				return true;
			}
			if (M.IntfBusinessProcessItemDefinitionWithInputCommand.InputNotificationHeader.Match(M.UserTaskDefinition, index))
			{
				_inputNotificationHeader = (string)value;
				return true;
			}
			if (M.IntfAbleToHaveName.Name.Match(M.UserTaskDefinition, index))
			{
				_name = (string)value;
				return true;
			}
			// Neither this class nor its base matched the index, so the caller sees it was not
			// consumed.
			return false;
		}
	}
}
