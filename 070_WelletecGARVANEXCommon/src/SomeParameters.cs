namespace Welletec.GARVANEX.Common
{
    /// <summary>
    /// Named parameters to look up in a text (see StringExtensions.GetUrlParams); a collection
    /// initializer adds them by name: new SomeParameters { { "a", "b" } }.
    /// </summary>
    public class SomeParameters : IEnumerable<SomeParameter>
    {
        public List<SomeParameter> Items { get; } = new();

        public void Add(params string[] names)
        {
            foreach (var name in names)
                Items.Add(new SomeParameter(name));
        }

        /// <summary>The parameter of that name, or null.</summary>
        public SomeParameter? this[string name] => Items.Find(p => p.Name == name);

        public IEnumerator<SomeParameter> GetEnumerator() => Items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
