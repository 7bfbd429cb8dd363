namespace Welletec.Polynom.Api
{
    public interface IFullTextIndex : IApiObject
    {
        bool CheckIsLoaded();

        IPropertyOwnerScope Search(string searchText);
    }
}
