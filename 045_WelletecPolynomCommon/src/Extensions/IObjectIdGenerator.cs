/*
 * Declares id generation: an int id per key, a short type id per class name, and an identifier per
 * class name.
 */
namespace Welletec.Polynom.Common.Extensions
{
    public interface IObjectIdGenerator
    {
        int GetNextObjectId(int key);
        
        short EnsureTypeId(string className);

        SimpleIdentifier GenerateObjectId(string className);
    }
}
