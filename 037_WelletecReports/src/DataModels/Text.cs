/*
 * Pairs a text string, empty by default, with its own new formatting parameters.
 */
namespace Welletec.Reports.DataModels
{
    internal class Text
    {
        public Text()
        {
            Value = string.Empty;
            Parameters = new TextParameters();
        }

        public string Value { get; set; }
        public TextParameters Parameters { get; set; }
    }
}
