/*
 * Defines exceptions whose messages all start with "BaseProperties. "; the base one formats its
 * message from arguments and, once OriginalException is set, appends that exception's message in
 * parentheses followed by the link text.
 */
using System;

namespace Welletec.Polynom.Wrapper.Common.Extensions.Model.MetaInformation.Common
{
    public class BasePropertiesException : InvalidOperationException
    {
        private readonly string _messageLink;

        public BasePropertiesException(string message, string messageLink, params object[] args)
            : base(string.Format(message, args))
        {
            _messageLink = messageLink;
        }

        public override string Message
        {
            get
            {
                var result = "BaseProperties. " + base.Message;
                if (OriginalException == null) return result;
                result += @" (" + OriginalException.Message + @")";
                result += string.Format(_messageLink);
                return result;
            }
        }

        public Exception OriginalException { get; set; }
    }

    public class WrongInitializationException : BasePropertiesException
    {
        private readonly string _message;

        public WrongInitializationException(string message, IPropertyValueProxy propertyValueProxy, object[] values) 
            : base("", "")
        {
            // Joins values with ", ", rendering null as empty; because the comma is skipped while
            // the text is still empty, [null, 2] gives "2" while [2, null] gives "2, ".
            var valuesStr = "";
            foreach (var value in values)
            {
                var comma = valuesStr == "" ? "" : ", ";
                valuesStr += $"{comma}{value?.ToString()}";
            }
            // Placeholder {0} receives the proxy's property definition type and {1} the joined
            // values.
            _message = string.Format(message, propertyValueProxy.PropertyDefinitionType, valuesStr);
        }
        
        public override string Message => "BaseProperties. " + _message;
    }
}
